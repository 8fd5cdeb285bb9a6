/*
 * Exports the current process into a copy of a workbook template. SaveToXlsx checks that the
 * template exists, shows a progress dialog, then copies the template over the target on a worker
 * task and opens it with EPPlus. With SB data it fills the monitoring summary sheet with the
 * process header fields and three tables stacked down the sheet, and fills the device data;
 * without it, it deletes the two monitoring sheets. The thickness sheet is filled or deleted the
 * same way by HasTGData. Each table writer reports the row it ended on, and the next table starts
 * three rows below that.
 */
using System.Linq;
using System.Threading.Tasks;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Threading;
using RenleTix.Core.Model;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using MahApps.Metro.Controls.Dialogs;
using MahApps.Metro.Controls;
using System;

namespace RenleTix.Core
{
	public partial class ExcelOuput
	{
		/// <summary>
		/// When the current process has TG data, this must hold at least one element before
		/// SaveToXlsx runs, because the thickness sheet is written through the first element's
		/// Invoke; an empty sequence makes ElementAt throw and the export ends with that error
		/// message.
		/// </summary>
		public IEnumerable<FrameworkElement> charts;
		/// <summary>
		/// async void, so a failed export is shown here rather than returned to the caller. The
		/// template is copied over filepath, replacing any existing file.
		/// </summary>
		public async void SaveToXlsx(string filepath)
		{
			// A relative path, so the template is looked up from the process's current working
			// directory.
			string srcpath = "报表模板.xlsx";

			if (!File.Exists(srcpath))
			{
				await DialogManager.ShowMessageAsync((MetroWindow)Application.Current.MainWindow, "出错", "不能找到 " + srcpath, MessageDialogStyle.Affirmative);
				return;
			}

			ProgressDialogController progress = await DialogManager.ShowProgressAsync((MetroWindow)Application.Current.MainWindow, "请等待...", "开始导出", false, new MetroDialogSettings
			{
				NegativeButtonText = "停止",
				AnimateShow = false,
				AnimateHide = false
			});

			progress.SetIndeterminate();
			// The workbook is built off the UI thread, and the progress dialog stays open until it
			// finishes or fails.
			Task export = Task.Run(() =>
			{
				// The third argument allows overwriting, and all later edits go to the copy at
				// filepath, not to the template.
				File.Copy(srcpath, filepath, true);
				using (ExcelPackage p = new ExcelPackage(new FileInfo(filepath)))
				{
					if (DBViewerModel.Instance.CurrProcess.HasSBData)
					{
						SaveToXlsxMonitorInfo(p);
						SaveToXlsxDeviceData(p);
					}
					else
					{
						// 不要工作表
						p.Workbook.Worksheets.Delete("温控总体描述");
						p.Workbook.Worksheets.Delete("温控记录");
					}

					if (DBViewerModel.Instance.CurrProcess.HasTGData)
					{
						// The thickness sheet is built inside the first chart's Invoke rather than
						// directly on this worker thread.
						charts.ElementAt(0).Invoke(() =>
						{
							SaveToXlsxThicknessInfo(p);
						});
					}
					else
					{
						// 不要工作表
						p.Workbook.Worksheets.Delete("厚度总体描述");
					}

					p.Save();
				}
			});
			// Any exception from the worker, such as a failed copy or a null time, surfaces at
			// this await; the progress dialog is closed before either the error or the success
			// message is shown.
			try
			{
				await export;
			}
			catch (Exception e)
			{
				await progress.CloseAsync();
				await DialogManager.ShowMessageAsync((MetroWindow)Application.Current.MainWindow, "出错", e.Message, MessageDialogStyle.Affirmative);
				return;
			}
			await progress.CloseAsync();

			await DialogManager.ShowMessageAsync((MetroWindow)Application.Current.MainWindow, "输出成功", filepath, MessageDialogStyle.Affirmative);
		}

		private void SaveToXlsxMonitorInfo(ExcelPackage p)
		{
			var sheet = p.Workbook.Worksheets["温控总体描述"];
			var _process = DBViewerModel.Instance.CurrProcess;

			sheet.Cells["B2"].Value = _process.OrderNo;
			sheet.Cells["B3"].Value = _process.ProjectNo;
			sheet.Cells["B4"].Value = _process.TechnologyNo;
			// Dates are stored as OLE Automation numbers, so the template's own cell format
			// decides how these two cells display.
			sheet.Cells["B5"].Value = _process.BeginTime.ToOADate();
			sheet.Cells["E5"].Value = _process.EndTime.ToOADate();
			sheet.Cells["B6"].Value = _process.TotalLen;
			sheet.Cells["B7"].Value = DBViewerModel.Instance.SBProcessPack.Process.cRemarks;

			int end_row;
			// The username table header goes on row 12. With 2 users, data fills rows 13 and 14
			// and end_row comes back as 15, so the roll-number header lands on row 18.
			SaveToXlsxInfo_username(sheet, 12, out end_row);
			SaveToXlsxInfo_number(sheet, end_row + 3, out end_row);
			SaveToXlsxInfo_technologyItem(sheet, end_row + 3, out end_row);
		}

