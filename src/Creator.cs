/*
 * Wraps one shared core and one Cell object and forwards almost every call to the core. Calls that
 * open, create, read, select or close a book first set the core's ExcelFileType, and the call that
 * follows runs with that type in force. CreateBook picks the type from which version enum the
 * caller passes. OpenBook, ReadBook and OpenBookEmbed pick it by probing the template file, the
 * file itself, the byte array or a copy of the stream: an OLE2 header means .xls, an encrypted
 * package means .xlsx, and a missing file falls back to its extension. CloseBookEx switches the
 * type only for the close and then restores it. Dispose releases the core.
 */
namespace JalvoRia.ExcelCreator
{
	using System;
	using System.Drawing;
	using System.IO;
	using JalvoRia.ExcelCreator.Design;
	using NPOI.POIFS.FileSystem;
	using NPOI.POIFS.Storage;

	/// <summary>Creates, fills and reads Excel books (.xlsx and .xls).</summary>
	public class Creator : IDisposable
	{
		/// <summary>
		/// The one core that every member forwards to. The For methods write its ExcelFileType just
		/// before a call, so the type in force is whatever the last book-level call chose.
		/// </summary>
		private readonly CoreComponent core = new CoreComponent();
		/// <summary>
		/// Built once over the core and returned by every Cell and Pos call, so callers always get
		/// this same object and only the core's position changes between calls.
		/// </summary>
		private readonly Cell cell;

		public Creator()
		{
			cell = new Cell(core);
			// Both helpers are made once here around the same core and this Creator; nothing
			// reassigns them later, since cell is readonly and PdfOption has only a getter.
			PdfOption = new PdfOption(this);
		}

		public void Dispose()
		{
			// Only the core is disposed; cell and PdfOption still refer to it afterwards.
			core.Dispose();
		}

		/// <summary>.xls when the content is an OLE book that is not an encrypted .xlsx; only an OLE book is read past its first 8 bytes.</summary>
		private static ExcelFileType TypeOf(Stream stream)
		{
			// Eight bytes is the length of the OLE2 compound-file signature, which
			// HeaderBlockConstants._signature holds as one 64-bit value.
			byte[] head = new byte[8];
			// A short read (an empty or tiny stream) or any other first 8 bytes, such as a zip's,
			// counts as .xlsx with no further reading. The stream is left past those bytes, which
			// does not matter here: the callers pass either a fresh MemoryStream or a FileStream
			// that is disposed right after.
			if (stream.Read(head, 0, 8) < 8 || BitConverter.ToInt64(head, 0) != HeaderBlockConstants._signature)
			{
				return ExcelFileType.Xlsx;
			}
			try
			{
				// Rewinds to 0 because the header check already consumed 8 bytes and
				// POIFSFileSystem must read from the start; this needs a seekable stream, which
				// FileStream and MemoryStream are.
				stream.Position = 0;
				// An encrypted .xlsx is stored inside an OLE container whose root holds an
				// EncryptedPackage entry, so that case goes to .xlsx; any other readable OLE book
				// is taken as .xls.
				return new POIFSFileSystem(stream).Root.HasEntry("EncryptedPackage") ? ExcelFileType.Xlsx : ExcelFileType.Xls;
			}
			catch (Exception)
			{
				// An OLE header that POIFS cannot parse still counts as .xls, so the book is
				// passed on as .xls.
				return ExcelFileType.Xls;
			}
		}

		/// <summary>By the file's content, or, for a file that is not there, by its extension.</summary>
		private ExcelFileType TypeOf(string fileName)
		{
			// Content wins over the name when the file exists: a zip book named x.xls gives Xlsx,
			// and an OLE book named x.xlsx gives Xls.
			if (File.Exists(fileName))
			{
				using (FileStream fs = File.OpenRead(fileName))
				{
					return TypeOf(fs);
				}
			}
			// For a file that does not exist yet, only a .xls extension in any letter case, such
			// as Out.XLS, gives Xls; .xlsx, .xlsm, no extension or anything else gives Xlsx.
			return string.Equals(Path.GetExtension(fileName), ".xls", StringComparison.OrdinalIgnoreCase) ? ExcelFileType.Xls : ExcelFileType.Xlsx;
		}

