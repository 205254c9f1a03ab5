/*
 * Round-trip tests for Creator: each test creates or opens a book through TestBook, writes through
 * Cell and other Creator calls, saves with CloseBook(true), then reads the file back with ReadBook
 * or inspects ErrorNo. Most theories run once for .xlsx and once for .xls, so the same calls must
 * give the same values in both formats. Failures are checked through return codes and the ErrorNo
 * property rather than exceptions. Each test disposes its Creator through a using declaration.
 */
using System;
using System.IO;
using JalvoRia.ExcelCreator;
using Xunit;

/// <summary>
/// Shared helpers for every test class here; Create leaves the book open on the given Creator, so
/// the caller must later call CloseBook.
/// </summary>
public static class TestBook
{
	/// <summary>A new path in the temp folder for a test book.</summary>
	public static string File(string ext) => Path.Combine(Path.GetTempPath(), "jrxc-" + Guid.NewGuid().ToString("N") + ext);

	/// <summary>Creates a book of the given extension and leaves it open.</summary>
	public static string Create(Creator c, string ext, int sheets = 1)
	{
		// Each call gets a fresh GUID-named temp path, so tests running at the same time do not
		// share a file.
		string file = File(ext);
		// Only the exact extension .xls picks the 97 binary format; any other extension is created
		// as a 2007 xlsx book. CreateBook returns 0 on success.
		int r = ext == ".xls" ? c.CreateBook(file, sheets, xlsVersion.ver97) : c.CreateBook(file, sheets, xlsxVersion.ver2007);
		Assert.Equal(0, r);
		return file;
	}
}

public class BookTests
{
	[Theory]
	[InlineData(".xlsx")]
	[InlineData(".xls")]
	public void CreatedBookIsWrittenAndReadBackWithEveryValueKind(string ext)
	{
		using Creator c = new Creator();
		string file = TestBook.Create(c, ext, 2);
		DateTime day = new DateTime(2026, 12, 11);
		c.Cell("A1").Value = "text";
		c.Cell("B1").Long = 42;
		c.Cell("C1").Double = 1.5;
		c.Cell("D1").Value = true;
		c.Cell("E1").Value = day;
		// Func2 stores the formula together with a cached result; 84 is B1's 42 times 2, and it is
		// what Long reads back at F1 below.
		c.Cell("F1").Func2("=B1*2", 84);
		c.Cell("G1").Str2("styled", 0);
		// Writing null must leave the cell with no value, which the read-back checks with
		// Assert.Null.
		c.Cell("H1").Value = null;
		c.CloseBook(true);
		Assert.Equal(ErrorNo.OK, c.ErrorNo);

		Assert.Equal(0, c.ReadBook(file));
		Assert.Equal("text", c.Cell("A1").Str);
		Assert.Equal(42, c.Cell("B1").Long);
		Assert.Equal(1.5, c.Cell("C1").Double);
		Assert.Equal(true, c.Cell("D1").Value);
		// Read as Double, a date comes back as its OLE Automation serial number, so the expected
		// value is ToOADate of the same day.
		Assert.Equal(day.ToOADate(), c.Cell("E1").Double);
		Assert.Equal("=B1*2", c.Cell("F1").Formula);
		Assert.Equal(84, c.Cell("F1").Long);
		Assert.Equal("styled", c.Cell("G1").Value);
		Assert.Null(c.Cell("H1").Value);
		// Passing false closes without writing, so this read-only pass leaves the saved file
		// unchanged.
		c.CloseBook(false);
	}

	[Fact]
	public void Int64RoundTripsOnXlsx()
	{
		using Creator c = new Creator();
		string file = TestBook.Create(c, ".xlsx");
		// 1L << 40 is 1,099,511,627,776, beyond the int range, so this passes only if the full
		// 64-bit value is kept.
		c.Cell("A1").Int64 = 1L << 40;
		c.CloseBook(true);
		c.ReadBook(file);
		Assert.Equal(1L << 40, c.Cell("A1").Int64);
	}

