/*
 * Builds workbooks with NPOI or through Creator, then checks what Creator reads back or writes.
 * The reads cover shared strings, data validations, conditional formats, hyperlinks, row heights
 * and error codes. The other tests cover number-format rendering with colour and date detection,
 * and the full-calculation flag in a saved .xlsx.
 */
using System;
using System.IO;
using JalvoRia.ExcelCreator;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;
using Xunit;

public class QueryTests
{
	[Theory]
	[InlineData(".xlsx")]
	[InlineData(".xls")]
	public void BookContentsAreReadBack(string ext)
	{
		// An .xls extension selects the binary HSSF model and any other the XSSF model, so both
		// file kinds run through the same steps.
		IWorkbook wb = ext == ".xls" ? new HSSFWorkbook() : new XSSFWorkbook();
		ISheet s = wb.CreateSheet("S");
		IRow r = s.CreateRow(0);
		r.HeightInPoints = 20;
		r.CreateCell(0).SetCellValue("one");
		r.CreateCell(1).SetCellValue("two");
		s.CreateRow(1).CreateCell(0).SetCellValue("one");
		IDataValidationHelper h = s.GetDataValidationHelper();
		s.AddValidationData(h.CreateValidation(h.CreateExplicitListConstraint(new[] { "a", "b" }), new CellRangeAddressList(0, 4, 0, 0)));
		s.AddValidationData(h.CreateValidation(h.CreateintConstraint(OperatorType.BETWEEN, "1", "100"), new CellRangeAddressList(0, 4, 1, 1)));
		ISheetConditionalFormatting cf = s.SheetConditionalFormatting;
		cf.AddConditionalFormatting(new[] { CellRangeAddress.ValueOf("B1:B5") }, cf.CreateConditionalFormattingRule(ComparisonOperator.GreaterThan, "10"));
		IHyperlink l = wb.GetCreationHelper().CreateHyperlink(HyperlinkType.Url);
		l.Address = "https://example.com/";
		s.GetRow(1).CreateCell(2).Hyperlink = l;
		string file = TestBook.File(ext);
		using (FileStream fs = File.Create(file))
		{
			wb.Write(fs, false);
		}

		using Creator c = new Creator();
		Assert.Equal(0, c.ReadBook(file));
		// The second "one" in A2 reuses the first entry, so the table holds two strings and index
		// 1 is "two".
		Assert.Equal(2, c.SharedStringCount);
		Assert.Equal("two", c.GetSharedString(1));
		Assert.Equal(2, c.GetDataValidationCount());
		Assert.Equal(("1", "100"), (c.GetDataValidation(1).Formula1, c.GetDataValidation(1).Formula2));
		DataValidation v = c.GetDataValidation(0);
		// Rows 0 to 4 of column 0 give A1:A5, and type 3 is the list kind of validation.
		Assert.Equal(("A1:A5", 3), (v.Cells, v.ValidationType));
		Assert.Equal(new[] { "a", "b" }, v.ListValues);
		Assert.Equal(1, c.GetConditionalFormattingCount());
		ConditionalFormatting f = c.GetConditionalFormatting(0);
		Assert.Equal(("B1:B5", "10", (int)ComparisonOperator.GreaterThan), (f.Cells, f.Formula, f.Operator));
		Assert.Equal(1, c.GetHyperlinkCount());
		Hyperlink k = c.GetHyperlink(0);
		// Row 1, column 2 gives C2.
		Assert.Equal(("C2", "https://example.com/"), (k.Cell, k.Address));
		Assert.True(c.IsDspZeros);
		Assert.Equal(20, c.GetRowHeight(0));
		// Row 9 was never created, so the sheet's default height is expected.
		Assert.Equal(s.DefaultRowHeightInPoints, c.GetRowHeight(9));
		// Index 1 is past the single hyperlink, so null comes back and the error number is set; a
		// negative string index gives an empty string instead.
		Assert.Null(c.GetHyperlink(1));
		Assert.Equal(ErrorNo.InvalidArgument, c.ErrorNo);
		Assert.Equal("", c.GetSharedString(-1));
		// After closing, queries yield zero and report that no book is open.
		c.CloseBook(false);
		Assert.Equal(0, c.SharedStringCount);
		Assert.Equal(ErrorNo.NoOpenBook, c.ErrorNo);
	}

	[Fact]
	public void FormatCellDataShowsTextColourAndDateKind()
	{
		using Creator c = new Creator();
		// date starts true so that the first check shows the call clears it.
		int color = 0;
		bool date = true;
		Assert.Equal("1,234.50", c.FormatCellData(0, "", 1234.5, "#,##0.00", 0, true, ref color, ref date));
		Assert.Equal((0, false), (color, date));
		// Built-in format index 14 is a date format; with an empty format string the index alone
		// is expected to give both the text and the date flag.
		Assert.Equal("12/11/26", c.FormatCellData(0, "", new DateTime(2026, 12, 11).ToOADate(), "", 14, true, ref color, ref date));
		Assert.True(date);
		// -5 falls in the negative section, which has no minus sign, so "5" is shown and [Red]
		// sets the colour.
		Assert.Equal("5", c.FormatCellData(0, "", -5, "0;[Red]0", 0, true, ref color, ref date));
		Assert.Equal(System.Drawing.Color.Red.ToArgb(), color);
		// Text goes to the fourth section, where @ stands for the value; with the sixth argument
		// false the colour stays 0 despite [Blue].
		Assert.Equal("t:x", c.FormatCellData(1, "x", 0, "0;0;0;[Blue]\"t:\"@", 0, false, ref color, ref date));
		Assert.Equal(0, color);
	}

	[Fact]
	public void FullCalcOnloadIsWritten()
	{
		using Creator c = new Creator();
		string file = TestBook.Create(c, ".xlsx");
		c.FullCalcOnload = true;
		c.ChangeRefSheetAddress = true;
		Assert.True(c.ChangeRefSheetAddress);
		c.CloseBook(true);
		Assert.True(new XSSFWorkbook(file).GetCTWorkbook().calcPr.fullCalcOnLoad);
	}
}
