/*
 * Code-behind for a scan chart control: Init builds a view model from a scan data item and binds
 * it, the previous and next buttons forward to it, and the two export buttons ask for a desktop
 * file path before writing the view model's data to xlsx or the rendered control to jpg. Init must
 * run before any handler or Dispose.
 */
using System;
using System.Windows;
using Microsoft.Win32;
using MahApps.Metro.Controls.Dialogs;
using RenleTix.Core;

namespace RenleTix.Chart
{
    /// <summary>
    /// Logic for ColumnRangeScanGraph.xaml
    /// </summary>
    public partial class ColumnRangeScanGraph : IDisposable
    {
        /// <summary>
        /// Null until Init runs, and every handler and Dispose dereference it.
        /// </summary>
        ColumnRangeScanGraphViewModel viewModel;

        public ColumnRangeScanGraph()
        {
            InitializeComponent();
        }

        public void Init(ScanDataItem scanDataItem)
        {
            viewModel = new ColumnRangeScanGraphViewModel();
            // The model is initialized before it becomes the DataContext, so bindings first see a
            // filled model.
            viewModel.Init(scanDataItem);
            DataContext = viewModel;
        }

        private void Button_pre_click(object sender, RoutedEventArgs e)
        {
            viewModel.Pre();
        }

        private void Button_next_click(object sender, RoutedEventArgs e)
        {
            viewModel.Next();
        }

        private async void ButtonXlsxClick(object sender, RoutedEventArgs e)
        {
            var strDesktopPath = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            // The default name carries the current time to the second, so exports made in
            // different seconds get different names.
            var filename = "扫描图_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".xlsx";

            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Filter = "xlsx files (*.xlsx)|*.xlsx";
            sfd.InitialDirectory = strDesktopPath;
            sfd.FileName = filename;

            // ShowDialog returns a nullable bool; only an explicit true, meaning the user
            // confirmed a path, continues.
            if (sfd.ShowDialog() == true)
            {
                try
                {
                    viewModel.SaveToXlsx(sfd.FileName);
                }
                catch (Exception ex)
                {
                    await DialogManager.ShowMessageAsync(App.MetroWindow, "出错", ex.Message);
                    // Returning here means the success message appears only when SaveToXlsx
                    // finished without throwing.
                    return;
                }
                await DialogManager.ShowMessageAsync(App.MetroWindow, "输出成功", sfd.FileName);
            }
        }

        private async void ButtonJpgClick(object sender, RoutedEventArgs e)
        {
            var strDesktopPath = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
            var filename = "扫描图_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".jpg";

            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Filter = "jpg files (*.jpg)|*.jpg";
            sfd.InitialDirectory = strDesktopPath;
            sfd.FileName = filename;

            if (sfd.ShowDialog() == true)
            {
                // Renders this control itself rather than the view model's data.
                ChartToImage.SaveToJpeg(this, sfd.FileName);
                await DialogManager.ShowMessageAsync(App.MetroWindow, "输出成功", sfd.FileName);
            }
        }

        public void Dispose()
        {
            viewModel.Dispose();
        }
    }
}
