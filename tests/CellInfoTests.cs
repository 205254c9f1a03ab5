/*
 * Tests the design-driven fill. A tree of CellInfo objects, rooted in an Area that holds a
 * DataSet, is passed to SetCellInfo, which writes one block of cells per data row. The saved file
 * is then opened directly with NPOI to check values and styles. The using aliases pick the
 * ExcelCreator.Design enums over NPOI's types of the same names. Invalid designs are checked
 * through the ErrorNo value SetCellInfo returns.
 */
using System;
using System.Data;
using JalvoRia.ExcelCreator;
using JalvoRia.ExcelCreator.Design;
using NPOI.SS.UserModel;
using Xunit;
using CellType = JalvoRia.ExcelCreator.Design.CellType;
using DataType = JalvoRia.ExcelCreator.Design.DataType;
using FontStyle = JalvoRia.ExcelCreator.Design.FontStyle;

public class CellInfoTests
{
	/// <summary>
	/// Builds a one-cell Address design from a two-character address. The letter gives the
	/// zero-based column and the digit gives the zero-based row, so "A2" becomes column 0, row 1;
	/// only columns A to Z and rows 1 to 9 fit. DisplayMember names the data column, optionally
	/// prefixed with its table, and design may be null.
	/// </summary>
	private static CellInfo Child(string address, string member, DataType type, Action<CellInfo> design = null)
	{
		CellInfo info = new CellInfo { CellType = CellType.Address };
		info.CellPosition = new CellPosition { StartColumnIndex = address[0] - 'A', StartRowIndex = address[1] - '1' };
		info.CellPosition.EndColumnIndex = info.CellPosition.StartColumnIndex;
		info.CellPosition.EndRowIndex = info.CellPosition.StartRowIndex;
		info.CellValue.DisplayMember = member;
		info.CellValue.DataType = type;
		design?.Invoke(info);
		return info;
	}

	[Theory]
	[InlineData(".xlsx")]
	[InlineData(".xls")]
	public void DataSetRowsAreFilledByTheDesign(string ext)
	{
		DataSet data = new DataSet();
		DataTable items = data.Tables.Add("Items");
		items.Columns.Add("Name");
		items.Columns.Add("Count", typeof(int));
		items.Columns.Add("Day", typeof(DateTime));
		DataTable prices = data.Tables.Add("Prices");
		prices.Columns.Add("Price", typeof(double));
		for (int i = 0; i < 3; i++)
		{
			items.Rows.Add("item" + i, i + 1, new DateTime(2026, 1, i + 1));
			prices.Rows.Add(i + 0.5);
		}

		// Vertical repeat on the root copies the design row downward once per data row, so the
		// three rows of each table fill zero-based sheet rows 1 to 3.
		CellInfo root = new CellInfo { InfoKind = InfoKind.Area };
		root.CellValue.DataSource = data;
		root.RepeatInfo.RepeatType = RepeatType.Vertical;
		root.CellInfoes.Add(Child("A2", "Name", DataType.String, i => { i.FontInfo.Apply = true; i.FontInfo.Font.Name = "Arial"; i.FontInfo.FontStyle = FontStyle.Bold; }));
		// A qualified member such as Items.Count or Prices.Price picks its table; the checks below
		// show the unqualified Name and Day reading from Items.
		root.CellInfoes.Add(Child("B2", "Items.Count", DataType.Integer, i => i.BoxInfo.BorderStyle = JalvoRia.ExcelCreator.BorderStyle.Thin));
		root.CellInfoes.Add(Child("C2", "Day", DataType.DateTime, i => i.Format = "yyyy/mm/dd"));
		root.CellInfoes.Add(Child("D2", "Prices.Price", DataType.Double));
		// A Formula cell takes its text from Comment. The saved formula has no leading '=' and
		// stays B2*2 on every row instead of moving with the repeat.
		root.CellInfoes.Add(Child("E2", "", DataType.Formula, i => i.CellValue.Comment = "=B2*2"));
		// A horizontal repeat of two writes Name into F and G, with G taking the next data row:
		// row 1 gives item0 and item1, and the last row leaves G empty, which is checked as null.
		root.CellInfoes.Add(Child("F2", "Name", DataType.String, i => { i.RepeatInfo.RepeatType = RepeatType.Horizontal; i.RepeatInfo.RepeatCondition = RepeatCondition.Times; i.RepeatInfo.RepeatTimes = 2; }));

		using Creator c = new Creator();
		string file = TestBook.Create(c, ext);
		Assert.Equal(ErrorNo.OK, c.SetCellInfo(root));
		c.CloseBook(true);

		ISheet sheet = WorkbookFactory.Create(file).GetSheetAt(0);
		for (int y = 1; y <= 3; y++)
		{
			IRow row = sheet.GetRow(y);
			Assert.Equal("item" + (y - 1), row.GetCell(0).StringCellValue);
			Assert.True(row.GetCell(0).CellStyle.GetFont(sheet.Workbook).IsBold);
			Assert.Equal(y, row.GetCell(1).NumericCellValue);
			Assert.Equal(NPOI.SS.UserModel.BorderStyle.Thin, row.GetCell(1).CellStyle.BorderTop);
			Assert.Equal(new DateTime(2026, 1, y), row.GetCell(2).DateCellValue);
			// Prices rows hold i + 0.5, so sheet row y holds y - 0.5, for example 0.5 on row 1.
			Assert.Equal(y - 0.5, row.GetCell(3).NumericCellValue);
			Assert.Equal("B2*2", row.GetCell(4).CellFormula);
			Assert.Equal("item" + (y - 1), row.GetCell(5).StringCellValue);
			Assert.Equal(y < 3 ? "item" + y : null, row.GetCell(6)?.StringCellValue);
		}
		// There is no fourth data row, so nothing is written below row 3.
		Assert.Null(sheet.GetRow(4));
	}

	[Fact]
	public void EmptyDesignIsRefused()
	{
		using Creator c = new Creator();
		TestBook.Create(c, ".xlsx");
		// A blank design, a null one and an area whose DataSet has no tables are all refused with
		// InvalidFileFormat.
		Assert.Equal(ErrorNo.InvalidFileFormat, c.SetCellInfo(new CellInfo()));
		Assert.Equal(ErrorNo.InvalidFileFormat, c.SetCellInfo(null));
		CellInfo noTable = new CellInfo { InfoKind = InfoKind.Area };
		noTable.CellValue.DataSource = new DataSet();
		noTable.CellInfoes.Add(Child("A1", "Name", DataType.String, i => i.RepeatInfo.RepeatType = RepeatType.Vertical));
		Assert.Equal(ErrorNo.InvalidFileFormat, c.SetCellInfo(noTable));
	}
}
