/*
 * Holds the trend chart of one device. It draws one line for the lane average and one line for
 * each entry of the shared cutting map, each filled with position and value points from
 * scanDataItem. Init must run first: it stores the item, builds the lines and subscribes to the
 * item, rebuilding all lines when its MixCuttingValues change. Each SeriesInfo shows or hides its
 * own line through a handler set in AddSeries. SaveToXlsx writes the same data as columns, and
 * Dispose removes the subscription made in Init.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Windows;
using LiveCharts;
using LiveCharts.Configurations;
using LiveCharts.Wpf;
using OfficeOpenXml;
using RenleTix.Core;

namespace RenleTix.Chart
{
    /// <summary>
    /// 纵向趋势图模型
    /// </summary>
    public class TrendGraphViewModel : INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// XY点图配置：X 为位置，Y 为数值
        /// </summary>
        private object _mapper;
        /// <summary>
        /// Set by Init; every other method reads it.
        /// </summary>
        private ScanDataItem scanDataItem;

        /// <summary>
        /// 曲线，与 SeriesInfos 一一对应
        /// </summary>
        public SeriesCollection Series { get; }

        /// <summary>
        /// 第一项为平均（BoltIndex -1），其后每凿一项
        /// </summary>
        public ObservableCollection<SeriesInfo> SeriesInfos { get; }

        /// <summary>
        /// 事件
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public TrendGraphViewModel()
        {
            Series = new SeriesCollection();
            SeriesInfos = new ObservableCollection<SeriesInfo>();
            // TrendValue points are plotted with Position on X and Value on Y.
            _mapper = Mappers.Xy<TrendValue>().X(v => v.Position).Y(v => v.Value);
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init(ScanDataItem scanDataItem)
        {
            this.scanDataItem = scanDataItem;
            UpdateSeries();

            // While this handler is attached, the item keeps this model reachable; Dispose
            // detaches it.
            scanDataItem.PropertyChanged += ScanDataItem_PropertyChanged;
        }

        private void ScanDataItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // 切凿重算后，凿数可能已变，全部重建
            if (e.PropertyName == nameof(ScanDataItem.MixCuttingValues))
            {
                UpdateSeries();
            }
        }

        private void UpdateSeries()
        {
            // Both collections are cleared and refilled in place, so bound views keep their
            // reference. Every rebuilt entry starts visible again.
            Series.Clear();
            SeriesInfos.Clear();

            // The average line is added first, so it gets the first colour and the first data
            // column of the export.
            AddSeries(new SeriesInfo
            {
                BoltIndex = -1,
                Title = "平均",
                Fill = Themes.Styles.GetForeground(-1),
                IsVisible = true
            });
            // The lane count comes from the shared model, not from scanDataItem. For example, 3
            // entries give BoltIndex -1, 0, 1 and 2, which makes 4 lines titled 平均, 0, 1 and 2.
            for (int i = 0; i < DBViewerModel.Instance.CuttingMap.Count; i++) // 类型切凿表的条数
            {
                AddSeries(new SeriesInfo
                {
                    BoltIndex = i,
                    Title = string.Format("{0}", i),
                    Fill = Themes.Styles.GetForeground(i),
                    IsVisible = true
                });
            }
        }

        private void AddSeries(SeriesInfo info)
        {
            // Each line gets its own list of points, filled once here; newer data reaches it only
            // through a rebuild.
            var values = new ChartValues<TrendValue>();
            values.AddRange(scanDataItem.GetTrend(info.BoltIndex));
            var series = new LineSeries
            {
                Values = values,
                Configuration = _mapper,
                Title = info.Title,
                Stroke = info.Fill
            };
            // 隐藏的曲线不显示
            info.PropertyChanged += (s, e) =>
            {
                // Only IsVisible is forwarded; a later change of Title or Fill does not reach the
                // line.
                if (e.PropertyName == nameof(SeriesInfo.IsVisible))
                {
                    series.Visibility = info.IsVisible ? Visibility.Visible : Visibility.Collapsed;
                }
            };
            // Both collections are added to in the same order, so SeriesInfos[i] always describes
            // Series[i].
            SeriesInfos.Add(info);
            Series.Add(series);
        }

        /// <summary>
        /// 输出到 xlsx：位置、时间，然后每条曲线一列
        /// </summary>
        public void SaveToXlsx(string path)
        {
            // The save dialog has already confirmed overwriting, so an existing file is replaced
            // rather than opened.
            if (File.Exists(path))
                File.Delete(path);
            using (ExcelPackage p = new ExcelPackage(new FileInfo(path)))
            {
                var sheet = p.Workbook.Worksheets.Add("纵向趋势图");
                sheet.Cells[1, 1].Value = "位置";
                sheet.Cells[1, 2].Value = "时间";

                // GetTrend(-1) gives the position and time of every scan.
                var records = scanDataItem.GetTrend(-1);
                for (int i = 0; i < records.Count; i++)
                {
                    sheet.Cells[i + 2, 1].Value = records[i].Position;
                    sheet.Cells[i + 2, 2].Value = records[i].Time.ToOADate();
                }
                // Time cells hold OLE Automation date numbers, which this format shows as date and
                // time.
                sheet.Cells[2, 2, records.Count + 1, 2].Style.Numberformat.Format = "yyyy-MM-dd HH:mm:ss";

                // Each line takes one column from column C on, in SeriesInfos order, and hidden
                // lines are written too.
                for (int j = 0; j < SeriesInfos.Count; j++)
                {
                    sheet.Cells[1, j + 3].Value = SeriesInfos[j].Title;
                    var trend = scanDataItem.GetTrend(SeriesInfos[j].BoltIndex);
                    // Point i of each trend goes to row i + 2, the same row as position i written
                    // above.
                    for (int i = 0; i < trend.Count; i++)
                        sheet.Cells[i + 2, j + 3].Value = trend[i].Value;
                }

                sheet.Cells[sheet.Dimension.Address].AutoFitColumns();
                p.Save();
            }
        }

        public void Dispose()
        {
            // Detaches the handler added in Init.
            scanDataItem.PropertyChanged -= ScanDataItem_PropertyChanged;
        }

        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            PropertyChanged?.Invoke(this, eventArgs);
        }
    }
}
