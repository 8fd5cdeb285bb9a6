/*
 * A WPF user control that shows a trend chart. Init creates a TrendGraphViewModel for one
 * ScanDataItem and makes it the DataContext, so all bindings resolve against it. Buttons toggle
 * series visibility and export data to xlsx or the rendered control to jpg through save dialogs
 * that open on the desktop with a timestamped name. Dispose passes on to the view model.
 */
using System.Windows;
using System.Windows.Controls;
using RenleTix.Core;


namespace RenleTix.Chart
{
    /// <summary>
    /// TrendGraph.xaml 的交互逻辑
    /// </summary>
    public partial class TrendGraph : UserControl, System.IDisposable
    {
        /// <summary>
        /// Stays null until Init runs, so Dispose and the xlsx export both depend on Init having
        /// been called.
        /// </summary>
        private TrendGraphViewModel viewModel;

        public TrendGraph()
        {
            InitializeComponent();
        }

        public void Update()
        {
            // Asks the LiveCharts chart named in XAML to redraw immediately, with both its
            // restart-view and force flags set.
            chart.Update(true, true);
        }

        public void Init(ScanDataItem scanDataItem)
        {
            viewModel = new TrendGraphViewModel();
            viewModel.Init(scanDataItem);

            DataContext = viewModel;
        }


        private void Button_info_click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// The clicked button's Tag must hold a SeriesInfo, or the dereference below throws. An
        /// entry with BoltIndex -1 is left alone, and any other entry has its visibility flipped.
        /// </summary>
        private void button_select_Click(object sender, RoutedEventArgs e)
        {
            var info = (sender as Button).Tag as SeriesInfo;
            if (info.BoltIndex == -1) { }
            else if (info.IsVisible) info.IsVisible = false;
            else info.IsVisible = true;
        }

        /// <summary>
        /// async void because it is a WPF event handler, so the message dialogs are awaited without
        /// blocking the UI thread.
        /// </summary>
        private async void ButtonXlsxClick(object sender, RoutedEventArgs e)
        {
            string strDesktopPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory);
            // The proposed name carries a 14-digit local timestamp, so two exports in the same
            // second propose the same name.
            var filename = "纵向趋势图_" + System.DateTime.Now.ToString("yyyyMMddHHmmss") + ".xlsx";
            var sfd = new Microsoft.Win32.SaveFileDialog();
            sfd.Filter = "xlsx files (*.xlsx)|*.xlsx";
            sfd.InitialDirectory = strDesktopPath;
            sfd.FileName = filename;
            // ShowDialog returns a nullable bool, so == true treats cancel and null alike and
            // exports nothing.
            if (sfd.ShowDialog() == true)
            {
                try
                {
                    // Any exception from the export is shown in an error dialog, and the early
                    // return keeps the success message from also appearing.
                    this.viewModel.SaveToXlsx(sfd.FileName);
                }
                catch (System.Exception ex)
                {
                    await MahApps.Metro.Controls.Dialogs.DialogManager.ShowMessageAsync(App.MetroWindow, "出错", ex.Message);
                    return;
                }
                await MahApps.Metro.Controls.Dialogs.DialogManager.ShowMessageAsync(App.MetroWindow, "输出成功", sfd.FileName);
            }
            
        }

        private async void ButtonJpgClick(object sender, RoutedEventArgs e)
        {
            string strDesktopPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory);
            var filename = "纵向趋势图_" + System.DateTime.Now.ToString("yyyyMMddHHmmss") + ".jpg";
            var sfd = new Microsoft.Win32.SaveFileDialog();
            sfd.Filter = "jpg files (*.jpg)|*.jpg";
            sfd.InitialDirectory = strDesktopPath;
            sfd.FileName = filename;
            if (sfd.ShowDialog() == true)
            {
                // Passes this whole control rather than only the chart, so everything the control
                // renders ends up in the image.
                Chart.ChartToImage.SaveToJpeg(this, sfd.FileName);
                await MahApps.Metro.Controls.Dialogs.DialogManager.ShowMessageAsync(App.MetroWindow, "输出成功", sfd.FileName);
            }
        }

        /// <summary>
        /// Only the view model is disposed. Init must have run first, or viewModel is still null
        /// here.
        /// </summary>
        public void Dispose()
        {
            this.viewModel.Dispose();
        }
    }
}
