namespace JalvoRia.ExcelCreator
{
	using System;
	using System.Globalization;
	using System.IO;
	using System.Text.RegularExpressions;
	using NPOI.HSSF.UserModel;
	using NPOI.SS;
	using NPOI.SS.Formula;
	using NPOI.SS.UserModel;
	using NPOI.SS.Util;

	/// <summary>One open book: its output, current sheet, selection and copied area. The Ex forms hand it out as bookInfo.</summary>
	internal class BookInfo
	{
		public IWorkbook Book;
		public string FileName = "";
		public Stream Stream;
		public bool ReadOnly;
		public int SheetNo;
		/// <summary>
		/// Pos always stores these ordered, so Sx &lt;= Ex and Sy &lt;= Ey; all are zero-based
		/// column and row indexes.
		/// </summary>
		public int Sx, Sy, Ex, Ey;
		/// <summary>The error of a failed Cell, Pos or SheetNo: nothing is selected until a Cell or Pos succeeds.</summary>
		public ErrorNo SelectionError;
		/// <summary>
		/// Null until Copy(""); Paste refuses with InvalidArgument while it is null.
		/// </summary>
		public ISheet ClipSheet;
		public int ClipSx, ClipSy, ClipEx, ClipEy;

		public ExcelFileType FileType
		{
			// Any book that is not HSSF counts as Xlsx.
			get { return Book is HSSFWorkbook ? ExcelFileType.Xls : ExcelFileType.Xlsx; }
		}
	}

	/// <summary>The work that XlsxCore and XlsCore share over NPOI's SS.UserModel interfaces.</summary>
	internal abstract partial class NpoiCore : IDisposable
	{
		protected readonly int code;
		/// <summary>The current book, null when none is open.</summary>
		protected BookInfo current;

		protected NpoiCore(int code)
		{
			this.code = code;
		}

		public void Dispose()
		{
			// Only forgets the current book; nothing is written, so CloseBook(true) must come
			// first to save it.
			current = null;
		}

		public ErrorNo ErrorNo { get; internal set; }
		public uint WaitTimeout { get; set; }
		public string TemporaryPath { get; set; }
		public StreamMode StreamMode { get; set; }
		public DoubleCellValueMode DoubleCellValueMode { get; set; }
		public bool ImageFileNonDeleteMode { get; set; }
		public bool InitFormulaAnswer { get; set; }
		public bool ChangeRefSheetAddress { get; set; }
		public bool ChangeNameAddressMode { get; set; }

		/// <summary>A new empty book of this core's format.</summary>
		protected abstract IWorkbook NewBook();

		protected IWorkbook Book
		{
			get { return current.Book; }
		}

		protected ISheet Sheet
		{
			get { return current.Book.GetSheetAt(current.SheetNo); }
		}

		/// <summary>Starts a call: clears ErrorNo, or sets NoOpenBook and answers false.</summary>
		protected bool Ok()
		{
			// Nearly every call starts here, so ErrorNo only ever reports the last call.
			ErrorNo = current == null ? ErrorNo.NoOpenBook : ErrorNo.OK;
			return current != null;
		}

		/// <summary>Starts a call on the selection: Ok, and false with the error of a failed selection while nothing is selected.</summary>
		protected bool Selected()
		{
			// When Ok fails, ErrorNo is already NoOpenBook and the answer is false.
			if (Ok() && current.SelectionError != ErrorNo.OK)
			{
				ErrorNo = current.SelectionError;
			}
			return ErrorNo == ErrorNo.OK;
		}

		/// <summary>Sets ErrorNo and answers it as the call's number.</summary>
		protected int Result(ErrorNo errorNo)
		{
			ErrorNo = errorNo;
			return (int)errorNo;
		}

		//=== Book ===
		protected int Create(string fileName, Stream outStream, int sheetMax)
		{
			IWorkbook book = NewBook();
			// A sheetMax of 0 or less still gives one sheet; 3 gives Sheet1, Sheet2 and Sheet3.
			for (int i = 1; i <= Math.Max(1, sheetMax); i++)
			{
				book.CreateSheet("Sheet" + i);
			}
			// The previous current book is dropped unwritten; it stays reachable only through a
			// bookInfo handed out by an Ex call.
			current = new BookInfo { Book = book, FileName = fileName ?? "", Stream = outStream };
			return Result(ErrorNo.OK);
		}

