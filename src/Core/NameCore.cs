/*
 * Finds cells by template variable or defined name, measures a sheet's used extent and merges, and
 * fills or edits those places. A variable is a text cell that starts with Keyword and has more
 * after it; places are ordered row by row, the order VarNamePos indexes and SetDataSource fills.
 * Defined names match regardless of case; their areas come from parsing RefersToFormula, and
 * ChangeName edits them by rebuilding the whole formula from the area list. Errors go to ErrorNo.
 */
namespace JalvoRia.ExcelCreator
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Drawing;
	using System.Linq;
	using System.Text.RegularExpressions;
	using NPOI.SS.UserModel;
	using NPOI.SS.Util;

	internal abstract partial class NpoiCore
	{
		/// <summary>
		/// Every variable cell starts with this text; changing it changes which cells count as
		/// variables.
		/// </summary>
		public string Keyword { get; set; } = "**";
		public VarNameMode VarNameMode { get; set; }
		public VarInsertMode VarInsertMode { get; set; }

		/// <summary>The area of a template variable or defined name (switching to its sheet); text that can be neither is an InvalidAddress.</summary>
		protected bool FindArea(string text, ref int sx, ref int sy, ref int ex, ref int ey)
		{
			text = text ?? "";
			// The variable's first place gives a one-cell area; a missing one returns false, with
			// VarNotFound set by VarNamePos.
			if (text.StartsWith(Keyword, StringComparison.Ordinal))
			{
				Point p = VarNamePos(text, 0);
				sx = ex = p.X;
				sy = ey = p.Y;
				return p.X >= 0;
			}
			// A name starts with a letter, underscore or backslash and holds only letters, digits,
			// _, . and \, so A1:B2 or a name with a space is refused.
			if (!Regex.IsMatch(text, @"^[\p{L}_\\][\p{L}\p{N}_.\\]*$"))
			{
				ErrorNo = ErrorNo.InvalidAddress;
				return false;
			}
			IName n = FindName(text, 0);
			List<(int Sheet, Rectangle Area)> areas = n == null ? null : NameAreas(n);
			if (areas == null || areas.Count == 0)
			{
				ErrorNo = ErrorNo.NameNotFound;
				return false;
			}
			// Only the first area is used and its sheet becomes current; Right and Bottom hold the
			// last column and row themselves.
			Rectangle r = areas[0].Area;
			current.SheetNo = areas[0].Sheet;
			sx = r.Left; sy = r.Top; ex = r.Right; ey = r.Bottom;
			return true;
		}

		//=== Extents and merges ===
		public Point MaxData(MaxEndPoint point) => Extent(point, c => !"".Equals(GetValue(c) ?? ""));
		/// <summary>
		/// Counts every stored cell, empty or not; MaxData counts only non-empty values.
		/// </summary>
		public Point MaxArea(MaxEndPoint point) => Extent(point, c => true);

		/// <summary>The last column and row of the counted cells; with Merge a merged area that starts inside counts to its end.</summary>
		private Point Extent(MaxEndPoint point, Func<ICell, bool> counts)
		{
			int x = -1, y = -1;
			if (!Ok())
			{
				return new Point(x, y);
			}
			foreach (ICell c in Cells(Sheet).Where(counts))
			{
				x = Math.Max(x, c.ColumnIndex);
				y = Math.Max(y, c.RowIndex);
			}
			// Repeats until a pass grows nothing: from (3, 5), a merge from column 2 row 4 to
			// column 5 row 6 widens it to (5, 6), and the next pass can take a merge starting at
			// column 5.
			for (bool grew = point == MaxEndPoint.Merge; grew;)
			{
				grew = false;
				// A merge counts when its top-left lies inside the extent and it reaches past it
				// on either axis.
				foreach (CellRangeAddress m in Sheet.MergedRegions.Where(m => m.FirstColumn <= x && m.FirstRow <= y && (m.LastColumn > x || m.LastRow > y)))
				{
					x = Math.Max(x, m.LastColumn);
					y = Math.Max(y, m.LastRow);
					grew = true;
				}
			}
			return new Point(x, y);
		}

		public int GetMergeCellCount() => Ok() ? Sheet.NumMergedRegions : 0;
		public Rectangle[] GetMergeCellScope() => Ok() ? Sheet.MergedRegions.Select(m => Rectangle.FromLTRB(m.FirstColumn, m.FirstRow, m.LastColumn, m.LastRow)).ToArray() : new Rectangle[0];

		public Point GetMergeTop(int x, int y)
		{
			CellRangeAddress m = Ok() ? Sheet.MergedRegions.FirstOrDefault(r => r.IsInRange(y, x)) : null;
			return m == null ? new Point(x, y) : new Point(m.FirstColumn, m.FirstRow);
		}

		//=== Variables ===
		private string VarBare(string varName) => varName.StartsWith(Keyword, StringComparison.Ordinal) ? varName.Substring(Keyword.Length) : varName;

		/// <summary>The places of a variable (of every variable when varName is null) on the current sheet, row by row.</summary>
		private List<ICell> VarCells(string varName) => Cells(Sheet)
			.Where(c => c.CellType == CellType.String && c.StringCellValue.Length > Keyword.Length && c.StringCellValue.StartsWith(Keyword, StringComparison.Ordinal)
				&& (varName == null || c.StringCellValue == Keyword + VarBare(varName)))
			.OrderBy(c => c.RowIndex).ThenBy(c => c.ColumnIndex).ToList();

		/// <summary>
		/// A null or empty name looks for a cell holding only Keyword, which VarCells never counts,
		/// so the result is false.
		/// </summary>
		public bool VarCheck(string varName) => Ok() && VarCells(varName ?? "").Count > 0;

		public Point VarNamePos(string varName, int index)
		{
			// index counts places in row-then-column order; past the end gives (-1, -1), with
			// VarNotFound only when current is set.
			ICell c = Ok() ? VarCells(varName ?? "").ElementAtOrDefault(index) : null;
			if (c == null && current != null)
			{
				ErrorNo = ErrorNo.VarNotFound;
			}
			return c == null ? new Point(-1, -1) : new Point(c.ColumnIndex, c.RowIndex);
		}

		/// <summary>
		/// One entry per place, so a variable in several cells appears once for each.
		/// </summary>
		public CellPosition[] GetVarNames() => !Ok() ? new CellPosition[0] : VarCells(null).Select(c => new CellPosition
		{
			Name = VarBare(c.StringCellValue),
			StartColumnIndex = c.ColumnIndex,
			EndColumnIndex = c.ColumnIndex,
			StartRowIndex = c.RowIndex,
			EndRowIndex = c.RowIndex,
		}).ToArray();

		/// <summary>Writes row n of the DataSet's first table into the n-th place of each variable named after a column.</summary>
		public void SetDataSource(object dataSource)
		{
			// Anything but a DataSet gives InvalidArgument once a book is open.
			DataSet ds = dataSource as DataSet;
			if (!Ok())
			{
				return;
			}
			if (ds == null || ds.Tables.Count == 0)
			{
				ErrorNo = ErrorNo.InvalidArgument;
				return;
			}
			DataTable t = ds.Tables[0];
			try
			{
				foreach (DataColumn col in t.Columns)
				{
					List<ICell> places = VarCells(col.ColumnName);
					// 3 places and 5 rows write rows 0-2; extra places stay untouched. DBNull
					// writes null.
					for (int i = 0; i < Math.Min(places.Count, t.Rows.Count); i++)
					{
						object v = t.Rows[i][col];
						SetValue(places[i], v is DBNull ? null : v);
					}
				}
			}
			catch (Exception e) when (e is InvalidCastException || e is FormatException)
			{
				// Values already written stay when a later one fails.
				ErrorNo = ErrorNo.InvalidArgument;
			}
		}

		//=== Defined names ===
		/// <summary>The index-th name of that name; sets NameNotFound when there is none.</summary>
		private IName FindName(string cellName, int index)
		{
			IName n = Names(cellName).ElementAtOrDefault(index);
			if (n == null)
			{
				ErrorNo = ErrorNo.NameNotFound;
			}
			return n;
		}

		/// <summary>The names called cellName, in any case as in Excel (HSSF's GetNames minds case).</summary>
		private IEnumerable<IName> Names(string cellName) => Book.GetAllNames().Where(n => string.Equals(n.NameName, cellName, StringComparison.OrdinalIgnoreCase));

		/// <summary>The areas a name refers to with their sheet numbers; none when it refers to no area.</summary>
		private List<(int Sheet, Rectangle Area)> NameAreas(IName n)
		{
			List<(int Sheet, Rectangle Area)> list = new List<(int Sheet, Rectangle Area)>();
			try
			{
				// Drops enclosing parentheses and splits at commas, so
				// (Sheet1!$A$1:$B$2,Sheet1!$D$4) gives two areas.
				foreach (string part in n.RefersToFormula.Trim('(', ')').Split(','))
				{
					AreaReference a = new AreaReference(part, Book.SpreadsheetVersion);
					CellReference f = a.FirstCell, l = a.LastCell;
					// Without a sheet, the name's own sheet is used, or the current one for a
					// workbook-wide name.
					int sheet = f.SheetName == null ? (n.SheetIndex < 0 ? current.SheetNo : n.SheetIndex) : Book.GetSheetIndex(f.SheetName);
					list.Add((sheet, Rectangle.FromLTRB(f.Col, f.Row, l.Col, l.Row)));
				}
			}
			catch (Exception)
			{
				// One part that is not an area empties the whole list, so the name counts as
				// referring to nothing.
				list.Clear();
			}
			return list;
		}

		public string[] RangeNames() => Ok() ? Book.GetAllNames().Select(n => n.NameName).ToArray() : new string[0];

		public Point NamePos(string cellName)
		{
			Rectangle[] r = NameRangePos(cellName);
			return r.Length > 0 ? r[0].Location : new Point(-1, -1);
		}

		public Rectangle[] NameRangePos(string cellName)
		{
			IName n = Ok() ? FindName(cellName, 0) : null;
			return n == null ? new Rectangle[0] : NameAreas(n).Select(a => a.Area).ToArray();
		}

		public void ModifyRange(string cellName, Rectangle oldArea, Rectangle newArea) => ChangeName(cellName, false, list =>
		{
			// Replaces only the first area equal to oldArea, keeping its sheet; no match gives
			// InvalidArgument.
			int i = list.FindIndex(a => a.Area == oldArea);
			if (i >= 0)
			{
				list[i] = (list[i].Sheet, newArea);
			}
			return i >= 0;
		});

		/// <summary>
		/// Removes every equal area; removing the last removes the name.
		/// </summary>
		public void DeleteRange(string cellName, Rectangle rc) => ChangeName(cellName, false, list => list.RemoveAll(a => a.Area == rc) > 0);
		public void AppendRange(string cellName, Rectangle rc) => ChangeName(cellName, true, list => { list.Add((current.SheetNo, rc)); return true; });

		/// <summary>Changes the areas of a name's first definition (made on create when missing); a name left with none is removed.</summary>
		private void ChangeName(string cellName, bool create, Func<List<(int Sheet, Rectangle Area)>, bool> change)
		{
			IName n = Ok() ? Names(cellName).FirstOrDefault() : null;
			bool made = n == null && create;
			if (current == null || n == null && !create)
			{
				ErrorNo = current == null ? ErrorNo.NoOpenBook : ErrorNo.NameNotFound;
				return;
			}
			try
			{
				if (made)
				{
					// A name created here is removed again if writing its formula fails.
					n = Book.CreateName();
					n.NameName = cellName;
				}
				List<(int Sheet, Rectangle Area)> list = NameAreas(n);
				if (!change(list))
				{
					ErrorNo = ErrorNo.InvalidArgument;
				}
				else if (list.Count == 0)
				{
					Book.RemoveName(n);
				}
				else
				{
					// Rebuilds the formula from absolute references on named sheets, such as
					// Sheet1!$A$1:$B$2, joined by commas.
					n.RefersToFormula = string.Join(",", list.Select(a => new AreaReference(
						new CellReference(Book.GetSheetName(a.Sheet), a.Area.Top, a.Area.Left, true, true),
						new CellReference(Book.GetSheetName(a.Sheet), a.Area.Bottom, a.Area.Right, true, true)).FormatAsString()));
				}
			}
			catch (Exception)
			{
				ErrorNo = ErrorNo.InvalidArgument;
				if (made)
				{
					Book.RemoveName(n);
				}
			}
		}

		public void DeleteName(string cellName, int index)
		{
			IName n = Ok() ? FindName(cellName, index) : null;
			if (n != null)
			{
				Book.RemoveName(n);
			}
		}
	}
}
