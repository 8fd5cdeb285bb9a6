/*
 * Builds one TrendGraphExcel chart per shared scan data item, provided the current process has TG
 * data, stacks each in a bordered slot of the sp panel, and keeps them in charts. The export
 * button asks for an .xlsx path on the desktop and passes those charts to ExcelOuput. The back
 * button navigates back. PgOutputViewModel only carries change-notification plumbing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using MahApps.Metro.Controls.Dialogs;
using RenleTix.Core;
using RenleTix.Core.Model;
using Microsoft.Win32;
using MahApps.Metro.Controls;
using LiveCharts;
using LiveCharts.Configurations;
using LiveCharts.Wpf;
using LiveCharts.Defaults;
using RenleTix.Chart;

namespace RenleTix
{
    /// <summary>
    /// PgOutput.xaml 导出报表
    /// </summary>
    public partial class PgOutput : Page
    {
        PgOutputViewModel viewModel;
        /// <summary>
        /// Stays null when the current process has no TG data, and the export handler then passes
        /// null to ExcelOuput.
        /// </summary>
        List<FrameworkElement> charts = null;
        public PgOutput()
        {
            InitializeComponent();
        }

        public void Init()
        {
            // Charts are appended to sp without clearing it, so a second Init call adds a second
            // set.
            if (DBViewerModel.Instance.CurrProcess.HasTGData) {
                charts = new List<FrameworkElement>();
                foreach (var item in DBViewerModel.Instance.ScanDataItems) {
                    var chart = new TrendGraphExcel() { Width = 1280, Height = 512 ,HorizontalAlignment=System.Windows.HorizontalAlignment.Left,VerticalAlignment=System.Windows.VerticalAlignment.Top};
                    chart.Init(item);
                    var border = new Border() { Margin = new Thickness(5), Child = chart };
                    this.sp.Children.Add(border);
                    charts.Add(chart);
                }
            }
        }

        private async void ButtonOutput_Click(object sender, RoutedEventArgs e)
        {
            string strDesktopPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            // The default name combines a fixed prefix, the current order number and the current
            // time to the second.
            string filename = string.Format("威仕达现场监控报表_{0}_{1:yyyyMMddHHmmss}.xlsx", DBViewerModel.Instance.CurrProcess.OrderNo, DateTime.Now);
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Filter = "xlsx files (*.xlsx)|*.xlsx";
            sfd.InitialDirectory = strDesktopPath;
            sfd.FileName = filename;

            // ShowDialog returns a nullable bool, so cancel or a null result both skip the export.
            if (sfd.ShowDialog() == true) {
                var ouput = new ExcelOuput();
                ouput.charts = this.charts;
                ouput.SaveToXlsx(sfd.FileName);
            }
        }

        private void ButtonBack_Click(object sender, RoutedEventArgs e)
        {
            this.NavigationService.GoBack(); //返回上一页
            this.NavigationService.RemoveBackEntry(); //清除访问记录
        }

    }

    public class PgOutputViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public PgOutputViewModel()
        {
            
        }

        protected void NotifyPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, eventArgs);
        }
    }
}