		protected int Open(string fileName, Stream outStream, Func<byte[]> source, string password, bool readOnly)
		{
			IWorkbook book;
			try
			{
				// source() runs inside the try, so a missing template file is caught here; the
				// whole source is read into memory before parsing.
				book = WorkbookFactory.Create(new MemoryStream(source()), password, false);
			}
			catch (Exception e) when (e is FileNotFoundException || e is DirectoryNotFoundException)
			{
				return Result(ErrorNo.FileNotFound);
			}
			catch (Exception)
			{
				return Result(ErrorNo.InvalidFileFormat);
			}
			// A book of the other format is refused; NewBook is called only to compare types.
			if (book.GetType() != NewBook().GetType())
			{
				return Result(ErrorNo.InvalidFileFormat);
			}
			// On every failure above, current is left as it was.
			current = new BookInfo { Book = book, FileName = fileName ?? "", Stream = outStream, ReadOnly = readOnly };
			return Result(ErrorNo.OK);
		}

		internal static byte[] ReadAll(Stream stream)
		{
			MemoryStream ms = new MemoryStream();
			// Copies from the stream's current position to its end; the source stream is not
			// closed here.
			stream.CopyTo(ms);
			return ms.ToArray();
		}

		public int OpenBook(string fileName, string templateName, string password = null) => Open(fileName, null, () => File.ReadAllBytes(templateName), password, false);
		public int OpenBook(Stream outStream, string templateName, string password = null) => Open("", outStream, () => File.ReadAllBytes(templateName), password, false);
		public int OpenBookEmbed(string fileName, byte[] bytes, string password = null) => Open(fileName, null, () => bytes, password, false);
		public int OpenBookEmbed(string fileName, Stream sourceStream, string password = null) => Open(fileName, null, () => ReadAll(sourceStream), password, false);
		public int OpenBookEmbed(Stream outStream, byte[] bytes, string password = null) => Open("", outStream, () => bytes, password, false);
		public int OpenBookEmbed(Stream outStream, Stream sourceStream, string password = null) => Open("", outStream, () => ReadAll(sourceStream), password, false);
		/// <summary>
		/// ReadOnly makes CloseBook(true) discard the book instead of writing over the file it was
		/// read from.
		/// </summary>
		public int ReadBook(string fileName) => Open(fileName, null, () => File.ReadAllBytes(fileName), null, true);

		public int OpenBookEx(string fileName, string templateName, out object bookInfo) => Ex(OpenBook(fileName, templateName), out bookInfo);
		public int OpenBookEx(string fileName, string templateName, string password, out object bookInfo) => Ex(OpenBook(fileName, templateName, password), out bookInfo);
		public int OpenBookEx(Stream outStream, string templateName, out object bookInfo) => Ex(OpenBook(outStream, templateName), out bookInfo);
		public int OpenBookEx(Stream outStream, string templateName, string password, out object bookInfo) => Ex(OpenBook(outStream, templateName, password), out bookInfo);
		public int OpenBookEmbedEx(string fileName, byte[] bytes, out object bookInfo) => Ex(OpenBookEmbed(fileName, bytes), out bookInfo);
		public int OpenBookEmbedEx(string fileName, Stream sourceStream, out object bookInfo) => Ex(OpenBookEmbed(fileName, sourceStream), out bookInfo);
		public int OpenBookEmbedEx(Stream outStream, byte[] bytes, out object bookInfo) => Ex(OpenBookEmbed(outStream, bytes), out bookInfo);
		public int OpenBookEmbedEx(Stream outStream, Stream sourceStream, out object bookInfo) => Ex(OpenBookEmbed(outStream, sourceStream), out bookInfo);
		public int OpenBookEmbedEx(string fileName, byte[] bytes, string password, out object bookInfo) => Ex(OpenBookEmbed(fileName, bytes, password), out bookInfo);
		public int OpenBookEmbedEx(string fileName, Stream sourceStream, string password, out object bookInfo) => Ex(OpenBookEmbed(fileName, sourceStream, password), out bookInfo);
		public int OpenBookEmbedEx(Stream outStream, byte[] bytes, string password, out object bookInfo) => Ex(OpenBookEmbed(outStream, bytes, password), out bookInfo);
		public int OpenBookEmbedEx(Stream outStream, Stream sourceStream, string password, out object bookInfo) => Ex(OpenBookEmbed(outStream, sourceStream, password), out bookInfo);
		public int ReadBookEx(string fileName, out object bookInfo) => Ex(ReadBook(fileName), out bookInfo);

