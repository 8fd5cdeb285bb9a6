// Stand-in for LiveCharts.Wpf axes (not served by NuGet here): axes and their sections hold their
// bindable settings only; nothing is drawn. Each axis keeps its sections as logical children.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;

namespace LiveCharts.Wpf
{
    /// <summary>
    /// LiveCharts' AxisSection also has SectionWidth, Label and Fill, among others; this stub keeps
    /// only Value, Stroke and StrokeThickness, so XAML that sets the others does not build against
    /// it.
    /// </summary>
    public class AxisSection : FrameworkElement
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register(nameof(Value), typeof(double), typeof(AxisSection));
        public static readonly DependencyProperty StrokeProperty =
            DependencyProperty.Register(nameof(Stroke), typeof(Brush), typeof(AxisSection));
        public static readonly DependencyProperty StrokeThicknessProperty =
            DependencyProperty.Register(nameof(StrokeThickness), typeof(double), typeof(AxisSection), new PropertyMetadata(1d));

        public double Value
        {
            get => (double)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public Brush Stroke
        {
            get => (Brush)GetValue(StrokeProperty);
            set => SetValue(StrokeProperty, value);
        }

        public double StrokeThickness
        {
            get => (double)GetValue(StrokeThicknessProperty);
            set => SetValue(StrokeThicknessProperty, value);
        }
    }

    public class SectionsCollection : ObservableCollection<AxisSection> { }

    public class AxesCollection : ObservableCollection<Axis> { }

    /// <summary>
    /// LiveCharts' Axis also has Labels, Separator and ShowLabels, among others; this stub has only
    /// the five properties below.
    /// </summary>
    public class Axis : FrameworkElement
    {
        public static readonly DependencyProperty MinValueProperty =
            DependencyProperty.Register(nameof(MinValue), typeof(double), typeof(Axis), new PropertyMetadata(double.NaN));
        public static readonly DependencyProperty MaxValueProperty =
            DependencyProperty.Register(nameof(MaxValue), typeof(double), typeof(Axis), new PropertyMetadata(double.NaN));
        public static readonly DependencyProperty LabelFormatterProperty =
            DependencyProperty.Register(nameof(LabelFormatter), typeof(Func<double, string>), typeof(Axis));
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register(nameof(Title), typeof(string), typeof(Axis));
        public static readonly DependencyProperty SectionsProperty =
            DependencyProperty.Register(nameof(Sections), typeof(SectionsCollection), typeof(Axis),
                new PropertyMetadata(null, (d, e) => ((Axis)d)._sections.SetSource((IEnumerable)e.NewValue)));

        private readonly LogicalChildTracker _sections;

        public Axis()
        {
            _sections = new LogicalChildTracker(this, AddLogicalChild, RemoveLogicalChild);
            Sections = new SectionsCollection();
        }

        public double MinValue
        {
            get => (double)GetValue(MinValueProperty);
            set => SetValue(MinValueProperty, value);
        }

        public double MaxValue
        {
            get => (double)GetValue(MaxValueProperty);
            set => SetValue(MaxValueProperty, value);
        }

        public Func<double, string> LabelFormatter
        {
            get => (Func<double, string>)GetValue(LabelFormatterProperty);
            set => SetValue(LabelFormatterProperty, value);
        }

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public SectionsCollection Sections
        {
            get => (SectionsCollection)GetValue(SectionsProperty);
            set => SetValue(SectionsProperty, value);
        }

        protected override IEnumerator LogicalChildren => _sections.Children.GetEnumerator();
    }
}
