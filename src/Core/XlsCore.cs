/*
 * Fits NPOI's HSSF workbook into NpoiCore for .xls books. NewBook hands NpoiCore an empty
 * HSSFWorkbook, and each CreateBook overload routes a file name or a stream, with sheetMax, into
 * NpoiCore's Create. The Ex forms run the matching CreateBook and pass its int result to Ex, which
 * also fills bookInfo.
 */
namespace JalvoRia.ExcelCreator.Xls
{
	using System.IO;
	using NPOI.SS.UserModel;
	using NPOI.HSSF.UserModel;

	/// <summary>The .xls core over NPOI's HSSF.</summary>
	internal partial class XlsCore : NpoiCore
	{
		public XlsCore(int code) : base(code)
		{
		}

		protected override IWorkbook NewBook()
		{
			return new HSSFWorkbook();
		}

		public int CreateBook(string fileName, int sheetMax, xlsVersion fileVersion) => Create(fileName, null, sheetMax);
		/// <summary>
		/// A stream target passes an empty file name to Create.
		/// </summary>
		public int CreateBook(Stream outStream, int sheetMax, xlsVersion fileVersion) => Create("", outStream, sheetMax);
		public int CreateBookEx(string fileName, int sheetMax, xlsVersion fileVersion, out object bookInfo) => Ex(CreateBook(fileName, sheetMax, fileVersion), out bookInfo);
		public int CreateBookEx(Stream outStream, int sheetMax, xlsVersion fileVersion, out object bookInfo) => Ex(CreateBook(outStream, sheetMax, fileVersion), out bookInfo);

		public static bool XlsSharedA1toXYW(string A1String, ref int sx, ref int sy, ref int ex, ref int ey, ref int sRelativFlg, ref int eRelativFlg) => SharedA1toXYW(A1String, ref sx, ref sy, ref ex, ref ey, ref sRelativFlg, ref eRelativFlg);
	}
}
