/*
 * Writes a small table to a .xlsx in the temp folder through one Creator, then reads that same
 * file back with it and prints the cells, exiting with 1 when reading fails and 0 otherwise.
 */
using System;
using System.IO;
using JalvoRia.ExcelCreator;

// Creates a book, writes a few values, closes it, then reads it back and prints them.
string file = Path.Combine(Path.GetTempPath(), "ExcelCreatorExample.xlsx");
using (Creator creator = new Creator())
{
	creator.CreateBook(file, 1, xlsxVersion.ver2007);
	creator.Cell("A1").Value = "Item";
	creator.Cell("B1").Value = "Price";
	creator.Cell("A2").Value = "Apple";
	creator.Cell("B2").Double = 1.25;
	// Func2 passes the formula with 2.5, which is 1.25 times 2, as its answer.
	creator.Cell("B3").Func2("=B2*2", 2.5);
	creator.CloseBook(true);

	if (creator.ReadBook(file) != (int)ErrorNo.OK)
	{
		Console.WriteLine("Read failed: " + creator.ErrorNo);
		return 1;
	}
	Console.WriteLine($"{creator.Cell("A1").Str} = {creator.Cell("A2").Str}, {creator.Cell("B1").Str} = {creator.Cell("B2").Double}");
	Console.WriteLine($"B3 {creator.Cell("B3").Formula} = {creator.Cell("B3").Double}");
	creator.CloseBook(false);
}
return 0;
