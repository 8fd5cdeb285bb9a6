/*
 * Keeps a histogram view model in step with one ScanDataItem and with the shared DBViewerModel,
 * exposing limits, axis ranges and statistics as bindable properties. Init stores the item, copies
 * its target, tolerance and control-line limits into the axis properties through UpdateX, builds
 * one visibility toggle per CuttingMap entry through InitBoltSelect, then calls UpdateValues and
 * subscribes to both sources. Limit changes on the item rerun only UpdateX. Changes to its
 * MixCuttingValues, to DBViewerModel.Step, or to any toggle's IsVisible rerun UpdateValues.
 * Dispose detaches the two source subscriptions, and the file also holds a second class with the
 * same statistic properties but no source.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using LiveCharts;
using LiveCharts.Configurations;
using LiveCharts.Defaults;
using System.ComponentModel;
using RenleTix.Core;

namespace RenleTix.Chart
{
    /// <summary>
    /// 直方图模型
    /// </summary>
    public partial class HistogramGraphViewModel : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Backing fields for the bindable properties below. Each setter compares the new value
        /// with == and returns early on equality, so PropertyChanged is raised only on a real
        /// change. A NaN never equals itself, so assigning NaN raises the event every time.
        /// </summary>
        private double _target;
        private double _toleranceMax;
        private double _toleranceMin;
        private double _ctrllineMax;
        private double _ctrllineMin;
        private double _xMin;
        private double _xMax;
        private double _yMin;
        private double _yMax;
        /// <summary>
        /// The XFormatter setter compares with Equals, so assigning a delegate with the same target
        /// and method counts as no change and raises nothing.
        /// </summary>
        private Func<double, string> _xFormatter;
        public SeriesCollection Series { get; }
        public ObservableCollection<SeriesInfo> SeriesInfos { get; }
        private double _average;
        private double _cPK;
        private double _sigma3;
        private double _tolerancePercent;
        private double _ctrllinePercent;
        /// <summary>
        /// Point lists in LiveCharts XY form, one point per X position.
        /// </summary>
        private ChartValues<XY> Values;
        private ChartValues<XY> NormValues;
        /// <summary>
        /// Step and TotalCount have private setters, so only this class can change them. TotalCount
        /// is also the divisor used by NormXY.
        /// </summary>
        private double _step;
        private int _totalCount;

        /// <summary>
        /// 目标
        /// </summary>
        public double Target { get => _target; set { if (_target == value) return; _target = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(Target))); } }

        /// <summary>
        /// 公差上限
        /// </summary>
        public double ToleranceMax { get => _toleranceMax; set { if (_toleranceMax == value) return; _toleranceMax = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(ToleranceMax))); } }

        /// <summary>
        /// 公差下限
        /// </summary>
        public double ToleranceMin { get => _toleranceMin; set { if (_toleranceMin == value) return; _toleranceMin = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(ToleranceMin))); } }

        /// <summary>
        /// 控制线上限
        /// </summary>
        public double CtrllineMax { get => _ctrllineMax; set { if (_ctrllineMax == value) return; _ctrllineMax = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(CtrllineMax))); } }

        /// <summary>
        /// 控制线下限
        /// </summary>
        public double CtrllineMin { get => _ctrllineMin; set { if (_ctrllineMin == value) return; _ctrllineMin = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(CtrllineMin))); } }

        /// <summary>
        /// X轴范围最小值
        /// </summary>
        public double XMin { get => _xMin; set { if (_xMin == value) return; _xMin = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(XMin))); } }

        /// <summary>
        /// X轴范围最大值
        /// </summary>
        public double XMax { get => _xMax; set { if (_xMax == value) return; _xMax = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(XMax))); } }

        /// <summary>
        /// Y轴范围最小值
        /// </summary>
        public double YMin { get => _yMin; set { if (_yMin == value) return; _yMin = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(YMin))); } }

        /// <summary>
        /// Y轴范围最大值
        /// </summary>
        public double YMax { get => _yMax; set { if (_yMax == value) return; _yMax = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(YMax))); } }

        /// <summary>
        /// X坐标轴数字转换格式化
        /// </summary>
        public Func<double, string> XFormatter { get => _xFormatter; set { if (Equals(_xFormatter, value)) return; _xFormatter = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(XFormatter))); } }

        /// <summary>
        /// 浮动平均值
        /// </summary>
        public double Average { get => _average; set { if (_average == value) return; _average = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(Average))); } }

        /// <summary>
        /// CPK工序能力系数
        /// </summary>
        public double CPK { get => _cPK; set { if (_cPK == value) return; _cPK = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(CPK))); } }

        /// <summary>
        /// 3个标准差
        /// </summary>
        public double Sigma3 { get => _sigma3; set { if (_sigma3 == value) return; _sigma3 = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(Sigma3))); } }

        /// <summary>
        /// 合格率（公差范围）
        /// </summary>
        public double TolerancePercent { get => _tolerancePercent; set { if (_tolerancePercent == value) return; _tolerancePercent = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(TolerancePercent))); } }

        /// <summary>
        /// 合格率（控制线范围）
        /// </summary>
        public double CtrllinePercent { get => _ctrllinePercent; set { if (_ctrllinePercent == value) return; _ctrllinePercent = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(CtrllinePercent))); } }

        /// <summary>
        /// XY点图配置
        /// </summary>
        private object _mapper;
        /// <summary>
        /// Source item set by Init and read by UpdateX. Dispose detaches its event through this
        /// field, so it must be non-null by then.
        /// </summary>
        private ScanDataItem scanDataItem;

        private object Mapper { get => _mapper; set { if (Equals(_mapper, value)) return; _mapper = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(Mapper))); } }

        /// <summary>
        /// 步长
        /// </summary>
        public double Step { get => _step; private set { if (_step == value) return; _step = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(Step))); } }

        /// <summary>
        /// 标定凿数
        /// </summary>
        public int TotalCount { get => _totalCount; private set { if (_totalCount == value) return; _totalCount = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(TotalCount))); } }

        /// <summary>
        /// 事件
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init(ScanDataItem scanDataItem)
        {
            // The item is stored before UpdateX runs, because UpdateX reads every limit from this
            // field.
            this.scanDataItem = scanDataItem;
            UpdateX();
            // Toggles are rebuilt before UpdateValues, so the first value pass sees one visible
            // entry per CuttingMap row.
            InitBoltSelect();
            UpdateValues();

            // Subscriptions are made only after the first full computation, so every later change
            // starts from a filled-in state.
            scanDataItem.PropertyChanged += ScanDataItem_PropertyChanged;

            // DBViewerModel.Instance is shared and outlives this object, and its handler list
            // keeps this view model reachable until Dispose removes the handler.
            DBViewerModel.Instance.PropertyChanged += Instance_PropertyChanged;
        }

        /// <summary>
        /// Routes item changes by property name. Any name not listed here is ignored.
        /// </summary>
        private void ScanDataItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A change to target, tolerance, control line or Y range only resets limits and axis
            // range through UpdateX. It does not rerun UpdateValues.
            if (e.PropertyName == nameof(ScanDataItem.Target)
            || e.PropertyName == nameof(ScanDataItem.Tolerance)
            || e.PropertyName == nameof(ScanDataItem.Ctrlline)
            || e.PropertyName == nameof(ScanDataItem.YRangePercent))
            {
                UpdateX();
            }
            else if (e.PropertyName == nameof(ScanDataItem.MixCuttingValues))
            {
                // A new MixCuttingValues may change the number of CuttingMap rows, so the toggles
                // are rebuilt before the values are recomputed.
                InitBoltSelect();
                UpdateValues();
            }
        }

        private void Instance_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change to the shared Step triggers a recompute. Other DBViewerModel
            // properties are ignored here.
            if (e.PropertyName == nameof(DBViewerModel.Step))
            {
                UpdateValues();
            }
        }
       
        /// <summary>
        /// Rebuilds SeriesInfos from scratch with one entry per CuttingMap row. For three rows this
        /// gives BoltIndex 0, 1 and 2, titled "0", "1" and "2", each with a foreground color picked
        /// by index and all starting visible.
        /// </summary>
        private void InitBoltSelect()
        {
            // Clearing first stops a rebuild from stacking duplicate entries. The
            // ObservableCollection raises a Reset, then one Add per new entry.
            SeriesInfos.Clear();
            for (int i = 0; i < DBViewerModel.Instance.CuttingMap.Count(); i++) // 类型切凿表的条数
            {
                var info = new SeriesInfo
                {
                    BoltIndex = i,
                    Title = string.Format("{0}", i),
                    Fill = Themes.Styles.GetForeground(i),
                    IsVisible = true
                };
                SeriesInfos.Add(info);
                // Each new entry gets its own handler, so toggling any entry's IsVisible reruns
                // UpdateValues. Other property changes on an entry are ignored.
                info.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == nameof(SeriesInfo.IsVisible))
                    {
                        UpdateValues();
                    }
                };
            }
        }
        
        /// <summary>
        /// Copies the reference values and the axis range from the item. For example, Target 10
        /// with Ctrlline 0.1 gives CtrllineMax 10.1 and CtrllineMin 9.9.
        /// </summary>
        private void UpdateX()
        {
            Target = scanDataItem.Target;
            ToleranceMax = scanDataItem.USL;
            ToleranceMin = scanDataItem.LSL;
            // Reads the Target property just set above, so the order of these lines matters:
            // moving this line up would build the control lines around the old target.
            CtrllineMax = Target + scanDataItem.Ctrlline;
            CtrllineMin = Target - scanDataItem.Ctrlline;

            // The item's Y range becomes this chart's X range, since the measured value runs along
            // the histogram's horizontal axis.
            XMax = scanDataItem.YMax;
            XMin = scanDataItem.YMin;
        }

        /// <summary>
        /// Init must have run first, because scanDataItem is dereferenced here.
        /// </summary>
        public void Dispose()
        {
            
            DBViewerModel.Instance.PropertyChanged -= Instance_PropertyChanged;
            scanDataItem.PropertyChanged -= ScanDataItem_PropertyChanged;
        }

        /// <summary>
        /// Turns a count into a share of TotalCount. For example, Y 4 with TotalCount 200 gives
        /// 0.02. With TotalCount 0 the double division gives infinity or NaN.
        /// </summary>
        private XY NormXY(XY xy) => new XY(xy.X, xy.Y / TotalCount);
        /// <summary>
        /// Both bounds are inclusive. With limits 9.8 and 10.2, a value of exactly 10.2 counts as
        /// within tolerance.
        /// </summary>
        private bool IsTolerance(double d) => d <= ToleranceMax && d >= ToleranceMin;
        private bool IsCtrlline(double d) => d <= CtrllineMax && d >= CtrllineMin;

        /// <summary>
        /// The null-conditional call makes raising the event harmless when nothing is subscribed.
        /// </summary>
        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            PropertyChanged?.Invoke(this, eventArgs);
        }
    }

    /// <summary>
    /// Separate class holding the same target, limit and statistic properties with the same
    /// early-return setters. It has no Init, axis range, Step, TotalCount or subscriptions, so its
    /// values change only when callers assign them.
    /// </summary>
    public class HistogramGraphViewModel_UnitTest : INotifyPropertyChanged
    {
        private double _target;
        private double _toleranceMax;
        private double _toleranceMin;
        private double _ctrllineMax;
        private double _ctrllineMin;
        private Func<double, string> _xFormatter;
        public SeriesCollection Series { get; }
        public ObservableCollection<SeriesInfo> SeriesInfos { get; }
        private double _average;
        private double _cPK;
        private double _sigma3;
        private double _tolerancePercent;
        private double _ctrllinePercent;
        private ChartValues<XY> Values;

        /// <summary>
        /// 目标
        /// </summary>
        public double Target { get => _target; set { if (_target == value) return; _target = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(Target))); } }

        /// <summary>
        /// 公差上限
        /// </summary>
        public double ToleranceMax { get => _toleranceMax; set { if (_toleranceMax == value) return; _toleranceMax = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(ToleranceMax))); } }

        /// <summary>
        /// 公差下限
        /// </summary>
        public double ToleranceMin { get => _toleranceMin; set { if (_toleranceMin == value) return; _toleranceMin = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(ToleranceMin))); } }

        /// <summary>
        /// 控制线上限
        /// </summary>
        public double CtrllineMax { get => _ctrllineMax; set { if (_ctrllineMax == value) return; _ctrllineMax = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(CtrllineMax))); } }

        /// <summary>
        /// 控制线下限
        /// </summary>
        public double CtrllineMin { get => _ctrllineMin; set { if (_ctrllineMin == value) return; _ctrllineMin = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(CtrllineMin))); } }

        /// <summary>
        /// X坐标轴数字转换格式化
        /// </summary>
        public Func<double, string> XFormatter { get => _xFormatter; set { if (Equals(_xFormatter, value)) return; _xFormatter = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(XFormatter))); } }

        /// <summary>
        /// 浮动平均值
        /// </summary>
        public double Average { get => _average; set { if (_average == value) return; _average = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(Average))); } }

        /// <summary>
        /// CPK工序能力系数
        /// </summary>
        public double CPK { get => _cPK; set { if (_cPK == value) return; _cPK = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(CPK))); } }

        /// <summary>
        /// 3个标准差
        /// </summary>
        public double Sigma3 { get => _sigma3; set { if (_sigma3 == value) return; _sigma3 = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(Sigma3))); } }

        /// <summary>
        /// 合格率（公差范围）
        /// </summary>
        public double TolerancePercent { get => _tolerancePercent; set { if (_tolerancePercent == value) return; _tolerancePercent = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(TolerancePercent))); } }

        /// <summary>
        /// 合格率（控制线范围）
        /// </summary>
        public double CtrllinePercent { get => _ctrllinePercent; set { if (_ctrllinePercent == value) return; _ctrllinePercent = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(CtrllinePercent))); } }

        /// <summary>
        /// XY点图配置
        /// </summary>
        private object _mapper;

        private object Mapper { get => _mapper; set { if (Equals(_mapper, value)) return; _mapper = value; OnPropertyChanged(new PropertyChangedEventArgs(nameof(Mapper))); } }

        /// <summary>
        /// 事件
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            PropertyChanged?.Invoke(this, eventArgs);
        }
    }
}
