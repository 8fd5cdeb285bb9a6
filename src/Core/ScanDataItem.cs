/*
 * Holds one device's measurement rows and their per-bolt cutting values, and computes histograms,
 * trends and summary statistics from them for display. MixCuttingValues has one row of bolt values
 * per record. GetTrend reads Values and MixCuttingAverages at the same index as each row, so the
 * three lists must stay aligned. Target, Tolerance and YRangePercent set the limits USL/LSL and
 * the chart range YMax/YMin. Their setters also raise change events for those derived properties,
 * which have no setters. UpdateStatistics has to be called again after the values, Target,
 * Tolerance or Ctrlline change, because the statistic properties are only stored results. The
 * parameterless GetHistogram takes its bin width from DBViewerModel.Instance.Step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Windows;
using System.ComponentModel;

namespace RenleTix.Core
{
    public class ScanDataItem : INotifyPropertyChanged
    {
        /// <summary>
        /// Record rows; GetTrend reads index i here for each row it emits, so this list needs at
        /// least as many entries as the list the trend loop walks.
        /// </summary>
        public List<Model.lc_tgRecord> Values { get; } = new List<Model.lc_tgRecord>();
        public List<Double[]> MixValues { get; } = new List<Double[]>();



        private string deviceID = "";
        private String deviceName = "";
        /// <summary>
        /// Multiplier of Tolerance that sets the chart range; at 0, YMax and YMin both equal
        /// Target.
        /// </summary>
        private Double yRangePercent = 0f;
        private Double target = 0;
        private Double tolerance = 0;
        private Double ctrlline = 0;


        private int totalCount = 0;
        private Double average = 0;
        private Double sigma3 = 0;
        private Double cpk = 0;
        private Double tolerancePercent  = 0;
        private Double ctrllinePercent = 0;
        private Double[] mixValuesAverage = null;
        private Double[] mixCuttingValuesAverage = null;

        public event PropertyChangedEventHandler PropertyChanged;

        public string DeviceID
        {
            get
            {
                return deviceID;
            }

            set
            {
                if (string.Equals(deviceID, value, StringComparison.Ordinal))
                    return;
                deviceID = value;
                NotifyPropertyChanged("DeviceID");
            }
        }

        public String DeviceName
        {
            get
            {
                return deviceName;
            }

            set
            {
                if (string.Equals(deviceName, value, StringComparison.Ordinal))
                    return;
                deviceName = value;
                NotifyPropertyChanged("DeviceName");
            }
        }

        public Double YRangePercent
        {
            get
            {
                return yRangePercent;
            }

            set
            {
                // With double ==, a NaN value never equals the stored one, so setting NaN always
                // raises the events; this applies to every double setter here.
                if (yRangePercent == value)
                    return;
                yRangePercent = value;
                // YMax and YMin are computed from this value and have no setters of their own, so
                // their events are raised here.
                NotifyPropertyChanged("YMax");
                NotifyPropertyChanged("YMin");
                NotifyPropertyChanged("YRangePercent");
            }
        }

        public Double Target
        {
            get
            {
                return target;
            }

            set
            {
                if (target == value)
                    return;
                target = value;
                // USL, LSL, YMax and YMin all depend on Target, so bindings to them are told to
                // re-read.
                NotifyPropertyChanged("USL");
                NotifyPropertyChanged("LSL");
                NotifyPropertyChanged("YMax");
                NotifyPropertyChanged("YMin");
                NotifyPropertyChanged("Target");
            }
        }

        public Double Tolerance
        {
            get
            {
                return tolerance;
            }

            set
            {
                if (tolerance == value)
                    return;
                tolerance = value;
                NotifyPropertyChanged("USL");
                NotifyPropertyChanged("LSL");
                NotifyPropertyChanged("YMax");
                NotifyPropertyChanged("YMin");
                NotifyPropertyChanged("Tolerance");
            }
        }

        public Double Ctrlline
        {
            get
            {
                return ctrlline;
            }

            set
            {
                if (ctrlline == value)
                    return;
                ctrlline = value;
                // Changing this does not update CtrllinePercent until UpdateStatistics runs again.
                NotifyPropertyChanged("Ctrlline");
            }
        }

        /// <summary>
        /// With Target 1.00 and Tolerance 0.05, USL is 1.05 and LSL is 0.95.
        /// </summary>
        public Double USL {
            get
            {
                return Target + Tolerance;
            }
        }
        public Double LSL
        {
            get
            {
                return Target - Tolerance;
            }
        }

        /// <summary>
        /// With Target 1.00, Tolerance 0.05 and YRangePercent 2, the range is 0.90 to 1.10.
        /// </summary>
        public Double YMax
        {
            get
            {
                return Target + Tolerance * YRangePercent;
            }
        }
        public Double YMin
        {
            get
            {
                return Target - Tolerance * YRangePercent;
            }
        }

        public int TotalCount
        {
            get
            {
                return totalCount;
            }

            set
            {
                if (totalCount== value)
                    return;
                totalCount = value;
                NotifyPropertyChanged("TotalCount");
            }
        }

        public Double Average {
            get
            {
                return this.average;
            }

            set
            {
                if (average == value)
                    return;
                average = value;
                NotifyPropertyChanged("Average");
            }
        }

        public Double Sigma3 {
            get
            {
                return sigma3;
            }

            set
            {
                if (sigma3 == value)
                    return;
                sigma3 = value;
                NotifyPropertyChanged("Sigma3");
            }
        }

        public Double CPK {
            get
            {
                return cpk;
            }
          
            set
            {
                if (cpk == value)
                    return;
                cpk = value;
                NotifyPropertyChanged("CPK");
            }
        }

        public Double TolerancePercent
        {
            get
            {
                return tolerancePercent;
            }

            set
            {
                if (tolerancePercent == value)
                    return;
                tolerancePercent = value;
                NotifyPropertyChanged("TolerancePercent");
            }
        }

        public Double CtrllinePercent
        {
            get
            {
                return ctrllinePercent;
            }

            set
            {
                if (ctrllinePercent == value)
                    return;
                ctrllinePercent = value;
                NotifyPropertyChanged("CtrllinePercent");
            }
        }

        public Double[] MixValuesAverage
        {
            get
            {
                return mixValuesAverage;
            }

            set
            {
                // object.Equals on arrays compares references, so a new array with the same
                // contents still raises the event.
                if (object.Equals(mixValuesAverage, value))
                    return;
                mixValuesAverage = value;
                NotifyPropertyChanged("MixValuesAverage");
            }
        }

        public Double[] MixCuttingValuesAverage
        {
            get
            {
                return mixCuttingValuesAverage;
            }

            set
            {
                if (object.Equals(mixCuttingValuesAverage, value))
                    return;
                mixCuttingValuesAverage = value;
                NotifyPropertyChanged("MixCuttingValuesAverage");
            }
        }







        /// <summary>
        /// 获得指定 bolt的 cutting values
        /// </summary>
        /// <param name="boltIndex">bolt 索引，从0开始，小于0表示全部</param>
        /// <returns></returns>
        public List<double> GetCuttingValue(int boltIndex)
        {
            List<Double> retVal = new List<double>();
            // A negative index returns every bolt, with NaN entries kept. An index at or past the
            // first row's length, or any index when there are no rows, returns an empty list.
            // Every row must be at least as long as the first row.
            if (boltIndex < 0)
            {
                foreach (BoltValue[] values in MixCuttingValues)
                {
                    foreach (BoltValue v in values)
                    {
                        retVal.Add(v.Value);
                    }
                }
            }
            else if(boltIndex < MixCuttingValues.FirstOrDefault()?.Count())
            {
                foreach (BoltValue[] values in MixCuttingValues)
                {
                    BoltValue value = values[boltIndex];
                    retVal.Add(value.Value);
                }
            }
            return retVal;
        }

        /// <summary>
        /// 获得指定的bolt的值，并构建直方图
        /// </summary>
        /// <param name="boltIndexs">指定bolt，从0开始。-1表示全部</param>
        /// <param name="step">直方图的步长</param>
        /// <returns></returns>
        public List<XY> GetHistogram(IEnumerable<int> boltIndexs, double step)
        {
            List<XY> retVal = new List<XY>();
            // A -1 anywhere in the sequence selects all bolts, and every other index is ignored.
            if (boltIndexs.Contains(-1))
            {
                foreach (BoltValue[] values in MixCuttingValues)
                {
                    foreach (BoltValue v in values)
                    {
                        if (Double.IsNaN(v.Value))
                            continue;
                        // Each value falls into the bin at the multiple of step below it. With
                        // step 0.05, a value of 0.12 gives 2.4, which becomes 2, so the bin is
                        // 0.10. A value of -0.12 falls into bin -0.15. Every X comes from the same
                        // whole number * step product, so the exact == lookup below matches equal
                        // bins.
                        Double x = Math.Floor(v.Value / step) * step;
                        // Linear search for an existing bin, so the cost grows with the number of
                        // values times the number of bins.
                        XY xy = retVal.Find(new Predicate<XY>(
                                (p) =>
                                {
                                    return p.X == x;
                                }
                                ));
                        if (xy != null)
                        {
                            xy.Y = xy.Y + 1;
                        }
                        else
                        {
                            xy = new XY(x, 1);
                            retVal.Add(xy);
                        }
                    }
                }
                retVal.Sort();
            }
            else
            {
                // An index listed twice is counted twice, because each pass adds to the same bins.
                foreach (int boltIndex in boltIndexs)
                {
                    // Indexes below zero or past the first row's length are skipped; with no rows
                    // the count is null, the comparison is false, and nothing is added.
                    if (boltIndex < MixCuttingValues.FirstOrDefault()?.Count() && boltIndex >= 0)
                    {
                        foreach (BoltValue[] value in MixCuttingValues)
                        {
                            Double d = value[boltIndex].Value;
                            if (Double.IsNaN(d))
                                continue;

                            Double x = Math.Floor(d / step) * step;
                            XY xy = retVal.Find(new Predicate<XY>(
                                    (v) =>
                                    {
                                        return v.X == x;
                                    }
                                ));
                            if (xy != null)
                            {
                                xy.Y = xy.Y + 1;
                            }
                            else
                            {
                                xy = new XY(x, 1);
                                retVal.Add(xy);
                            }

                        }
                    }
                }
                retVal.Sort();
            }

            return retVal;
        }

        /// <summary>
        /// 获得趋势
        /// </summary>
        /// <param name="boltIndex"></param>
        /// <returns></returns>
        public List<TrendValue> GetTrend( int boltIndex)
        {
            List<TrendValue> retVal = new List<TrendValue>();
            // A negative index plots the per-row averages, with length and time taken from the
            // record at the same position; nProcessLen and tTime must be non-null or .Value
            // throws.
            if (boltIndex < 0)
            {
                for (int i=0; i< MixCuttingAverages.Count; i++)
                {
                    Model.lc_tgRecord record = Values[i];
                    retVal.Add(new TrendValue(
                        MixCuttingAverages[i],
                        (double)record.nProcessLen.Value,
                        record.tTime.Value
                        ));
                }

            }
            else if (boltIndex < MixCuttingValues.FirstOrDefault()?.Count())
            {
                // A valid index plots that bolt's value per row, including NaN values, which the
                // histogram skips.
                for (int i = 0; i < MixCuttingValues.Count; i++)
                {
                    Model.lc_tgRecord record = Values[i];
                    retVal.Add(new TrendValue(
                        MixCuttingValues[i][boltIndex].Value,
                        (double)record.nProcessLen.Value,
                        record.tTime.Value
                        )) ;
                }
            }
            return retVal;
            
        }




        /// <summary>
        /// One array of bolt values per record, in the same order as Values.
        /// </summary>
        public List<BoltValue[]> MixCuttingValues { get; } = new List<BoltValue[]>();
        /// <summary>
        /// One average per row of MixCuttingValues, read only by GetTrend.
        /// </summary>
        public List<double> MixCuttingAverages { get; } = new List<double>();

        /// <summary>
        /// 获得总体的直方图，首先得有固定的间隔，比如 0.05mm
        /// 去最大最小值在固定间隔上进行，然后将每个数据放入各自的区间内
        /// </summary>
        /// <returns></returns>
        public List<XY> GetHistogram()
        {
            double min = YMin;
            double max = YMax;

            // The cast truncates toward zero, unlike the Math.Floor used for bins: with step 0.05,
            // min 0.92 gives 18 and max 1.08 gives 21, so bins 0.90 to 1.05 are built.
            int minNo = (int)(min / DBViewerModel.Instance.Step);
            int maxNo = (int)(max / DBViewerModel.Instance.Step);

            // Counts come from every bolt's non-NaN values.
            List<XY> oldList = GetHistogram( new int[] {-1},  DBViewerModel.Instance.Step);

   
            List<XY> retVal = new List<XY>();
            // Produces one entry per step across the chart range, including empty bins, so the
            // series is evenly spaced; bins outside the range are dropped.
            for(int i=minNo; i<= maxNo; i++)
            {
                IEnumerable<XY> res = oldList.Where((v) =>((int)(v.X/ DBViewerModel.Instance.Step) == i));
                
                // An empty bin is filled with a zero count at i * step.
                if (res.Count() == 0)
                    retVal.Add(new XY(i  * DBViewerModel.Instance.Step, 0));
                else
                    retVal.Add(res.First());
            }
            return retVal;
        }

        /// <summary>
        /// Get the trend data of the histogram.
        /// </summary>
        /// <returns>
        /// The list of the values being sorted.
        /// </returns>
        public List<double> GetHistogramTrend()
        {
            // Collects the same non-NaN values that UpdateStatistics counts, sorted ascending.
            List<Double> retVal = new List<double>();
            foreach (BoltValue[] values in MixCuttingValues)
            {
                foreach (BoltValue value in values)
                {
                    if (Double.IsNaN(value.Value))
                        continue;
                    retVal.Add(value.Value);
                }
            }
            retVal.Sort();
            return retVal;
        }

        /// <summary>
        /// 更新统计
        /// </summary>
        public void UpdateStatistics()
        {
            // The list is built once; the Where is re-run over it by each Count, Average and other
            // call below.
            IEnumerable<Double> datas = GetCuttingValue(-1).Where((d) => (!Double.IsNaN(d)));

            // With no valid values, every statistic is set to NaN and the count to zero.
            if (datas.Count() == 0)
            {
                Average = Double.NaN;
                Sigma3 = Double.NaN;
                CPK = Double.NaN;
                TotalCount = 0;
                TolerancePercent = Double.NaN;
                CtrllinePercent = Double.NaN;
            }
            else
            {
                // Set first because it is the divisor for the two percentages below.
                this.TotalCount = datas.Count();

                // The control band is Target ± Ctrlline, for example 0.98 to 1.02 for Target 1.00
                // and Ctrlline 0.02.
                double CtrllineMax = Target + Ctrlline;
                double CtrllineMin = Target - Ctrlline;


                this.Average = datas.Average();
                double sigma = datas.Sigma((d) => d);
                // Three times the value returned by the Sigma extension.
                Sigma3 = sigma * 3;

                // Both bounds are inclusive: with limits 0.95–1.05, the values 0.94, 1.00 and 1.05
                // give 2 inside.
                int count_tolerance = datas.Count((d) => (d <= USL && d >= LSL));
                int count_ctrlline = datas.Count((d) => (d <= CtrllineMax && d >= CtrllineMin));

                // A fraction from 0 to 1, not a percent: 2 of 3 values gives about 0.667.
                TolerancePercent = ((double)(count_tolerance)) / TotalCount;
                CtrllinePercent = ((double)(count_ctrlline)) / TotalCount;
                CPK = datas.CPK(USL, LSL);
            }
        }

        public void NotifyPropertyChanged(string propertyname)
        {
            // The null-conditional call raises nothing when there are no subscribers.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyname));
        }
    }
}