		/// <summary>Hands back the book that the call opened; it stays the current book.</summary>
		protected int Ex(int result, out object bookInfo)
		{
			// On failure bookInfo is null and current is whatever it was before the call.
			bookInfo = result == (int)ErrorNo.OK ? current : null;
			return result;
		}

		public void SelectBook(object bookInfo)
		{
			// Anything that is not a BookInfo, null included, leaves no book open, and Ok sets
			// NoOpenBook.
			current = bookInfo as BookInfo;
			Ok();
		}

		public void CloseBookEx(bool closeMode, object bookInfo)
		{
			BookInfo previous = current;
			current = bookInfo as BookInfo;
			CloseBook(closeMode);
			// When the closed book was the current one, current stays null.
			if (previous != bookInfo)
			{
				current = previous;
			}
		}

		/// <summary>Writes the book to its file or stream (true) or discards it (false).</summary>
		public void CloseBook(bool closeMode)
		{
			if (!Ok())
			{
				return;
			}
			try
			{
				// closeMode false or a read-only book discards the book without writing.
				if (closeMode && !current.ReadOnly)
				{
					BeforeWrite();
					if (current.Stream != null)
					{
						Book.Write(current.Stream, true);
					}
					else
					{
						// File.Create overwrites an existing file.
						using (FileStream fs = File.Create(current.FileName))
						{
							Book.Write(fs, false);
						}
					}
				}
			}
			catch (Exception)
			{
				// current is still cleared below, so the book is lost after a failed write and the
				// write cannot be retried.
				ErrorNo = ErrorNo.FileWriteError;
			}
			current = null;
		}

		public string OpenFileName
		{
			get { return current == null ? "" : current.FileName; }
		}

		public bool IsStream
		{
			get { return current != null && current.Stream != null; }
		}

		/// <summary>Selects the current sheet; the selection stays where it was.</summary>
		public int SheetNo
		{
			set
			{
				// With no book, Ok sets NoOpenBook and nothing changes. A bad number is kept as
				// the selection error, so selection calls fail until a Cell or Pos succeeds; a
				// valid number does not clear it.
				if (Ok() && (value < 0 || value >= Book.NumberOfSheets))
				{
					ErrorNo = current.SelectionError = ErrorNo.InvalidSheet;
				}
				else if (current != null)
				{
					current.SheetNo = value;
				}
			}
		}

		//=== Selection ===
		public void Cell(string cell)
		{
			Cell(cell, 0, 0);
		}

		public void Cell(string cell, int cx, int cy)
		{
			int sx = 0, sy = 0, ex = 0, ey = 0;
			// The offsets move both corners: Cell("B2", 1, 0) selects C2, that is x 2 and y 1.
			if (Ok() && Area(cell, ref sx, ref sy, ref ex, ref ey))
			{
				Pos(sx + cx, sy + cy, ex + cx, ey + cy);
			}
			else if (current != null)
			{
				// Records the failure so that later selection calls report it.
				current.SelectionError = ErrorNo;
			}
		}

		/// <summary>The area of an A1 address, defined name or template variable.</summary>
		private bool Area(string text, ref int sx, ref int sy, ref int ex, ref int ey)
		{
			int sFlg = 0, eFlg = 0;
			// Text that parses as an A1 address is never looked up by FindArea.
			return SharedA1toXYW(text, ref sx, ref sy, ref ex, ref ey, ref sFlg, ref eFlg) || FindArea(text, ref sx, ref sy, ref ex, ref ey);
		}

		public void Pos(int sx, int sy)
		{
			Pos(sx, sy, sx, sy);
		}