		/// <summary>
		/// Each For overload writes the chosen type onto the shared core and returns it, so the
		/// forwarding call chained onto it runs with that type in force.
		/// </summary>
		private CoreComponent For(string fileName)
		{
			core.ExcelFileType = TypeOf(fileName);
			return core;
		}

		private CoreComponent For(byte[] data)
		{
			// Probes a throwaway MemoryStream over the array, so the array itself is handed to the
			// core afterwards in full.
			core.ExcelFileType = TypeOf(new MemoryStream(data));
			return core;
		}

		private CoreComponent For(ExcelFileType fileType)
		{
			core.ExcelFileType = fileType;
			return core;
		}

		/// <summary>A copy of the caller's stream, after choosing the core by its content.</summary>
		private MemoryStream Read(Stream stream)
		{
			// The caller's stream is read once into an array. Probing and the returned stream both
			// work from that array, so the stream the core receives starts at position 0 however
			// many bytes probing consumed.
			byte[] data = NpoiCore.ReadAll(stream);
			For(data);
			return new MemoryStream(data);
		}

		//=== Book ===
		public int CreateBook(string fileName, int sheetMax, xlsxVersion fileVersion) => For(ExcelFileType.Xlsx).CreateBook(fileName, sheetMax, fileVersion);
		/// <summary>
		/// The CreateBook overloads choose the core from the version enum's type alone: an
		/// xlsxVersion argument means Xlsx and an xlsVersion argument means Xls, and no file is
		/// looked at.
		/// </summary>
		public int CreateBook(string fileName, int sheetMax, xlsVersion fileVersion) => For(ExcelFileType.Xls).CreateBook(fileName, sheetMax, fileVersion);
		public int CreateBook(Stream outStream, int sheetMax, xlsxVersion fileVersion) => For(ExcelFileType.Xlsx).CreateBook(outStream, sheetMax, fileVersion);
		public int CreateBook(Stream outStream, int sheetMax, xlsVersion fileVersion) => For(ExcelFileType.Xls).CreateBook(outStream, sheetMax, fileVersion);
		/// <summary>
		/// OpenBook chooses the type from templateName, the book that is read, and not from
		/// fileName or outStream, which is where the result is written.
		/// </summary>
		public int OpenBook(string fileName, string templateName) => For(templateName).OpenBook(fileName, templateName);
		public int OpenBook(string fileName, string templateName, string password) => For(templateName).OpenBook(fileName, templateName, password);
		public int OpenBook(Stream outStream, string templateName) => For(templateName).OpenBook(outStream, templateName);
		public int OpenBook(Stream outStream, string templateName, string password) => For(templateName).OpenBook(outStream, templateName, password);
		public int OpenBookEmbed(string fileName, byte[] bytes) => For(bytes).OpenBookEmbed(fileName, bytes);
		/// <summary>
		/// The core field is read as the call's target, then Read runs as an argument and sets the
		/// type; both happen before OpenBookEmbed itself starts, so it sees the probed type.
		/// </summary>
		public int OpenBookEmbed(string fileName, Stream sourceStream) => core.OpenBookEmbed(fileName, Read(sourceStream));
		public int OpenBookEmbed(Stream outStream, byte[] bytes) => For(bytes).OpenBookEmbed(outStream, bytes);
		public int OpenBookEmbed(Stream outStream, Stream sourceStream) => core.OpenBookEmbed(outStream, Read(sourceStream));
		/// <summary>
		/// ReadBook probes the very file it reads; a file that is not there falls back to its
		/// extension.
		/// </summary>
		public int ReadBook(string fileName) => For(fileName).ReadBook(fileName);
		public void CloseBook(bool closeMode) => core.CloseBook(closeMode);
		public string OpenFileName => core.OpenFileName;
		public bool IsStream => core.IsStream;
		public ErrorNo ErrorNo => core.ErrorNo;

