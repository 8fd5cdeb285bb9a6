/*
 * A histogram user control that builds a HistogramGraphViewModel from a ScanDataItem in Init and
 * binds to it, toggles series visibility from buttons, and exports the chart as a JPEG or the data
 * as an xlsx file through a save dialog, reporting the result in a message dialog. Init must run
 * before the xlsx export or Dispose, since both use the view model it creates.
 */
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Win32;
using System;
using System.Windows;
using System.Windows.Controls;
using RenleTix.Core;

namespace RenleTix.Chart
{
    /// <summary>
    /// HistogramGraph.xaml 的交互逻辑
    /// </summary>
    public partial class HistogramGraph : UserControl, IDisposable
    {
        private HistogramGraphViewModel viewModel;
        public HistogramGraph()
        {
            InitializeComponent();

        }

        /// <summary>
        /// A new view model is created on each call and becomes the DataContext, so calling Init
        /// again rebinds the view to the new data.
        /// </summary>
        public void Init(ScanDataItem scanDataItem)
        {
            viewModel = new HistogramGraphViewModel();
            viewModel.Init(scanDataItem);
            this.DataContext = viewModel;
        }

        private void button_select_Click(object sender, RoutedEventArgs e)
        {
            // Expects the sender to be a Button whose Tag holds a SeriesInfo; any other sender or
            // Tag ends in a NullReferenceException. Each click flips IsVisible.
            SeriesInfo seriesInfo = (sender as Button).Tag as SeriesInfo;
            if (seriesInfo.IsVisible)
            {
                seriesInfo.IsVisible = false;
            }
            else
            {
                seriesInfo.IsVisible = true;
            }

        }

        private async void ButtonJpgClick(object sender, RoutedEventArgs e)
        {
            string strDesktopPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            // The default name carries a 14-digit local timestamp in the yyyyMMddHHmmss pattern,
            // so exports made in different seconds do not collide.
            string filename = "直方图_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".jpg";
            var sfd = new SaveFileDialog() { Filter = "jpg files (*.jpg)|*.jpg", InitialDirectory = strDesktopPath, FileName = filename };
            // ShowDialog returns a nullable bool; comparing with true treats both cancel and null
            // as no choice, and then nothing is written.
            if (sfd.ShowDialog() == true)
            {
                ChartToImage.SaveToJpeg(this, sfd.FileName);
                await DialogManager.ShowMessageAsync(App.MetroWindow, "输出成功", sfd.FileName);

            }
        }
        private async void ButtonXlsxClick(object sender, RoutedEventArgs e)
        {
            string strDesktopPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            string filename = "直方图_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".xlsx";
            var sfd = new SaveFileDialog() { Filter = "xlsx files (*.xlsx)|*.xlsx", InitialDirectory = strDesktopPath, FileName = filename };
            if (sfd.ShowDialog() == true)
            {
                try
                {
                    // A failed save shows the exception message and returns early, so the success
                    // dialog appears only after SaveToXlsx completes.
                    viewModel.SaveToXlsx(sfd.FileName);
                }
                catch (Exception ex)
                {
                    await DialogManager.ShowMessageAsync(App.MetroWindow, "出错", ex.Message);
                    return;
                }

                await DialogManager.ShowMessageAsync(App.MetroWindow, "输出成功", sfd.FileName);
            }

        }

        public void Dispose()
        {
            // Passes disposal on to the view model created by Init.
            viewModel.Dispose();
        }
    }
}