		public void Pos(int sx, int sy, int ex, int ey)
		{
			if (!Ok())
			{
				return;
			}
			SpreadsheetVersion v = Book.SpreadsheetVersion;
			// The limits come from the book's SpreadsheetVersion, so .xls and .xlsx accept
			// different ranges.
			if (Math.Min(Math.Min(sx, sy), Math.Min(ex, ey)) < 0 || Math.Max(sx, ex) > v.LastColumnIndex || Math.Max(sy, ey) > v.LastRowIndex)
			{
				ErrorNo = current.SelectionError = ErrorNo.InvalidAddress;
				return;
			}
			// Success clears any earlier selection error; Pos(3, 3, 1, 1) selects columns 1..3 and
			// rows 1..3.
			current.SelectionError = ErrorNo.OK;
			current.Sx = Math.Min(sx, ex);
			current.Sy = Math.Min(sy, ey);
			current.Ex = Math.Max(sx, ex);
			current.Ey = Math.Max(sy, ey);
		}

		public void GetCurrentPos(ref int x, ref int y)
		{
			if (Ok())
			{
				x = current.Sx;
				y = current.Sy;
			}
		}

		/// <summary>Parses "A1" or "A1:B2"; a flag has 1 when the column is relative and 2 when the row is ($ marks absolute).</summary>
		protected static bool SharedA1toXYW(string a1, ref int sx, ref int sy, ref int ex, ref int ey, ref int sRelativFlg, ref int eRelativFlg)
		{
			// No sheet prefix is accepted; up to three letters and seven digits per corner, for
			// example "$B$3:C5".
			Match m = Regex.Match(a1 ?? "", @"^(\$?)([A-Za-z]{1,3})(\$?)(\d{1,7})(?::(\$?)([A-Za-z]{1,3})(\$?)(\d{1,7}))?$");
			if (!m.Success)
			{
				return false;
			}
			// Without a ":" part, groups 5 to 8 do not match, so the end reuses groups 1 to 4 and
			// a single cell gives ex = sx and ey = sy.
			int start = m.Groups[5].Success ? 5 : 1;
			sx = CellReference.ConvertColStringToIndex(m.Groups[2].Value);
			// Rows are 1-based in the text; "A0" gives -1, which Pos later rejects, as it does
			// columns beyond the version's limit.
			sy = int.Parse(m.Groups[4].Value) - 1;
			ex = CellReference.ConvertColStringToIndex(m.Groups[start + 1].Value);
			ey = int.Parse(m.Groups[start + 3].Value) - 1;
			// "A1" gives 3, "$A1" gives 2, "A$1" gives 1 and "$A$1" gives 0.
			sRelativFlg = (m.Groups[1].Value == "" ? 1 : 0) + (m.Groups[3].Value == "" ? 2 : 0);
			eRelativFlg = (m.Groups[start].Value == "" ? 1 : 0) + (m.Groups[start + 2].Value == "" ? 2 : 0);
			return true;
		}

		//=== Cells ===
		protected ICell GetCell(ISheet sheet, int x, int y)
		{
			// Creates the row and cell when missing, so it is used only for writing; FindCell
			// reads without growing the sheet.
			IRow row = sheet.GetRow(y) ?? sheet.CreateRow(y);
			return row.GetCell(x) ?? row.CreateCell(x);
		}

		/// <summary>The selection's top-left cell, null when it does not exist.</summary>
		protected ICell FindCell()
		{
			return Selected() ? Sheet.GetRow(current.Sy)?.GetCell(current.Sx) : null;
		}

		/// <summary>Acts on every cell of the selection.</summary>
		protected void ForEach(Action<ICell> action)
		{
			if (!Selected())
			{
				return;
			}
			ISheet sheet = Sheet;
			try
			{
				for (int y = current.Sy; y <= current.Ey; y++)
				{
					for (int x = current.Sx; x <= current.Ex; x++)
					{
						action(GetCell(sheet, x, y));
					}
				}
			}
			catch (Exception e) when (e is ArgumentException || e is FormulaParseException || e is InvalidCastException || e is FormatException)
			{
				ErrorNo = ErrorNo.InvalidArgument;
			}
		}

