/*
 * Exercises Creator's row, column, table and sheet operations on books built by Template or
 * TestBook, then reopens each saved file with NPOI to check values, styles, merges, formulas,
 * sizes and sheet order. When rows is false the same checks run on columns, with Cell and the at
 * lambda swapping the row and column roles. Calls that should fail are checked through ErrorNo.
 */
using System;
using System.IO;
using JalvoRia.ExcelCreator;
using NPOI.HSSF.UserModel;
using NPOI.SS;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;
using Xunit;

public class SheetTests
{
	/// <summary>An NPOI-built template: rows (or columns) "v1".."v4", line 1 styled, merged and sized, a formula on line 4.</summary>
	static string Template(string ext, bool rows, Action<ISheet> more = null)
	{
		IWorkbook wb = ext == ".xls" ? new HSSFWorkbook() : new XSSFWorkbook();
		ISheet s = wb.CreateSheet("S");
		ICellStyle st = wb.CreateCellStyle();
		st.DataFormat = wb.CreateDataFormat().GetFormat("0.00");
		for (int i = 0; i < 4; i++)
		{
			Cell(s, rows, i, 0).SetCellValue("v" + (i + 1));
		}
		Cell(s, rows, 1, 1).CellStyle = st;
		s.AddMergedRegion(rows ? new CellRangeAddress(1, 1, 1, 2) : new CellRangeAddress(1, 2, 1, 1));
		Cell(s, rows, 4, 3).SetCellFormula(rows ? "A2" : "B1");
		if (rows) s.GetRow(1).HeightInPoints = 30; else s.SetColumnWidth(1, 20 * 256);
		more?.Invoke(s);
		string file = TestBook.File(ext);
		using (FileStream fs = File.Create(file)) wb.Write(fs, false);
		return file;
	}

	/// <summary>
	/// line picks the row and at the column when rows is true, the other way round otherwise; an
	/// existing row is reused so its cells stay.
	/// </summary>
	static ICell Cell(ISheet s, bool rows, int line, int at) => rows ? (s.GetRow(line) ?? s.CreateRow(line)).CreateCell(at) : (s.GetRow(at) ?? s.CreateRow(at)).CreateCell(line);

	/// <summary>
	/// Saves and closes the book, requires no error, then loads the file again with NPOI.
	/// </summary>
	static IWorkbook Reopen(Creator c, string file)
	{
		c.CloseBook(true);
		Assert.Equal(ErrorNo.OK, c.ErrorNo);
		return WorkbookFactory.Create(file);
	}

	[Theory]
	[InlineData(".xlsx", true)]
	[InlineData(".xls", true)]
	[InlineData(".xlsx", false)]
	[InlineData(".xls", false)]
	public void LinesMoveWithFormatsMergesAndFormulas(string ext, bool rows)
	{
		using Creator c = new Creator();
		string file = TestBook.File(ext);
		Assert.Equal(0, c.OpenBook(file, Template(ext, rows, s => { s.AddMergedRegion(rows ? new CellRangeAddress(0, 1, 5, 5) : new CellRangeAddress(5, 5, 0, 1)); Cell(s, rows, 3, 3).SetCellValue(9); })));
		if (rows) { c.RowCopy(1); c.RowInsertCopied(1); c.RowDelete(3); c.RowClear(0); c.RowCopy(1, 5); }
		else { c.ColumnCopy(1); c.ColumnInsertCopied(1); c.ColumnDelete(3); c.ColumnClear(0); c.ColumnCopy(1, 5); }
		ISheet s = Reopen(c, file).GetSheetAt(0);
		Func<int, int, ICell> at = (line, i) => rows ? s.GetRow(line)?.GetCell(i) : s.GetRow(i)?.GetCell(line);
		Assert.Null(at(0, 0));
		Assert.Equal(new[] { "v2", "v2", "v4", "v2" }, new[] { at(1, 0).StringCellValue, at(2, 0).StringCellValue, at(3, 0).StringCellValue, at(5, 0).StringCellValue });
		Assert.Equal("0.00", at(2, 1).CellStyle.GetDataFormatString());
		Assert.Equal(rows ? "A3" : "C1", at(4, 3).CellFormula);
		Assert.Equal(4, s.NumMergedRegions);
		Assert.Contains(s.MergedRegions, m => m.FormatAsString() == (rows ? "F1:F3" : "A6:C6"));
		Assert.Equal(rows ? 30 : 20 * 256, rows ? s.GetRow(2).HeightInPoints : s.GetColumnWidth(2));
	}

