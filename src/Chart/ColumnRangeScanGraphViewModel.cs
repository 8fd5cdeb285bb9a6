/*
 * Holds the state that a chart view binds to for one ScanDataItem: axis limits, tolerance and
 * control bands, formatters, and a LiveCharts SeriesCollection with a line series of per-index
 * values and a column series of bolt values. The constructor builds the series once around two
 * fixed ChartValues collections. Init then attaches a scan item, copies its Y limits and the X
 * range, resets the paging index and count, and subscribes to the item's changes. Pre and Next
 * step Index within Count, and each index change reaches UpdatePreNextEnable through the view
 * model's own PropertyChanged event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Media;
using LiveCharts;
using LiveCharts.Configurations;
using LiveCharts.Defaults;
using LiveCharts.Wpf;
using RenleTix.Core;
using RenleTix.Core.Model;

namespace RenleTix.Chart
{
    public partial class ColumnRangeScanGraphViewModel : INotifyPropertyChanged, IDisposable
    {
        #region Range Set/Get

        /// <summary>
        /// Each setter below compares against the stored value and returns early, so
        /// PropertyChanged fires only on a real change; for double, NaN never equals itself, so
        /// assigning NaN always raises the event.
        /// </summary>
        double yMax;
        public double YMax
        {
            get { return yMax; }
            set
            {
                if (yMax == value) return;
                yMax = value;
                OnPropertyChanged(nameof(YMax));
            }
        }
        double yMin;
        public double YMin
        {
            get { return yMin; }
            set
            {
                if (yMin == value) return;
                yMin = value;
                OnPropertyChanged(nameof(YMin));
            }
        }

        double target;
        public double Target
        {
            get { return target; }
            set
            {
                if (target == value) return;
                target = value;
                OnPropertyChanged(nameof(Target));
            }
        }

        double toleranceYMax;
        public double ToleranceYMax
        {
            get { return toleranceYMax; }
            set
            {
                if (toleranceYMax == value) return;
                toleranceYMax = value;
                OnPropertyChanged(nameof(ToleranceYMax));
            }
        }

        double toleranceYMin;
        public double ToleranceYMin
        {
            get { return toleranceYMin; }
            set
            {
                if (toleranceYMin == value) return;
                toleranceYMin = value;
                OnPropertyChanged(nameof(ToleranceYMin));
            }
        }

        double ctrllineYMax;
        public double CtrllineYMax
        {
            get { return ctrllineYMax; }
            set
            {
                if (ctrllineYMax == value) return;
                ctrllineYMax = value;
                OnPropertyChanged(nameof(CtrllineYMax));
            }
        }

        double ctrllineYMin;
        public double CtrllineYMin
        {
            get { return ctrllineYMin; }
            set
            {
                if (ctrllineYMin == value) return;
                ctrllineYMin = value;
                OnPropertyChanged(nameof(CtrllineYMin));
            }
        }

        double xMax;
        public double XMax
        {
            get { return xMax; }
            set
            {
                if (xMax == value) return;
                xMax = value;
                OnPropertyChanged(nameof(XMax));
            }
        }
        double xMin;
        public double XMin
        {
            get { return xMin; }
            set
            {
                if (xMin == value) return;
                xMin = value;
                OnPropertyChanged(nameof(XMin));
            }
        }

        /// <summary>
        /// Delegate equality compares target and method, so assigning a delegate that differs in
        /// either raises PropertyChanged even if it formats the same way.
        /// </summary>
        Func<double, string> xFormatter;
        public Func<double, string> XFormatter
        {
            get { return xFormatter; }
            set
            {
                if (Equals(xFormatter, value)) return;
                xFormatter = value;
                OnPropertyChanged(nameof(XFormatter));
            }
        }
        Func<double, string> yFormatter;
        public Func<double, string> YFormatter
        {
            get { return yFormatter; }
            set
            {
                if (Equals(yFormatter, value)) return;
                yFormatter = value;
                OnPropertyChanged(nameof(YFormatter));
            }
        }
        /// <summary>
        /// Replacing Series raises PropertyChanged for the whole collection; the constructor builds
        /// it once, around Values and BoltValues.
        /// </summary>
        SeriesCollection series;
        public SeriesCollection Series
        {
            get { return series; }
            set
            {
                if (Equals(series, value)) return;
                series = value;
                OnPropertyChanged(nameof(Series));
            }
        }

        #endregion

        /// <summary>
        /// FilterColor indexes these five brushes from the highest band to the lowest: above USL,
        /// between the upper control line and USL, inside the control lines, between LSL and the
        /// lower control line, and below LSL. Their order must stay in step with FilterColor's
        /// branches.
        /// </summary>
        List<Brush> AreaColors;

        double velocity;
        public double Velocity
        {
            get { return velocity; }
            set
            {
                if (velocity == value) return;
                velocity = value;
                OnPropertyChanged(nameof(Velocity));
            }
        }
        double position;
        public double Position
        {
            get { return position; }
            set
            {
                if (position == value) return;
                position = value;
                OnPropertyChanged(nameof(Position));
            }
        }

        double average;
        public double Average
        {
            get { return average; }
            set
            {
                if (average == value) return;
                average = value;
                OnPropertyChanged(nameof(Average));
            }
        }

        double max;
        public double Max
        {
            get { return max; }
            set
            {
                if (max == value) return;
                max = value;
                OnPropertyChanged(nameof(Max));
            }
        }

        double min;
        public double Min
        {
            get { return min; }
            set
            {
                if (min == value) return;
                min = value;
                OnPropertyChanged(nameof(Min));
            }
        }

        int mix;
        public int Mix
        {
            get { return mix; }
            set
            {
                if (mix == value) return;
                mix = value;
                OnPropertyChanged(nameof(Mix));
            }
        }

        DateTime time;
        public DateTime Time
        {
            get { return time; }
            set
            {
                if (DateTime.Equals(time, value)) return;
                time = value;
                OnPropertyChanged(nameof(Time));
            }
        }

        
        /// <summary>
        /// Zero-based position within the item's MixValues; Next and Pre keep it in 0..Count-1, and
        /// each change raises the event that refreshes the Pre/Next flags.
        /// </summary>
        int index;
        public int Index
        {
            get { return index; }
            set
            {
                if (index == value) return;
                index = value;
                OnPropertyChanged(nameof(Index));
            }
        }

        /// <summary>
        /// Set by Init to the number of MixValues entries.
        /// </summary>
        int count;
        public int Count
        {
            get { return count; }
            set
            {
                if (count == value) return;
                count = value;
                OnPropertyChanged(nameof(Count));
            }
        }
        double filmBegin;
        public double FilmBegin
        {
            get { return filmBegin; }
            set
            {
                if (filmBegin == value) return;
                filmBegin = value;
                OnPropertyChanged(nameof(FilmBegin));
            }
        }

        double filmEnd;
        public double FilmEnd
        {
            get { return filmEnd; }
            set
            {
                if (filmEnd == value) return;
                filmEnd = value;
                OnPropertyChanged(nameof(FilmEnd));
            }
        }
   
        /// <summary>
        /// It subscribes to its own PropertyChanged first, so later Index changes update the
        /// Pre/Next flags. The mappers and series are created once and stay bound to the same
        /// Values and BoltValues instances.
        /// </summary>
        public ColumnRangeScanGraphViewModel()
        {
            this.PropertyChanged += ColumnRangeScanGraphViewModel_PropertyChanged;
            // FilterColor 的五个区间，从超上公差到超下公差
            AreaColors = new List<Brush> { Brushes.Red, Brushes.Orange, Brushes.Green, Brushes.Orange, Brushes.Red };
            // 横坐标为探头序号
            Mapper = Mappers.Xy<double>().X((v, i) => i).Y(v => v);
            // Each bolt column sits at the midpoint of its From..To span, so From 3 and To 7 plot
            // at x = 5. Fill passes each point to FilterColor, which reads the tolerance and
            // control-line properties at call time.
            BoltMapper = Mappers.Xy<BoltValue>().X(b => (b.From + b.To) / 2).Y(b => b.Value).Fill(FilterColor);
            Series = new SeriesCollection
            {
                new LineSeries { Values = Values, Configuration = Mapper },
                new ColumnSeries { Values = BoltValues, Configuration = BoltMapper }
            };
            // X labels show whole numbers (3.6 shows as 4), and Y labels show one decimal (2.36
            // shows as 2.4).
            XFormatter = x => x.ToString("0");
            YFormatter = y => y.ToString("0.0");
        }

        /// <summary>
        /// Only Index is watched here, and a Count change does not refresh the flags; code that
        /// changes Count calls UpdatePreNextEnable itself, as Init does.
        /// </summary>
        void ColumnRangeScanGraphViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName== nameof(Index))
            {
                UpdatePreNextEnable();
            }
        }

        /// <summary>
        /// Needs scanDataItem to be set. The control lines are symmetric about Target, so Target 10
        /// and Ctrlline 2 give 12 and 8. Target is assigned first because the control-line lines
        /// read the Target property rather than the item.
        /// </summary>
        private void UpdateY()
        {
            Target = scanDataItem.Target;
            ToleranceYMax = scanDataItem.USL;
            ToleranceYMin = scanDataItem.LSL;
            CtrllineYMax = Target + scanDataItem.Ctrlline;
            CtrllineYMin = Target - scanDataItem.Ctrlline;
            YMax = scanDataItem.YMax;
            YMin = scanDataItem.YMin;
        }

        private void UpdateX()
        {
            g_tgProcess process = DBViewerModel.Instance.tgProcess;
            // The process's begin/end pair is used only when both are present; if either is
            // missing, the axis falls back to 0 through NBolts.
            if (process.nSRBegin.HasValue && process.nSREnd.HasValue)
            {
                XMin = process.nSRBegin.Value;
                XMax = process.nSREnd.Value;
            }
            else
            {
                this.XMin = 0;
                this.XMax = DBViewerModel.Instance.NBolts;
            }
        }
        /// <summary>
        /// Order matters here. The item must be stored before UpdateY reads it. Values and
        /// BoltValues are cleared in place because Series holds these exact instances. Index = 0
        /// may fire the flag refresh while Count still holds the old value, and if Index was
        /// already 0 it fires nothing, so the explicit UpdatePreNextEnable after Count recomputes
        /// the flags correctly. The subscription is added last, after the initial state is built.
        /// </summary>
        public void Init(ScanDataItem scanDataItem)
        {
            this.scanDataItem = scanDataItem;
            UpdateY();
            UpdateX();
            Values.Clear();
            BoltValues.Clear();
            Index = 0;
            Count = scanDataItem.MixValues.Count();
            UpdatePreNextEnable();
            Update4IndexChanged();
            scanDataItem.PropertyChanged += scanDataItem_PropertyChanged;

        }

        /// <summary>
        /// Detaches from the item attached by Init, so that item's events stop reaching this view
        /// model.
        /// </summary>
        public void Dispose()
        {
            scanDataItem.PropertyChanged -= scanDataItem_PropertyChanged;
        }

        /// <summary>
        /// A change to Target, Tolerance, Ctrlline or YRangePercent re-reads every Y limit through
        /// UpdateY. A MixCuttingValues change reruns Update4IndexChanged for the current Index. Any
        /// other property name is ignored.
        /// </summary>
        void scanDataItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ScanDataItem.Target) ||
                e.PropertyName == nameof(ScanDataItem.Tolerance) ||
                e.PropertyName == nameof(ScanDataItem.Ctrlline) ||
                e.PropertyName == nameof(ScanDataItem.YRangePercent))
            {
                UpdateY();
            }
            else if (e.PropertyName == nameof(ScanDataItem.MixCuttingValues))
            {
                Update4IndexChanged();
            }
        }

        /// <summary>
        /// 左右『變圖』控制項，邏輯狀態設定
        /// </summary>
        private void UpdatePreNextEnable()
        {
            // With Count 3, Index 0 enables only Next, Index 1 enables both, and Index 2 enables
            // only Pre. Count 1 disables both, because Index 0 is neither above 0 nor below Count
            // - 1.
            if (Count == 0)
            {
                IsPreEnable = false;
                IsNextEnable = false;
            }
            else
            {
                if (Index > 0) IsPreEnable = true;
                else IsPreEnable = false;

                if (Index < Count - 1) IsNextEnable = true;
                else IsNextEnable = false;
            }
        }

        /// <summary>
        /// The setter is private, so outside code reads the flag but cannot set it; the class sets
        /// it in UpdatePreNextEnable.
        /// </summary>
        bool isPreEnable;
        public bool IsPreEnable
        {
            get { return isPreEnable; }
            private set
            {
                if (isPreEnable == value) return;
                isPreEnable = value;
                OnPropertyChanged(nameof(IsPreEnable));
            }
        }

        bool isNextEnable;
        public bool IsNextEnable
        {
            get { return isNextEnable; }
            private set
            {
                if (isNextEnable == value) return;
                isNextEnable = value;
                OnPropertyChanged(nameof(IsNextEnable));
            }
        }

        /// <summary>
        /// The bounds check keeps Index within 0..Count-1. The Index setter raises PropertyChanged,
        /// which refreshes the Pre/Next flags before Update4IndexChanged runs.
        /// </summary>
        public void Next()
        {
            if (Index < Count - 1)
            {
                Index++;
                Update4IndexChanged();
            }
        }
        /// <summary>
        /// Mirrors Next but stops at 0; the flag refresh again happens through the Index event.
        /// </summary>
        public void Pre()
        {
            if (Index > 0)
            {
                Index--;
                Update4IndexChanged();
            }
        }


        
        /// <summary>
        /// These are get-only and initialised before the constructor body, so the series created
        /// there hold these exact collections; they cannot be reassigned, only changed in content.
        /// </summary>
        ChartValues<double> Values { get; } = new ChartValues<double>();
        ChartValues<BoltValue> BoltValues { get; } = new ChartValues<BoltValue>();

        /// <summary>
        /// Typed as object. The constructor stores a LiveCharts Xy mapper here and also passes it
        /// to the series as its Configuration.
        /// </summary>
        object mapper;
        object Mapper
        {
            get { return mapper; }
            set
            {
                if (Equals(mapper, value)) return;
                mapper = value;
                OnPropertyChanged(nameof(Mapper));
            }
        }

        object boltMapper;
        object BoltMapper
        {
            get { return boltMapper; }
            set
            {
                if (Equals(boltMapper, value)) return;
                boltMapper = value;
                OnPropertyChanged(nameof(BoltMapper));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Set by Init and read by UpdateY and Dispose; it is null until Init runs.
        /// </summary>
        private ScanDataItem scanDataItem;

        private object FilterColor(BoltValue b)
        {
            if (b.Value > ToleranceYMax)
            {
                return AreaColors[0];
            }
            else if (b.Value > CtrllineYMax)
            {
                return AreaColors[1];
            }
            else if (b.Value >= CtrllineYMin)
            {
                return AreaColors[2];
            }
            else if (b.Value >= ToleranceYMin)
            {
                return AreaColors[3];
            }
            else
            {
                return AreaColors[4];
            }
        }

        /// <summary>
        /// Wraps the name in event args and forwards it to the overload below.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            // The handler is copied to a local before the null check, so an unsubscribe on another
            // thread between the check and the call cannot leave a null delegate to invoke.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, eventArgs);
        }

    }
}
