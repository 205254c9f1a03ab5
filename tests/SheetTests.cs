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
	/// <summary>Writes a template built with NPOI: line i of sheet "S" holds "v{i+1}" in A or row 1, line 1 a "0.00" B2/A2 cell merged with the next, a formula at line 4.</summary>
	static string Tpl(string ext, bool rows, Action<IWorkbook, ISheet> more = null)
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
		more?.Invoke(wb, s);
		string file = T.File(ext);
		using (FileStream fs = File.Create(file)) wb.Write(fs, false);
		return file;
	}

	static ICell Cell(ISheet s, bool rows, int line, int at) => rows ? (s.GetRow(line) ?? s.CreateRow(line)).CreateCell(at) : (s.GetRow(at) ?? s.CreateRow(at)).CreateCell(line);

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
	public void LinesAreInsertedCopiedDeletedAndClearedWithFormatsMergesAndFormulas(string ext, bool rows)
	{
		using Creator c = new Creator();
		string file = T.File(ext);
		Assert.Equal(0, c.OpenBook(file, Tpl(ext, rows)));
		if (rows) { c.RowCopy(1); c.RowInsertCopied(1); c.RowDelete(3); c.RowClear(0); c.RowCopy(1, 5); }
		else { c.ColumnCopy(1); c.ColumnInsertCopied(1); c.ColumnDelete(3); c.ColumnClear(0); c.ColumnCopy(1, 5); }
		ISheet s = Reopen(c, file).GetSheetAt(0);
		Func<int, int, ICell> at = (line, i) => rows ? s.GetRow(line)?.GetCell(i) : s.GetRow(i)?.GetCell(line);
		Assert.Null(at(0, 0));
		Assert.Equal(new[] { "v2", "v2", "v4", "v2" }, new[] { at(1, 0).StringCellValue, at(2, 0).StringCellValue, at(3, 0).StringCellValue, at(5, 0).StringCellValue });
		Assert.Equal("0.00", at(2, 1).CellStyle.GetDataFormatString());
		Assert.Equal(rows ? "A3" : "C1", at(4, 3).CellFormula);
		Assert.Equal(3, s.NumMergedRegions);
		Assert.Equal(rows ? 30 : 20 * 256, rows ? s.GetRow(2).HeightInPoints : s.GetColumnWidth(2));
	}

	[Fact]
	public void TableGrowsAndShrinksWithItsRows()
	{
		string tpl = Tpl(".xlsx", true, (wb, s) => ((XSSFSheet)s).CreateTable().SetCellReferences(new AreaReference("A1:B4", SpreadsheetVersion.EXCEL2007)));
		using Creator c = new Creator();
		string file = T.File(".xlsx");
		Assert.Equal(0, c.OpenBook(file, tpl));
		c.TableRowInsert(2, 2);
		c.TableRowDelete(1);
		XSSFTable t = ((XSSFSheet)Reopen(c, file).GetSheetAt(0)).GetTables()[0];
		Assert.Equal("A1:B5", t.GetCTTable().@ref);
	}
}
