/*
 * Tests names, template variables and sheet extents. Rectangles use a zero-based x for the column
 * and y for the row, with inclusive right and bottom, so FromLTRB(3, 3, 4, 4) is D4:E5. The first
 * test builds a template with **-prefixed variable cells and named ranges, opens it into a new
 * file, fills variables by name and from a DataSet, edits the ranges, and reads the result back.
 * The others cover extents and merges, errors for unknown names, and A1 address parsing.
 */
using System.Data;
using System.Drawing;
using JalvoRia.ExcelCreator;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using Xunit;

public class NameTests
{
	[Theory]
	[InlineData(".xlsx")]
	[InlineData(".xls")]
	public void TemplateNamesAndVariablesAreReadFilledAndChanged(string ext)
	{
		using Creator c = new Creator();
		string tpl = TestBook.Create(c, ext, 2), file = TestBook.File(ext);
		// Cells whose text starts with ** act as template variables; Qty appears twice.
		c.Cell("B2").Value = "**Name";
		c.Cell("C2").Value = "**Qty";
		c.Cell("C3").Value = "**Qty";
		c.AppendRange("Area", Rectangle.FromLTRB(3, 3, 4, 4));
		// Appending to an existing name adds a second rectangle, G7, to Area.
		c.AppendRange("Area", Rectangle.FromLTRB(6, 6, 6, 6));
		// Other is defined while sheet 1 is current, and a later write through it lands on that
		// sheet.
		c.SheetNo = 1;
		c.AppendRange("Other", Rectangle.FromLTRB(0, 0, 0, 0));
		c.CloseBook(true);

		Assert.Equal(0, c.OpenBook(file, tpl));
		Assert.Equal(new[] { "Area", "Other" }, c.RangeNames());
		Assert.Equal(new[] { Rectangle.FromLTRB(3, 3, 4, 4), Rectangle.FromLTRB(6, 6, 6, 6) }, c.NameRangePos("Area"));
		// Name lookup ignores case and gives the top-left of the first rectangle.
		Assert.Equal(new Point(3, 3), c.NamePos("area"));
		Assert.True(c.VarCheck("Name") && c.VarCheck("**Qty"));
		// The index picks the occurrence: 1 is the second Qty, at C3, which is (2, 2).
		Assert.Equal(new Point(2, 2), c.VarNamePos("Qty", 1));
		Assert.Equal(new[] { "Name:B2", "Qty:C2", "Qty:C3" }, System.Array.ConvertAll(c.GetVarNames(), v => v.Name + ":" + v));
		c.Cell("**Name").Value = "Bob";
		DataSet ds = new DataSet();
		DataTable t = ds.Tables.Add();
		t.Columns.Add("Qty", typeof(int));
		t.Rows.Add(5);
		t.Rows.Add(6);
		// The table's Qty column fills the Qty variables in order, 5 into C2 and 6 into C3, as
		// checked after the save.
		c.SetDataSource(ds);
		// The write reaches E5 inside D4:E5, and E5 keeps its 1 even after that rectangle is
		// removed from the name below.
		c.Cell("Area").Value = 1;
		c.ModifyRange("Area", Rectangle.FromLTRB(6, 6, 6, 6), Rectangle.FromLTRB(6, 7, 7, 7));
		c.DeleteRange("Area", Rectangle.FromLTRB(3, 3, 4, 4));
		c.Cell("Other").Value = "o";
		c.CloseBook(true);

		Assert.Equal(0, c.ReadBook(file));
		Assert.Equal("Bob", c.Cell("B2").Str);
		Assert.Equal(5, c.Cell("C2").Long);
		Assert.Equal(6, c.Cell("C3").Long);
		Assert.Equal(1, c.Cell("E5").Long);
		Assert.Equal(new[] { Rectangle.FromLTRB(6, 7, 7, 7) }, c.NameRangePos("Area"));
		c.SheetNo = 1;
		Assert.Equal("o", c.Cell("A1").Str);
		c.DeleteName("Other", 0);
		Assert.Equal(new[] { "Area" }, c.RangeNames());
		c.CloseBook(false);
	}