		//=== Several books ===
		public int CreateBookEx(string fileName, int sheetMax, xlsxVersion fileVersion, out object bookInfo) => For(ExcelFileType.Xlsx).CreateBookEx(fileName, sheetMax, fileVersion, out bookInfo);
		public int CreateBookEx(string fileName, int sheetMax, xlsVersion fileVersion, out object bookInfo) => For(ExcelFileType.Xls).CreateBookEx(fileName, sheetMax, fileVersion, out bookInfo);
		public int CreateBookEx(Stream outStream, int sheetMax, xlsxVersion fileVersion, out object bookInfo) => For(ExcelFileType.Xlsx).CreateBookEx(outStream, sheetMax, fileVersion, out bookInfo);
		public int CreateBookEx(Stream outStream, int sheetMax, xlsVersion fileVersion, out object bookInfo) => For(ExcelFileType.Xls).CreateBookEx(outStream, sheetMax, fileVersion, out bookInfo);
		public int ReadBookEx(string fileName, out object bookInfo) => For(fileName).ReadBookEx(fileName, out bookInfo);
		public int OpenBookEx(string fileName, string templateName, out object bookInfo) => For(templateName).OpenBookEx(fileName, templateName, out bookInfo);
		public int OpenBookEx(string fileName, string templateName, string password, out object bookInfo) => For(templateName).OpenBookEx(fileName, templateName, password, out bookInfo);
		public int OpenBookEx(Stream outStream, string templateName, out object bookInfo) => For(templateName).OpenBookEx(outStream, templateName, out bookInfo);
		public int OpenBookEx(Stream outStream, string templateName, string password, out object bookInfo) => For(templateName).OpenBookEx(outStream, templateName, password, out bookInfo);
		/// <summary>
		/// The Ex forms choose the type the same way as the single-book ones; the bookInfo they
		/// return is what SelectBook and CloseBookEx later read the type from.
		/// </summary>
		public int OpenBookEmbedEx(string fileName, byte[] bytes, out object bookInfo) => For(bytes).OpenBookEmbedEx(fileName, bytes, out bookInfo);
		public int OpenBookEmbedEx(string fileName, Stream sourceStream, out object bookInfo) => core.OpenBookEmbedEx(fileName, Read(sourceStream), out bookInfo);
		public int OpenBookEmbedEx(Stream outStream, byte[] bytes, out object bookInfo) => For(bytes).OpenBookEmbedEx(outStream, bytes, out bookInfo);
		public int OpenBookEmbedEx(Stream outStream, Stream sourceStream, out object bookInfo) => core.OpenBookEmbedEx(outStream, Read(sourceStream), out bookInfo);
		public int OpenBookEmbedEx(string fileName, byte[] bytes, string password, out object bookInfo) => For(bytes).OpenBookEmbedEx(fileName, bytes, password, out bookInfo);
		public int OpenBookEmbedEx(string fileName, Stream sourceStream, string password, out object bookInfo) => core.OpenBookEmbedEx(fileName, Read(sourceStream), password, out bookInfo);
		public int OpenBookEmbedEx(Stream outStream, byte[] bytes, string password, out object bookInfo) => For(bytes).OpenBookEmbedEx(outStream, bytes, password, out bookInfo);
		public int OpenBookEmbedEx(Stream outStream, Stream sourceStream, string password, out object bookInfo) => core.OpenBookEmbedEx(outStream, Read(sourceStream), password, out bookInfo);
		/// <summary>
		/// Switches the shared core to that book's type, so later forwarded calls run with it.
		/// </summary>
		public void SelectBook(object bookInfo) => For(FileTypeOf(bookInfo)).SelectBook(bookInfo);

