/*
 * Holds one device's measurement series for a LiveCharts chart, together with its display settings
 * and summary figures, and raises PropertyChanged on each change so bound views refresh. Values is
 * the series the chart draws. The constructor gives it a mapper that places each Record by its
 * position in the list on X and its MValue on Y, and sets FormatTime as the X label formatter.
 * Target and Tolerance feed four computed bounds that have no backing field, so the setters of
 * Target and Tolerance also announce those bounds. Max, Min, Average, Sigma3 and IsError are
 * stored as assigned, and nothing here derives them from Values.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Media;
using LiveCharts;
using LiveCharts.Configurations;

namespace RenleTix.Core
{
    public partial class RecordCollection : INotifyPropertyChanged
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _deviceID;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _deviceName;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double _target;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double _tolerance;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _isVisibile;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Brush _color;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double _max;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double _min;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double _average;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private double _sigma3;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _isError;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private object _mapper;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Func<double, string> _xFormatter;

        public event PropertyChangedEventHandler PropertyChanged;
        public string DeviceID
        {
            get => _deviceID;
            set
            {
                // string.Equals is an ordinal comparison, and two nulls count as equal.
                // Re-assigning the same text therefore raises no event.
                if (string.Equals(_deviceID, value))
                {
                    return;
                }
                _deviceID = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(DeviceID)));
            }
        }

        public string DeviceName
        {
            get => _deviceName;
            set
            {
                if (string.Equals(_deviceName, value))
                {
                    return;
                }
                _deviceName = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(DeviceName)));
            }
        }
        public double Target
        {
            get => _target;
            set
            {
                // With ==, NaN never equals NaN. Assigning NaN again therefore passes this check
                // and raises all five notifications each time.
                if (_target == value)
                {
                    return;
                }
                _target = value;
                // YMax, YMin, ToleranceMax and ToleranceMin are computed from Target on every
                // read. Without these notifications, bound axes and tolerance lines would keep
                // showing stale values.
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(YMax)));
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(YMin)));
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.ToleranceMax)));
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.ToleranceMin)));
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Target)));
            }
        }
        public double Tolerance
        {
            get => _tolerance;
            set
            {
                if (_tolerance == value)
                {
                    return;
                }
                // The same cascade as in Target applies, because all four bounds also depend on
                // Tolerance.
                _tolerance = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(YMax)));
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(YMin)));
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.ToleranceMax)));
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.ToleranceMin)));
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Tolerance)));
            }
        }

        public bool IsVisibile
        {
            get => _isVisibile;
            set
            {
                if (_isVisibile == value)
                {
                    return;
                }
                _isVisibile = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsVisibile)));
            }
        }
        public Brush ColorBrush 
        { 
            get => _color;
            set
            {
                // Inside the class this resolves to static object.Equals, so null compared with
                // null counts as unchanged. Otherwise the Brush's own Equals decides.
                if (Equals(_color, value))
                {
                    return;
                }
                _color = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(ColorBrush)));
            }
        }

        public double YMax 
        {
            get
            {
                // NaN comes back when either input is NaN or Tolerance is zero or negative, which
                // leaves a plot with no bounds. For example, Target 10 and Tolerance 0.5 give YMax
                // 11.
                if (double.IsNaN(this.Target) || double.IsNaN(this.Tolerance) || this.Tolerance <= 0) return double.NaN;
                return this.Target + (this.Tolerance * 2);
            }
        }
        public double YMin
        {
            get
            {
                // Uses the same guard as YMax, so both axis limits are NaN together. Target 10 and
                // Tolerance 0.5 give YMin 9, two tolerances below the target.
                if (double.IsNaN(this.Target) || double.IsNaN(this.Tolerance) || this.Tolerance <= 0) return double.NaN;
                return this.Target - (this.Tolerance * 2);
            }

        }
        public double ToleranceMax
        {
            get
            {
                // This is the band one tolerance above the target, inside the YMax axis limit.
                // Target 10 and Tolerance 0.5 give 10.5.
                if (double.IsNaN(this.Target) || double.IsNaN(this.Tolerance) || this.Tolerance <= 0) return double.NaN;
                return this.Target + this.Tolerance;
            }
        }
        public double ToleranceMin
        {
            get
            {
                // Target 10 and Tolerance 0.5 give 9.5. It returns NaN under the same conditions
                // as the other three bounds.
                if (double.IsNaN(this.Target) || double.IsNaN(this.Tolerance) || this.Tolerance <= 0) return double.NaN;
                return this.Target - this.Tolerance;
            }
        }
        /// <summary>
        /// The statistics setters only store and notify. Whoever fills Values has to assign them as
        /// well.
        /// </summary>
        public double Max
        {
            get => _max;
            set
            {
                if (_max == value)
                {
                    return;
                }
                _max = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Max)));
            }
        }
        public double Min
        {
            get => _min;
            set
            {
                if (_min == value)
                {
                    return;
                }
                _min = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Min)));
            }
        }
        public double Average
        {
            get => _average;
            set
            {
                if (_average == value)
                {
                    return;
                }
                _average = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Average)));
            }
        }
        public double Sigma3
        {
            get => _sigma3;
            set
            {
                if (_sigma3 == value)
                {
                    return;
                }
                _sigma3 = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Sigma3)));
            }
        }
        /// <summary>
        /// The flag is stored and announced only, and nothing in this class sets it.
        /// </summary>
        public bool IsError
        {
            get => this._isError;
            set
            {
                if (_isError == value)
                {
                    return;
                }
                _isError = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsError)));
            }
        }
        /// <summary>
        /// The property is typed object and has a private setter, so only this class assigns it,
        /// and that happens once, in the constructor.
        /// </summary>
        public object Mapper
        {
            get => _mapper;
            private set
            {
                if (object.Equals(_mapper, value))
                {
                    return;
                }
                _mapper = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs(nameof(Mapper)));
            }
        }
        /// <summary>
        /// The collection is created once and cannot be replaced, so no PropertyChanged is raised
        /// for it. Changes to the series reach the chart through the collection's own change
        /// notifications.
        /// </summary>
        public ChartValues<Record> Values { get; } = new ChartValues<Record>();
        public Func<double, string> XFormatter
        {
            get => _xFormatter;
            set
            {
                // Delegates compare equal when they point to the same method on the same target.
                // Assigning the same method group again raises nothing.
                if (Equals(_xFormatter, value))
                {
                    return;
                }
                _xFormatter = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(this.XFormatter)));
            }
        }
        public RecordCollection()
        {
            // X is the record's index in Values, not a timestamp, so the third record plots at x =
            // 2. Removing an earlier record moves every later point one step left.
            this.Mapper = Mappers.Xy<Record>()
                .X((value, index) => index)   
                .Y((value) => value.MValue);   

            // The formatter receives the numeric X value, which is the index set by the mapper
            // above.
            this.XFormatter = FormatTime;
        }

        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            // The null-conditional call means raising with no subscribers does nothing. It also
            // reads the handler once, so one that unsubscribes meanwhile cannot cause a null call.
            this.PropertyChanged?.Invoke(this, eventArgs);
        }

    }
}