		protected static void SetValue(ICell cell, object value)
		{
			// A formula cell becomes a plain value here, while Put alone on a formula cell would
			// only set its answer; null leaves a blank cell.
			if (cell.CellType == CellType.Formula || value == null)
			{
				cell.SetBlank(); // HSSF's RemoveFormula loses the cell's column
			}
			if (value != null)
			{
				Put(cell, value);
			}
		}

		/// <summary>Writes a value by its type; on a formula cell it becomes the formula's answer.</summary>
		private static void Put(ICell cell, object value)
		{
			if (value is string || value is char)
			{
				cell.SetCellValue(value.ToString());
			}
			else if (value is bool)
			{
				cell.SetCellValue((bool)value);
			}
			else if (value is DateTime)
			{
				// Stored as an OLE Automation date serial with no date format: 2000-01-01 becomes
				// 36526.
				cell.SetCellValue(((DateTime)value).ToOADate());
			}
			else
			{
				// A value that cannot convert throws InvalidCastException or FormatException,
				// which ForEach turns into InvalidArgument.
				cell.SetCellValue(Convert.ToDouble(value, CultureInfo.InvariantCulture));
			}
		}

		protected static object GetValue(ICell cell)
		{
			// A formula cell answers its cached result; a missing cell reads as null.
			CellType type = cell == null ? CellType.Blank : cell.CellType == CellType.Formula ? cell.CachedFormulaResultType : cell.CellType;
			switch (type)
			{
				case CellType.Numeric:
					return cell.NumericCellValue;
				case CellType.String:
					return cell.StringCellValue;
				case CellType.Boolean:
					return cell.BooleanCellValue;
				case CellType.Error:
					// An error cell reads as its text, such as "#DIV/0!".
					return FormulaError.ForInt(cell.ErrorCellValue).String;
				default:
					return null;
			}
		}

		/// <summary>A string that starts with "=" is written as a formula.</summary>
		public object Value
		{
			get { return GetValue(FindCell()); }
			set
			{
				string text = value as string;
				ForEach(c =>
				{
					// "=" alone is written as text; a formula NPOI cannot parse throws
					// FormulaParseException, which becomes InvalidArgument.
					if (text != null && text.Length > 1 && text[0] == '=')
					{
						c.SetCellFormula(text.Substring(1));
					}
					else
					{
						SetValue(c, value);
					}
				});
			}
		}

		public string Str
		{
			// A blank cell reads as ""; 1.5 reads as "1.5" in any culture.
			get { return Convert.ToString(Value, CultureInfo.InvariantCulture) ?? ""; }
			set { Value = value; }
		}

		public int Long
		{
			// Truncates toward zero: 2.9 gives 2 and -2.9 gives -2.
			get { return (int)Double; }
			set { Value = value; }
		}

		public double Double
		{
			// Only a number reads as itself; text, booleans and blanks read as 0, so a cell
			// holding "12" gives 0.
			get { object v = Value; return v is double ? (double)v : 0; }
			set { Value = value; }
		}

		public long Int64
		{
			get { return (long)Double; }
			set { Value = value; }
		}

		/// <summary>The formula of the selection's top-left cell with its "=", or "".</summary>
		public string Formula
		{
			get { ICell c = FindCell(); return c != null && c.CellType == CellType.Formula ? "=" + c.CellFormula : ""; }
		}

		/// <summary>Writes a formula and the answer that the book keeps for it until it is recalculated.</summary>
		public void Func2(string function, object answer)
		{
			ForEach(c =>
			{
				// The leading "=" is optional; with a null answer the formula keeps no answer set
				// by this call.
				c.SetCellFormula(function.TrimStart('='));
				if (answer != null)
				{
					Put(c, answer);
				}
			});
		}

		/// <summary>NPOI's CellType of the selection's top-left cell as a number (Blank when it does not exist).</summary>
		public int DataType
		{
			// Unlike Value, a formula cell answers Formula, not its result's type.
			get { ICell c = FindCell(); return (int)(c == null ? CellType.Blank : c.CellType); }
		}

		/// <summary>Writes a value with the book's cell format number attrNo.</summary>
		public void Value2(object value, int attrNo)
		{
			AttrNo = attrNo;
			// The value is written only when setting the format left ErrorNo at OK.
			if (ErrorNo == ErrorNo.OK)
			{
				ForEach(c => SetValue(c, value));
			}
		}

