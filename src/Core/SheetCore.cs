namespace JalvoRia.ExcelCreator
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using NPOI.HSSF.UserModel;
	using NPOI.SS;
	using NPOI.SS.Formula;
	using NPOI.SS.Formula.PTG;
	using NPOI.SS.UserModel;
	using NPOI.SS.Util;
	using NPOI.XSSF.UserModel;

	internal abstract partial class NpoiCore
	{
		/// <summary>The row (0) and column (1) that RowCopy/ColumnCopy(s, -1) remember, kept in step with inserts and deletes.</summary>
		private readonly ISheet[] clip = new ISheet[2];
		private readonly int[] clipAt = new int[2];

		public void RowInsert(int sy, int count) => Shift(0, sy, count);
		/// <summary>
		/// Rows sy..sy+count-1 are removed, then the rest moves up: RowDelete(5, 2) moves row 7 to
		/// 5.
		/// </summary>
		public void RowDelete(int sy, int count) => Shift(0, sy + count, -count);
		/// <summary>
		/// Removes cells only; heights and merges stay. int.MaxValue stands for every column.
		/// </summary>
		public void RowClear(int sy, int count) => Try(() => Remove(Sheet, 0, sy, int.MaxValue, sy + count - 1));
		public void RowCopy(int sy, int dy) => Copy(0, sy, dy);
		public void RowPaste(int dy) => Paste(0, dy);
		public void ColumnInsert(int sx, int count) => Shift(1, sx, count);
		public void ColumnDelete(int sx, int count) => Shift(1, sx + count, -count);
		public void ColumnClear(int sx, int count) => Try(() => Remove(Sheet, sx, 0, sx + count - 1, int.MaxValue));
		public void ColumnCopy(int sx, int dx) => Copy(1, sx, dx);
		public void ColumnPaste(int dx) => Paste(1, dx);

		public void RowCopyEx(int sheetNo, int sy, int dy, int count) => Try(() =>
		{
			for (int j = 0; j < count; j++)
			{
				// Goes from the last row when dy > sy so overlapping rows are read first: sy 0, dy
				// 1, count 3 copies 2 to 3, then 1 to 2, then 0 to 1.
				int i = dy > sy ? count - 1 - j : j;
				// The rows come from sheetNo but CopyLine always writes to the current sheet.
				CopyLine(Book.GetSheetAt(sheetNo), 0, sy + i, dy + i);
			}
		}, sheetNo);

		private void Copy(int axis, int s, int d) => Try(() =>
		{
			// A negative destination only remembers line s; paste then reads the line as it is at
			// paste time.
			if (d >= 0)
			{
				CopyLine(Sheet, axis, s, d);
			}
			else
			{
				clip[axis] = Sheet;
				clipAt[axis] = s;
			}
		});

		/// <summary>
		/// A paste with nothing remembered throws, which becomes InvalidArgument.
		/// </summary>
		private void Paste(int axis, int d) => Try(() => CopyLine(clip[axis] ?? throw new ArgumentException("nothing copied"), axis, clipAt[axis], d));

		/// <summary>Where line x goes when the lines from first on move by n (n &lt; 0 deletes the -n lines before first: -1).</summary>
		protected static int Map(int x, int first, int n) => x >= first ? x + n : n < 0 && x >= first + n ? -1 : x;

		/// <summary>The span f..l after the move; a deleted end shrinks to the lines that are left.</summary>
		protected static (int, int) Span(int f, int l, int first, int n)
		{
			int a = Map(f, first, n), z = Map(l, first, n);
			// Rows 4..6 with 5..6 deleted (first 7, n -2) give 4..4; rows 5..8 give 5..6.
			return (a < 0 ? first + n : a, z < 0 ? first + n - 1 : z);
		}

		/// <summary>Moves the rows (axis = 0) or columns (axis = 1) from first on by n with their formats, heights or widths and merges; formulas follow.</summary>
		protected void Shift(int axis, int first, int n) => Try(() =>
		{
			ISheet sh = Sheet;
			SpreadsheetVersion v = Book.SpreadsheetVersion;
			List<CellRangeAddress> merges = sh.MergedRegions;
			// Every merge is taken off before the move and put back through Span afterwards.
			sh.RemoveMergedRegions(Enumerable.Range(0, merges.Count).ToList());
			if (axis == 0)
			{
				// For a delete the lines that vanish are removed first; for an insert this loop
				// does not run.
				for (int y = first + Math.Min(n, 0); y < first; y++)
				{
					IRow r = sh.GetRow(y);
					if (r != null)
					{
						sh.RemoveRow(r);
					}
				}
				// Max keeps the end at or after first when the sheet has no rows past it; heights
				// move with their rows.
				sh.ShiftRows(first, Math.Max(sh.LastRowNum, first), n, true, false);
			}
			else
			{
				// Columns 0..255 are always covered, more when a row reaches further; capped so
				// last + n stays inside the version's limit, and columns pushed past it are lost.
				int last = Math.Min(Math.Max(255, sh.Cast<IRow>().Select(r => r.LastCellNum - 1).DefaultIfEmpty().Max()), v.LastColumnIndex - Math.Max(n, 0));
				CopyArea(sh, first, 0, last, sh.LastRowNum, sh, first + n, 0);
				// Clears the columns left behind: first..first+n-1 for an insert, the last -n
				// columns for a delete (first 2, n -1, last 255 clears 255).
				Remove(sh, n > 0 ? first : last + n + 1, 0, n > 0 ? first + n - 1 : last, int.MaxValue);
				for (int i = 0; i <= last - first; i++)
				{
					// Same overlap-safe order as the cells; widths of the vacated columns are left
					// as they were.
					int x = n > 0 ? last - i : first + i;
					double w = sh.GetColumnWidth(x);
					if (sh.GetColumnWidth(x + n) != w)
					{
						sh.SetColumnWidth(x + n, w);
					}
				}
				// Formulas on every sheet are adjusted, since references to this sheet can sit on
				// any of them.
				Adjust(sh, ix => FormulaShifter.CreateForColumnShift(ix, sh.SheetName, first, last, n, v), Enumerable.Range(0, Book.NumberOfSheets).SelectMany(i => Cells(Book.GetSheetAt(i))));
			}
			foreach (CellRangeAddress r in merges)
			{
				(int f, int l) = Span(axis == 0 ? r.FirstRow : r.FirstColumn, axis == 0 ? r.LastRow : r.LastColumn, first, n);
				// A merge is kept only while it still covers more than one cell.
				if (f < l || f == l && (axis == 0 ? r.FirstColumn < r.LastColumn : r.FirstRow < r.LastRow))
				{
					sh.AddMergedRegionUnsafe(axis == 0 ? new CellRangeAddress(f, l, r.FirstColumn, r.LastColumn) : new CellRangeAddress(r.FirstRow, r.LastRow, f, l));
				}
			}
			// The remembered line follows the move and is forgotten when its line was deleted;
			// only a line of this sheet is tracked.
			if (clip[axis] == sh && (clipAt[axis] = Map(clipAt[axis], first, n)) < 0)
			{
				clip[axis] = null;
			}
		});

		/// <summary>Copies row or column s of src over line d of the current sheet: cells, formulas (moved along), height or width, merges.</summary>
		private void CopyLine(ISheet src, int axis, int s, int d)
		{
			ISheet dst = Sheet;
			SpreadsheetVersion v = Book.SpreadsheetVersion;
			if (axis == 0)
			{
				// Runs to the longer of the two rows so that destination cells beyond the source
				// row's end are removed; two missing rows copy nothing.
				CopyArea(src, 0, s, Math.Max(src.GetRow(s)?.LastCellNum ?? 0, dst.GetRow(d)?.LastCellNum ?? 0) - 1, s, dst, 0, d);
				// A missing source row leaves the destination height as it was.
				if (src.GetRow(s) != null)
				{
					(dst.GetRow(d) ?? dst.CreateRow(d)).Height = src.GetRow(s).Height;
				}
			}
			else
			{
				CopyArea(src, s, 0, s, Math.Max(src.LastRowNum, dst.LastRowNum), dst, d, 0);
				dst.SetColumnWidth(d, src.GetColumnWidth(s));
			}
			Func<int, FormulaShifter> make = ix => axis == 0 ? FormulaShifter.CreateForRowCopy(ix, dst.SheetName, s, s, d - s, v) : FormulaShifter.CreateForColumnCopy(ix, dst.SheetName, s, s, d - s, v);
			// Only formulas in the destination line are moved, by d - s.
			Adjust(dst, make, Cells(dst).Where(c => (axis == 0 ? c.RowIndex : c.ColumnIndex) == d));
			Func<CellRangeAddress, int, bool> inLine = (r, i) => axis == 0 ? r.FirstRow == i && r.LastRow == i : r.FirstColumn == i && r.LastColumn == i;
			// Only merges lying wholly in the line are copied; merges across several lines are
			// left alone.
			List<CellRangeAddress> merges = src.MergedRegions.Where(r => inLine(r, s)).ToList();
			// Backwards, so removing by index skips no region.
			for (int i = dst.NumMergedRegions - 1; i >= 0; i--)
			{
				if (inLine(dst.GetMergedRegion(i), d))
				{
					dst.RemoveMergedRegion(i);
				}
			}
			foreach (CellRangeAddress r in merges)
			{
				dst.AddMergedRegionUnsafe(axis == 0 ? new CellRangeAddress(d, d, r.FirstColumn, r.LastColumn) : new CellRangeAddress(r.FirstRow, r.LastRow, d, d));
			}
		}

		/// <summary>Copies an area of src to dx, dy of the current sheet; relative references in formulas move with it.</summary>
		private void CopyTo(ISheet src, int sx, int sy, int ex, int ey, int dx, int dy) => Try(() =>
		{
			ISheet dst = Sheet;
			SpreadsheetVersion v = Book.SpreadsheetVersion;
			CopyArea(src, sx, sy, ex, ey, dst, dx, dy);
			List<ICell> cells = Cells(dst).Where(c => c.RowIndex >= dy && c.RowIndex <= dy + ey - sy && c.ColumnIndex >= dx && c.ColumnIndex <= dx + ex - sx).ToList();
			// Separate row and column passes, so a diagonal copy moves references along both axes.
			if (dy != sy)
			{
				Adjust(dst, ix => FormulaShifter.CreateForRowCopy(ix, dst.SheetName, sy, ey, dy - sy, v), cells);
			}
			if (dx != sx)
			{
				Adjust(dst, ix => FormulaShifter.CreateForColumnCopy(ix, dst.SheetName, sx, ex, dx - sx, v), cells);
			}
		});

		private static IEnumerable<ICell> Cells(ISheet sh) => sh.Cast<IRow>().SelectMany(r => r.Cells);

		private static void Remove(ISheet sh, int sx, int sy, int ex, int ey)
		{
			foreach (ICell c in Cells(sh).Where(c => c.RowIndex >= sy && c.RowIndex <= ey && c.ColumnIndex >= sx && c.ColumnIndex <= ex).ToList())
			{
				c.Row.RemoveCell(c);
			}
		}

		/// <summary>Rewrites the cells' formulas through a shifter made for the sheet's external index.</summary>
		private void Adjust(ISheet sh, Func<int, FormulaShifter> make, IEnumerable<ICell> cells)
		{
			IFormulaParsingWorkbook w = Book is HSSFWorkbook ? HSSFEvaluationWorkbook.Create(Book) : XSSFEvaluationWorkbook.Create(Book);
			FormulaShifter fs = make(w.GetExternalSheetIndex(sh.SheetName));
			foreach (ICell c in cells.Where(c => c.CellType == CellType.Formula).ToList())
			{
				try
				{
					Ptg[] p = FormulaParser.Parse(c.CellFormula, w, FormulaType.Cell, Book.GetSheetIndex(c.Sheet), c.RowIndex);
					// False when no reference changed; the formula then stays as written.
					if (fs.AdjustFormula(p, w.GetExternalSheetIndex(c.Sheet.SheetName)))
					{
						c.SetCellFormula(FormulaRenderer.ToFormulaString((IFormulaRenderingWorkbook)w, p));
					}
				}
				catch (FormulaParseException)
				{
					// a formula that NPOI cannot parse (external book, unknown function) is left as it is
				}
			}
		}

		/// <summary>Starts a call on sheet no (InvalidSheet when missing) and answers get(); NPOI's refusals set InvalidArgument.</summary>
		private T Get<T>(Func<T> get, T none, int no = 0)
		{
			if (!Ok())
			{
				return none;
			}
			if (no < 0 || no >= Book.NumberOfSheets)
			{
				ErrorNo = ErrorNo.InvalidSheet;
				return none;
			}
			try
			{
				return get();
			}
			catch (Exception)
			{
				// An ErrorNo set inside get is replaced only when get throws.
				ErrorNo = ErrorNo.InvalidArgument;
				return none;
			}
		}

		private void Try(Action action, int no = 0) => Get(() => { action(); return 0; }, 0, no);

		/// <summary>Runs a sheet operation and keeps current.SheetNo on the same sheet, or on the nearest one when it is gone.</summary>
		private void Keep(Action action)
		{
			ISheet cur = Sheet;
			try
			{
				action();
			}
			finally
			{
				int i = Book.GetSheetIndex(cur);
				// When the sheet is gone, the same index is kept, clamped to the last sheet.
				current.SheetNo = i >= 0 ? i : Math.Min(current.SheetNo, Book.NumberOfSheets - 1);
			}
		}

		private void Select(int no)
		{
			Book.SetActiveSheet(no);
			Book.SetSelectedTab(no);
		}

		public void GetBreakCount(ref int vCount, ref int hCount)
		{
			if (Ok())
			{
				vCount = Sheet.ColumnBreaks.Length;
				hCount = Sheet.RowBreaks.Length;
			}
		}

		public string SheetName2(int sheetNo) => Get(() => Book.GetSheetName(sheetNo), "", sheetNo);

		public int SheetNo2(string sheetName) => Get(() =>
		{
			int i = Book.GetSheetIndex(sheetName);
			ErrorNo = i < 0 ? ErrorNo.InvalidSheet : ErrorNo.OK;
			return i;
		}, -1);

		public string SheetName
		{
			get { return Get(() => Sheet.SheetName, ""); }
			set { Try(() => Book.SetSheetName(current.SheetNo, value)); }
		}

		/// <summary>Inserts sheetCount new sheets "SheetN" at insertPosition (appends when it is outside).</summary>
		public void AddSheet(int sheetCount, int insertPosition) => Try(() => Keep(() =>
		{
			int at = insertPosition < 0 || insertPosition > Book.NumberOfSheets ? Book.NumberOfSheets : insertPosition;
			// n carries over between sheets, so names fill gaps: with Sheet1 and Sheet3 present,
			// adding two gives Sheet2 and Sheet4.
			for (int i = 0, n = 1; i < sheetCount; i++)
			{
				while (Book.GetSheetIndex("Sheet" + n) >= 0)
				{
					n++;
				}
				Book.CreateSheet("Sheet" + n);
				// Each new sheet goes after the previous one, so they keep their order.
				Book.SetSheetOrder("Sheet" + n, at + i);
			}
		}));

		/// <summary>Deletes deleteCount sheets from sheetNo on; the book keeps at least one.</summary>
		public void DeleteSheet(int sheetNo, int deleteCount) => Try(() => Keep(() =>
		{
			// Stops at the end of the book or when one sheet is left; the rest of deleteCount is
			// ignored.
			for (int i = 0; i < deleteCount && sheetNo < Book.NumberOfSheets && Book.NumberOfSheets > 1; i++)
			{
				Book.RemoveSheetAt(sheetNo);
			}
		}), sheetNo);

		public void CopySheet(int sheetNo, int insertPosition, string sheetName) => Try(() => Keep(() =>
		{
			// The clone is appended at the end under a name NPOI picks.
			int at = Book.GetSheetIndex(Book.CloneSheet(sheetNo));
			try
			{
				if (!string.IsNullOrEmpty(sheetName))
				{
					Book.SetSheetName(at, sheetName);
				}
			}
			catch (ArgumentException)
			{
				// A refused name removes the clone before rethrowing, which becomes
				// InvalidArgument.
				Book.RemoveSheetAt(at);
				throw;
			}
			// A position outside 0..at keeps the clone last.
			Book.SetSheetOrder(Book.GetSheetName(at), insertPosition < 0 || insertPosition > at ? at : insertPosition);
		}), sheetNo);

		public int SheetCount => Get(() => Book.NumberOfSheets, 0);

		public int ActiveSheet
		{
			get { return Get(() => Book.ActiveSheetIndex, 0); }
			set { Try(() => Select(value), value); }
		}

		public void Activate() => Try(() => Select(current.SheetNo));
		public bool ModeGrid { set { Try(() => Sheet.DisplayGridlines = value); } }
		public int Zoom { set { Try(() => Sheet.SetZoom(value)); } }
		/// <summary>
		/// Hidden and very hidden both count as not visible.
		/// </summary>
		public bool IsVisibleSheet => Get(() => !Book.IsSheetHidden(current.SheetNo) && !Book.IsSheetVeryHidden(current.SheetNo), false);
		public bool IsProtectedSheet => Get(() => Sheet.Protect, false);
		public bool TabSelected { set { Try(() => Sheet.IsSelected = value); } }

		/// <summary>Column width in characters: of the selection's first column; set on every selected column.</summary>
		public double ColWidth
		{
			// Widths are in 1/256 of a character: 2560 reads as 10.0.
			get { return Selected() ? Get(() => Sheet.GetColumnWidth(current.Sx) / 256.0, 0) : 0; }
			set { if (Selected()) Try(() => { for (int x = current.Sx; x <= current.Ex; x++) Sheet.SetColumnWidth(x, value * 256); }); }
		}

		/// <summary>Row y's height in points, the sheet's default height when the row does not exist.</summary>
		protected double HeightOf(int y) => Sheet.GetRow(y)?.HeightInPoints ?? Sheet.DefaultRowHeightInPoints;

		/// <summary>Row height in points: of the selection's first row; set on every selected row.</summary>
		public double RowHeight
		{
			get { return Selected() ? Get(() => HeightOf(current.Sy), 0) : 0; }
			set { if (Selected()) Try(() => { for (int y = current.Sy; y <= current.Ey; y++) (Sheet.GetRow(y) ?? Sheet.CreateRow(y)).HeightInPoints = (float)value; }); }
		}

		/// <summary>Puts (true) or removes (false) the page break above the selection's first row (row 0 has none above it).</summary>
		public bool Break
		{
			set
			{
				if (Selected()) Try(() =>
				{
					if (value && current.Sy > 0)
					{
						// The break goes after row Sy - 1, which puts it above Sy.
						Sheet.SetRowBreak(current.Sy - 1);
					}
					else if (current.Sy > 0)
					{
						Sheet.RemoveRowBreak(current.Sy - 1);
					}
				});
			}
		}
	}
}

