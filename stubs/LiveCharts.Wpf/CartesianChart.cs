// Stand-in for LiveCharts.Wpf's CartesianChart (not served by NuGet here). It is a renderer
// stand-in and draws nothing: it only holds the series and axes, and makes them its logical
// children so that bindings declared on them in XAML resolve against the chart's DataContext.
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace LiveCharts.Wpf
{
    public class CartesianChart : Control
    {
        public static readonly DependencyProperty SeriesProperty =
            DependencyProperty.Register(nameof(Series), typeof(SeriesCollection), typeof(CartesianChart),
                new PropertyMetadata(null, (d, e) => ((CartesianChart)d)._series.SetSource((IEnumerable)e.NewValue)));
        public static readonly DependencyProperty AxisXProperty =
            DependencyProperty.Register(nameof(AxisX), typeof(AxesCollection), typeof(CartesianChart),
                new PropertyMetadata(null, (d, e) => ((CartesianChart)d)._axisX.SetSource((IEnumerable)e.NewValue)));
        public static readonly DependencyProperty AxisYProperty =
            DependencyProperty.Register(nameof(AxisY), typeof(AxesCollection), typeof(CartesianChart),
                new PropertyMetadata(null, (d, e) => ((CartesianChart)d)._axisY.SetSource((IEnumerable)e.NewValue)));

        private readonly LogicalChildTracker _series;
        private readonly LogicalChildTracker _axisX;
        private readonly LogicalChildTracker _axisY;

        public CartesianChart()
        {
            _series = new LogicalChildTracker(this, AddLogicalChild, RemoveLogicalChild);
            _axisX = new LogicalChildTracker(this, AddLogicalChild, RemoveLogicalChild);
            _axisY = new LogicalChildTracker(this, AddLogicalChild, RemoveLogicalChild);
            AxisX = new AxesCollection();
            AxisY = new AxesCollection();
        }

        public SeriesCollection Series
        {
            get => (SeriesCollection)GetValue(SeriesProperty);
            set => SetValue(SeriesProperty, value);
        }

        public AxesCollection AxisX
        {
            get => (AxesCollection)GetValue(AxisXProperty);
            set => SetValue(AxisXProperty, value);
        }

        public AxesCollection AxisY
        {
            get => (AxesCollection)GetValue(AxisYProperty);
            set => SetValue(AxisYProperty, value);
        }

        /// <summary>
        /// LiveCharts redraws the chart here, restarting the view or forcing a full update when
        /// asked; this stub ignores both arguments and only invalidates its visual, which draws
        /// nothing.
        /// </summary>
        public void Update(bool restartView = false, bool force = false) => InvalidateVisual();

        protected override IEnumerator LogicalChildren =>
            _axisX.Children.Concat(_axisY.Children).Concat(_series.Children).GetEnumerator();
    }
}
