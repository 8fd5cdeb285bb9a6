/*
 * Builds the chart page's tabs from the current process in the shared DBViewerModel. With
 * thickness data it adds a configuration tab and one tab per thickness gauge. With temperature
 * data it then adds the monitor chart and monitor configuration tabs. Init must be called once
 * after construction, because a second call adds all the tabs again. The gauge views are kept so
 * that they can be disposed when the page unloads.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using RenleTix.Core;

namespace RenleTix
{
    /// <summary>
    /// PgChartView.xaml 图表
    /// </summary>
    public partial class PgChartView : Page
    {
        /// <summary>
        /// Only the gauge views are tracked here, so only they are disposed on unload.
        /// </summary>
        List<PgItemChartView> itemChartViews = new List<PgItemChartView>();

        public PgChartView()
        {
            InitializeComponent();
        }

        public void Init()
        {
            if (DBViewerModel.Instance.CurrProcess.HasTGData) {
                var pgChartConfig = new PgChartConfig();
                pgChartConfig.Init();
                AddTab("配置", NewFrame(pgChartConfig));
                // 每个测厚仪一页
                foreach (var item in DBViewerModel.Instance.ScanDataItems) {
                    var view = new PgItemChartView();
                    view.Init(item);
                    itemChartViews.Add(view);
                    AddTab(item.DeviceName, view);
                }
            }
            if (DBViewerModel.Instance.CurrProcess.HasSBData) {
                var pgMonitorChartView = new PgMonitorChartView();
                pgMonitorChartView.Init();
                AddTab("监控图表", pgMonitorChartView);
                var pgMonitorChartConfig = new PgMonitorChartConfig();
                pgMonitorChartConfig.Init();
                AddTab("监控配置", NewFrame(pgMonitorChartConfig));
            }
        }

        void AddTab(string header, object content)
        {
            tabControl.Items.Add(new TabItem() { Header = header, Content = content });
        }

        /// <summary>
        /// 配置页放在自带记录的 Frame 里，不影响主窗口的返回
        /// </summary>
        Frame NewFrame(Page page)
        {
            return new Frame() { Content = page, JournalOwnership = JournalOwnership.OwnsJournal, NavigationUIVisibility = NavigationUIVisibility.Hidden };
        }

        /// <summary>
        /// 图表监听共享的数据模型，离开页面时释放
        /// </summary>
        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {
            foreach (var view in itemChartViews)
                view.Dispose();
            // The list is cleared so that a later unload does not dispose the same views again.
            itemChartViews.Clear();
        }

        private void ButtonBack_Click(object sender, RoutedEventArgs e)
        {
            this.NavigationService.GoBack(); //返回上一页
            this.NavigationService.RemoveBackEntry(); //清除访问记录
        }
    }
}
