/*
 * A page that creates its view model only when Init is called, loads it, and then binds it as
 * DataContext. Before Init runs, the page has no view model.
 */
using MahApps.Metro.Controls.Dialogs;
using System.Windows;
using System.Windows.Controls;
using RenleTix.Core;

namespace RenleTix
{
    /// <summary>
    /// PgMonitorChartConfig.xaml 的交互逻辑
    /// </summary>
    public partial class PgMonitorChartConfig : Page
    {
        PgMonitorChartConfigViewModel viewModel;

        public PgMonitorChartConfig()
        {
            InitializeComponent();
        }

        public void Init()
        {
            viewModel = new PgMonitorChartConfigViewModel();
            viewModel.Init();
            // DataContext is assigned after viewModel.Init, so bindings read values that are
            // already loaded when they first attach.
            DataContext = viewModel;
        }
    }
}
