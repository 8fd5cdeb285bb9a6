using System.Windows;
using System.Windows.Controls;
using AutoMapper;
using MahApps.Metro.Controls;
using RenleTix.Core;
using RenleTix.Core.Model;

namespace RenleTix
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// 主窗口，对话框显示在其上
        /// </summary>
        public static MetroWindow MetroWindow { get; private set; }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            // The profiles must be registered before DBViewerModel.Instance is first used (PgMain
            // uses it), or its settings are neither loaded nor saved.
            Mapper.Initialize(cfg =>
            {
                cfg.AddProfile<ParamProfile>();
                cfg.AddProfile<tgRecordProfile>();
            });

            // The first window shown becomes Application.Current.MainWindow.
            MetroWindow = new MetroWindow
            {
                Title = "监控报表",
                Width = 1280,
                Height = 800,
                Content = new Frame { Content = new PgMain() }
            };
            MetroWindow.Show();
        }
    }
}