		public void Str2(string value, int attrNo) => Value2(value, attrNo);
		public void Long2(int value, int attrNo) => Value2(value, attrNo);
		public void Double2(double value, int attrNo) => Value2(value, attrNo);
		public void Int642(long value, int attrNo) => Value2(value, attrNo);

		/// <summary>Clears the values of the selection.</summary>
		public void Clear()
		{
			Clear(CellClearMode.Value);
		}

		public void Clear(CellClearMode cellClearMode)
		{
			ForEach(c =>
			{
				if (cellClearMode == CellClearMode.All)
				{
					// All removes value and format; Format sets DefaultStyle and keeps the value;
					// Value blanks the cell and keeps its format.
					c.Row.RemoveCell(c);
				}
				else if (cellClearMode == CellClearMode.Format)
				{
					c.CellStyle = DefaultStyle;
				}
				else
				{
					c.SetBlank();
				}
			});
		}

		/// <summary>Copies the selection to the given cell, or remembers it for Paste when cell is "".</summary>
		public void Copy(string cell)
		{
			int sx = 0, sy = 0, ex = 0, ey = 0;
			if (!Selected())
			{
				return;
			}
			ISheet src = Sheet;
			if (string.IsNullOrEmpty(cell))
			{
				// Only the sheet and corners are kept, so Paste copies the cells as they are at
				// paste time, not as they were here.
				current.ClipSheet = src;
				current.ClipSx = current.Sx; current.ClipSy = current.Sy; current.ClipEx = current.Ex; current.ClipEy = current.Ey;
			}
			else if (Area(cell, ref sx, ref sy, ref ex, ref ey))
			{
				CopyTo(src, current.Sx, current.Sy, current.Ex, current.Ey, sx, sy);
			}
		}

		/// <summary>Pastes the copied area's values and formats at the selection's top-left cell.</summary>
		public void Paste()
		{
			if (Selected() && current.ClipSheet == null)
			{
				ErrorNo = ErrorNo.InvalidArgument;
			}
			else if (ErrorNo == ErrorNo.OK)
			{
				CopyTo(current.ClipSheet, current.ClipSx, current.ClipSy, current.ClipEx, current.ClipEy, current.Sx, current.Sy);
			}
		}

		/// <summary>Copies an area cell by cell, in the order that keeps an overlapping source intact.</summary>
		protected void CopyArea(ISheet src, int sx, int sy, int ex, int ey, ISheet dst, int dx, int dy)
		{
			// When the destination lies below or right of the source, rows or columns are walked
			// from the end so overlapping cells are read before being overwritten: rows 0..2
			// copied to 1..3 go 2, 1, 0.
			bool down = dy > sy, right = dx > sx;
			for (int i = 0; i <= ey - sy; i++)
			{
				int y = down ? ey - i : sy + i;
				for (int j = 0; j <= ex - sx; j++)
				{
					int x = right ? ex - j : sx + j;
					ICell from = src.GetRow(y)?.GetCell(x);
					if (from != null)
					{
						CopyCell(from, GetCell(dst, x - sx + dx, y - sy + dy));
					}
					else
					{
						// An empty source cell removes the destination cell, so the destination
						// copies the source's gaps too.
						ICell to = dst.GetRow(y - sy + dy)?.GetCell(x - sx + dx);
						to?.Row.RemoveCell(to);
					}
				}
			}
		}

		/// <summary>Copies a cell's value, formula and format within one book.</summary>
		protected static void CopyCell(ICell from, ICell to)
		{
			// The style object is shared, not copied. A formula is copied as written; callers move
			// its references afterwards through Adjust.
			to.CellStyle = from.CellStyle;
			switch (from.CellType)
			{
				case CellType.Formula:
					to.SetCellFormula(from.CellFormula);
					break;
				case CellType.Numeric:
					SetValue(to, from.NumericCellValue);
					break;
				case CellType.String:
					SetValue(to, from.StringCellValue);
					break;
				case CellType.Boolean:
					SetValue(to, from.BooleanCellValue);
					break;
				case CellType.Error:
					to.SetCellErrorValue(from.ErrorCellValue);
					break;
				default:
					to.SetBlank();
					break;
			}
		}
	}
}
