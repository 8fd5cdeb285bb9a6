/*
 * Places an image into a block of worksheet cells, scaled to fit while keeping its aspect ratio
 * and centred. The block's pixel size is the first cell's size times the number of rows and
 * columns. Height comes from the row height in points and the screen DPI, and width from the
 * column width times the average digit width of the cell's font. ExcelPicRect holds a cell
 * position with offsets.
 */
using System;
using System.Drawing;
using OfficeOpenXml;
 
namespace RenleTix.Core
{
    public class ExcelPicRect
    {
        public int Column { get; set; }
        public int Row { get; set; }
        public int ColumnOff { get; set; }
        public int RowOff { get; set; }
    }

	public class EPPlusPicture
	{
		public static void CreatePicture(ExcelWorksheet worksheet, string name, System.Drawing.Image image, int firstColumn, int lastColumn, int firstRow, int lastRow, int defaultOffsetPixels)
		{
			int cellWidth = GetWidthInPixels(worksheet.Cells[firstRow, firstColumn]);//以首个单元格的宽度为准
			int cellHeight = GetHeightInPixels(worksheet.Cells[firstRow, firstColumn]);

			// Every cell in the block is assumed to be the size of the first one.
			int mergeWidth = cellWidth * (lastColumn - firstColumn + 1);//得到单元格横向合并之后的总宽度
			int mergeHeight = cellHeight * (lastRow - firstRow + 1);
			double mergeMatio = Convert.ToDouble(mergeWidth) / Convert.ToDouble(mergeHeight);//得到合并之后单元格的宽高比

			int imageWidth = image.Width;//得到图片大小及宽高比例
			int imageHeight = image.Height;
			double imageMatio = Convert.ToDouble(imageWidth) / Convert.ToDouble(imageHeight);

			int picWidth;
			int picHeight;//得出的开始的图片宽高
			// The axis with the tighter ratio limits the scale. With 64×20 px cells over 4 columns
			// and 10 rows, the block is 256×200, a ratio of 1.28. An 800×400 image has a ratio of
			// 2, and with an offset of 5 it becomes 246×123.
			if (imageMatio > mergeMatio)
			{
				picWidth = mergeWidth - defaultOffsetPixels * 2;
				picHeight = picWidth * imageHeight / imageWidth;
			}
			else
			{
				picHeight = mergeHeight - defaultOffsetPixels * 2;
				picWidth = picHeight * imageWidth / imageHeight;
			}

			int offsetY = (mergeHeight - picHeight) / 2;
			int offsetX = (mergeWidth - picWidth) / 2;
			int rowOff = 0;
			int colOff = 0;
			// In that example, offsetY is 38, which exceeds 20, so rowOff is 1 and offsetY becomes
			// 18; the picture starts one row lower, 18 px into it.
			if (offsetY > cellHeight)//修正offset，重新此后要添加picture的cell的位置，及offset值，行下标从1开始计数
			{
				rowOff = (int)Math.Floor(Convert.ToDouble(offsetY) / Convert.ToDouble(cellHeight));
				offsetY = offsetY - cellHeight * rowOff;
			}
			if (offsetX > cellWidth)
			{
				colOff = (int)Math.Floor(Convert.ToDouble(offsetX) / Convert.ToDouble(cellWidth));
				offsetX = offsetX - cellWidth * colOff;
			}

			// SetPosition takes zero-based rows and columns, hence the minus 1.
			int setRow = firstRow + rowOff - 1;//此后要添加picture的cell的位置，及offset值
			int setCol = firstColumn + colOff - 1;

			var pic = worksheet.Drawings.AddPicture(name, image);
			pic.SetPosition(setRow, offsetY, setCol, offsetX);//从此添加一个图片
			pic.SetSize(picWidth, picHeight);//由于设置图片大小等方法对图片位置产生影响，故在最后设置大小
		}

		public static int GetHeightInPixels(ExcelRange cell)
		{
			using (Graphics gr = Graphics.FromHwnd(IntPtr.Zero))
			{
				float dpiY = gr.DpiY;
				// Points are 1/72 inch, so a 15 pt row at 96 DPI is 20 px.
				return (int)(cell.Worksheet.Row(cell.Start.Row).Height / 72 * dpiY);
			}
		}
		public static float MeasureString(string s, Font font)
		{
			using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
			{
				graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
				// The typographic format and unbounded layout width measure the string without
				// extra padding or wrapping.
				SizeF size = graphics.MeasureString(s, font, int.MaxValue, StringFormat.GenericTypographic);
				return size.Width;
			}
		}

		public static int GetWidthInPixels(ExcelRange cell)
		{
			var width = cell.Worksheet.Column(cell.Start.Column).Width;
			Font font = new System.Drawing.Font(cell.Style.Font.Name, cell.Style.Font.Size);
			// Treats the column width as a count of this font's average digit width. A width of
			// 8.43 with 7 px digits gives 59 px after truncation.
			double zero = Math.Round(MeasureString("1234567890", font) / 10f);
			font.Dispose();
			return (int)(width * zero);
		}
	}
}
