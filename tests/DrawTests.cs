/*
 * Checks drawings. A line, a filled shape, a text box and a picture are each placed at the current
 * cell or range set by Cell. The book is saved, and NPOI reads the drawing back to compare
 * anchors, colours, shape types and text in both formats. Settings such as LineColor, FillColor
 * and the TextBox font properties are set on the Creator before each Add call. A second test
 * checks ErrorNo for a missing book, a refused shape type and unusable picture files.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using JalvoRia.ExcelCreator;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Xunit;

public class DrawTests
{
	[Theory]
	[InlineData(".xlsx")]
	[InlineData(".xls")]
	public void LineShapeTextBoxAndPictureAreDrawn(string ext)
	{
		using Creator c = new Creator();
		string file = TestBook.Create(c, ext), png = TestBook.File(".png");
		// These bytes are written to a .png path so AddImage has a picture file to load; the later
		// check expects its MIME type to be image/png.
		File.WriteAllBytes(png, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg=="));
		// Cell with no assignment only sets the current range, and the next drawing is anchored to
		// it. The line's anchor ends at column 3, row 3, one past C3.
		c.Cell("B2:C3");
		c.LineColor = Color.Red.ToArgb();
		c.ArrowTypeE = 0x61;
		c.LineStyle = 0x14;
		c.AddLine(1, 0, 0, 0, 0, 0, 0, 0, 0);
		c.InitDrawValue();
		c.Cell("E2");
		c.FillColor = Color.Blue.ToArgb();
		c.AddShape(5, 0, 0, 0, 0, 0, 0, 1, 0);
		c.InitDrawValue();
		c.TextBoxFontName = "Arial";
		// 1400 comes out as a 14-point font in both formats below.
		c.TextBoxFontPoint = 1400;
		c.TextBoxFontStyle = 1;
		c.Cell("G2");
		c.AddTextBox(5, "Hi", 0, 0, 0, 0, 200, 40, 0, 0);
		c.Cell("A8");
		c.AddImage(png, 0, 0, 0, 0, 0, 0, 0, 0);
		Assert.Equal(ErrorNo.OK, c.ErrorNo);
		c.CloseBook(true);

		using IWorkbook wb = WorkbookFactory.Create(file);
		IDrawing d = wb.GetSheetAt(0).DrawingPatriarch;
		// xlsx drawings list their shapes through GetShapes and xls drawings through the
		// patriarch's Children; both are expected in the order the drawings were added.
		IShape[] s = d is XSSFDrawing x ? x.GetShapes().ToArray<IShape>() : ((HSSFPatriarch)d).Children.ToArray<IShape>();
		Assert.Equal(4, s.Length);
		// XSSF shapes give their anchor through GetAnchor, and HSSF shapes through Anchor.
		IClientAnchor[] a = s.Select(x => (IClientAnchor)(x is XSSFShape xs ? xs.GetAnchor() : x.Anchor)).ToArray();
		Assert.Equal(new[] { 1, 1, 3, 3 }, new[] { a[0].Col1, a[0].Row1, a[0].Col2, a[0].Row2 });
		Assert.Equal(new[] { 4, 2, 5, 3 }, new[] { a[1].Col1, a[1].Row1, a[1].Col2, a[1].Row2 });
		Assert.Equal(new[] { 6, 1, 9, 3 }, new[] { a[2].Col1, a[2].Row1, a[2].Col2, a[2].Row2 });
		Assert.Equal(new[] { 0, 7 }, new[] { a[3].Col1, a[3].Row1 });
		Assert.Equal("image/png", ((IPicture)s[3]).PictureData.MimeType);
		if (ext == ".xls")
		{
			Assert.Equal(20, ((HSSFSimpleShape)s[0]).ShapeType);
			// The xls shape stores colour with red in the low byte, so red reads as 0x0000FF and
			// blue as 0xFF0000.
			Assert.Equal(0x0000FF, ((HSSFShape)s[0]).LineStyleColor);
			Assert.Equal(1, ((HSSFSimpleShape)s[1]).ShapeType);
			Assert.Equal(0xFF0000, ((HSSFShape)s[1]).FillColor);
			HSSFTextbox t = (HSSFTextbox)s[2];
			Assert.Equal("Hi", t.String.String);
			IFont f = wb.GetFontAt(((HSSFRichTextString)t.String).GetFontAtIndex(0));
			Assert.True(f.FontName == "Arial" && f.FontHeightInPoints == 14 && f.IsBold);
		}
		else
		{
			var ln = ((XSSFConnector)s[0]).GetCTConnector().spPr.ln;
			Assert.Equal("line", ((XSSFConnector)s[0]).ShapeType.ToString());
			// xlsx keeps colours as RGB bytes in that order, so red is 255, 0, 0.
			Assert.Equal(new byte[] { 255, 0, 0 }, ln.solidFill.srgbClr.val);
			// The arrow and dash settings made before AddLine are checked here as the line's tail
			// end and dash.
			Assert.Equal("triangle lg med dash", ln.tailEnd.type + " " + ln.tailEnd.w + " " + ln.tailEnd.len + " " + ln.prstDash.val);
			Assert.Equal(5, ((XSSFSimpleShape)s[1]).ShapeType);
			Assert.Equal(new byte[] { 0, 0, 255 }, ((XSSFSimpleShape)s[1]).GetCTShape().spPr.solidFill.srgbClr.val);
			// A null noFill shows that the fill colour replaced the default of no fill.
			Assert.Null(((XSSFSimpleShape)s[1]).GetCTShape().spPr.noFill);
			Assert.Equal("horz", ((XSSFSimpleShape)s[2]).GetCTShape().txBody.bodyPr.vert.ToString());
			XSSFTextRun r = ((XSSFSimpleShape)s[2]).TextParagraphs[0].TextRuns[0];
			Assert.True(r.Text == "Hi" && r.FontFamily == "Arial" && r.FontSize == 14 && r.IsBold);
		}
	}

	[Fact]
	public void BadShapeOrPictureIsRefused()
	{
		using Creator c = new Creator();
		// Drawing before any book is open sets NoOpenBook.
		c.AddShape(5, 0, 0, 0, 0, 0, 0, 0, 0);
		Assert.Equal(ErrorNo.NoOpenBook, c.ErrorNo);
		TestBook.Create(c, ".xls");
		c.AddShape(2, 0, 0, 0, 0, 0, 0, 0, 0);
		Assert.Equal(ErrorNo.InvalidArgument, c.ErrorNo);
		string txt = TestBook.File(".txt");
		// The .txt path does not exist yet, so AddImage reports FileNotFound; once the file holds
		// text, it reports InvalidFileFormat instead.
		c.AddImage(txt, 0, 0, 0, 0, 0, 0, 0, 0);
		Assert.Equal(ErrorNo.FileNotFound, c.ErrorNo);
		File.WriteAllText(txt, "text");
		c.AddImage(txt, 0, 0, 0, 0, 0, 0, 0, 0);
		Assert.Equal(ErrorNo.InvalidFileFormat, c.ErrorNo);
		c.CloseBook(false);
	}
}
