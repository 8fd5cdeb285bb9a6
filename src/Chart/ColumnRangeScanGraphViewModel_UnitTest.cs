/*
 * Holds the state behind a column-range chart: axis bounds, target, tolerance and control-line
 * levels, axis label formatters, the series collection and readout values such as velocity,
 * position, average, max, min, time and index. Every public property stores a private field and,
 * when the new value differs, calls RaisePropertyChanged with a shared event-args object from
 * PropertyNames, so a bound view refreshes only on real changes. Colors sorts a BoltValue into one
 * of five bands bounded by the tolerance and control-line properties and returns the matching
 * brush from AreaColors, so those four levels must be set before colouring is meaningful.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Media;
using LiveCharts;
using LiveCharts.Defaults;
using LiveCharts.Wpf;
using RenleTix.Core;
using RenleTix.Commons;
using Brushes = System.Windows.Media.Brushes;

namespace RenleTix.Chart
{
    public class ColumnRangeScanGraphViewModel_UnitTest : INotifyPropertyChanged
    {
        private double ymax;
        private double ymin;
        private double target;
        private double toleranceYMax;
        private double toleranceYMin;
        private double ctrllineYMax;
        private double ctrllineYMin;
        private double xmax;
        private double xmin;
        private Func<double, string> xFormatter;
        private Func<double, string> yFormatter;
        private SeriesCollection series;
        private double velocity;
        private double position;
        private double average;
        private double max;
        private double min;
        private int mix;
        private DateTime time;
        private int index;
        private int count;
        private bool isPreEnable;
        private bool isNextEnable;
        private object mapper;
        private object boltMapper;

        public double YMax
        {
            get { return ymax; }
            set
            {
                // The comparison is exact, so assigning the same number again raises nothing; NaN
                // never equals itself, though, so assigning NaN raises PropertyChanged on every
                // set. The other double and int setters below follow the same guard.
                if (ymax == value) return;
                ymax = value;
                RaisePropertyChanged(PropertyNames.YMax);
            }
        }

        public double YMin
        {
            get { return ymin; }
            set
            {
                if (ymin == value) return;
                ymin = value;
                RaisePropertyChanged(PropertyNames.YMin);
            }
        }

        public double Target
        {
            get { return target; }
            set
            {
                if (target == value) return;
                target = value;
                RaisePropertyChanged(PropertyNames.Target);
            }
        }
        /// <summary>
        /// Upper tolerance limit; Colors puts any value strictly above it in the top band, index 0.
        /// </summary>
        public double ToleranceYMax
        {
            get { return toleranceYMax; }
            set
            {
                if (toleranceYMax == value) return;
                toleranceYMax = value;
                RaisePropertyChanged(PropertyNames.ToleranceYMax);
            }
        }

        public double ToleranceYMin
        {
            get { return toleranceYMin; }
            set
            {
                if (toleranceYMin == value) return;
                toleranceYMin = value;
                RaisePropertyChanged(PropertyNames.ToleranceYMin);
            }
        }
        /// <summary>
        /// Inner edges of the colour bands: in Colors, a value above CtrllineYMax but not above
        /// ToleranceYMax gets index 1, and a value from CtrllineYMin up to CtrllineYMax inclusive
        /// gets index 2.
        /// </summary>
        public double CtrllineYMax
        {
            get { return ctrllineYMax; }
            set
            {
                if (ctrllineYMax == value) return;
                ctrllineYMax = value;
                RaisePropertyChanged(PropertyNames.CtrllineYMax);
            }
        }

        public double CtrllineYMin
        {
            get { return ctrllineYMin; }
            set
            {
                if (ctrllineYMin == value) return;
                ctrllineYMin = value;
                RaisePropertyChanged(PropertyNames.CtrllineYMin);
            }
        }

        public double XMax
        {
            get { return xmax; }
            set
            {
                if (xmax == value) return;
                xmax = value;
                RaisePropertyChanged(PropertyNames.XMax);
            }
        }
        public double XMin
        {
            get { return xmin; }
            set
            {
                if (xmin == value) return;
                xmin = value;
                RaisePropertyChanged(PropertyNames.XMin);
            }
        }

        public Func<double, string> XFormatter
        {
            get { return xFormatter; }
            set
            {
                // Delegate Equals compares target and method, so assigning a delegate equal to the
                // current one raises no notification, while a different lambda does.
                if (Equals(xFormatter, value)) return;
                xFormatter = value;
                RaisePropertyChanged(PropertyNames.XFormatter);
            }
        }
        public Func<double, string> YFormatter
        {
            get { return yFormatter; }
            set
            {
                if (Equals(yFormatter, value)) return;
                yFormatter = value;
                RaisePropertyChanged(PropertyNames.YFormatter);
            }
        }
        private object Mapper
        {
            get { return mapper; }
            set
            {
                // Equals on object uses the runtime type's Equals, which is reference equality
                // unless that type overrides it.
                if (Equals(mapper, value)) return;
                mapper = value;
                RaisePropertyChanged(PropertyNames.Mapper);
            }
        }
        private object BoltMapper
        {
            get { return boltMapper; }
            set
            {
                if (Equals(boltMapper, value)) return;
                boltMapper = value;
                RaisePropertyChanged(PropertyNames.BoltMapper);
            }
        }
        /// <summary>
        /// Get-only auto-properties can be assigned only during construction; the collections they
        /// hold stay mutable.
        /// </summary>
        private ChartValues<double> Values { get; }
        private ChartValues<BoltValue> BoltValues { get; }
        public SeriesCollection Series
        {
            get { return series; }
            set
            {
                // Only replacing the SeriesCollection instance raises Series; adding to or
                // removing from the existing collection does not pass through this setter.
                if (Equals(series, value)) return;
                series = value;
                RaisePropertyChanged(PropertyNames.Series);
            }
        }
        /// <summary>
        /// Colors indexes this list from 0 to 4, so it needs at least five brushes, ordered from
        /// the band above upper tolerance down to the band below lower tolerance.
        /// </summary>
        private List<Brush> AreaColors;

        public double Velocity
        {
            get { return velocity; }
            set
            {
                if (velocity == value) return;
                velocity = value;
                RaisePropertyChanged(PropertyNames.Velocity);
            }
        }

        public double Position
        {
            get { return position; }
            set
            {
                if (position == value) return;
                position = value;
                RaisePropertyChanged(PropertyNames.Position);
            }
        }

        public double Average
        {
            get { return average; }
            set
            {
                if (average == value) return;
                average = value;
                RaisePropertyChanged(PropertyNames.Average);
            }
        }

        public double Max
        {
            get { return max; }
            set
            {
                if (max == value) return;
                max = value;
                RaisePropertyChanged(PropertyNames.Max);
            }
        }

        public double Min
        {
            get { return min; }
            set
            {
                if (min == value) return;
                min = value;
                RaisePropertyChanged(PropertyNames.Min);
            }
        }

        public int Mix
        {
            get { return mix; }
            set
            {
                if (mix == value) return;
                mix = value;
                RaisePropertyChanged(PropertyNames.Mix);
            }
        }

        public DateTime Time
        {
            get { return time; }
            set
            {
                // DateTime equality compares ticks only, so two times that differ only in Kind
                // count as equal and raise nothing.
                if (Equals(time, value)) return;
                time = value;
                RaisePropertyChanged(PropertyNames.Time);
            }
        }

        public int Index
        {
            get { return index; }
            set
            {
                if (index == value) return;
                index = value;
                RaisePropertyChanged(PropertyNames.Index);
            }
        }

        /// <summary>
        /// Both setters are private, so outside code can read these flags but only this class can
        /// change them.
        /// </summary>
        public bool IsPreEnable { get { return isPreEnable; } private set { if (isPreEnable == value) return; isPreEnable = value; RaisePropertyChanged(PropertyNames.IsPreEnable); } }
        public bool IsNextEnable { get { return isNextEnable; } private set { if (isNextEnable == value) return; isNextEnable = value; RaisePropertyChanged(PropertyNames.IsNextEnable); } }

        public int Count
        {
            get
            {
                return count;
            }

            set
            {
                if (count == value) return;
                count = value;
                RaisePropertyChanged(PropertyNames.Count);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Returns the brush for the band a value falls in. Example with ToleranceYMax 10,
        /// CtrllineYMax 8, CtrllineYMin 4, ToleranceYMin 2: 10.5 gives index 0, 9 gives 1, 8 gives
        /// 2 (it is not above 8), 2 gives 3, and 1.9 gives 4.
        /// </summary>
        private object Colors(BoltValue b)
        {
            // The checks must run top down: each branch relies on the earlier ones having failed,
            // so the upper edges are exclusive and the lower edges inclusive.
            if (b.Value > ToleranceYMax)
            {
                // 超上公差
                return AreaColors[0];
            }
            else if (b.Value > CtrllineYMax)
            {
                // 控制线到上公差
                return AreaColors[1];
            }
            else if (b.Value >= CtrllineYMin)
            {
                // 中心到控制线
                return AreaColors[2];
            }
            else if (b.Value >= ToleranceYMin)
            {
                // 下公差到中心
                return AreaColors[3];
            }
            else
            {
                // 超下公差
                return AreaColors[4];
            }
        }

        /// <summary>
        /// The event is read once into a local, so the null check and the invoke use the same
        /// delegate list. Callers pass an event-args object from PropertyNames rather than a property name
        /// string.
        /// </summary>
        protected void RaisePropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            PropertyChangedEventHandler handler = PropertyChanged;

            handler?.Invoke(this, eventArgs);
        }
    }
}
