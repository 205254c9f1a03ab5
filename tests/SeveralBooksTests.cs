/*
 * Checks that one Creator can hold two books at once, with SelectBook choosing which book later
 * Cell calls change, closing each book on its own, and reporting a save that fails.
 */
using JalvoRia.ExcelCreator;
using Xunit;

public class SeveralBooksTests
{
	[Fact]
	public void TwoBooksAreFilledInTurnsAndClosedApart()
	{
		using Creator c = new Creator();
		string template = TestBook.Create(c, ".xls");
		c.Cell("A1").Value = "template";
		c.CloseBook(true);

		string xlsx = TestBook.File(".xlsx"), xls = TestBook.File(".xls");
		Assert.Equal(0, c.CreateBookEx(xlsx, 1, xlsxVersion.ver2007, out object first));
		Assert.Equal(0, c.OpenBookEx(xls, template, out object second));
		c.Cell("B1").Value = "second";
		c.SelectBook(first);
		c.Cell("B1").Value = "first";
		c.SelectBook(second);
		c.Cell("C1").Long = 2;
		c.SelectBook(first);
		// Closing the second book leaves the first selected, so C1 = 1 goes to it.
		c.CloseBookEx(true, second);
		c.Cell("C1").Long = 1;
		c.CloseBookEx(true, first);

		c.ReadBook(xlsx);
		Assert.Equal(("", "first", 1), (c.Cell("A1").Str, c.Cell("B1").Str, c.Cell("C1").Long));
		c.CloseBook(false);
		c.ReadBook(xls);
		Assert.Equal(("template", "second", 2), (c.Cell("A1").Str, c.Cell("B1").Str, c.Cell("C1").Long));
		c.CloseBook(false);
		// This path treats the .xls file as a folder, so saving that book fails with
		// FileWriteError.
		c.CreateBookEx(xls + "/no/b.xls", 1, xlsVersion.ver97, out second);
		c.CreateBookEx(xlsx, 1, xlsxVersion.ver2007, out first);
		c.CloseBookEx(true, second);
		Assert.Equal(ErrorNo.FileWriteError, c.ErrorNo);
	}
}
