/*
 * Wraps two spreadsheet engines, one for the xlsx format and one for the older xls format, behind
 * a single set of members. Each call goes to whichever engine the current file type selects. Both
 * engines are built in the constructor and live as long as this object. The ExcelFileType
 * property, which starts as Xlsx, is read at the moment of each call, so it must be set before any
 * work meant for the other engine. Many members exist for one engine only: when the other engine
 * is selected they do nothing or return a fixed value. Shape drawing keeps a pending settings
 * value for each engine. The shape property setters fill it, and it is handed to the engine when a
 * line, shape, text box or image is added. Colour codes and shape-type codes are translated here
 * before they reach the engines.
 */
namespace JalvoRia.ExcelCreator
{
	using System;
	using System.Drawing;
	using JalvoRia.ExcelCreator.Xls;
	using JalvoRia.ExcelCreator.Xlsx;
	using AttrType = JalvoRia.Xls.AttrType;
	using DrawValue = JalvoRia.ExcelCreator.Xlsx.DrawValue;

	/// <summary>
	/// Owns both engines and disposes them together. Most members route on fileType, but the
	/// CreateBook and CreateBookEx overloads choose the engine from the type of their version
	/// argument instead.
	/// </summary>
	internal class CoreComponent : IDisposable
	{
		/// <summary>
		/// Set by the first Dispose call, so later calls skip releasing the engines a second time.
		/// </summary>
		protected bool disposed;

		/// <summary>
		/// Routing switch read by almost every member. Most members treat any value other than Xlsx
		/// as xls, but GetMergeTop and RefSheet test for Xls instead, so for them any other value
		/// counts as xlsx.
		/// </summary>
		private ExcelFileType fileType = ExcelFileType.Xlsx;
		/// <summary>
		/// Created in the constructor and disposed in Dispose(bool); nothing in this class replaces
		/// it in between.
		/// </summary>
		private XlsxCore xlsxCore;
		private XlsCore xlsCore;
		/// <summary>
		/// Pending drawing settings for xlsx shapes. It is never assigned with new here;
		/// InitXlsxDrawValue gives it its starting values, and the shape setters change single
		/// fields of it.
		/// </summary>
		private DrawValue xlsxDrawValue;
		/// <summary>
		/// Pending drawing settings for xls shapes. It is created with the object and then given
		/// its starting values by InitXlsDrawValue.
		/// </summary>
		private JalvoRia.ExcelCreator.Xls.DrawValue xlsDrawValue = new JalvoRia.ExcelCreator.Xls.DrawValue();


		public CoreComponent()
		{
			// Both engines get the same constant argument whatever file type is used later, so
			// changing ExcelFileType never needs a new engine.
			xlsxCore = new XlsxCore(800912677);
			xlsCore = new XlsCore(800912677);

			// Both settings sets are reset at construction, so the first shape on either engine
			// starts from fixed defaults rather than unset fields.
			InitXlsxDrawValue();
			InitXlsDrawValue();
		}

		//--------
		public void Dispose()
		{
			// Releases both engines through the shared Dispose(bool) path, then tells the garbage
			// collector that no finalization is needed for this object.
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Dispose() calls this with disposing set to true. With false, only the flag is set and
		/// the engines are left alone. Subclasses can override this to add their own cleanup.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			// Guards against a second release, so calling Dispose twice is harmless.
			if (!this.disposed) 
			{
				if (disposing) 
				{
					// Both engines are disposed whichever file type is selected, because the
					// constructor created both of them.
					xlsxCore.Dispose();
					xlsCore.Dispose();
				}
				this.disposed = true;
			}
		}

		//--------
		internal void InitXlsxDrawValue()
		{
			// Starting xlsx shape settings: line colour, weight, style and arrows at zero, and
			// isNoFill true. Shapes therefore start unfilled even though fillColor already holds
			// white. The white only shows once FillColor, or ShapeNoFill set to false, clears the
			// flag. The xlsx font name starts empty.
			xlsxDrawValue.lineColor = 0;
			xlsxDrawValue.lineWeight = 0;
			xlsxDrawValue.lineStyle = 0;
			xlsxDrawValue.arrowTypeS = 0;
			xlsxDrawValue.arrowTypeE = 0;
			// Stored as a full ARGB integer from System.Drawing. Values set later through
			// FillColor are first passed through GetColorRGB.
			xlsxDrawValue.fillColor = Color.White.ToArgb();
			xlsxDrawValue.fontName = "";
			xlsxDrawValue.fontPoint = 1100;
			xlsxDrawValue.fontColor = 0;
			xlsxDrawValue.fontStyle = 0;
			xlsxDrawValue.fontULine = 0;
			xlsxDrawValue.textAnchor = 0;
			xlsxDrawValue.textVertical = 0;
			xlsxDrawValue.textAlign = 0;
			xlsxDrawValue.isNoFill = true;
			xlsxDrawValue.islnNoFill = false;
		}

		internal void InitXlsDrawValue()
		{
			// The xls line colour starts in the form whose top byte is 0x08, combined with the
			// automatic colour value. The LineColor setter also stores values of this form without
			// masking them.
			xlsDrawValue.lineColor = 0x08000000u | (uint)xlColor.Automatic;
			// Starting xls line weight. LineWeight replaces it directly, and LineStyle replaces it
			// for the high-nibble styles 0x20 to 0x50.
			xlsDrawValue.lineWeight = 9525;
			xlsDrawValue.lineStyle = 0;
			xlsDrawValue.lineDash = 0;
			xlsDrawValue.arrowStyleS = 0;
			xlsDrawValue.arrowSizeS = 0;
			xlsDrawValue.arrowStyleE = 0;
			xlsDrawValue.arrowSizeE = 0;
			xlsDrawValue.fillColor = 0;
			// Unlike xlsx, whose font name starts empty, xls text boxes start with a named font.
			xlsDrawValue.fontName = "MS UI Gothic";
			xlsDrawValue.fontPoint = 1100;
			xlsDrawValue.fontColor = 1879048192;
			xlsDrawValue.fontStyle = 0;
			xlsDrawValue.fontULine = 0;
			xlsDrawValue.textAnchor = 1;
			xlsDrawValue.textVertical = 0;
			// Starting xls alignment value. The TextAlign setter only ever writes 1 to 4, so this
			// value stays in place until TextAlign is set or InitXlsDrawValue runs again.
			xlsDrawValue.textAlign = 65535;
			xlsDrawValue.isNoFill = false;
			xlsDrawValue.islnNoFill = false;
		}

		/// <summary>
		/// Changing this after a book has been opened or created sends later calls to the other
		/// engine. It does not convert a book or move it between engines.
		/// </summary>
		internal ExcelFileType ExcelFileType
		{
			get { return this.fileType; }
			set { this.fileType = value; }
		}

		/// <summary>
		/// Gives callers the engine objects directly, bypassing the routing done by the rest of
		/// this class.
		/// </summary>
		public XlsxCore XlsxCore
		{
			get { return this.xlsxCore; }
		}

		public XlsCore XlsCore
		{
			get { return this.xlsCore; }
		}

