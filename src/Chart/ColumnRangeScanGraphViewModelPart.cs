/*
 * Displays one scan of a device's thickness data and exports it. Update4IndexChanged copies scan
 * Index of the shared scanDataItem into Values, BoltValues and the time, position, film and
 * statistics properties. SaveToXlsx writes what those properties hold at that moment, so the sheet
 * shows the scan last displayed.
 */
using System.IO;
using System.Linq;
using OfficeOpenXml;
using RenleTix.Core;

namespace RenleTix.Chart
{
    public partial class ColumnRangeScanGraphViewModel
    {
        /// <summary>
        /// 显示第 Index 次扫描
        /// </summary>
        void Update4IndexChanged()
        {
            // 没有扫描，什么都不显示
            if (Count == 0)
            {
                // With no scans only the two lists are emptied; Time, Position and the statistics
                // keep their previous values.
                Values.Clear();
                BoltValues.Clear();
                return;
            }

            // The same collections are refilled, so the series keep their references.
            Values.Clear();
            // Index selects the same scan in MixValues, MixCuttingValues and Values, so the three
            // must hold the scans in the same order.
            Values.AddRange(scanDataItem.MixValues[Index]);
            BoltValues.Clear();
            BoltValues.AddRange(scanDataItem.MixCuttingValues[Index]);

            var record = scanDataItem.Values[Index];
            Time = record.tTime.Value;
            Position = (double)record.nProcessLen.Value;
            Velocity = (double)record.nVelocity.Value;
            // 膜首尾坐标换成探头序号，同 DBViewerModel.Update4CuttingChanged
            FilmBegin = record.nFilmBegin.Value / 10d;
            FilmEnd = record.nFilmEnd.Value / 10d;

            // NaN probes are left out; with none left the statistics are NaN.
            var datas = scanDataItem.MixValues[Index].Where(d => !double.IsNaN(d)).ToList();
            // For example, probes {1, NaN, 3} give Average 2, Max 3 and Min 1.
            Average = datas.Count > 0 ? datas.Average() : double.NaN;
            Max = datas.Count > 0 ? datas.Max() : double.NaN;
            Min = datas.Count > 0 ? datas.Min() : double.NaN;
            // Mix comes from the shared model, not from the scan.
            Mix = DBViewerModel.Instance.Mix;
        }

        /// <summary>
        /// 输出当前扫描到 xlsx
        /// </summary>
        public void SaveToXlsx(string path)
        {
            // The file is replaced, not appended to.
            File.Delete(path);
            // The path no longer exists here, so EPPlus starts an empty workbook and creates the
            // file on Save.
            using (ExcelPackage p = new ExcelPackage(new FileInfo(path)))
            {
                var sheet = p.Workbook.Worksheets.Add("扫描图");
                sheet.Cells[1, 1].Value = "设备名称";
                sheet.Cells[1, 2].Value = scanDataItem.DeviceName;
                sheet.Cells[2, 1].Value = "时间";
                // The time is stored as an OLE Automation date number, which the format below
                // shows as date and time.
                sheet.Cells[2, 2].Value = Time.ToOADate();
                sheet.Cells[2, 2].Style.Numberformat.Format = "yyyy-MM-dd HH:mm:ss";
                sheet.Cells[3, 1].Value = "位置";
                sheet.Cells[3, 2].Value = Position;

                // 探头数值
                sheet.Cells[5, 1].Value = "探头";
                sheet.Cells[5, 2].Value = "数值";
                for (int i = 0; i < Values.Count; ++i)
                {
                    // Probe numbers start at 0, so probe 0 is on row 6.
                    sheet.Cells[6 + i, 1].Value = i;
                    sheet.Cells[6 + i, 2].Value = Values[i];
                }

                // 分切数值
                sheet.Cells[5, 4].Value = "开始";
                sheet.Cells[5, 5].Value = "结束";
                sheet.Cells[5, 6].Value = "数值";
                for (int i = 0; i < BoltValues.Count; ++i)
                {
                    // Lane rows start at row 6 like the probe rows, so the two tables sit side by
                    // side in separate columns.
                    sheet.Cells[6 + i, 4].Value = BoltValues[i].From;
                    sheet.Cells[6 + i, 5].Value = BoltValues[i].To;
                    sheet.Cells[6 + i, 6].Value = BoltValues[i].Value;
                }

                // The header cells are always written, so Dimension is never null here.
                sheet.Cells[sheet.Dimension.Address].AutoFitColumns();
                p.Save();
            }
        }
    }
}
