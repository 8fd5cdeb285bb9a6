/*
 * Main navigation page: its XAML bindings read from the static DBViewerModel instance, and each of
 * its three buttons creates a target page, calls Init on it, then navigates to it through this
 * page's NavigationService.
 */
using System.Windows;
using RenleTix.Core;

namespace RenleTix
{
    public class TechnologyItem
    {
        public string DeviceID { get; set; }
        public string DeviceName { get; set; }
        public double Target { get; set; } = 150;
        public double Tolerance { get; set; } = 2.3;
        public double Ctrlline { get; set; } = 1.2;
    }


    /// <summary>
    /// Interaction logic for PgMain.xaml
    /// </summary>
    public partial class PgMain : System.Windows.Controls.Page 
    {
        public PgMain()
        {
            InitializeComponent();
            // The XAML bindings resolve against the static DBViewerModel instance, not a model
            // created for this page.
            this.DataContext = RenleTix.Core.DBViewerModel.Instance;
        }
    

        private void ButtonSelect_Click(object sender, RoutedEventArgs e)
        {
            var pageNext = new PgSelect();
            // Init runs before Navigate, so the page is set up before it is shown.
            pageNext.Init();
            this.NavigationService.Navigate(pageNext);
        }

        private void ButtonChart_Click(object sender, RoutedEventArgs e)
        {
            var pageNext = new PgChartView();
            pageNext.Init();
            this.NavigationService.Navigate(pageNext);

        }

        private void ButtonExcel_Click(object sender, RoutedEventArgs e)
        {
            var pageNext = new PgOutput();
            pageNext.Init();
            this.NavigationService.Navigate(pageNext);
        }
    }
}