		/// <summary>
		/// Only the engine selected when the value is set receives the timeout, so set
		/// ExcelFileType first. The other engine keeps its own value.
		/// </summary>
		internal uint WaitTimeout
		{
			set 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					xlsxCore.WaitTimeout = value;
				}
				else 
				{
					xlsCore.WaitTimeout = value;
				}
			}
		}

		/// <summary>
		/// Reaches the xlsx engine only. With xls selected the value is dropped without error.
		/// </summary>
		internal DoubleCellValueMode DoubleCellValueMode
		{
			set 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					xlsxCore.DoubleCellValueMode = value;
				}
			}
		}

		/// <summary>
		/// The selected cell is held inside the engine, not in this class. FormatNo reads it back
		/// through GetCurrentPos, and changing ExcelFileType leaves each engine with its own
		/// selection.
		/// </summary>
		internal void Cell(String _cell)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.Cell(_cell);
			}
			else 
			{
				xlsCore.Cell(_cell); 
			}
		}

		/// <summary>
		/// The two extra integers are forwarded unchanged. Their meaning is left to the engine.
		/// </summary>
		internal void Cell(String _cell, int cx, int cy)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.Cell(_cell, cx, cy);
			}
			else 
			{
				xlsCore.Cell(_cell, cx, cy); 
			}
		}

		/// <summary>
		/// Selects by numeric coordinates instead of by name. The four-argument form passes a start
		/// corner and an end corner.
		/// </summary>
		internal void Pos(int sx, int sy)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.Pos(sx, sy);
			}
			else 
			{
				xlsCore.Pos(sx, sy); 
			}
		}

		internal void Pos(int sx, int sy, int ex, int ey)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.Pos(sx, sy, ex, ey); 
			}
			else 
			{
				xlsCore.Pos(sx, sy, ex, ey); 
			}
		}

		/// <summary>
		/// The one-argument overloads for delete, clear and insert forward a count of 1, so
		/// RowDelete(5) makes the same engine call as RowDelete(5, 1).
		/// </summary>
		internal void RowDelete(int sy)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.RowDelete(sy, 1);
			}
			else 
			{
				xlsCore.RowDelete(sy, 1);
			}
		}

		/// <summary>
		/// The count goes to the engine unchecked. Zero or negative counts are left for the engine
		/// to handle.
		/// </summary>
		internal void RowDelete(int sy, int count)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.RowDelete(sy, count);
			}
			else 
			{
				xlsCore.RowDelete(sy, count);
			}
		}

		/// <summary>
		/// Table row operations exist only on the xlsx engine. With xls selected, both overloads of
		/// TableRowDelete and TableRowInsert do nothing.
		/// </summary>
		internal void TableRowDelete(int sy)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.TableRowDelete(sy, 1);
			}
		}

		internal void TableRowDelete(int sy, int count)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.TableRowDelete(sy, count);
			}
		}

		/// <summary>
		/// Clears rather than removes. The row count and the position of later rows are left to the
		/// engine.
		/// </summary>
		internal void RowClear(int sy)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.RowClear(sy, 1);
			}
			else 
			{
				xlsCore.RowClear(sy, 1);
			}
		}

		internal void RowClear(int sy, int count)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.RowClear(sy, count);
			}
			else 
			{
				xlsCore.RowClear(sy, count);
			}
		}

		internal void RowInsert(int sy)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.RowInsert(sy, 1);
			}
			else 
			{
				xlsCore.RowInsert(sy, 1);
			}
		}

		internal void RowInsert(int sy, int count)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.RowInsert(sy, count);
			}
			else 
			{
				xlsCore.RowInsert(sy, count);
			}
		}

		/// <summary>
		/// Inserts one row at sy, then pastes into that new row. A RowCopy on the same engine is
		/// expected beforehand so there is something to paste.
		/// </summary>
		internal void RowInsertCopied(int sy)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.RowInsert(sy, 1);
				xlsxCore.RowPaste(sy);
			}
			else 
			{
				xlsCore.RowInsert(sy, 1);
				xlsCore.RowPaste(sy); 
			}
		}

		/// <summary>
		/// All count rows are inserted in a single engine call, then each new row is pasted in
		/// turn. For sy 10 and count 3, rows 10, 11 and 12 are inserted and then pasted one by one.
		/// With count 0 or less the paste loop does not run.
		/// </summary>
		internal void RowInsertCopied(int sy, int count)
		{
			int i;
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.RowInsert(sy, count);
				for (i = 0; i < count; i++) 
				{
					xlsxCore.RowPaste(sy + i);
				}
			}
			else 
			{
				xlsCore.RowInsert(sy, count);
				for (i = 0; i < count; i++) 
				{
					xlsCore.RowPaste(sy + i); 
				}
			}
		}

		internal void TableRowInsert(int sy)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.TableRowInsert(sy, 1); 
			}
		}

		internal void TableRowInsert(int sy, int count)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.TableRowInsert(sy, count); 
			}
		}

		/// <summary>
		/// The one-argument form forwards -1 as the destination. This class always uses -1 when no
		/// destination row is given.
		/// </summary>
		internal void RowCopy(int sy)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.RowCopy(sy, -1);
			}
			else 
			{
				xlsCore.RowCopy(sy, -1); 
			}
		}

		internal void RowCopy(int sy, int dy)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.RowCopy(sy, dy);
			}
			else 
			{
				xlsCore.RowCopy(sy, dy); 
			}
		}

		/// <summary>
		/// RowCopy and RowPaste must reach the same engine. Changing ExcelFileType between them
		/// sends the paste to an engine that never saw the copy.
		/// </summary>
		internal void RowPaste(int dy)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.RowPaste(dy);
			}
			else 
			{
				xlsCore.RowPaste(dy); 
			}
		}

		/// <summary>
		/// Column operations mirror the row ones: sx is the column index, and the short forms
		/// forward a count of 1.
		/// </summary>
		internal void ColumnDelete(int sx)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.ColumnDelete(sx, 1);
			}
			else 
			{
				xlsCore.ColumnDelete(sx, 1); 
			}
		}

		internal void ColumnDelete(int sx, int count)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.ColumnDelete(sx, count);
			}
			else 
			{
				xlsCore.ColumnDelete(sx, count); 
			}
		}

		internal void ColumnClear(int sx)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.ColumnClear(sx, 1);
			}
			else 
			{
				xlsCore.ColumnClear(sx, 1); 
			}
		}

		internal void ColumnClear(int sx, int count)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.ColumnClear(sx, count);
			}
			else 
			{
				xlsCore.ColumnClear(sx, count); 
			}
		}

		internal void ColumnInsert(int sx)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.ColumnInsert(sx, 1);
			}
			else 
			{
				xlsCore.ColumnInsert(sx, 1); 
			}
		}

		internal void ColumnInsert(int sx, int count)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.ColumnInsert(sx, count);
			}
			else 
			{
				xlsCore.ColumnInsert(sx, count); 
			}
		}

		/// <summary>
		/// The same insert-then-paste sequence as RowInsertCopied, applied to one column at sx.
		/// </summary>
		internal void ColumnInsertCopied(int sx)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.ColumnInsert(sx, 1);
				xlsxCore.ColumnPaste(sx); 
			}
			else 
			{
				xlsCore.ColumnInsert(sx, 1);
				xlsCore.ColumnPaste(sx); 
			}
		}

		/// <summary>
		/// For sx 2 and count 2, columns 2 and 3 are inserted in one call, then each is pasted. A
		/// count of 0 or less skips the pastes.
		/// </summary>
		internal void ColumnInsertCopied(int sx, int count)
		{
			int i;
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.ColumnInsert(sx, count);
				for (i = 0; i < count; i++) 
				{
					xlsxCore.ColumnPaste(sx + i); 
				}
			}
			else 
			{
				xlsCore.ColumnInsert(sx, count);
				for (i = 0; i < count; i++) 
				{
					xlsCore.ColumnPaste(sx + i); 
				}
			}
		}

		/// <summary>
		/// Like RowCopy, the short form forwards -1 as the destination column.
		/// </summary>
		internal void ColumnCopy(int sx)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.ColumnCopy(sx, -1);
			}
			else 
			{
				xlsCore.ColumnCopy(sx, -1); 
			}
		}

		internal void ColumnCopy(int sx, int dx)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.ColumnCopy(sx, dx);
			}
			else 
			{
				xlsCore.ColumnCopy(sx, dx); 
			}
		}

		internal void ColumnPaste(int dx)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.ColumnPaste(dx);
			}
			else 
			{
				xlsCore.ColumnPaste(dx); 
			}
		}

		/// <summary>
		/// Without an argument, MaxData uses MaxEndPoint.Merge while MaxArea uses
		/// MaxEndPoint.Normal, so the two short forms do not measure with the same end-point rule.
		/// </summary>
		internal Point MaxData()
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				return xlsxCore.MaxData(MaxEndPoint.Merge);
			}
			return xlsCore.MaxData(MaxEndPoint.Merge);
		}

		internal Point MaxData(MaxEndPoint point)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				return xlsxCore.MaxData(point);
			}
			return xlsCore.MaxData(point);
		}

		internal Point MaxArea()
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				return xlsxCore.MaxArea(MaxEndPoint.Normal);
			}
			return xlsCore.MaxArea(MaxEndPoint.Normal);
		}

		internal Point MaxArea(MaxEndPoint point)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				return xlsxCore.MaxArea(point);
			}
			return xlsCore.MaxArea(point);
		}

		/// <summary>
		/// Variable and name lookups are forwarded as given. The bool, Point and Rectangle results
		/// come straight from the selected engine.
		/// </summary>
		internal bool VarCheck(string varName)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				return xlsxCore.VarCheck(varName); 
			}
			return xlsCore.VarCheck(varName); 
		}

		/// <summary>
		/// The index is passed unchanged, so each engine decides how it counts the occurrences of a
		/// variable name.
		/// </summary>
		internal Point VarNamePos(String varName, int index)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				return xlsxCore.VarNamePos(varName, index);
			}
			return xlsCore.VarNamePos(varName, index);
		}

		internal string[] RangeNames()
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				return xlsxCore.RangeNames();
			}
			return xlsCore.RangeNames();
		}

		internal Point NamePos(String cellName)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				return xlsxCore.NamePos(cellName);
			}
			return xlsCore.NamePos(cellName);
		}

		internal Rectangle[] NameRangePos(String cellName)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				return xlsxCore.NameRangePos(cellName); 
			}
			else 
			{
				return xlsCore.NameRangePos(cellName); 
			}
		}

		/// <summary>
		/// ModifyRange gets both the old and the new rectangle unchanged. DeleteRange and
		/// AppendRange below take one rectangle each, for the same named range.
		/// </summary>
		internal void ModifyRange(string cellName, Rectangle oldArea, Rectangle newArea)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.ModifyRange(cellName, oldArea, newArea);
			}
			else 
			{
				xlsCore.ModifyRange(cellName, oldArea, newArea); 
			}
		}

		internal void DeleteRange(string cellName, Rectangle rc)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.DeleteRange(cellName, rc);
			}
			else 
			{
				xlsCore.DeleteRange(cellName, rc); 
			}
		}

		internal void AppendRange(string cellName, Rectangle rc)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.AppendRange(cellName, rc);
			}
			else 
			{
				xlsCore.AppendRange(cellName, rc); 
			}
		}

		internal void DeleteName(string cellName, int index)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.DeleteName(cellName, index); 
			}
			else 
			{
				xlsCore.DeleteName(cellName, index); 
			}
		}

		/// <summary>
		/// GetMergeCellCount and GetMergeCellScope read the same engine's merged areas, so both
		/// must be called under one ExcelFileType for the count to match the array.
		/// </summary>
		internal int GetMergeCellCount()
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				return xlsxCore.GetMergeCellCount();
			}
			return xlsCore.GetMergeCellCount();
		}

		internal Rectangle[] GetMergeCellScope()
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				return xlsxCore.GetMergeCellScope();
			}
			return xlsCore.GetMergeCellScope();
		}

		/// <summary>
		/// Unlike most members, this tests for Xls and sends every other file type value to the
		/// xlsx engine.
		/// </summary>
		internal Point GetMergeTop(int x, int y)
		{
			if (this.fileType == ExcelFileType.Xls) 
			{
				return xlsCore.GetMergeTop(x, y);
			}
			else 
			{
				return xlsxCore.GetMergeTop(x, y);
			}
		}

		/// <summary>
		/// SheetName2 and SheetNo2 convert between sheet number and sheet name on the selected
		/// engine without changing the current sheet here.
		/// </summary>
		internal string SheetName2(int sheetNo)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				return xlsxCore.SheetName2(sheetNo);
			}
			return xlsCore.SheetName2(sheetNo);
		}

		/// <summary>
		/// Keyword, VarNameMode, VarInsertMode and TemporaryPath are written to both engines at
		/// once, so they apply whichever ExcelFileType is selected later.
		/// </summary>
		internal string Keyword
		{
			set 
			{
				xlsxCore.Keyword = xlsCore.Keyword = value;
			}
		}

		public VarNameMode VarNameMode
		{
			set 
			{
				xlsxCore.VarNameMode = xlsCore.VarNameMode = value;
			}
		}

		internal int SheetNo2(string sheetName)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				return xlsxCore.SheetNo2(sheetName);
			}
			return xlsCore.SheetNo2(sheetName);
		}

		/// <summary>
		/// Closes the book on the selected engine only. The other engine's state is left as it was.
		/// </summary>
		internal void CloseBook(bool closeMode)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.CloseBook(closeMode);
			}
			else 
			{
				xlsCore.CloseBook(closeMode); 
			}
		}

		/// <summary>
		/// Write only: the current sheet lives in the engine and cannot be read back through this
		/// member. For xlsx, AddLine, AddShape and AddTextBox also set it when given a positive
		/// sheet number.
		/// </summary>
		internal int SheetNo
		{
			set 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					xlsxCore.SheetNo = value;
				}
				else 
				{
					xlsCore.SheetNo = value; 
				}
			}
			// get is not supported
		}

		/// <summary>
		/// Reaches the xls engine only. With xlsx selected the value is ignored.
		/// </summary>
		public string RefSheet
		{
			set 
			{
				if (this.fileType == ExcelFileType.Xls) 
				{
					xlsCore.RefSheet = value;
				}
			}
		}

		internal string SheetName
		{
			get 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					return xlsxCore.SheetName;
				}
				return xlsCore.SheetName; 
			}
			set 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					xlsxCore.SheetName = value;
				}
				else 
				{
					xlsCore.SheetName = value; 
				}
			}
		}

		/// <summary>
		/// ImageFileNonDeleteMode, InitFormulaAnswer and FullCalcOnload apply to the xlsx engine
		/// only and are ignored when xls is selected.
		/// </summary>
		internal bool ImageFileNonDeleteMode
		{
			set 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					xlsxCore.ImageFileNonDeleteMode = value;
				}
			}
		}

		internal bool InitFormulaAnswer
		{
			set 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					xlsxCore.InitFormulaAnswer = value;
				}
			}
		}

		internal bool FullCalcOnload
		{
			set 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					xlsxCore.FullCalcOnload = value;
				}
			}
		}

		/// <summary>
		/// Sheet add, delete and copy pass the count, positions and new name to the selected engine
		/// unchanged.
		/// </summary>
		internal void AddSheet(int sheetCount, int insertPosition)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.AddSheet(sheetCount, insertPosition);
			}	
			else 
			{
				xlsCore.AddSheet(sheetCount, insertPosition); 
			}
		}

		internal void DeleteSheet(int sheetNo, int deleteCount)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.DeleteSheet(sheetNo, deleteCount);
			}
			else 
			{
				xlsCore.DeleteSheet(sheetNo, deleteCount); 
			}
		}

		internal void CopySheet(int sheetNo, int insertPosition, string sheetName)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.CopySheet(sheetNo, insertPosition, sheetName);
			}
			else 
			{
				xlsCore.CopySheet(sheetNo, insertPosition, sheetName); 
			}
		}

		/// <summary>
		/// Takes an explicit sheet number along with source row, destination row and count, all
		/// forwarded as given.
		/// </summary>
		internal void RowCopyEx(int sheetNo, int sy, int dy, int count)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.RowCopyEx(sheetNo, sy, dy, count);
			}
			else 
			{
				xlsCore.RowCopyEx(sheetNo, sy, dy, count); 
			}
		}

		/// <summary>
		/// Both counts are ref parameters. Their incoming values are passed to the engine, which
		/// fills them.
		/// </summary>
		internal void GetBreakCount(ref int vCount, ref int hCount)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.GetBreakCount(ref vCount, ref hCount); 
			}
			else 
			{
				xlsCore.GetBreakCount(ref vCount, ref hCount); 
			}
		}

		internal int SheetCount
		{
			get 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					return xlsxCore.SheetCount; 
				}
				return xlsCore.SheetCount; 
			}
		}

		/// <summary>
		/// ActiveSheet can be both read and written, unlike SheetNo, which is write only.
		/// </summary>
		internal int ActiveSheet
		{
			get 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					return xlsxCore.ActiveSheet; 
				}
				return xlsCore.ActiveSheet; 
			}
			set 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					xlsxCore.ActiveSheet = value; 
				}
				else 
				{
					xlsCore.ActiveSheet = value; 
				}
			}
		}

		/// <summary>
		/// The default font name and point size are set on the selected engine only, so they do not
		/// carry over if ExcelFileType changes.
		/// </summary>
		internal string DefaultFontName
		{
			set 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					xlsxCore.DefaultFontName = value;
				}
				else 
				{
					xlsCore.DefaultFontName = value; 
				}
			}
		}

		internal double DefaultFontPoint
		{
			set 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					xlsxCore.DefaultFontPoint = value;
				}
				else 
				{
					xlsCore.DefaultFontPoint = value; 
				}
			}
		}

		internal bool ModeGrid
		{
			set 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					xlsxCore.ModeGrid = value;
				}
				else 
				{
					xlsCore.ModeGrid = value; 
				}
			}
		}

		internal int Zoom
		{
			set 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					xlsxCore.Zoom = value;
				}
				else 
				{
					xlsCore.Zoom = value; 
				}
			}
		}

		/// <summary>
		/// Reaches the xlsx engine only.
		/// </summary>
		internal HeaderFooterMode HeaderFooterMode
		{
			set 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					xlsxCore.HeaderFooterMode = value; 
				}
			}
		}

		internal bool IsVisibleSheet
		{
			get 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					return xlsxCore.IsVisibleSheet; 
				}
				return xlsCore.IsVisibleSheet; 
			}
		}

		internal bool IsProtectedSheet
		{
			get 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					return xlsxCore.IsProtectedSheet; 
				}
				return xlsCore.IsProtectedSheet; 
			}
		}

		/// <summary>
		/// With xls selected the getter always reports false and the setter does nothing, so
		/// reading after setting true still gives false.
		/// </summary>
		internal bool ChangeRefSheetAddress
		{
			get 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					return xlsxCore.ChangeRefSheetAddress; 
				}
				return false; 
			}
			set 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					xlsxCore.ChangeRefSheetAddress = value; 
				}
			}
		}

		/// <summary>
		/// Same xlsx-only behaviour as ChangeRefSheetAddress: false and a no-op when xls is
		/// selected.
		/// </summary>
		internal bool ChangeNameAddressMode
		{
			get 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					return xlsxCore.ChangeNameAddressMode; 
				}
				return false; 
			}
			set 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					xlsxCore.ChangeNameAddressMode = value; 
				}
			}
		}

		/// <summary>
		/// Always written to the xlsx engine, even when xls is selected, since there is no xls
		/// branch.
		/// </summary>
		internal StreamMode StreamMode
		{
			set 
			{
				xlsxCore.StreamMode = value;
			}
		}

		/// <summary>
		/// SharedStringCount and GetSharedString read the same engine, so read both under one
		/// ExcelFileType.
		/// </summary>
		internal int SharedStringCount
		{
			get 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					return xlsxCore.SharedStringCount; 
				}
				return xlsCore.SharedStringCount; 
			}
		}

		/// <summary>
		/// Reaches the xlsx engine only.
		/// </summary>
		internal bool MergeCellAreaCheckMode
		{
			set 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					xlsxCore.MergeCellAreaCheckMode = value; 
				}
			}
		}

		public string GetSharedString(int index)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				return xlsxCore.GetSharedString(index); 
			}
			return xlsCore.GetSharedString(index); 
		}

		/// <summary>
		/// Each count and indexed getter pair for data validation, conditional formatting and
		/// hyperlinks must use the same ExcelFileType, or the index may refer to the other engine's
		/// list.
		/// </summary>
		public int GetDataValidationCount()
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				return xlsxCore.GetDataValidationCount(); 
			}
			return xlsCore.GetDataValidationCount(); 
		}

		public DataValidation GetDataValidation(int index)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				return xlsxCore.GetDataValidation(index); 
			}
			return xlsCore.GetDataValidation(index); 
		}

		public int GetConditionalFormattingCount()
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				return xlsxCore.GetConditionalFormattingCount(); 
			}
			return xlsCore.GetConditionalFormattingCount(); 
		}

		public ConditionalFormatting GetConditionalFormatting(int index)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				return xlsxCore.GetConditionalFormatting(index); 
			}
			return xlsCore.GetConditionalFormatting(index); 
		}

		public int GetHyperlinkCount()
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				return xlsxCore.GetHyperlinkCount(); 
			}
			return xlsCore.GetHyperlinkCount(); 
		}

		public Hyperlink GetHyperlink(int index)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				return xlsxCore.GetHyperlink(index); 
			}
			return xlsCore.GetHyperlink(index); 
		}

		/// <summary>
		/// Returns the engine's array of variable positions unchanged.
		/// </summary>
		internal CellPosition[] GetVarNames()
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				return xlsxCore.GetVarNames(); 
			}
			return xlsCore.GetVarNames(); 
		}

		internal VarInsertMode VarInsertMode
		{
			set 
			{
				xlsxCore.VarInsertMode = xlsCore.VarInsertMode = value;
			}
		}

		public String TemporaryPath
		{
			set 
			{
				xlsxCore.TemporaryPath = xlsCore.TemporaryPath = value;
			}
		}

		/// <summary>
		/// Each OpenBook overload picks the engine from ExcelFileType and returns the engine's
		/// integer result unchanged, so the file type must match the book's format before opening.
		/// </summary>
		internal int OpenBook(string fileName, string templateName)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				return xlsxCore.OpenBook(fileName, templateName);
			}
			return xlsCore.OpenBook(fileName, templateName);
		}

		internal int OpenBook(String fileName, String templateName, String password)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				return xlsxCore.OpenBook(fileName, templateName, password);
			}
			return xlsCore.OpenBook(fileName, templateName, password);
		}

		/// <summary>
		/// The stream overloads take an output stream in place of a file name. The template name
		/// and password are forwarded the same way.
		/// </summary>
		internal int OpenBook(System.IO.Stream outStream, String templateName)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				return xlsxCore.OpenBook(outStream, templateName);
			}
			return xlsCore.OpenBook(outStream, templateName);
		}
		internal int OpenBook(System.IO.Stream outStream, String templateName, String password)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				return xlsxCore.OpenBook(outStream, templateName, password);
			}
			return xlsCore.OpenBook(outStream, templateName, password);
		}
		/// <summary>
		/// The embed variants take their second argument as a byte array or a source stream instead
		/// of a template name. The first argument is still the output file name or output stream.
		/// </summary>
		internal int OpenBookEmbed(string fileName, byte[] bytes)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				return xlsxCore.OpenBookEmbed(fileName, bytes);
			}
			return xlsCore.OpenBookEmbed(fileName, bytes);
		}

		internal int OpenBookEmbed(string fileName, System.IO.Stream sourceStream)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				return xlsxCore.OpenBookEmbed(fileName, sourceStream);
			}
			return xlsCore.OpenBookEmbed(fileName, sourceStream);
		}

		internal int OpenBookEmbed(System.IO.Stream outStream, byte[] bytes)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				return xlsxCore.OpenBookEmbed(outStream, bytes);
			}
			return xlsCore.OpenBookEmbed(outStream, bytes);
		}

		internal int OpenBookEmbed(System.IO.Stream outStream, System.IO.Stream sourceStream)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				return xlsxCore.OpenBookEmbed(outStream, sourceStream);
			}
			return xlsCore.OpenBookEmbed(outStream, sourceStream);
		}

		/// <summary>
		/// CreateBook ignores ExcelFileType: the type of the version argument alone picks the
		/// engine, so a call with an xlsVersion goes to the xls engine even while Xlsx is selected.
		/// Later calls still route by ExcelFileType, so set it to match before working on the new
		/// book.
		/// </summary>
		internal int CreateBook(String fileName, int sheetMax, xlsxVersion fileVersion)
		{
			return xlsxCore.CreateBook(fileName, sheetMax, fileVersion);
		}

		internal int CreateBook(String fileName, int sheetMax, xlsVersion fileVersion)
		{
			return xlsCore.CreateBook(fileName, sheetMax, fileVersion);
		}

		internal int CreateBook(System.IO.Stream outStream, int sheetMax, xlsxVersion fileVersion)
		{
			return xlsxCore.CreateBook(outStream, sheetMax, fileVersion);
		}

		internal int CreateBook(System.IO.Stream outStream, int sheetMax, xlsVersion fileVersion)
		{
			return xlsCore.CreateBook(outStream, sheetMax, fileVersion);
		}
		/// <summary>
		/// Unlike CreateBook, ReadBook routes by ExcelFileType.
		/// </summary>
		internal int ReadBook(String fileName)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				return xlsxCore.ReadBook(fileName);
			}
			return xlsCore.ReadBook(fileName);
		}

		/// <summary>
		/// Follows the same engine rule as CreateBook and also returns through bookInfo an object
		/// that SelectBook and CloseBookEx accept later.
		/// </summary>
		internal int CreateBookEx(string fileName, int sheetMax, xlsxVersion fileVersion, out object bookInfo)
		{
			return xlsxCore.CreateBookEx(fileName, sheetMax, fileVersion, out bookInfo);
		}

		internal int CreateBookEx(string fileName, int sheetMax, xlsVersion fileVersion, out object bookInfo)
		{
			return xlsCore.CreateBookEx(fileName, sheetMax, fileVersion, out bookInfo);
		}

		internal int CreateBookEx(System.IO.Stream outStream, int sheetMax, xlsxVersion fileVersion, out object bookInfo)
		{
			return xlsxCore.CreateBookEx(outStream, sheetMax, fileVersion, out bookInfo);
		}

		internal int CreateBookEx(System.IO.Stream outStream, int sheetMax, xlsVersion fileVersion, out object bookInfo)
		{
			return xlsCore.CreateBookEx(outStream, sheetMax, fileVersion, out bookInfo);
		}
		/// <summary>
		/// Routes by ExcelFileType, like ReadBook, and returns a bookInfo object for later
		/// SelectBook or CloseBookEx calls.
		/// </summary>
		internal int ReadBookEx(String fileName, out object bookInfo)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				return xlsxCore.ReadBookEx(fileName, out bookInfo);
			}
			return xlsCore.ReadBookEx(fileName, out bookInfo);
		}

		/// <summary>
		/// The OpenBookEx overloads mirror OpenBook, adding the bookInfo output.
		/// </summary>
		internal int OpenBookEx(String fileName, String templateName, out object bookInfo)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				return xlsxCore.OpenBookEx(fileName, templateName, out bookInfo);
			}
			return xlsCore.OpenBookEx(fileName, templateName, out bookInfo);
		}

		internal int OpenBookEx(String fileName, String templateName, String password, out object bookInfo)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				return xlsxCore.OpenBookEx(fileName, templateName, password, out bookInfo);
			}
			return xlsCore.OpenBookEx(fileName, templateName, password, out bookInfo);
		}

		internal int OpenBookEx(System.IO.Stream outStream, String templateName, out object bookInfo)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				return xlsxCore.OpenBookEx(outStream, templateName, out bookInfo);
			}
			return xlsCore.OpenBookEx(outStream, templateName, out bookInfo);
		}

		internal int OpenBookEx(System.IO.Stream outStream, String templateName, String password, out object bookInfo)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				return xlsxCore.OpenBookEx(outStream, templateName, password, out bookInfo);
			}
			return xlsCore.OpenBookEx(outStream, templateName, password, out bookInfo);
		}

		/// <summary>
		/// The OpenBookEmbedEx overloads mirror OpenBookEmbed, with optional password forms, and
		/// also return bookInfo.
		/// </summary>
		internal int OpenBookEmbedEx(string fileName, byte[] bytes, out object bookInfo)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				return xlsxCore.OpenBookEmbedEx(fileName, bytes, out bookInfo);
			}
			return xlsCore.OpenBookEmbedEx(fileName, bytes, out bookInfo);
		}

		internal int OpenBookEmbedEx(string fileName, System.IO.Stream sourceStream, out object bookInfo)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				return xlsxCore.OpenBookEmbedEx(fileName, sourceStream, out bookInfo);
			}
			return xlsCore.OpenBookEmbedEx(fileName, sourceStream, out bookInfo);
		}


		internal int OpenBookEmbedEx(System.IO.Stream outStream, byte[] bytes, out object bookInfo)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				return xlsxCore.OpenBookEmbedEx(outStream, bytes, out bookInfo);
			}
			return xlsCore.OpenBookEmbedEx(outStream, bytes, out bookInfo);
		}

		internal int OpenBookEmbedEx(System.IO.Stream outStream, System.IO.Stream sourceStream, out object bookInfo)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				return xlsxCore.OpenBookEmbedEx(outStream, sourceStream, out bookInfo);
			}
			return xlsCore.OpenBookEmbedEx(outStream, sourceStream, out bookInfo);
		}

		internal int OpenBookEmbedEx(string fileName, byte[] bytes, string password, out object bookInfo)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				return xlsxCore.OpenBookEmbedEx(fileName, bytes, password, out bookInfo);
			}
			return xlsCore.OpenBookEmbedEx(fileName, bytes, password, out bookInfo);
		}

		internal int OpenBookEmbedEx(string fileName, System.IO.Stream sourceStream, string password, out object bookInfo)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				return xlsxCore.OpenBookEmbedEx(fileName, sourceStream, password, out bookInfo);
			}
			return xlsCore.OpenBookEmbedEx(fileName, sourceStream, password, out bookInfo);
		}


		internal int OpenBookEmbedEx(System.IO.Stream outStream, byte[] bytes, string password, out object bookInfo)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				return xlsxCore.OpenBookEmbedEx(outStream, bytes, password, out bookInfo);
			}
			return xlsCore.OpenBookEmbedEx(outStream, bytes, password, out bookInfo);
		}

		internal int OpenBookEmbedEx(System.IO.Stream outStream, System.IO.Stream sourceStream, string password, out object bookInfo)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				return xlsxCore.OpenBookEmbedEx(outStream, sourceStream, password, out bookInfo);
			}
			return xlsCore.OpenBookEmbedEx(outStream, sourceStream, password, out bookInfo);
		}

		/// <summary>
		/// bookInfo is passed back without any check, so it should come from an Ex call made while
		/// the same engine was selected.
		/// </summary>
		internal void CloseBookEx(bool closeMode, object bookInfo)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.CloseBookEx(closeMode, bookInfo);
			}
			else 
			{
				xlsCore.CloseBookEx(closeMode, bookInfo);
			}
		}

		/// <summary>
		/// Hands a bookInfo from an earlier Ex call back to the selected engine. This class keeps
		/// no list of open books.
		/// </summary>
		internal void SelectBook(object bookInfo)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.SelectBook(bookInfo);
			}
			else 
			{
				xlsCore.SelectBook(bookInfo);
			}
		}

		internal string OpenFileName
		{
			get 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					return xlsxCore.OpenFileName; 
				}
				return xlsCore.OpenFileName; 
			}
		}

		/// <summary>
		/// Reports whether the selected engine's book was opened on a stream rather than a file
		/// name, as that engine records it.
		/// </summary>
		internal bool IsStream
		{
			get 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					return xlsxCore.IsStream; 
				}
				return xlsCore.IsStream; 
			}
		}

		/// <summary>
		/// ColWidth and RowHeight read and write through the selected engine with no unit
		/// conversion here.
		/// </summary>
		internal double ColWidth
		{
			get
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					return xlsxCore.ColWidth; 
				}
				return xlsCore.ColWidth; 
			}
			set 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					xlsxCore.ColWidth = value;
				}
				else 
				{
					xlsCore.ColWidth = value; 
				}
			}
		}

		internal double RowHeight
		{
			get 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					return xlsxCore.RowHeight; 
				}
				return xlsCore.RowHeight; 
			}
			set 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					xlsxCore.RowHeight = value;
				}
				else 
				{
					xlsCore.RowHeight = value; 
				}
			}
		}

		/// <summary>
		/// The untyped value is passed both ways unchanged; the engine decides how to store or
		/// report each .NET type.
		/// </summary>
		internal object Value
		{
			get 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					return xlsxCore.Value; 
				}
				return xlsCore.Value; 
			}
			set 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					xlsxCore.Value = value;
				}
				else 
				{
					xlsCore.Value = value; 
				}
			}
		}

		/// <summary>
		/// Write only. Both engines accept it.
		/// </summary>
		internal bool Break
		{
			set 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					xlsxCore.Break = value;
				}
				else 
				{
					xlsCore.Break = value; 
				}
			}
		}

		/// <summary>
		/// The getter works for both engines, but the setter reaches xlsx only. With xls selected,
		/// setting has no effect and a read returns the xls engine's own value.
		/// </summary>
		internal int AttrNo
		{
			get 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					return xlsxCore.AttrNo; 
				}
				return xlsCore.AttrNo; 
			}
			set 
			{
				if (this.fileType== ExcelFileType.Xlsx) 
				{
					xlsxCore.AttrNo = value;
				}
			}
		}

		/// <summary>
		/// Str, Long and Double read and write typed values at the engine's current cell.
		/// </summary>
		internal string Str
		{
			get 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					return xlsxCore.Str; 
				}
				return xlsCore.Str; 
			}
			set 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					xlsxCore.Str = value;
				}
				else 
				{
					xlsCore.Str = value; 
				}
			}
		}

		/// <summary>
		/// The data source object is forwarded as is; its accepted shapes are decided by the
		/// engine.
		/// </summary>
		public void SetDataSource(object dataSource)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.SetDataSource(dataSource);
			}
			else 
			{
				xlsCore.SetDataSource(dataSource); 
			}
		}

		internal int Long
		{
			get 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					return xlsxCore.Long; 
				}
				return xlsCore.Long; 
			}
			set 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					xlsxCore.Long = value;
				}
				else 
				{
					xlsCore.Long = value; 
				}
			}
		}

		internal double Double
		{
			get 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					return xlsxCore.Double; 
				}
				return xlsCore.Double; 
			}
			set 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					xlsxCore.Double = value;
				}
				else 
				{
					xlsCore.Double = value; 
				}
			}
		}

		/// <summary>
		/// The getter always reads the xlsx engine, even when xls is selected. The setter, like
		/// Int642, acts only for xlsx.
		/// </summary>
		internal long Int64
		{
			get 
			{
				return xlsxCore.Int64; 
			}
			set 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					xlsxCore.Int64 = value; 
				}
			}
		}

		/// <summary>
		/// Read only here, from the selected engine. Formulas are written through Func2.
		/// </summary>
		internal String Formula
		{
			get 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					return xlsxCore.Formula; 
				}
				return xlsCore.Formula; 
			}
		}

		/// <summary>
		/// Forwards the function text and the answer object together. Nothing is evaluated in this
		/// class.
		/// </summary>
		internal void Func2(String function, object answer)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.Func2(function, answer);
			}
			else 
			{
				xlsCore.Func2(function, answer); 
			}
		}

		internal void Clear()
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.Clear();
			}
			else 
			{
				xlsCore.Clear(); 
			}
		}

		/// <summary>
		/// The overload with a mode forwards it unchanged. The argument-free form calls the
		/// engine's own Clear.
		/// </summary>
		internal void Clear(CellClearMode cellClearMode)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.Clear(cellClearMode);
			}
			else 
			{
				xlsCore.Clear(cellClearMode); 
			}
		}

		/// <summary>
		/// The argument-free Copy passes an empty string to the engine, so it makes the same call
		/// as Copy("").
		/// </summary>
		internal void Copy()
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.Copy("");
			}
			else 
			{
				xlsCore.Copy(""); 
			}
		}

		internal void Copy(string cell)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.Copy(cell);
			}
			else 
			{
				xlsCore.Copy(cell); 
			}
		}

		/// <summary>
		/// Paste depends on an earlier Copy on the same engine. Changing ExcelFileType in between
		/// sends the paste to the other engine.
		/// </summary>
		internal void Paste()
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.Paste();
			}
			else 
			{
				xlsCore.Paste(); 
			}
		}

		/// <summary>
		/// Each of these setters writes a value and an attribute number in a single engine call.
		/// Int642 has no xls branch and does nothing for xls.
		/// </summary>
		internal void Str2(string value, int attrNo)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.Str2(value, attrNo);
			}
			else 
			{
				xlsCore.Str2(value, attrNo); 
			}
		}

		internal void Long2(int value, int attrNo)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.Long2(value, attrNo);
			}
			else 
			{
				xlsCore.Long2(value, attrNo); 
			}
		}

		internal void Double2(double value, int attrNo)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.Double2(value, attrNo);
			}
			else 
			{
				xlsCore.Double2(value, attrNo); 
			}
		}

		internal void Int642(long value, int attrNo)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.Int642(value, attrNo); 
			}
		}

		/// <summary>
		/// Both coordinates are ref parameters that the selected engine fills with its current
		/// cell.
		/// </summary>
		internal void GetCurrentPos(ref int x, ref int y)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.GetCurrentPos(ref x, ref y);
			}
			else 
			{
				xlsCore.GetCurrentPos(ref x, ref y); 
			}
		}

		internal bool IsDspZeros
		{
			get 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					return xlsxCore.IsDspZeros; 
				}
				return xlsCore.IsDspZeros; 
			}
		}

		/// <summary>
		/// All arguments are forwarded. The colour and date-time flag are ref parameters so the
		/// engine can report them back.
		/// </summary>
		internal string FormatCellData(int dataType, string stringData, double dblData, string format, int formatNo, bool formatMode, ref int color, ref bool isDateTime)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				return xlsxCore.FormatCellData(dataType, stringData, dblData, format, formatNo, formatMode, ref color, ref isDateTime); 
			}
			return xlsCore.FormatCellData(dataType, stringData, dblData, format, formatNo, formatMode, ref color, ref isDateTime); 
		}

		internal int DataType
		{
			get 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					return xlsxCore.DataType; 
				}
				return xlsCore.DataType; 
			}
		}

		/// <summary>
		/// Untyped counterpart of Str2 and Long2: value and attribute number go to the engine
		/// together.
		/// </summary>
		internal void Value2(object value, int attrNo)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.Value2(value, attrNo);
			}
			else 
			{
				xlsCore.Value2(value, attrNo); 
			}
		}

		public void Activate()
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				this.xlsxCore.Activate();
			}
			else 
			{
				this.xlsCore.Activate(); 
			}
		} 
		
		internal string Format
		{
			get 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					return xlsxCore.Format; 
				}
				return xlsCore.Format; 
			}
			set 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					xlsxCore.Format = value;
				}
				else 
				{
					xlsCore.Format = value; 
				}
			}
		}

		/// <summary>
		/// The two engines report the format number in different ways. For xlsx, the current cell
		/// position is read back first and the format number is looked up for that cell; the xls
		/// engine is asked for its format attribute directly. Both depend on the cell last selected
		/// with Cell or Pos.
		/// </summary>
		internal int FormatNo
		{
			get 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					int x = 0;
					int y = 0;
					xlsxCore.GetCurrentPos(ref x, ref y);
					return xlsxCore.GetFormatNo(x, y); 
				}
				return xlsCore.GetAttrDetails(AttrType.Format); 
			}
		}


		/// <summary>
		/// FontName, FontPoint, FontStyle and FontULine reach both engines with the same value
		/// types.
		/// </summary>
		internal string FontName
		{
			set 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					xlsxCore.FontName = value;
				}
				else 
				{
					xlsCore.FontName = value; 
				}
			}
		}

		internal double FontPoint
		{
			set 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					xlsxCore.FontPoint = value;
				}
				else 
				{
					xlsCore.FontPoint = value; 
				}
			}
		}

		/// <summary>
		/// Color-typed setters such as this, BackColor and ForeColor reach the xlsx engine only.
		/// The xlColor versions reach both engines.
		/// </summary>
		internal Color FontColor
		{
			set 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					xlsxCore.FontColor = value;
				}
			}
		}

		/// <summary>
		/// For xls, the xlColor value is assigned to the engine's FontColor property, since that
		/// engine has no FontColor2.
		/// </summary>
		internal xlColor FontColor2
		{
			set 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					xlsxCore.FontColor2 = value;
				}
				else 
				{
					xlsCore.FontColor = value;
				}
			}
		}

		internal FontStyle FontStyle
		{
			set 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					xlsxCore.FontStyle = value;
				}
				else 
				{
					xlsCore.FontStyle = value; 
				}
			}
		}

		internal FontULine FontULine
		{
			set 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					xlsxCore.FontULine = value;
				}
				else 
				{
					xlsCore.FontULine = value; 
				}
			}
		}

		internal Pattern Pattern
		{
			set 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					xlsxCore.Pattern = value;
				}
				else 
				{
					xlsCore.Pattern = value; 
				}
			}
		}

		/// <summary>
		/// With xls selected, the getter always returns white and the setter does nothing.
		/// BackColor2 reads and writes both engines.
		/// </summary>
		internal Color BackColor
		{
			get 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					return xlsxCore.BackColor; 
				}
				return Color.White;
			}
			set 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					xlsxCore.BackColor = value; 
				}
			}
		}

		internal xlColor BackColor2
		{
			get
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					return xlsxCore.BackColor2; 
				}
				// For xls, BackColor2 reads and writes the engine's BackColor property.
				return xlsCore.BackColor;
			}
			set 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					xlsxCore.BackColor2 = value;
				}
				else 
				{
					xlsCore.BackColor = value; 
				}
			}
		}
	
		internal Color ForeColor
		{
			set 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					xlsxCore.ForeColor = value; 
				}
			}
		}

		/// <summary>
		/// For xls this maps to the engine's ForeColor property. The Color-typed ForeColor above
		/// reaches xlsx only.
		/// </summary>
		internal xlColor ForeColor2
		{
			set 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					xlsxCore.ForeColor2 = value;
				}
				else 
				{
					xlsCore.ForeColor = value; 
				}
			}
		}

		/// <summary>
		/// Alignment, orientation, wrapping, shrink, merge and lock settings are forwarded to the
		/// selected engine without translation.
		/// </summary>
		internal HorizontalAlignment HorizontalAlignment
		{
			set 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					xlsxCore.HorizontalAlignment = value;
				}
				else 
				{
					xlsCore.HorizontalAlignment = value; 
				}
			}
		}

		internal VerticalAlignment VerticalAlignment
		{
			set 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					xlsxCore.VerticalAlignment = value;
				}
				else 
				{
					xlsCore.VerticalAlignment = value; 
				}
			}
		}

		internal Orientation Orientation
		{
			set 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					xlsxCore.Orientation = value;
				}
				else 
				{
					xlsCore.Orientation = value; 
				}
			}
		}

		internal bool WrapText
		{
			set 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					xlsxCore.WrapText = value;
				}
				else 
				{
					xlsCore.WrapText = value; 
				}
			}
		}

		internal bool ShrinkToFit
		{
			set 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					xlsxCore.ShrinkToFit = value;
				}
				else 
				{
					xlsCore.ShrinkToFit = value; 
				}
			}
		}

		internal bool MergeCells
		{
			set 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					xlsxCore.MergeCells = value;
				}
				else 
				{
					xlsCore.MergeCells = value; 
				}
			}
		}

		internal bool Locked
		{
			get 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					return xlsxCore.Locked; 
				}
				return xlsCore.Locked; 
			}
			set 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					xlsxCore.Locked = value;
				}
				else 
				{
					xlsCore.Locked = value; 
				}
			}
		}

		/// <summary>
		/// For xls, style and colour are combined into one BorderStyle by integer addition and
		/// assigned to the engine's LineTop property. For xlsx they go as two arguments to a
		/// method. The other xlColor line methods below follow the same rule.
		/// </summary>
		internal void LineTop(BorderStyle borderStyle, xlColor borderColor)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.LineTop(borderStyle, borderColor); 
			}
			else 
			{
				xlsCore.LineTop = (BorderStyle)((int)borderStyle + (int)borderColor); 
			}
		}

		/// <summary>
		/// The Color-typed border overloads reach the xlsx engine only. With xls selected nothing
		/// is forwarded.
		/// </summary>
		internal void LineTop(BorderStyle borderStyle, Color borderColor)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.LineTop(borderStyle, borderColor); 
			}
		}

		internal void LineBottom(BorderStyle borderStyle, xlColor borderColor)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.LineBottom(borderStyle, borderColor); 
			}
			else 
			{
				xlsCore.LineBottom = (BorderStyle)((int)borderStyle + (int)borderColor); 
			}
		}

		internal void LineBottom(BorderStyle borderStyle, Color borderColor)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.LineBottom(borderStyle, borderColor); 
			}
		}

		internal void LineLeft(BorderStyle borderStyle, xlColor borderColor)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.LineLeft(borderStyle, borderColor); 
			}
			else 
			{
				xlsCore.LineLeft = (BorderStyle)((int)borderStyle + (int)borderColor); 
			}
		}

		internal void LineLeft(BorderStyle borderStyle, Color borderColor)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.LineLeft(borderStyle, borderColor); 
			}
		}

		internal void LineRight(BorderStyle borderStyle, xlColor borderColor)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.LineRight(borderStyle, borderColor); 
			}
			else 
			{
				xlsCore.LineRight = (BorderStyle)((int)borderStyle + (int)borderColor); 
			}
		}

		internal void LineRight(BorderStyle borderStyle, Color borderColor)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.LineRight(borderStyle, borderColor); 
			}
		}

		internal void LineLeftUp(BorderStyle borderStyle, xlColor borderColor)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.LineLeftUp(borderStyle, borderColor); 
			}
			else 
			{
				xlsCore.LineLeftUp = (BorderStyle)((int)borderStyle + (int)borderColor); 
			}
		}

		internal void LineLeftUp(BorderStyle borderStyle, Color borderColor)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.LineLeftUp(borderStyle, borderColor); 
			}
		}

		internal void LineRightUp(BorderStyle borderStyle, xlColor borderColor)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.LineRightUp(borderStyle, borderColor); 
			}
			else 
			{
				xlsCore.LineRightUp = (BorderStyle)((int)borderStyle + (int)borderColor); 
			}
		}

		internal void LineRightUp(BorderStyle borderStyle, Color borderColor)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.LineRightUp(borderStyle, borderColor); 
			}
		}

		/// <summary>
		/// The argument order differs between the engines: xlsx takes style, box type and colour,
		/// while xls takes the combined style-plus-colour value and then the box type.
		/// </summary>
		internal void Box(BoxType boxType, BorderStyle borderStyle, xlColor borderColor)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.Box(borderStyle, boxType, borderColor); 
			}
			else 
			{
				xlsCore.Box((BorderStyle)((int)borderStyle + (int)borderColor), boxType); 
			}
		}

		internal void Box(BoxType boxType, BorderStyle borderStyle, Color borderColor)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.Box(borderStyle, boxType, borderColor); 
			}
		}

		/// <summary>
		/// Print centring, sheet print options, page mode and margins are forwarded unchanged to
		/// whichever engine is selected.
		/// </summary>
		internal void SetPrintCenter(int printCenter)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.SetPrintCenter(printCenter); 
			}
			else 
			{
				xlsCore.SetPrintCenter(printCenter); 
			}
		}

		internal void SetSheetMode(bool gridline, bool blackWhite, bool draft, bool headNo, int comment, int order)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.SetSheetMode(gridline, blackWhite, draft, headNo, comment, order); 
			}
			else 
			{
				xlsCore.SetSheetMode(gridline, blackWhite, draft, headNo, comment, order); 
			}
		}

		/// <summary>
		/// Write only. Both engines accept it.
		/// </summary>
		internal bool TabSelected
		{
			set 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					xlsxCore.TabSelected = value; 
				}
				else 
				{
					xlsCore.TabSelected = value; 
				}
			}
		}

		internal void SetPageMode2(int orientation, int scale, int paperSize, int pageStart)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.SetPageMode2(orientation, scale, paperSize, pageStart); 
			}
			else 
			{
				xlsCore.SetPageMode2(orientation, scale, paperSize, pageStart); 
			}
		}

		internal void SetMargin2(int left, int right, int top, int bottom, int header, int footer)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.SetMargin2(left, right, top, bottom, header, footer); 
			}
			else 
			{
				xlsCore.SetMargin2(left, right, top, bottom, header, footer); 
			}
		}

		internal void Header(string left, string center, string right)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.Header(left, center, right); 
			}
			else 
			{
				xlsCore.Header(left, center, right); 
			}
		}

		internal void Footer(string left, string center, string right)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.Footer(left, center, right); 
			}
			else 
			{
				xlsCore.Footer(left, center, right); 
			}
		}

		/// <summary>
		/// Header2 and Footer2 take a header-footer type and exist only for xlsx. With xls selected
		/// the text is dropped.
		/// </summary>
		internal void Header2(string left, string center, string right, HeaderFooterType headerFooterType)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.Header2(left, center, right, headerFooterType); 
			}
		}

		internal void Footer2(string left, string center, string right, HeaderFooterType headerFooterType)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.Footer2(left, center, right, headerFooterType); 
			}
		}
		
		/// <summary>
		/// Height and width are doubles here. GetPaperSize later returns them as ints.
		/// </summary>
		internal void SetPaperSize(double height, double width, string paperName, string printerName)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.SetPaperSize(height, width, paperName, printerName); 
			}
			else 
			{
				xlsCore.SetPaperSize(height, width, paperName, printerName); 
			}
		}

		internal void PrintArea(int sx, int sy, int ex, int ey)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.PrintArea(sx, sy, ex, ey); 
			}
			else 
			{
				xlsCore.PrintArea(sx, sy, ex, ey); 
			}
		}

		/// <summary>
		/// The arguments are ordered rows first (sy, ey), then columns (sx, ex), unlike PrintArea,
		/// which takes sx, sy, ex, ey.
		/// </summary>
		internal void PrintTitle(int sy, int ey, int sx, int ex)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.PrintTitle(sy, ey, sx, ex); 
			}
			else 
			{
				xlsCore.PrintTitle(sy, ey, sx, ex); 
			}
		}



		//=== Shape ===
		internal int LineColor
		{
			// The line colour stays in effect for every later shape until changed or reset by
			// InitXlsxDrawValue or InitXlsDrawValue. For xlsx the value passes through
			// GetColorRGB, so palette indexes become ARGB colours.
			set 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					xlsxDrawValue.lineColor = this.GetColorRGB(value);
				}
				else 
				{
					// For xls, a value whose top byte is 0x08 is stored whole. Any other value
					// keeps only its low 24 bits, so 0x12345678 is stored as 0x00345678.
					if ((value >> 24 & 0xFF) != 8)
					{
						value &= 0xFFFFFF;
					}
					xlsDrawValue.lineColor = (uint)value;
				}
			}
		}

		internal int LineWeight
		{
			set 
			{
				// Stored as given. For xls, a later LineStyle call with a high nibble of 0x20 to
				// 0x50 overwrites it.
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					xlsxDrawValue.lineWeight = value; 
				}
				else 
				{
					xlsDrawValue.lineWeight = (uint)value; 
				}
			}
		}

		internal int LineStyle
		{
			set 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					// For xlsx, 0 only switches the line off through islnNoFill and leaves the
					// previous lineStyle in place. Any other value is stored and switches the line
					// back on.
					if (value == 0) 
					{
						xlsxDrawValue.islnNoFill = true; 
					}
					else 
					{
						xlsxDrawValue.lineStyle = value;
						xlsxDrawValue.islnNoFill = false; 
					}
				}
				else 
				{
					// For xls, the high nibble picks the line style, and for 0x20 to 0x50 it also
					// overwrites the line weight. Any other high nibble gives style 0 and keeps
					// the current weight, so call LineWeight after LineStyle when both matter.
					ushort style = (ushort)(value & 0xF0);
					switch (style)
					{
						case 0x20: 
							xlsDrawValue.lineStyle = 1; 
							xlsDrawValue.lineWeight = 38100; 
							break;
						case 0x30: 
							xlsDrawValue.lineStyle = 2; 
							xlsDrawValue.lineWeight = 57150; 
							break;
						case 0x40: 
							xlsDrawValue.lineStyle = 3; 
							xlsDrawValue.lineWeight = 57150; 
							break;
						case 0x50: 
							xlsDrawValue.lineStyle = 4; 
							xlsDrawValue.lineWeight = 76200; 
							break;
						default: 
							xlsDrawValue.lineStyle = 0; 
							break;
					}
					// The low nibble picks the dash pattern. For example, 0x32 gives style 2,
					// weight 57150 and dash 3. Low nibbles 2 and 10 both give dash 3, and 9 or 11
					// to 15 fall to the default, 0.
					switch (value & 0x0F) 
					{
						case 0: 
						{
							xlsDrawValue.lineDash = 0;
							// With low nibble 0, the dash becomes 0xFF when the style is 0 and the
							// high nibble was not 0x10. So value 0 gives dash 0xFF, value 0x10
							// gives dash 0, and 0x20 gives style 1 with dash 0.
							if (xlsDrawValue.lineStyle == 0 && style != 0x10) 
							{
								xlsDrawValue.lineDash = 0xFF; 
							}
							
							return; 
						}
						case 1: 
							xlsDrawValue.lineDash = 0; 
							return; 
					
						case 2: 
						case 10: 
							xlsDrawValue.lineDash = 3; 
							return; 
					
						case 3: 
							xlsDrawValue.lineDash = 2; 
							return; 
					
						case 4: 
							xlsDrawValue.lineDash = 6; 
							return; 
					
						case 5: 
							xlsDrawValue.lineDash = 8; 
							return; 
					
						case 6: 
							xlsDrawValue.lineDash = 7; 
							return; 
					
						case 7: 
							xlsDrawValue.lineDash = 9; 
							return; 
					
						case 8: 
							xlsDrawValue.lineDash = 10; 
							return; 
					
						default: 
							xlsDrawValue.lineDash = 0; 
							break;
					}
				}
			}
		}

		internal int ArrowTypeS
		{
			set 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					// For xlsx the combined value is stored as given.
					xlsxDrawValue.arrowTypeS = value;
				}
				else 
				{
					// For xls, the low nibble is the arrow style and the remaining bits, shifted
					// down by 4, are the size.
					xlsDrawValue.arrowStyleS = (ushort)(value & 0x0F);
					xlsDrawValue.arrowSizeS = (ushort)(value >> 4);
					// The size is lowered by one above 7 and by one more above 3. For example,
					// 0x52 gives style 2 and size 4, and 0x83 gives style 3 with size 8 becoming 7
					// and then 6. Sizes 3 and 4 both end as 3, and 7 and 8 both end as 6.
					if (xlsDrawValue.arrowSizeS > 7)
					{
						xlsDrawValue.arrowSizeS -= 1;
					}
					if (xlsDrawValue.arrowSizeS > 3)
					{
						xlsDrawValue.arrowSizeS -= 1;
					}
				}
			}
		}

		internal int ArrowTypeE
		{
			set 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					xlsxDrawValue.arrowTypeE = value; 
				}
				else 
				{
					// Same split and size adjustment as ArrowTypeS, stored in the end-arrow
					// fields.
					xlsDrawValue.arrowStyleE = (ushort)(value & 0x0F);
					xlsDrawValue.arrowSizeE = (ushort)(value >> 4);
					if (xlsDrawValue.arrowSizeE > 7)
					{
						xlsDrawValue.arrowSizeE -= 1;
					}
					if (xlsDrawValue.arrowSizeE > 3)
					{
						xlsDrawValue.arrowSizeE -= 1;
					}
				}
			}
		}

		internal int FillColor
		{
			set 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					// For xlsx, a value that comes out of GetColorRGB equal to Color.Transparent's
					// ARGB turns fill off and keeps the previous fillColor. Any other value is
					// stored and turns fill on.
					value = this.GetColorRGB(value);
					if (value == Color.Transparent.ToArgb()) 
					{
						xlsxDrawValue.isNoFill = true; 
					}
					else 
					{
						xlsxDrawValue.fillColor = value;
						xlsxDrawValue.isNoFill = false; 
					}
				}
				else 
				{
					// For xls, a top byte of 0x08 is stored whole. Otherwise the Transparent value
					// turns fill off and returns early, and any other value is cut to its low 24
					// bits before being stored with fill on.
					if ((value >> 24 & 0xFF) != 0x08)
					{
						if (value == Color.Transparent.ToArgb())
						{
							xlsDrawValue.isNoFill = true;
							return;
						}
						value &= 0xFFFFFF;
					}
					xlsDrawValue.fillColor = (uint)value;
					xlsDrawValue.isNoFill = false;
				}
			}
		}

		/// <summary>
		/// Sets only the flag and leaves the colour alone, so turning fill back on reuses the last
		/// stored fill colour.
		/// </summary>
		internal bool ShapeNoFill
		{
			set 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					xlsxDrawValue.isNoFill = value; 
				}
				else 
				{
					xlsDrawValue.isNoFill = value; 
				}
			}
		}

		internal string TextBoxFontName
		{
			set 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					xlsxDrawValue.fontName = value;
				}
				else 
				{
					xlsDrawValue.fontName = value; 
				}
			}
		}

		/// <summary>
		/// Stored unchanged for both engines, in the same units as the starting value set by the
		/// Init methods.
		/// </summary>
		internal int TextBoxFontPoint
		{
			set 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					xlsxDrawValue.fontPoint = value;
				}
				else 
				{
					xlsDrawValue.fontPoint = value; 
				}
			}
		}

		internal int TextBoxFontColor
		{
			set 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					// For xlsx, the font colour passes through GetColorRGB. For xls it is stored
					// raw, without the 24-bit masking that LineColor and FillColor apply.
					xlsxDrawValue.fontColor = this.GetColorRGB(value);
				}
				else 
				{
					xlsDrawValue.fontColor = value; 
				}
			}
		}

		internal int TextBoxFontStyle
		{
			set 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					xlsxDrawValue.fontStyle = value;
				}
				else 
				{
					xlsDrawValue.fontStyle = value; 
				}
			}
		}

		internal int TextBoxFontULine
		{
			set 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					xlsxDrawValue.fontULine = value;
				}
				else 
				{
					xlsDrawValue.fontULine = value; 
				}
			}
		}

		/// <summary>
		/// The enum value is cast straight to the number each engine stores: an int for xlsx and a
		/// ushort for xls.
		/// </summary>
		internal TextAnchor TextAnchor
		{
			set 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					xlsxDrawValue.textAnchor = (int)value;
				}
				else 
				{
					xlsDrawValue.textAnchor = (ushort)value; 
				}
			}
		}

		internal TextVertical TextVertical
		{
			set 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					xlsxDrawValue.textVertical = (int)value;
				}
				else 
				{
					// For xls, the enum is mapped to 0 to 3. Vertical270 and any unlisted value
					// both give 0.
					switch (value)
					{
						case TextVertical.Vertical270:
							xlsDrawValue.textVertical = 0;
							break;
						case TextVertical.Vertical90:
							xlsDrawValue.textVertical = 1;
							break;
						case TextVertical.Vertical:
							xlsDrawValue.textVertical = 2;
							break;
						case TextVertical.Stacked:
							xlsDrawValue.textVertical = 3;
							break;
						default: 
							xlsDrawValue.textVertical = 0;
							break;
					}
				}
			}
		}

		internal TextAlign TextAlign
		{
			set 
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					xlsxDrawValue.textAlign = (int)value;
				}
				else 
				{
					// For xls, Left to Justify map to 1 to 4, and any unlisted value gives 1, the
					// same as Left. For xlsx the enum value is stored as it is.
					switch (value)
					{
						case TextAlign.Left:
							xlsDrawValue.textAlign = 1;
							break;
						case TextAlign.Center:
							xlsDrawValue.textAlign = 2;
							break;
						case TextAlign.Right:
							xlsDrawValue.textAlign = 3;
							break;
						case TextAlign.Justify:
							xlsDrawValue.textAlign = 4;
							break;
						default: 
							xlsDrawValue.textAlign = 1;
							break;
					}
				}
			}
		}

		/// <summary>
		/// AddImage skips GetShapeType and passes sheetNo to both engines. The xlsx call also gets
		/// an empty final string argument. The current pending drawing settings go with the image.
		/// </summary>
		internal void AddImage(string fileName, int sxoff, int syoff, int exoff, int eyoff, int width, int height, int rowOffset, int sheetNo)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.AddImage(fileName, sxoff, syoff, exoff, eyoff, width, height, xlsxDrawValue, rowOffset, sheetNo, ""); 
			}
			else 
			{
				xlsCore.AddImage(fileName, sxoff, syoff, exoff, eyoff, width, height, xlsDrawValue, rowOffset, sheetNo); 
			}
		}

		internal void AddLine(int shapeType, int sxoff, int syoff, int exoff, int eyoff, int width, int height, int rowOffset, int sheetNo)
		{
			// The shape code is first translated for the selected engine. For xls, unrecognised
			// codes become -1 and are passed to the engine as -1.
			shapeType = this.GetShapeType(shapeType);
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				// For xlsx, a positive sheetNo is applied by setting SheetNo, which leaves that
				// sheet selected after the call. Zero or less keeps the current sheet. For xls the
				// number goes to the engine as an argument instead.
				if (sheetNo > 0)
				{
					this.SheetNo = sheetNo;
				}
				xlsxCore.AddLine(shapeType, sxoff, syoff, exoff, eyoff, width, height, xlsxDrawValue, rowOffset); 
			}
			else 
			{
				xlsCore.AddLine(shapeType, sxoff, syoff, exoff, eyoff, width, height, xlsDrawValue, rowOffset, sheetNo); 
			}
		}

		internal void AddShape(int shapeType, int sxoff, int syoff, int exoff, int eyoff, int width, int height, int rowOffset, int sheetNo)
		{
			// Same sequence as AddLine: translate the code, select the sheet for xlsx, then pass
			// the pending drawing settings.
			shapeType = this.GetShapeType(shapeType);
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				if (sheetNo > 0)
				{
					this.SheetNo = sheetNo;
				}
				xlsxCore.AddShape(shapeType, sxoff, syoff, exoff, eyoff, width, height, xlsxDrawValue, rowOffset); 
			}
			else 
			{
				xlsCore.AddShape(shapeType, sxoff, syoff, exoff, eyoff, width, height, xlsDrawValue, rowOffset, sheetNo); 
			}
		}

		internal void AddTextBox(int shapeType, string text, int sxoff, int syoff, int exoff, int eyoff, int width, int height, int rowOffset, int sheetNo)
		{
			// Same sequence again. The text is forwarded unchanged together with the pending font
			// and alignment settings.
			shapeType = this.GetShapeType(shapeType);
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				if (sheetNo > 0)
				{
					this.SheetNo = sheetNo;
				}
				xlsxCore.AddTextBox(shapeType, text, sxoff, syoff, exoff, eyoff, width, height, xlsxDrawValue, rowOffset); 
			}
			else 
			{
				xlsCore.AddTextBox(shapeType, text, sxoff, syoff, exoff, eyoff, width, height, xlsDrawValue, rowOffset, sheetNo); 
			}
		}

		/// <summary>
		/// Every output is a ref parameter that the selected engine fills for the given font
		/// number.
		/// </summary>
		public void GetFont(int fontNo, ref string fontName, ref double fontPoint, ref int fontColor, ref int fontStyle, ref int fontULine)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.GetFont(fontNo, ref fontName, ref fontPoint, ref fontColor, ref fontStyle, ref fontULine); 
			}
			else 
			{
				xlsCore.GetFont(fontNo, ref fontName, ref fontPoint, ref fontColor, ref fontStyle, ref fontULine); 
			}
		}
		/// <summary>
		/// Page settings come back through ref parameters. Their order differs from SetPageMode2,
		/// which takes orientation first.
		/// </summary>
		public void GetPageMode2(ref int paperSize, ref int scale, ref int orientation, ref int resolution)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.GetPageMode2(ref paperSize, ref scale, ref orientation, ref resolution); 
			}
			else 
			{
				xlsCore.GetPageMode2(ref paperSize, ref scale, ref orientation, ref resolution);
			}	
		}
		public void GetPaperSize(ref int height, ref int width, ref string paperName)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.GetPaperSize(ref height, ref width, ref paperName); 
			}
			else 
			{
				xlsCore.GetPaperSize(ref height, ref width, ref paperName);
			}	
		}
		/// <summary>
		/// The four margins come back packed in one Rectangle, with header and footer as shorts.
		/// </summary>
		public void GetMargin(ref Rectangle margin, ref short header, ref short footer)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				xlsxCore.GetMargin(ref margin, ref header, ref footer); 
			}
			else 
			{
				xlsCore.GetMargin(ref margin, ref header, ref footer); 
			}
		}
		public double GetRowHeight(int row)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				return xlsxCore.GetRowHeight(row); 
			}
			return xlsCore.GetRowHeight(row); 
		}
		/// <summary>
		/// Parses an A1-style reference with XlsxSharedA1toXYW or XlsSharedA1toXYW, depending on
		/// the file type. It returns the parser's bool and fills the corner coordinates and the
		/// relative-reference flags through ref.
		/// </summary>
		internal bool A1toXYW(string A1String, ref int sx, ref int sy, ref int ex, ref int ey, ref int sRelativFlg, ref int eRelativFlg)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				return XlsxCore.XlsxSharedA1toXYW(A1String, ref sx, ref sy, ref ex, ref ey, ref sRelativFlg, ref eRelativFlg); 
			}
			return XlsCore.XlsSharedA1toXYW(A1String, ref sx, ref sy, ref ex, ref ey, ref sRelativFlg, ref eRelativFlg); 
		}
		/// <summary>
		/// Reports the selected engine's error number. After ExcelFileType changes it reflects the
		/// other engine, not the call just made.
		/// </summary>
		internal ErrorNo ErrorNo
		{
			get
			{
				if (this.fileType == ExcelFileType.Xlsx) 
				{
					return xlsxCore.ErrorNo; 
				}
				return xlsCore.ErrorNo; 
			}
		}

		/// <summary>
		/// For xlsx, each supported code may arrive as the small code or as a larger alternate, and
		/// both collapse to the small one: 3 and 4178 both give 3. Unknown codes pass through
		/// unchanged, including 1, 7, 8, 11, 13 and 35, which only the xls branch maps.
		/// </summary>
		private int GetShapeType(int shapeType)
		{
			if (this.fileType == ExcelFileType.Xlsx) 
			{
				switch (shapeType)
				{
					case 3: 
					case 4178:
						shapeType = 3;
						break;
					case 4: 
					case 4194:
						shapeType = 4;
						break;
					case 5: 
					case 4114:
						shapeType = 5;
						break;
					case 6: 
					case 4162:
						shapeType = 6;
						break;
					case 10: 
					case 4994:
						shapeType = 10;
						break;
					case 26: 
					case 4130:
						shapeType = 26;
						break;
					case 34: 
					case 4434:
						shapeType = 34;
						break;
					case 73: 
					case 4354:
						shapeType = 73;
						break;
					case 74: 
					case 4450:
						shapeType = 74;
						break;
					case 82: 
					case 5138:
						shapeType = 82;
						break;
					case 83: 
					case 5442:
						shapeType = 83;
						break;
					case 90: 
					case 5458:
						shapeType = 90;
						break;
					case 91: 
					case 5474:
						shapeType = 91;
						break;
					case 94: 
					case 7058:
						shapeType = 94;
						break;
					case 95: 
					case 7074:
						shapeType = 95;
						break;
					case 131: 
					case 4274:
						shapeType = 131;
						break;
					default: 
						break;
				}
			}
			else 
			{
				// For xls, every supported code in either form is replaced by a different engine
				// code: 3 or 4178 gives 82, and 131 or 4274 gives 178. Codes 1, 7, 8, 11, 13 and
				// 35 have a single form. Anything else becomes -1.
				switch (shapeType)
				{
					case 1:
						shapeType = 322;
						break;
					case 7:
						shapeType = 114;
						break;
					case 8: 
						shapeType = 130;
						break;
					case 13: 
						shapeType = 162;
						break;
					case 35: 
						shapeType = 50;
						break;
					case 11: 
						shapeType = 146;
						break;
					case 3: 
					case 4178:
						shapeType = 82;
						break;
					case 4: 
					case 4194:
						shapeType = 98;
						break;
					case 5: 
					case 4114:
						shapeType = 18;
						break;
					case 6: 
					case 4162:
						shapeType = 66;
						break;
					case 10: 
					case 4994:
						shapeType = 898;
						break;
					case 26: 
					case 4130:
						shapeType = 34;
						break;
					case 34: 
					case 4434:
						shapeType = 338;
						break;
					case 73: 
					case 4354:
						shapeType = 258;
						break;
					case 74: 
					case 4450:
						shapeType = 354;
						break;
					case 82: 
					case 5138:
						shapeType = 1042;
						break;
					case 83:
					case 5442:
						shapeType = 1346;
						break;
					case 90: 
					case 5458:
						shapeType = 1362;
						break;
					case 91: 
					case 5474:
						shapeType = 1378;
						break;
					case 94: 
					case 7058:
						shapeType = 2962;
						break;
					case 95: 
					case 7074:
						shapeType = 2978;
						break;
					case 131: 
					case 4274:
						shapeType = 178;
						break;
					default: 
						shapeType = -1;
						break;
				}
			}
			return shapeType;
		}

		/// <summary>
		/// Only values the xlsx engine reports as palette indexes are replaced by their palette
		/// colour. Other values, and every value when xls is selected, are returned unchanged.
		/// </summary>
		private int GetColorRGB(int color)
		{
			int rgb = color;
			if (this.fileType == ExcelFileType.Xlsx)
			{
				if (xlsxCore.IsIndex(color))
				{
					uint index = xlsxCore.GetColorPal(color);
					// Palette slot 0 is replaced by the automatic colour value before the lookup.
					if (index == 0)
					{
						index = (uint)xlColor.Automatic;
					}
					rgb = (int)xlsxCore.GetPalette((int)index);
					// Swaps the low and high colour bytes of the palette value and forces the
					// alpha byte to 0xFF. A palette value of 0x00112233 becomes 0xFF332211.
					rgb = unchecked((int)0xFF000000) | rgb >> 16 & 0xFF | rgb & 0xFF00 | rgb << 16 & 0xFF0000;
				}
			}
			return rgb;
		}
	}
}
