// Stand-in for LiveCharts.Wpf series (not served by NuGet here): the series elements hold their
// bindable settings only; nothing is drawn.
using System.Collections;
using System.Windows;
using System.Windows.Media;

namespace LiveCharts.Wpf
{
    public abstract class Series : FrameworkElement
    {
        public static readonly DependencyProperty ValuesProperty =
            DependencyProperty.Register(nameof(Values), typeof(IEnumerable), typeof(Series));
        public static readonly DependencyProperty ConfigurationProperty =
            DependencyProperty.Register(nameof(Configuration), typeof(object), typeof(Series));
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register(nameof(Title), typeof(string), typeof(Series));
        public static readonly DependencyProperty FillProperty =
            DependencyProperty.Register(nameof(Fill), typeof(Brush), typeof(Series));
        public static readonly DependencyProperty StrokeProperty =
            DependencyProperty.Register(nameof(Stroke), typeof(Brush), typeof(Series));

        public IEnumerable Values
        {
            get => (IEnumerable)GetValue(ValuesProperty);
            set => SetValue(ValuesProperty, value);
        }

        public object Configuration
        {
            get => GetValue(ConfigurationProperty);
            set => SetValue(ConfigurationProperty, value);
        }

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public Brush Fill
        {
            get => (Brush)GetValue(FillProperty);
            set => SetValue(FillProperty, value);
        }

        public Brush Stroke
        {
            get => (Brush)GetValue(StrokeProperty);
            set => SetValue(StrokeProperty, value);
        }
    }

    /// <summary>
    /// These classes are empty in this stub, so nothing is plotted. In LiveCharts these series draw
    /// their points and add settings such as LineSmoothness and MaxColumnWidth.
    /// </summary>
    public class LineSeries : Series { }

    public class ColumnSeries : Series { }
}