		/// <summary>Closes that book; the current book stays current.</summary>
		public void CloseBookEx(bool closeMode, object bookInfo)
		{
			// Saved before For switches the type for the close.
			ExcelFileType current = core.ExcelFileType;
			For(FileTypeOf(bookInfo)).CloseBookEx(closeMode, bookInfo);
			// Read while the closed book's type is still set, because it holds the close's
			// outcome.
			ErrorNo errorNo = core.ErrorNo;
			// Puts the saved type back, then copies the close's error onto the Xlsx or Xls
			// sub-core matching that type, so the close's result is kept on the core the type now
			// points to.
			core.ExcelFileType = current;
			(current == ExcelFileType.Xlsx ? (NpoiCore)core.XlsxCore : core.XlsCore).ErrorNo = errorNo;
		}

		private ExcelFileType FileTypeOf(object bookInfo)
		{
			// Anything that is not a BookInfo, null included, keeps the current type instead of
			// throwing, and the call goes on with it.
			BookInfo info = bookInfo as BookInfo;
			return info == null ? core.ExcelFileType : info.FileType;
		}

		//=== Settings ===
		public uint WaitTimeout { set { core.WaitTimeout = value; } }
		/// <summary>
		/// Like WaitTimeout, these settings forward straight to the core. All but the last two are
		/// write-only, and none of them changes the file type.
		/// </summary>
		public DoubleCellValueMode DoubleCellValueMode { set { core.DoubleCellValueMode = value; } }
		public string Keyword { set { core.Keyword = value; } }
		public VarNameMode VarNameMode { set { core.VarNameMode = value; } }
		public VarInsertMode VarInsertMode { set { core.VarInsertMode = value; } }
		public string TemporaryPath { set { core.TemporaryPath = value; } }
		public string RefSheet { set { core.RefSheet = value; } }
		public bool ImageFileNonDeleteMode { set { core.ImageFileNonDeleteMode = value; } }
		public bool InitFormulaAnswer { set { core.InitFormulaAnswer = value; } }
		public bool FullCalcOnload { set { core.FullCalcOnload = value; } }
		public StreamMode StreamMode { set { core.StreamMode = value; } }
		public bool MergeCellAreaCheckMode { set { core.MergeCellAreaCheckMode = value; } }
		public HeaderFooterMode HeaderFooterMode { set { core.HeaderFooterMode = value; } }
		public string DefaultFontName { set { core.DefaultFontName = value; } }
		public double DefaultFontPoint { set { core.DefaultFontPoint = value; } }
		public bool ChangeRefSheetAddress { get { return core.ChangeRefSheetAddress; } set { core.ChangeRefSheetAddress = value; } }
		public bool ChangeNameAddressMode { get { return core.ChangeNameAddressMode; } set { core.ChangeNameAddressMode = value; } }

		//=== Cells ===
		public Cell Cell(string cell)
		{
			// Hands the address to the core first, then returns the shared cell object so calls
			// can be chained on it.
			core.Cell(cell);
			return this.cell;
		}

		public Cell Cell(string cell, int cx, int cy)
		{
			core.Cell(cell, cx, cy);
			return this.cell;
		}

		public Cell Pos(int sx, int sy)
		{
			// Numeric coordinates are passed as given; the four-argument form passes the start
			// corner and then the end corner.
			core.Pos(sx, sy);
			return this.cell;
		}

		public Cell Pos(int sx, int sy, int ex, int ey)
		{
			core.Pos(sx, sy, ex, ey);
			return this.cell;
		}

		public void GetCurrentPos(ref int x, ref int y) => core.GetCurrentPos(ref x, ref y);
		public bool A1toXYW(string A1String, ref int sx, ref int sy, ref int ex, ref int ey, ref int sRelativFlg, ref int eRelativFlg) => core.A1toXYW(A1String, ref sx, ref sy, ref ex, ref ey, ref sRelativFlg, ref eRelativFlg);

		/// <summary>Fills the book from the DataSet of a cell design.</summary>
		public ErrorNo SetCellInfo(CellInfo cellInfo) => new CellManager(this).Run(cellInfo);

