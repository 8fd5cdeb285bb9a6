/*
 * Builds the histogram chart for the visible lanes of one device and exports it. The constructor
 * attaches the bar series and the curve series to the Values and NormValues collections once.
 * UpdateValues later refills those same collections from scanDataItem and sets the statistics,
 * taking Step from the shared DBViewerModel. SaveToXlsx writes the current bars and statistics.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Media;
using LiveCharts;
using LiveCharts.Configurations;
using LiveCharts.Wpf;
using OfficeOpenXml;
using RenleTix.Core;

namespace RenleTix.Chart
{
    public partial class HistogramGraphViewModel
    {
        public HistogramGraphViewModel()
        {
            SeriesInfos = new ObservableCollection<SeriesInfo>();
            Values = new ChartValues<XY>();
            NormValues = new ChartValues<XY>();
            // Both series use this mapper, so the bars and the curve share one X scale.
            Mapper = Mappers.Xy<XY>()
                .X(p => p.X)
                .Y(p => p.Y);
            // X labels show two decimals, for example 1.5 as "1.50".
            XFormatter = x => x.ToString("0.00");

            // 直方图柱 + 正态分布曲线
            Series = new SeriesCollection
            {
                new ColumnSeries
                {
                    Title = "直方图",
                    Values = Values,
                    Configuration = Mapper
                },
                new LineSeries
                {
                    Title = "正态分布",
                    Values = NormValues,
                    Configuration = Mapper,
                    Fill = Brushes.Transparent
                }
            };
        }

        /// <summary>
        /// 更新直方图与统计
        /// </summary>
        private void UpdateValues()
        {
            Step = DBViewerModel.Instance.Step;

            // 显示的分切道
            List<int> boltIndexs = SeriesInfos.Where(s => s.IsVisible).Select(s => s.BoltIndex).ToList();

            // The values of all visible lanes are pooled into one list with NaN removed; with no
            // lane visible the list is empty.
            List<double> datas = boltIndexs.SelectMany(i => scanDataItem.GetCuttingValue(i)).Where(d => !double.IsNaN(d)).ToList();

            Values.Clear();
            NormValues.Clear();

            if (datas.Count == 0)
            {
                // With no data both series stay empty and every statistic is NaN.
                TotalCount = 0;
                Average = double.NaN;
                Sigma3 = double.NaN;
                CPK = double.NaN;
                TolerancePercent = double.NaN;
                CtrllinePercent = double.NaN;
                YMin = 0;
                YMax = double.NaN;
                return;
            }

            // Set first: NormXY and the shares divide by TotalCount.
            TotalCount = datas.Count;
            Average = datas.Average();
            double sigma = datas.Sigma();
            Sigma3 = sigma * 3;
            CPK = datas.CPK(ToleranceMax, ToleranceMin);
            // Shares are fractions of TotalCount; for example, 90 of 100 values within tolerance
            // give 0.9.
            TolerancePercent = (double)datas.Count(IsTolerance) / TotalCount;
            CtrllinePercent = (double)datas.Count(IsCtrlline) / TotalCount;

            // 直方图，每格的占比
            Values.AddRange(scanDataItem.GetHistogram(boltIndexs, Step).Select(NormXY));

            // 正态分布曲线，密度 × 步长 与每格的占比同一尺度
            int n = (int)((XMax - XMin) / Step + 1e-6);
            for (int i = 0; i <= n; i++)
            {
                // Each x is computed from i rather than summed step by step, so rounding error
                // does not build up along the curve.
                double x = XMin + i * Step;
                NormValues.Add(new XY(x, MathExt.NormDist(x, Average, sigma) * Step));
            }

            YMin = 0;
            // YMax is the highest bar or curve point, and YMin stays at 0.
            YMax = Values.Concat(NormValues).Max(p => p.Y);
        }

        /// <summary>
        /// 输出 xlsx
        /// </summary>
        public void SaveToXlsx(string path)
        {
            // The save dialog has already confirmed overwriting, so an old file is replaced.
            if (File.Exists(path))
                File.Delete(path);

            using (ExcelPackage p = new ExcelPackage(new FileInfo(path)))
            {
                var sheet = p.Workbook.Worksheets.Add("直方图");

                // 直方图
                sheet.Cells[1, 1].Value = "数值";
                sheet.Cells[1, 2].Value = "占比";
                // Bars are written from row 2, one row per bin, in the order of Values.
                int row = 2;
                foreach (XY xy in Values)
                {
                    sheet.Cells[row, 1].Value = xy.X;
                    sheet.Cells[row, 2].Value = xy.Y;
                    row++;
                }

                // 统计
                string[] names = { "步长", "总数", "平均值", "3σ", "CPK", "公差合格率", "控制线合格率" };
                // names and values must keep the same length and order, because each pair is
                // written to one row of columns D and E.
                object[] values = { Step, TotalCount, Average, Sigma3, CPK, TolerancePercent, CtrllinePercent };
                for (int i = 0; i < names.Length; i++)
                {
                    sheet.Cells[i + 1, 4].Value = names[i];
                    sheet.Cells[i + 1, 5].Value = values[i];
                }

                p.Save();
            }
        }
    }
}