	[Theory]
	[InlineData(".xlsx")]
	[InlineData(".xls")]
	public void TemplateIsFilledIntoANewFileAndStreams(string ext)
	{
		using Creator c = new Creator();
		string template = TestBook.Create(c, ext);
		c.Cell("A1").Value = "kept";
		c.CloseBook(true);

		string output = TestBook.File(ext);
		// OpenBook takes the output path first and the template second; edits go to the output,
		// and the template never receives B2, as the last check shows.
		Assert.Equal(0, c.OpenBook(output, template));
		Assert.Equal((output, false), (c.OpenFileName, c.IsStream));
		c.Cell("B2").Value = "filled";
		c.CloseBook(true);

		MemoryStream ms = new MemoryStream();
		// With a stream as target and the saved bytes as template, the book writes into ms on
		// close and reports IsStream true.
		Assert.Equal(0, c.OpenBookEmbed(ms, File.ReadAllBytes(output)));
		Assert.True(c.IsStream);
		c.Cell("C3").Value = 3;
		c.CloseBook(true);

		string discarded = TestBook.File(ext);
		// The order is reversed here: a file path to write to and a stream holding the template,
		// built from the bytes ms received.
		Assert.Equal(0, c.OpenBookEmbed(discarded, new MemoryStream(ms.ToArray())));
		Assert.Equal("kept", c.Cell("A1").Str);
		Assert.Equal("filled", c.Cell("B2").Str);
		Assert.Equal(3, c.Cell("C3").Long);
		c.CloseBook(false);
		// Closing without saving must not create the output path at all.
		Assert.False(File.Exists(discarded));
		c.ReadBook(template);
		// Str of a cell with no value reads as an empty string, not null.
		Assert.Equal("", c.Cell("B2").Str);
	}

	[Fact]
	public void MissingTemplateOrNoBookGivesErrorNo()
	{
		using Creator c = new Creator();
		// OpenBook returns its error as an int, so the enum is cast for the compare; the template
		// path here does not exist.
		Assert.Equal((int)ErrorNo.FileNotFound, c.OpenBook(TestBook.File(".xlsx"), TestBook.File(".xlsx")));
		string junk = TestBook.File(".xlsx");
		File.WriteAllText(junk, "no book");
		// A text file with a book extension is rejected as InvalidFileFormat, and no book is left
		// open afterwards.
		Assert.Equal((int)ErrorNo.InvalidFileFormat, c.ReadBook(junk));
		c.Cell("A1").Value = 1;
		Assert.Equal(ErrorNo.NoOpenBook, c.ErrorNo);
	}

	[Theory]
	[InlineData(".xlsx")]
	[InlineData(".xls")]
	public void RangeWriteCopyPasteAndClear(string ext)
	{
		using Creator c = new Creator();
		TestBook.Create(c, ext);
		// A range address writes the same value to all four cells A1, B1, A2 and B2.
		c.Cell("A1:B2").Value = 7;
		// The two extra arguments offset from A1 by one column and one row, so 8 lands in B2 and
		// GetCurrentPos reports (1, 1).
		c.Cell("A1", 1, 1).Value = 8;
		int x = 0, y = 0;
		c.GetCurrentPos(ref x, ref y);
		Assert.Equal((1, 1), (x, y));
		// Pos takes zero-based start and end positions. This copies A1:B2 (7, 7 / 7, 8); pasting
		// at B2 then puts A1's 7 into B2 and B2's 8 into C3.
		c.Pos(0, 0, 1, 1).Copy();
		c.Pos(1, 1).Paste();
		Assert.Equal(7, c.Cell("B2").Long);
		Assert.Equal(8, c.Cell("C3").Long);
		c.Cell("C3").Clear();
		Assert.Null(c.Cell("C3").Value);
		c.Cell("D1").Value = "=A1+B2";
		c.Cell("D1").Copy("E3");
		// Copying a formula shifts relative references by the move, which is one column and two
		// rows from D1 to E3, so A1 becomes B3 and B2 becomes C4.
		Assert.Equal("=B3+C4", c.Cell("E3").Formula);
		c.Cell("C3").Clear(CellClearMode.Format);
		// Clearing only the format resets C3 to the book's default style number, which is 15 in an
		// xls and 0 in an xlsx.
		Assert.Equal(ext == ".xls" ? 15 : 0, c.Cell("C3").AttrNo);
		c.Cell("ZZZ1:").Value = 9;
		Assert.Equal(ErrorNo.InvalidAddress, c.ErrorNo);
		Assert.Null(c.Cell("C3").Value);
		// With 9 as the last argument on this one-sheet book, AddLine reports InvalidSheet.
		c.AddLine(1, 0, 0, 0, 0, 0, 0, 0, 9);
		Assert.Equal(ErrorNo.InvalidSheet, c.ErrorNo);
		c.CloseBook(false);
	}

	[Fact]
	public void PdfOptionSettingsLandOnTheCreator()
	{
		using Creator c = new Creator();
		// PdfOption needs no open book, and its title and permission flags read back through the
		// Creator's PdfTitle and PdfPermit.
		c.PdfOption.Title = "Report";
		c.PdfOption.Permit = PdfPermit.Print | PdfPermit.Copy;
		c.PdfOption.ReCalcValue = true;
		Assert.Equal(("Report", PdfPermit.Print | PdfPermit.Copy), (c.PdfTitle, c.PdfPermit));
		Assert.True(c.PdfOption.ReCalcValue);
	}
}