	[Theory]
	[InlineData(".xlsx")]
	[InlineData(".xls")]
	public void ExtentsAndMergesAreReadBack(string ext)
	{
		using Creator c = new Creator();
		string file = TestBook.Create(c, ext);
		c.Cell("A1").Value = "a";
		c.Cell("C5").Value = 2;
		c.Cell("E6").Value = null;
		c.CloseBook(true);
		IWorkbook w = WorkbookFactory.Create(file);
		// NPOI's CellRangeAddress takes first row, last row, first column, last column, so this
		// merges B2:D8.
		w.GetSheetAt(0).AddMergedRegion(new CellRangeAddress(1, 7, 1, 3));
		using (var fs = System.IO.File.Create(file))
		{
			w.Write(fs, false);
		}

		Assert.Equal(0, c.ReadBook(file));
		// In Normal mode, MaxData stops at C5, the last cell with a value, while MaxArea reaches
		// E6, which exists although it was written with null. Merge mode stretches both down to
		// the merge's bottom row 7, and MaxData also out to its last column 3.
		Assert.Equal(new Point(2, 4), c.MaxData(MaxEndPoint.Normal));
		Assert.Equal(new Point(3, 7), c.MaxData(MaxEndPoint.Merge));
		Assert.Equal(new Point(4, 5), c.MaxArea(MaxEndPoint.Normal));
		Assert.Equal(new Point(4, 7), c.MaxArea(MaxEndPoint.Merge));
		Assert.Equal(1, c.GetMergeCellCount());
		Assert.Equal(new[] { Rectangle.FromLTRB(1, 1, 3, 7) }, c.GetMergeCellScope());
		// Any cell inside a merge gives the merge's top-left; an unmerged cell gives itself.
		Assert.Equal(new Point(1, 1), c.GetMergeTop(3, 3));
		Assert.Equal(new Point(0, 0), c.GetMergeTop(0, 0));
		c.CloseBook(false);
	}

	[Fact]
	public void MissingVariablesNamesAndAreasAreReported()
	{
		using Creator c = new Creator();
		TestBook.Create(c, ".xlsx");
		Assert.False(c.VarCheck("Nope"));
		// An unknown **-variable sets VarNotFound, while a plain word is looked up as a name and
		// sets NameNotFound.
		c.Cell("**Nope");
		Assert.Equal(ErrorNo.VarNotFound, c.ErrorNo);
		c.Cell("Nope");
		Assert.Equal(ErrorNo.NameNotFound, c.ErrorNo);
		c.AppendRange("N", Rectangle.FromLTRB(0, 0, 1, 1));
		// Modifying a rectangle the name does not hold is refused with InvalidArgument, and so is
		// a name containing a space; only N remains defined.
		c.ModifyRange("N", Rectangle.FromLTRB(5, 5, 5, 5), Rectangle.FromLTRB(0, 0, 0, 0));
		Assert.Equal(ErrorNo.InvalidArgument, c.ErrorNo);
		c.AppendRange("bad name", Rectangle.FromLTRB(0, 0, 0, 0));
		Assert.Equal(ErrorNo.InvalidArgument, c.ErrorNo);
		Assert.Equal(new[] { "N" }, c.RangeNames());
		c.CloseBook(false);
	}

	[Fact]
	public void A1toXYWParsesAddressesAndFlags()
	{
		using Creator c = new Creator();
		int sx = 0, sy = 0, ex = 0, ey = 0, sf = 0, ef = 0;
		// A1toXYW needs no book. Each end of the address also reports a flag: 3 for a relative
		// reference and 0 for $B$3.
		Assert.True(c.A1toXYW("B3", ref sx, ref sy, ref ex, ref ey, ref sf, ref ef));
		Assert.Equal((1, 2, 1, 2, 3, 3), (sx, sy, ex, ey, sf, ef));
		Assert.True(c.A1toXYW("$B$3:D5", ref sx, ref sy, ref ex, ref ey, ref sf, ref ef));
		Assert.Equal((1, 2, 3, 4, 0, 3), (sx, sy, ex, ey, sf, ef));
		Assert.False(c.A1toXYW("x", ref sx, ref sy, ref ex, ref ey, ref sf, ref ef));
	}
}