		//=== Rows and columns ===
		public void RowInsert(int sy) => core.RowInsert(sy);
		/// <summary>
		/// Row and column calls forward with whichever file type is current; RowCopyEx names its
		/// sheet explicitly instead of using the current one.
		/// </summary>
		public void RowInsert(int sy, int count) => core.RowInsert(sy, count);
		public void RowDelete(int sy) => core.RowDelete(sy);
		public void RowDelete(int sy, int count) => core.RowDelete(sy, count);
		public void RowClear(int sy) => core.RowClear(sy);
		public void RowClear(int sy, int count) => core.RowClear(sy, count);
		public void RowCopy(int sy) => core.RowCopy(sy);
		public void RowCopy(int sy, int dy) => core.RowCopy(sy, dy);
		public void RowPaste(int dy) => core.RowPaste(dy);
		public void RowInsertCopied(int sy) => core.RowInsertCopied(sy);
		public void RowInsertCopied(int sy, int count) => core.RowInsertCopied(sy, count);
		public void RowCopyEx(int sheetNo, int sy, int dy, int count) => core.RowCopyEx(sheetNo, sy, dy, count);
		public void TableRowInsert(int sy) => core.TableRowInsert(sy);
		public void TableRowInsert(int sy, int count) => core.TableRowInsert(sy, count);
		public void TableRowDelete(int sy) => core.TableRowDelete(sy);
		public void TableRowDelete(int sy, int count) => core.TableRowDelete(sy, count);
		public void ColumnInsert(int sx) => core.ColumnInsert(sx);
		public void ColumnInsert(int sx, int count) => core.ColumnInsert(sx, count);
		public void ColumnDelete(int sx) => core.ColumnDelete(sx);
		public void ColumnDelete(int sx, int count) => core.ColumnDelete(sx, count);
		public void ColumnClear(int sx) => core.ColumnClear(sx);
		public void ColumnClear(int sx, int count) => core.ColumnClear(sx, count);
		public void ColumnCopy(int sx) => core.ColumnCopy(sx);
		public void ColumnCopy(int sx, int dx) => core.ColumnCopy(sx, dx);
		public void ColumnPaste(int dx) => core.ColumnPaste(dx);
		public void ColumnInsertCopied(int sx) => core.ColumnInsertCopied(sx);
		public void ColumnInsertCopied(int sx, int count) => core.ColumnInsertCopied(sx, count);
		public void GetBreakCount(ref int vCount, ref int hCount) => core.GetBreakCount(ref vCount, ref hCount);
		public double GetRowHeight(int row) => core.GetRowHeight(row);

		//=== Sheets ===
		public int SheetNo { set { core.SheetNo = value; } }
		public string SheetName { get { return core.SheetName; } set { core.SheetName = value; } }
		public string SheetName2(int sheetNo) => core.SheetName2(sheetNo);
		public int SheetNo2(string sheetName) => core.SheetNo2(sheetName);
		public int SheetCount => core.SheetCount;
		public int ActiveSheet { get { return core.ActiveSheet; } set { core.ActiveSheet = value; } }
		public void Activate() => core.Activate();
		public void AddSheet(int sheetCount, int insertPosition) => core.AddSheet(sheetCount, insertPosition);
		public void DeleteSheet(int sheetNo, int deleteCount) => core.DeleteSheet(sheetNo, deleteCount);
		public void CopySheet(int sheetNo, int insertPosition, string sheetName) => core.CopySheet(sheetNo, insertPosition, sheetName);
		public bool TabSelected { set { core.TabSelected = value; } }
		public bool IsVisibleSheet => core.IsVisibleSheet;
		public bool IsProtectedSheet => core.IsProtectedSheet;
		public bool ModeGrid { set { core.ModeGrid = value; } }
		public int Zoom { set { core.Zoom = value; } }