		private void SaveToXlsxInfo_username(ExcelWorksheet sheet, int header_row, out int end_row)
		{
			sheet.Cells[header_row, 1].Value = "用户名";
			sheet.Cells[header_row, 2].Value = "开始时间";
			sheet.Cells[header_row, 3].Value = "结束时间";

			var _data = DBViewerModel.Instance.SBProcessPack.Users;
			// After the loop, row is one past the last data row, so the formatted ranges and the
			// table run one empty row beyond the data. With no users, the table is the header plus
			// one blank row.
			int row = header_row + 1;
			for (int i = 0; i < _data.Count(); ++i)
			{
				var temp = _data[i];

				sheet.Cells[row, 1].Value = temp.cUserName;
				// A null begin or end time throws here and aborts the whole export.
				sheet.Cells[row, 2].Value = temp.tBeginTime.Value.ToOADate();
				sheet.Cells[row, 3].Value = temp.tEndTime.Value.ToOADate();

				++row;
			}

			var range = sheet.Cells[header_row + 1, 1, row, 1];
			range.Style.Numberformat.Format = "0";
			range = sheet.Cells[header_row + 1, 2, row, 3];
			range.Style.Numberformat.Format = "MM-dd HH:mm";

			range = sheet.Cells[header_row, 1, row, 3];
			// EPPlus table names must be unique within the workbook, so each writer can run only
			// once per package.
			var tbl = sheet.Tables.Add(range, "table_username");
			tbl.TableStyle = OfficeOpenXml.Table.TableStyles.Medium9;

			// This refits every column in the sheet's used range, including columns that earlier
			// tables share.
			sheet.Cells[sheet.Dimension.Address].AutoFitColumns();
			end_row = row;
		}

		private void SaveToXlsxInfo_number(ExcelWorksheet sheet, int header_row, out int end_row)
		{
			sheet.Cells[header_row, 1].Value = "生产卷号";
			sheet.Cells[header_row, 2].Value = "开始时间";
			sheet.Cells[header_row, 3].Value = "结束时间";
			sheet.Cells[header_row, 4].Value = "开始码数";
			sheet.Cells[header_row, 5].Value = "结束码数";
			sheet.Cells[header_row, 6].Value = "总码数";
			sheet.Cells[header_row, 7].Value = "实际码数";

			var _data = DBViewerModel.Instance.SBProcessPack.Numbers;
			int row = header_row + 1;
			for (int i = 0; i < _data.Count(); ++i)
			{
				var temp = _data[i];

				sheet.Cells[row, 1].Value = temp.cNumber;
				sheet.Cells[row, 2].Value = temp.tBeginTime.Value.ToOADate();
				sheet.Cells[row, 3].Value = temp.tEndTime.Value.ToOADate();
				sheet.Cells[row, 4].Value = temp.nBeginLen;
				sheet.Cells[row, 5].Value = temp.nEndLen;
				// The total is end minus begin. For example, 100.5 to 350 gives 249.5, shown as
				// 249.50 by the format below.
				sheet.Cells[row, 6].Value = temp.nEndLen - temp.nBeginLen;
				sheet.Cells[row, 7].Value = temp.nActiveLen;

				++row;
			}

			var range = sheet.Cells[header_row + 1, 1, row, 1];
			range.Style.Numberformat.Format = "0";
			range = sheet.Cells[header_row + 1, 2, row, 3];
			range.Style.Numberformat.Format = "MM-dd HH:mm";
			range = sheet.Cells[header_row + 1, 4, row, 7];
			range.Style.Numberformat.Format = "0.00";

			range = sheet.Cells[header_row, 1, row, 7];
			var tbl = sheet.Tables.Add(range, "table_number");
			tbl.TableStyle = OfficeOpenXml.Table.TableStyles.Medium10;

			sheet.Cells[sheet.Dimension.Address].AutoFitColumns();
			end_row = row;
		}

		private void SaveToXlsxInfo_technologyItem(ExcelWorksheet sheet, int header_row, out int end_row)
		{
			sheet.Cells[header_row, 1].Value = "设备ID";
			sheet.Cells[header_row, 2].Value = "设备名称";
			sheet.Cells[header_row, 3].Value = "目标值";
			sheet.Cells[header_row, 4].Value = "公差";
			sheet.Cells[header_row, 5].Value = "平均值";
			sheet.Cells[header_row, 6].Value = "最大值";
			sheet.Cells[header_row, 7].Value = "最小值";
			sheet.Cells[header_row, 8].Value = "是否超限";

			var _data = DBViewerModel.Instance.RecordCollections;
			int row = header_row + 1;
			for (int i = 0; i < _data.Count(); ++i)
			{
				var temp = _data[i];

				sheet.Cells[row, 1].Value = temp.DeviceID;
				sheet.Cells[row, 2].Value = temp.DeviceName;
				sheet.Cells[row, 3].Value = temp.Target;
				sheet.Cells[row, 4].Value = temp.Tolerance;
				sheet.Cells[row, 5].Value = temp.Average;
				sheet.Cells[row, 6].Value = temp.Max;
				sheet.Cells[row, 7].Value = temp.Min;
				sheet.Cells[row, 8].Value = temp.IsError;

				++row;
			}

			// Columns 1 and 2 get an integer format; the device-name strings in column 2 are text,
			// so the number format leaves them unchanged.
			var range = sheet.Cells[header_row + 1, 1, row, 2];
			range.Style.Numberformat.Format = "0";
			range = sheet.Cells[header_row + 1, 3, row, 7];
			range.Style.Numberformat.Format = "0.0";

			range = sheet.Cells[header_row, 1, row, 8];
			var tbl = sheet.Tables.Add(range, "table_technologyItem");
			tbl.TableStyle = OfficeOpenXml.Table.TableStyles.Medium11;

			sheet.Cells[sheet.Dimension.Address].AutoFitColumns();
			end_row = row;
		}
	}
}
