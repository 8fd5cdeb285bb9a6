/*
 * A user control that shows monitor charts for the loaded record collections. Init creates and
 * loads a PgMonitorChartViewModel and binds it, and the click handlers rely on that view model
 * being present. The chart select button forwards its Tag record to the view model. The JPEG
 * button asks for a target path, starting on the desktop, writes the charts element to that file
 * and confirms with a message.
 */
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Win32;
using System;
using System.Windows;
using System.Windows.Controls;
using RenleTix.Chart;
using RenleTix.Core;
using RenleTix.Commons;

namespace RenleTix
{
    /// <summary>
    /// PgMonitorChartView.xaml 的交互逻辑
    /// </summary>
    public partial class PgMonitorChartView : UserControl
    {
        PgMonitorChartViewModel viewModel;

        public PgMonitorChartView()
        {
            InitializeComponent();
        }

        public void Init()
        {
            viewModel = new PgMonitorChartViewModel();
            viewModel.Init();
            DataContext = viewModel;
        }

        /// <summary>
        /// 选择器跟随图表改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonChartSelect_Click(object sender, RoutedEventArgs e)
        {
            var btn = (Button)sender;
            // ChartSelectChange dereferences this value, so the button's Tag must hold a
            // RecordCollection.
            RecordCollection recordCollection = btn.Tag as RecordCollection;
            viewModel.ChartSelectChange(recordCollection);
        }


        /// <summary>
        /// 输出jpg
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        async void ButtonJpgClick(object sender, RoutedEventArgs e)
        {
            // 获取桌面路径
            var strDesktopPath = Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
            // The to-the-second timestamp gives exports made in different seconds distinct default
            // names.
            var filename = "纵向趋势图_" + System.DateTime.Now.ToString("yyyyMMddHHmmss") + ".jpg";
            //保存对话框

            var sfd = new SaveFileDialog();
            sfd.Filter = "jpg files (*.jpg)|*.jpg";
            sfd.InitialDirectory = strDesktopPath;
            sfd.FileName = filename;
            bool? result = sfd.ShowDialog();
            // ShowDialog returns a nullable bool; only an explicit true, meaning the user
            // confirmed, leads to a save, while false or null does nothing.
            if (result == true)
            {
                ChartToImage.SaveToJpeg(charts, sfd.FileName);
                await DialogManager.ShowMessageAsync(App.MetroWindow, "输出成功", sfd.FileName);
            }
        }
    }
}
