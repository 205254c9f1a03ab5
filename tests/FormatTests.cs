/*
 * Checks cell formatting. Attributes are set through the CellAttr of a cell or range, the book is
 * saved, and the file is read back both through Creator and directly through NPOI styles and
 * fonts. The range test checks that formatting B2:C3 gives each cell the style its place in the
 * range needs, without changing A1's style. The other tests cover xlsx RGB colours and copied
 * style numbers, the default font, and the merge overlap check. The aliases pick ExcelCreator's
 * BorderStyle and FontStyle over NPOI's.
 */
using System.Drawing;
using JalvoRia.ExcelCreator;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Xunit;
using BorderStyle = JalvoRia.ExcelCreator.BorderStyle;
using FS = JalvoRia.ExcelCreator.Design.FontStyle;
using NB = NPOI.SS.UserModel.BorderStyle;

public class FormatTests
{
	/// <summary>
	/// Reads a style from a two-character address such as "C3": the letter becomes the zero-based
	/// column and the digit the zero-based row. The row must exist in the sheet.
	/// </summary>
	static ICellStyle StyleAt(ISheet s, string a) => s.GetRow(a[1] - '1').GetCell(a[0] - 'A').CellStyle;

	[Theory]
	[InlineData(".xlsx")]
	[InlineData(".xls")]
	public void RangeFormatsLeaveSharedStylesAlone(string ext)
	{
		using Creator c = new Creator();
		string file = TestBook.Create(c, ext);
		// A1 is written without formatting so its font can later show that the range's bold font
		// did not leak into a shared style.
		c.Cell("A1").Str = "plain";
		CellAttr a = c.Cell("B2:C3").Attr;
		a.FontName = "Arial";
		a.FontPoint = 14;
		a.FontStyle = FS.Bold;
		a.FontColor2 = xlColor.Red;
		// Box draws the outline of the whole range, so inner edges stay bare: B2 gets top and left
		// but no right border, and C3 gets a bottom border.
		a.Box(BoxType.Box, BorderStyle.Thin, xlColor.Blue);
		a.Pattern = Pattern.Solid;
		a.ForeColor2 = xlColor.Yellow;
		a.BackColor2 = xlColor.Green;
		a.Format = "0.00";
		a.Orientation = Orientation.Down90;
		a.Locked = false;
		a.LineLeftUp(BorderStyle.Dotted, xlColor.Red);
		a.MergeCells = true;
		// C3 is locked through its own Attr between the two diagonal lines. The checks expect C3
		// locked and B2 not, and the later right-up line on C3 only, so C3 ends with both
		// diagonals and B2 with the backward one.
		c.Cell("C3").Attr.Locked = true;
		a.LineRightUp(BorderStyle.Dotted, xlColor.Red);
		c.CloseBook(true);

		Assert.Equal(0, c.ReadBook(file));
		Assert.Equal("0.00", c.Cell("C3").Attr.Format);
		Assert.True(c.Cell("C3").Attr.Locked);
		Assert.False(c.Cell("B2").Attr.Locked);
		Assert.Equal(xlColor.Green, c.Cell("B2").Attr.BackColor2);
		// "0.00" is built-in number format 2, so no custom format number is used.
		Assert.Equal(2, c.Cell("B2").FormatNo);
		c.CloseBook(false);
		using IWorkbook w = WorkbookFactory.Create(file);
		ISheet sh = w.GetSheetAt(0);
		ICellStyle b2 = StyleAt(sh, "B2"), c3 = StyleAt(sh, "C3");
		IFont f = w.GetFontAt(c3.FontIndex);
		Assert.Equal(("Arial", 14.0, true, (short)xlColor.Red), (f.FontName, f.FontHeightInPoints, f.IsBold, f.Color));
		// The font colour is a palette index, so an xlsx font must not carry an RGB colour.
		Assert.False(f is XSSFFont x && x.GetXSSFColor().IsRGB);
		Assert.False(w.GetFontAt(StyleAt(sh, "A1").FontIndex).IsBold);
		Assert.Equal((NB.Thin, NB.Thin, NB.None), (b2.BorderTop, b2.BorderLeft, b2.BorderRight));
		Assert.Equal((NB.Thin, (short)xlColor.Blue), (c3.BorderBottom, c3.BottomBorderColor));
		Assert.Equal((FillPattern.SolidForeground, (short)xlColor.Yellow), (c3.FillPattern, c3.FillForegroundColor));
		// Down90 is stored as -90 in xls and as 180 in xlsx, where 91 to 180 stand for -1 to -90
		// degrees.
		Assert.Equal((ext == ".xls" ? -90 : 180, BorderDiagonal.Both, BorderDiagonal.Backward), (c3.Rotation, c3.BorderDiagonal, b2.BorderDiagonal));
		Assert.Equal("B2:C3", sh.GetMergedRegion(0).FormatAsString());
	}

