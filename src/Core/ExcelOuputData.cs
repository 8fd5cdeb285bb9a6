using System.Linq;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using OfficeOpenXml;

namespace RenleTix.Core
{
	public partial class ExcelOuput
	{
		private void SaveToXlsxDeviceData(ExcelPackage p)
		{
			var sheet = p.Workbook.Worksheets["温控记录"];
			var _data = DBViewerModel.Instance.RecordCollections;

			// Each device takes three columns: its name in row 1, the headers in row 2 and one
			// row per record below. For example, the second device fills columns D to F.
			for (int i = 0; i < _data.Count(); ++i)
			{
				var temp = _data[i];
				int col = i * 3 + 1;

				sheet.Cells[1, col].Value = temp.DeviceName;
				sheet.Cells[2, col].Value = "时间";
				sheet.Cells[2, col + 1].Value = "位置";
				sheet.Cells[2, col + 2].Value = "数值";

				int row = 3;
				foreach (var record in temp.Values)
				{
					sheet.Cells[row, col].Value = record.Time.ToOADate();
					sheet.Cells[row, col + 1].Value = record.ProcessLen;
					sheet.Cells[row, col + 2].Value = record.MValue;
					++row;
				}

				var range = sheet.Cells[3, col, row, col];
				range.Style.Numberformat.Format = "MM-dd HH:mm";
			}

			// With no devices nothing is written and the sheet has no Dimension.
			if (sheet.Dimension != null)
				sheet.Cells[sheet.Dimension.Address].AutoFitColumns();
		}

		private void SaveToXlsxThicknessInfo(ExcelPackage p)
		{
			var sheet = p.Workbook.Worksheets["厚度总体描述"];
			var _process = DBViewerModel.Instance.tgProcess;

			sheet.Cells["A1"].Value = "订单号";
			sheet.Cells["B1"].Value = _process.cOrderNo;
			sheet.Cells["A2"].Value = "项目号";
			sheet.Cells["B2"].Value = _process.cProjectNo;
			sheet.Cells["A3"].Value = "工艺编号";
			sheet.Cells["B3"].Value = _process.cTechnologyNo;
			// The times are nullable in the database, so a missing one leaves its cell empty.
			sheet.Cells["A4"].Value = "开始时间";
			sheet.Cells["B4"].Value = _process.tBeginTime?.ToOADate();
			sheet.Cells["A5"].Value = "结束时间";
			sheet.Cells["B5"].Value = _process.tEndTime?.ToOADate();
			sheet.Cells["B4:B5"].Style.Numberformat.Format = "yyyy-MM-dd HH:mm";
			sheet.Cells["A6"].Value = "总长度";
			sheet.Cells["B6"].Value = _process.nTotalLen;

			int end_row;
			SaveToXlsxThickness_scanDataItem(sheet, 9, out end_row);
			SaveToXlsxThickness_charts(sheet, end_row + 3);
		}

		private void SaveToXlsxThickness_scanDataItem(ExcelWorksheet sheet, int header_row, out int end_row)
		{
			sheet.Cells[header_row, 1].Value = "设备ID";
			sheet.Cells[header_row, 2].Value = "设备名称";
			sheet.Cells[header_row, 3].Value = "目标值";
			sheet.Cells[header_row, 4].Value = "公差";
			sheet.Cells[header_row, 5].Value = "控制线";
			sheet.Cells[header_row, 6].Value = "平均值";
			sheet.Cells[header_row, 7].Value = "3σ";
			sheet.Cells[header_row, 8].Value = "CPK";
			sheet.Cells[header_row, 9].Value = "公差合格率";
			sheet.Cells[header_row, 10].Value = "控制线合格率";
			sheet.Cells[header_row, 11].Value = "总数";

			var _data = DBViewerModel.Instance.ScanDataItems;
			int row = header_row + 1;
			for (int i = 0; i < _data.Count(); ++i)
			{
				var temp = _data[i];

				sheet.Cells[row, 1].Value = temp.DeviceID;
				sheet.Cells[row, 2].Value = temp.DeviceName;
				sheet.Cells[row, 3].Value = temp.Target;
				sheet.Cells[row, 4].Value = temp.Tolerance;
				sheet.Cells[row, 5].Value = temp.Ctrlline;
				sheet.Cells[row, 6].Value = temp.Average;
				sheet.Cells[row, 7].Value = temp.Sigma3;
				sheet.Cells[row, 8].Value = temp.CPK;
				// Fractions from 0 to 1, so "0.00%" shows 0.9 as 90.00%.
				sheet.Cells[row, 9].Value = temp.TolerancePercent;
				sheet.Cells[row, 10].Value = temp.CtrllinePercent;
				sheet.Cells[row, 11].Value = temp.TotalCount;

				++row;
			}

			var range = sheet.Cells[header_row + 1, 3, row, 8];
			range.Style.Numberformat.Format = "0.00";
			range = sheet.Cells[header_row + 1, 9, row, 10];
			range.Style.Numberformat.Format = "0.00%";
			range = sheet.Cells[header_row + 1, 11, row, 11];
			range.Style.Numberformat.Format = "0";

			range = sheet.Cells[header_row, 1, row, 11];
			var tbl = sheet.Tables.Add(range, "table_scanDataItem");
			tbl.TableStyle = OfficeOpenXml.Table.TableStyles.Medium9;

			// Widths are fitted before the pictures are placed, since CreatePicture measures the
			// first column of each block.
			sheet.Cells[sheet.Dimension.Address].AutoFitColumns();
			end_row = row;
		}

		private void SaveToXlsxThickness_charts(ExcelWorksheet sheet, int first_row)
		{
			// Each chart gets a block of 20 columns by 26 rows, one below the other: about 1280 by
			// 520 pixels at the default sizes. This runs on the charts' thread, since
			// RenderTargetBitmap must render on it.
			int row = first_row;
			int index = 0;
			foreach (FrameworkElement chart in charts)
			{
				var bitmap = new RenderTargetBitmap((int)chart.ActualWidth, (int)chart.ActualHeight, 96, 96, PixelFormats.Pbgra32);
				bitmap.Render(chart);
				var encoder = new PngBitmapEncoder();
				encoder.Frames.Add(BitmapFrame.Create(bitmap));

				using (var stream = new MemoryStream())
				{
					encoder.Save(stream);
					// The stream must stay open while the image is in use.
					using (var image = System.Drawing.Image.FromStream(stream))
					{
						EPPlusPicture.CreatePicture(sheet, "chart_" + index, image, 1, 20, row, row + 25, 5);
					}
				}

				row += 26;
				++index;
			}
		}
	}
}