	[Fact]
	public void TableGrowsAndShrinksWithItsRows()
	{
		using Creator c = new Creator();
		string file = TestBook.File(".xlsx");
		Assert.Equal(0, c.OpenBook(file, Template(".xlsx", true, s => ((XSSFSheet)s).CreateTable().SetCellReferences(new AreaReference("A1:B4", SpreadsheetVersion.EXCEL2007)))));
		// The table's range is expected to end one row longer, A1:B4 becoming A1:B5.
		c.TableRowInsert(2, 2);
		c.TableRowDelete(1);
		Assert.Equal("A1:B5", ((XSSFSheet)Reopen(c, file).GetSheetAt(0)).GetTables()[0].GetCTTable().@ref);
	}

	[Theory]
	[InlineData(".xlsx")]
	[InlineData(".xls")]
	public void SheetsAreAddedCopiedRenamedAndDeletedInOrder(string ext)
	{
		using Creator c = new Creator();
		string file = TestBook.Create(c, ext, 2);
		// After these steps the book is expected to hold three sheets, Sheet3, Copy and Two, with
		// the current sheet still named Two.
		c.SheetNo = 1;
		c.AddSheet(2, 0);
		c.SheetName = "Two";
		c.CopySheet(0, 1, "Copy");
		c.DeleteSheet(2, 2);
		Assert.Equal("Two", c.SheetName);
		c.ActiveSheet = 1;
		c.ModeGrid = false;
		Assert.Equal(-1, c.SheetNo2("x"));
		Assert.Equal(ErrorNo.InvalidSheet, c.ErrorNo);
		IWorkbook wb = Reopen(c, file);
		Assert.Equal((3, "Sheet3", "Copy", "Two"), (wb.NumberOfSheets, wb.GetSheetName(0), wb.GetSheetName(1), wb.GetSheetName(2)));
		Assert.Equal(1, wb.ActiveSheetIndex);
		Assert.False(wb.GetSheetAt(2).DisplayGridlines);

		// NPOI hides and protects sheet 0 and rewrites the file, so reading it shows both flags
		// follow the selected sheet.
		wb.SetSheetHidden(0, SheetState.Hidden);
		wb.GetSheetAt(0).ProtectSheet("pw");
		using (FileStream fs = File.Create(file)) wb.Write(fs, false);
		c.ReadBook(file);
		Assert.Equal((false, true), (c.IsVisibleSheet, c.IsProtectedSheet));
		c.SheetNo = 2;
		Assert.Equal((true, false), (c.IsVisibleSheet, c.IsProtectedSheet));
	}

	[Theory]
	[InlineData(".xlsx")]
	[InlineData(".xls")]
	public void HeightsWidthsBreaksAndRowCopyExReadBack(string ext)
	{
		using Creator c = new Creator();
		string file = TestBook.Create(c, ext, 2);
		c.Cell("A2:B3").RowHeight = 25;
		c.Cell("B1:C1").ColWidth = 12;
		// The break at A8 is removed again, leaving one horizontal break; v starts at 9 to show
		// the call overwrites it.
		c.Cell("A5").Break = true;
		c.Cell("A8").Break = true;
		c.Cell("A8").Break = false;
		c.Cell("A1").Value = "from";
		c.SheetNo = 1;
		// The checks expect A1 of sheet 0 at A4 of sheet 1 and row 2's 25-point height at row 5,
		// so two rows from row 0 land from row 3 on.
		c.RowCopyEx(0, 0, 3, 2);
		c.CloseBook(true);
		Assert.Equal(0, c.ReadBook(file));
		int v = 9, h = 0;
		c.GetBreakCount(ref v, ref h);
		Assert.Equal((0, 1), (v, h));
		Assert.Equal((25.0, 12.0), (c.Cell("A3").RowHeight, c.Cell("C1").ColWidth));
		c.SheetNo = 1;
		Assert.Equal(("from", 25.0), (c.Cell("A4").Str, c.Cell("A5").RowHeight));
	}

	[Fact]
	public void ErrorsAreReported()
	{
		using Creator c = new Creator();
		c.AddSheet(1, 0);
		Assert.Equal(ErrorNo.NoOpenBook, c.ErrorNo);
		TestBook.Create(c, ".xlsx");
		// Pasting after the copy and a deletion is expected to fail with InvalidArgument.
		c.RowCopy(0);
		c.RowDelete(0);
		c.RowPaste(1);
		Assert.Equal(ErrorNo.InvalidArgument, c.ErrorNo);
		// A copy under an existing sheet's name fails and adds no sheet; deleting from index 3 of
		// a one-sheet book is an invalid sheet.
		c.CopySheet(0, 0, "Sheet1");
		Assert.Equal((ErrorNo.InvalidArgument, 1), (c.ErrorNo, c.SheetCount));
		c.DeleteSheet(3, 1);
		Assert.Equal(ErrorNo.InvalidSheet, c.ErrorNo);
		c.CloseBook(false);
	}
}