		//=== Names, variables and extents ===
		public string[] RangeNames() => core.RangeNames();
		public Point NamePos(string cellName) => core.NamePos(cellName);
		public Rectangle[] NameRangePos(string cellName) => core.NameRangePos(cellName);
		public void ModifyRange(string cellName, Rectangle oldArea, Rectangle newArea) => core.ModifyRange(cellName, oldArea, newArea);
		public void DeleteRange(string cellName, Rectangle rc) => core.DeleteRange(cellName, rc);
		public void AppendRange(string cellName, Rectangle rc) => core.AppendRange(cellName, rc);
		public void DeleteName(string cellName, int index) => core.DeleteName(cellName, index);
		public bool VarCheck(string varName) => core.VarCheck(varName);
		public Point VarNamePos(string varName, int index) => core.VarNamePos(varName, index);
		public CellPosition[] GetVarNames() => core.GetVarNames();
		public void SetDataSource(object dataSource) => core.SetDataSource(dataSource);
		public Point MaxData() => core.MaxData();
		public Point MaxData(MaxEndPoint point) => core.MaxData(point);
		public Point MaxArea() => core.MaxArea();
		public Point MaxArea(MaxEndPoint point) => core.MaxArea(point);
		public int GetMergeCellCount() => core.GetMergeCellCount();
		public Rectangle[] GetMergeCellScope() => core.GetMergeCellScope();
		public Point GetMergeTop(int x, int y) => core.GetMergeTop(x, y);

		//=== Page setup ===
		public void SetPrintCenter(int printCenter) => core.SetPrintCenter(printCenter);
		/// <summary>
		/// Page setup calls are forwarded unchanged, with their int codes and units left to the
		/// core.
		/// </summary>
		public void SetSheetMode(bool gridline, bool blackWhite, bool draft, bool headNo, int comment, int order) => core.SetSheetMode(gridline, blackWhite, draft, headNo, comment, order);
		public void SetPageMode2(int orientation, int scale, int paperSize, int pageStart) => core.SetPageMode2(orientation, scale, paperSize, pageStart);
		public void GetPageMode2(ref int paperSize, ref int scale, ref int orientation, ref int resolution) => core.GetPageMode2(ref paperSize, ref scale, ref orientation, ref resolution);
		public void SetMargin2(int left, int right, int top, int bottom, int header, int footer) => core.SetMargin2(left, right, top, bottom, header, footer);
		public void GetMargin(ref Rectangle margin, ref short header, ref short footer) => core.GetMargin(ref margin, ref header, ref footer);
		public void Header(string left, string center, string right) => core.Header(left, center, right);
		public void Footer(string left, string center, string right) => core.Footer(left, center, right);
		public void Header2(string left, string center, string right, HeaderFooterType headerFooterType) => core.Header2(left, center, right, headerFooterType);
		public void Footer2(string left, string center, string right, HeaderFooterType headerFooterType) => core.Footer2(left, center, right, headerFooterType);
		public void SetPaperSize(double height, double width, string paperName, string printerName) => core.SetPaperSize(height, width, paperName, printerName);
		public void GetPaperSize(ref int height, ref int width, ref string paperName) => core.GetPaperSize(ref height, ref width, ref paperName);
		public void PrintArea(int sx, int sy, int ex, int ey) => core.PrintArea(sx, sy, ex, ey);
		public void PrintTitle(int sy, int ey, int sx, int ex) => core.PrintTitle(sy, ey, sx, ex);

		//=== Drawing ===
		/// <summary>Resets the drawing settings of both formats.</summary>
		public void InitDrawValue()
		{
			// Both resets run whichever type is current, so drawing settings start fresh for
			// whichever format the next call uses.
			core.InitXlsxDrawValue();
			core.InitXlsDrawValue();
		}

