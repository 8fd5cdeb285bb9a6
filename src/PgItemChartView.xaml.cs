/*
 * Hosts three chart controls for one scan item: a column range scan graph, a trend graph and a
 * histogram. Init hands the same ScanDataItem to all three, and Dispose releases them in the same
 * order.
 */
using System;
using System.Windows.Controls;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using RenleTix.Core;
using RenleTix.Core.Model;
using RenleTix.Chart;
using LiveCharts.Defaults;
using System.Windows;
using LiveCharts;
using LiveCharts.Configurations;
using RenleTix.Commons;
using Newtonsoft.Json;

namespace RenleTix
{
    /// <summary>
    /// PgItemChartView.xaml 的交互逻辑
    /// </summary>
    public partial class PgItemChartView : UserControl, IDisposable
    {      
        ScanDataItem scanDataItem;

        public PgItemChartView()
        {
            InitializeComponent();         
        }

        public void Init(ScanDataItem scanDataItem)
        {
            // All three graphs receive the same item, so one item drives every view in this
            // control.
            columnRangeScanGraph.Init(scanDataItem);
            trendGraph.Init(scanDataItem);
            hisogramGraph.Init(scanDataItem);
        }

        public void Dispose()
        {
            columnRangeScanGraph.Dispose();
            trendGraph.Dispose();
            hisogramGraph.Dispose();
        }
    }
}
