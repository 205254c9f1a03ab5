/*
 * Checks page setup. Print centring, sheet print options, page mode, margins, headers and footers,
 * print areas and titles, and paper size are set through Creator. They are then read back through
 * Creator's getters and directly through NPOI. The second test covers the xlsx-only first-page and
 * odd/even headers and footers. Refused values are reported through ErrorNo.
 */
using System.Drawing;
using JalvoRia.ExcelCreator;
using NPOI.OpenXmlFormats.Spreadsheet;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Xunit;

public class PageTests
{
	[Theory]
	[InlineData(".xlsx")]
	[InlineData(".xls")]
	public void PageSetupIsWrittenAndReadBack(string ext)
	{
		using Creator c = new Creator();
		string file = TestBook.Create(c, ext, 2), name = "";
		int paper = 0, scale = 0, orient = 0, res = 0, h = 0, w = 0;
		// 3 centres the page both horizontally and vertically, as the NPOI checks show.
		c.SetPrintCenter(3);
		c.SetSheetMode(true, true, true, true, 2, 1);
		c.SetPageMode2(2, 80, 8, 3);
		// This call is refused with InvalidArgument; the read-back still shows scale 80 and
		// orientation 2 from the call before it.
		c.SetPageMode2(1, 1000, 9, 1);
		Assert.Equal(ErrorNo.InvalidArgument, c.ErrorNo);
		// GetMargin packs the margins into a Rectangle whose X, Y, Width and Height hold the
		// first, third, second and fourth values, so 20, 15, 25, 30 returns as Rectangle(20, 25,
		// 15, 30).
		c.SetMargin2(20, 15, 25, 30, 10, 12);
		c.Header("hl", "hc", "hr");
		c.Footer("fl", "fc", "fr");
		c.SheetNo = 1;
		// Zero-based columns 0 to 2 and rows 0 to 3 become $A$1:$C$4. Both sheets get a print
		// area, so together with the print titles the book holds three defined names.
		c.PrintArea(0, 0, 2, 3);
		c.SheetNo = 0;
		c.PrintArea(0, 0, 2, 3);
		// The titles repeat rows 1 to 2 and column A.
		c.PrintTitle(0, 1, 0, 0);
		c.SetPaperSize(0, 0, "XX", "");
		Assert.Equal(ErrorNo.InvalidArgument, c.ErrorNo);
		// A paper named B5 reports 257 and 182 as height and width; an unknown name such as XX is
		// refused.
		c.SetPaperSize(0, 0, "B5", "");
		c.GetPaperSize(ref h, ref w, ref name);
		Assert.Equal((257, 182, "B5"), (h, w, name));
		// Given only 297 by 210 with no name, the saved paper reads back as A4.
		c.SetPaperSize(297, 210, "", "Printer");
		c.CloseBook(true);

		Assert.Equal(0, c.ReadBook(file));
		c.GetPageMode2(ref paper, ref scale, ref orient, ref res);
		Assert.Equal((9, 80, 2), (paper, scale, orient));
		Assert.True(res > 0);
		c.GetPaperSize(ref h, ref w, ref name);
		Assert.Equal((297, 210, "A4"), (h, w, name));
		Rectangle m = default;
		short hm = 0, fm = 0;
		c.GetMargin(ref m, ref hm, ref fm);
		Assert.Equal((new Rectangle(20, 25, 15, 30), (short)10, (short)12), (m, hm, fm));
		c.CloseBook(false);

		IWorkbook book = WorkbookFactory.Create(file);
		ISheet s = book.GetSheetAt(0);
		IPrintSetup p = s.PrintSetup;
		Assert.True(s.HorizontallyCenter && s.VerticallyCenter && s.IsPrintGridlines && s.IsPrintRowAndColumnHeadings);
		Assert.True(p.NoColor && p.Draft && p.Notes && p.LeftToRight && p.UsePage);
		Assert.Equal(3, p.PageStart);
		Assert.Equal("hl hc hr fl fc fr", string.Join(" ", s.Header.Left, s.Header.Center, s.Header.Right, s.Footer.Left, s.Footer.Center, s.Footer.Right));
		Assert.Equal("Sheet1!$A$1:$C$4", book.GetPrintArea(0));
		Assert.Equal("1:2 A:A", s.RepeatingRows.FormatAsString() + " " + s.RepeatingColumns.FormatAsString());
		Assert.Equal(3, book.NumberOfNames);
	}

	[Fact]
	public void XlsxKeepsFirstAndEvenHeadersAndCommentsAtEnd()
	{
		using Creator c = new Creator();
		string file = TestBook.Create(c, ".xlsx");
		// Both flags are needed to keep the First and Even header and footer text, which shows in
		// the saved sheet as differentFirst and differentOddEven.
		c.HeaderFooterMode = HeaderFooterMode.FirstPage | HeaderFooterMode.OddEven;
		c.Header2("", "first", "", HeaderFooterType.First);
		c.Footer2("", "", "even", HeaderFooterType.Even);
		c.Header2("odd", "", "", HeaderFooterType.Odd);
		// The checks expect this call to place cell comments at the end and to turn off
		// left-to-right order and gridlines.
		c.SetSheetMode(false, false, false, false, 1, 0);
		c.CloseBook(true);

		XSSFSheet s = (XSSFSheet)WorkbookFactory.Create(file).GetSheetAt(0);
		CT_Worksheet ws = s.GetCTWorksheet();
		Assert.Equal(("first", "even", "odd"), (s.FirstHeader.Center, s.EvenFooter.Right, s.OddHeader.Left));
		Assert.True(ws.headerFooter.differentFirst && ws.headerFooter.differentOddEven);
		Assert.Equal(ST_CellComments.atEnd, ws.pageSetup.cellComments);
		Assert.False(s.PrintSetup.LeftToRight || s.IsPrintGridlines);
	}
}
