/*
 * The .xlsx counterpart of XlsCore, built on XSSF. NewBook supplies an empty XSSFWorkbook, and the
 * CreateBook overloads forward a file name or a stream, with sheetMax, to NpoiCore's Create. The
 * Ex overloads wrap those results through Ex.
 */
namespace JalvoRia.ExcelCreator.Xlsx
{
	using System.IO;
	using NPOI.SS.UserModel;
	using NPOI.XSSF.UserModel;

	/// <summary>The .xlsx core over NPOI's XSSF.</summary>
	internal partial class XlsxCore : NpoiCore
	{
		public XlsxCore(int code) : base(code)
		{
		}

		protected override IWorkbook NewBook()
		{
			return new XSSFWorkbook();
		}

		public int CreateBook(string fileName, int sheetMax, xlsxVersion fileVersion) => Create(fileName, null, sheetMax);
		public int CreateBook(Stream outStream, int sheetMax, xlsxVersion fileVersion) => Create("", outStream, sheetMax);
		public int CreateBookEx(string fileName, int sheetMax, xlsxVersion fileVersion, out object bookInfo) => Ex(CreateBook(fileName, sheetMax, fileVersion), out bookInfo);
		public int CreateBookEx(Stream outStream, int sheetMax, xlsxVersion fileVersion, out object bookInfo) => Ex(CreateBook(outStream, sheetMax, fileVersion), out bookInfo);

		/// <summary>
		/// A static entry point that passes the A1 string and its ref outputs to SharedA1toXYW
		/// unchanged and returns its bool.
		/// </summary>
		public static bool XlsxSharedA1toXYW(string A1String, ref int sx, ref int sy, ref int ex, ref int ey, ref int sRelativFlg, ref int eRelativFlg) => SharedA1toXYW(A1String, ref sx, ref sy, ref ex, ref ey, ref sRelativFlg, ref eRelativFlg);
	}
}