namespace JalvoRia.ExcelCreator.Xlsx
{
	using NPOI.SS;
	using NPOI.SS.Util;
	using NPOI.XSSF.UserModel;

	internal partial class XlsxCore
	{
		public void TableRowInsert(int sy, int count) => TableRows(sy, count);
		public void TableRowDelete(int sy, int count) => TableRows(sy + count, -count);

		/// <summary>Moves the rows like RowInsert/RowDelete and grows or shrinks the sheet's tables (and their autofilters) with them.</summary>
		private void TableRows(int first, int n)
		{
			Shift(0, first, n);
			// Tables are adjusted only when the rows moved.
			if (ErrorNo != ErrorNo.OK)
			{
				return;
			}
			foreach (XSSFTable t in ((XSSFSheet)Sheet).GetTables())
			{
				(int s, int e) = Span(t.StartRowIndex, t.EndRowIndex, first, n);
				// Only the rows change; columns stay, checked against the .xlsx limits.
				t.SetCellReferences(new AreaReference(new CellReference(s, t.StartColIndex), new CellReference(e, t.EndColIndex), SpreadsheetVersion.EXCEL2007));
			}
		}
	}
}

namespace JalvoRia.ExcelCreator.Xls
{
	internal partial class XlsCore
	{
		public string RefSheet { get; set; }
	}
}