		public int LineColor { set { core.LineColor = value; } }
		public int LineWeight { set { core.LineWeight = value; } }
		public int LineStyle { set { core.LineStyle = value; } }
		public int ArrowTypeS { set { core.ArrowTypeS = value; } }
		public int ArrowTypeE { set { core.ArrowTypeE = value; } }
		public int FillColor { set { core.FillColor = value; } }
		public bool ShapeNoFill { set { core.ShapeNoFill = value; } }
		public string TextBoxFontName { set { core.TextBoxFontName = value; } }
		public int TextBoxFontPoint { set { core.TextBoxFontPoint = value; } }
		public int TextBoxFontColor { set { core.TextBoxFontColor = value; } }
		public int TextBoxFontStyle { set { core.TextBoxFontStyle = value; } }
		public int TextBoxFontULine { set { core.TextBoxFontULine = value; } }
		public TextAnchor TextAnchor { set { core.TextAnchor = value; } }
		public TextVertical TextVertical { set { core.TextVertical = value; } }
		public TextAlign TextAlign { set { core.TextAlign = value; } }
		public void AddLine(int shapeType, int sxoff, int syoff, int exoff, int eyoff, int width, int height, int rowOffset, int sheetNo) => core.AddLine(shapeType, sxoff, syoff, exoff, eyoff, width, height, rowOffset, sheetNo);
		public void AddShape(int shapeType, int sxoff, int syoff, int exoff, int eyoff, int width, int height, int rowOffset, int sheetNo) => core.AddShape(shapeType, sxoff, syoff, exoff, eyoff, width, height, rowOffset, sheetNo);
		public void AddTextBox(int shapeType, string text, int sxoff, int syoff, int exoff, int eyoff, int width, int height, int rowOffset, int sheetNo) => core.AddTextBox(shapeType, text, sxoff, syoff, exoff, eyoff, width, height, rowOffset, sheetNo);
		public void AddImage(string fileName, int sxoff, int syoff, int exoff, int eyoff, int width, int height, int rowOffset, int sheetNo) => core.AddImage(fileName, sxoff, syoff, exoff, eyoff, width, height, rowOffset, sheetNo);

		//=== Book queries ===
		public int SharedStringCount => core.SharedStringCount;
		public string GetSharedString(int index) => core.GetSharedString(index);
		public int GetDataValidationCount() => core.GetDataValidationCount();
		public DataValidation GetDataValidation(int index) => core.GetDataValidation(index);
		public int GetConditionalFormattingCount() => core.GetConditionalFormattingCount();
		public ConditionalFormatting GetConditionalFormatting(int index) => core.GetConditionalFormatting(index);
		public int GetHyperlinkCount() => core.GetHyperlinkCount();
		public Hyperlink GetHyperlink(int index) => core.GetHyperlink(index);
		public bool IsDspZeros => core.IsDspZeros;
		public string FormatCellData(int dataType, string stringData, double dblData, string format, int formatNo, bool formatMode, ref int color, ref bool isDateTime) => core.FormatCellData(dataType, stringData, dblData, format, formatNo, formatMode, ref color, ref isDateTime);
		public void GetFont(int fontNo, ref string fontName, ref double fontPoint, ref int fontColor, ref int fontStyle, ref int fontULine) => core.GetFont(fontNo, ref fontName, ref fontPoint, ref fontColor, ref fontStyle, ref fontULine);

		//=== PDF settings (set through PdfOption) ===
		public PdfOption PdfOption { get; }
		/// <summary>
		/// Internal auto-properties with no logic of their own; each starts at its type's default
		/// (null, 0 or false) until something sets it.
		/// </summary>
		internal string PdfTitle { get; set; }
		internal string PdfAuthor { get; set; }
		internal string PdfSubject { get; set; }
		internal string PdfApplication { get; set; }
		internal string PdfProducer { get; set; }
		internal ImageType PdfImageType { get; set; }
		internal string[] PdfEmbedFonts { get; set; }
		internal int PdfQuality { get; set; }
		internal int PdfPatternQuality { get; set; }
		internal bool PdfIsReplaceYenSign { get; set; }
		internal string PdfOwnerPassword { get; set; }
		internal string PdfUserPassword { get; set; }
		internal PdfEncryptionType PdfEncryptionType { get; set; }
		internal PdfPermit PdfPermit { get; set; }
		internal string[][] PdfEUDCFiles { get; set; }
		internal bool PdfIsRegacyFontStyle { get; set; }
		/// <summary>
		/// ApplyPrintArea and ApplyPrintTitle sit with the PDF settings and, like the rest, start
		/// as false.
		/// </summary>
		internal bool ApplyPrintArea { get; set; }
		internal bool ApplyPrintTitle { get; set; }
		internal StreamMode PdfStreamMode { get; set; }
		internal bool PdfReCalcValue { get; set; }
	}
}