	[Fact]
	public void XlsxTakesRgbColoursAndStyleNumbers()
	{
		using Creator c = new Creator();
		string file = TestBook.Create(c, ".xlsx");
		CellAttr a = c.Cell("B2").Attr;
		a.FontColor = Color.FromArgb(255, 1, 2, 3);
		a.BackColor = Color.Orange;
		a.Box(BoxType.Ltc, BorderStyle.Medium, Color.Blue);
		a.LineRightUp(BorderStyle.Thin, Color.Blue);
		int no = c.Cell("B2").AttrNo;
		// Copying the style number gives D4 the same style as B2, so D4's borders show B2's
		// formatting.
		c.Cell("D4").AttrNo = no;
		Assert.Equal(Color.Orange.ToArgb(), c.Cell("B2").Attr.BackColor.ToArgb());
		string name = ""; double point = 0; int color = 0, style = 0, u = 0;
		// Font 1 is expected to be the font made for B2. Its colour comes back as an ARGB int with
		// alpha 255, the same as FromArgb(1, 2, 3).
		c.GetFont(1, ref name, ref point, ref color, ref style, ref u);
		c.CloseBook(true);
		using IWorkbook w = WorkbookFactory.Create(file);
		XSSFCellStyle s = (XSSFCellStyle)StyleAt(w.GetSheetAt(0), "D4");
		Assert.Equal(new byte[] { 0, 0, 255 }, s.RightBorderXSSFColor.RGB);
		Assert.Equal(new byte[] { 0, 0, 255 }, s.DiagonalBorderXSSFColor.RGB);
		Assert.Equal(Color.FromArgb(1, 2, 3).ToArgb(), color);
	}

	[Theory]
	[InlineData(".xlsx")]
	[InlineData(".xls")]
	public void DefaultFontIsFontZeroAndBadFontIsRefused(string ext)
	{
		using Creator c = new Creator();
		string file = TestBook.Create(c, ext);
		// Setting the default name and point changes font 0, which GetFont(0) then reports with
		// style 0.
		c.DefaultFontName = "Meiryo";
		c.DefaultFontPoint = 9;
		c.Cell("A1").Attr.FontULine = FontULine.Double;
		// Setting FontStyle with Underline after FontULine keeps the Double underline, and the new
		// font keeps the default name.
		c.Cell("A1").Attr.FontStyle = FS.Italic | FS.Underline;
		string name = ""; double point = 0; int color = 0, style = 0, u = 0;
		c.GetFont(0, ref name, ref point, ref color, ref style, ref u);
		Assert.Equal(("Meiryo", 9.0, 0), (name, point, style));
		// An out-of-range font number sets InvalidArgument.
		c.GetFont(999, ref name, ref point, ref color, ref style, ref u);
		Assert.Equal(ErrorNo.InvalidArgument, c.ErrorNo);
		c.CloseBook(true);
		using IWorkbook w = WorkbookFactory.Create(file);
		IFont f = w.GetFontAt(StyleAt(w.GetSheetAt(0), "A1").FontIndex);
		Assert.Equal(("Meiryo", true, false, FontUnderlineType.Double), (f.FontName, f.IsItalic, f.IsBold, f.Underline));
		// On xlsx, font 0 must have no font scheme, because a scheme would let Excel show a theme
		// font instead of the name that was set.
		Assert.True(!(w.GetFontAt(0) is XSSFFont x) || x.GetScheme() == FontScheme.NONE);
	}

	[Fact]
	public void OverlappingMergeIsRefusedWithTheCheckOn()
	{
		using Creator c = new Creator();
		string file = TestBook.Create(c, ".xlsx");
		// With the check on, a merge that overlaps an existing one is refused with MergeOverlap.
		// With it off, the new merge replaces the one it overlaps, so only B2:C3 is left.
		c.MergeCellAreaCheckMode = true;
		c.Cell("A1:B2").Attr.MergeCells = true;
		c.Cell("B2:C3").Attr.MergeCells = true;
		Assert.Equal(ErrorNo.MergeOverlap, c.ErrorNo);
		c.MergeCellAreaCheckMode = false;
		c.Cell("B2:C3").Attr.MergeCells = true;
		c.CloseBook(true);
		ISheet s = WorkbookFactory.Create(file).GetSheetAt(0);
		Assert.Equal((1, "B2:C3"), (s.NumMergedRegions, s.GetMergedRegion(0).FormatAsString()));
	}
}
