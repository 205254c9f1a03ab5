namespace JalvoRia.ExcelCreator
{
	using System;
	using System.Collections.Generic;
	using NPOI.HSSF.UserModel;
	using NPOI.OpenXmlFormats.Spreadsheet;
	using NPOI.SS.UserModel;
	using NPOI.SS.Util;
	using NPOI.XSSF.UserModel;
	using NpoiBorderStyle = NPOI.SS.UserModel.BorderStyle;

	internal abstract partial class NpoiCore
	{
		/// <summary>
		/// Maps "old style index|change key" to the clone made for it. Indexes belong to one book,
		/// so the map is emptied when the book changes.
		/// </summary>
		private readonly Dictionary<string, ICellStyle> clones = new Dictionary<string, ICellStyle>();
		private IWorkbook clonesBook;

		public bool MergeCellAreaCheckMode { get; set; }
		/// <summary>
		/// Font 0 is the book's default font. Without a book, the setter does nothing.
		/// </summary>
		public string DefaultFontName
		{
			set
			{
				IFont f = Ok() ? Book.GetFontAt(0) : null;
				if (f != null)
				{
					f.FontName = value;
					(f as XSSFFont)?.SetScheme(FontScheme.NONE); // else Excel shows the theme's font
				}
			}
		}
		public double DefaultFontPoint { set { if (Ok()) Book.GetFontAt(0).FontHeightInPoints = value; } }

		/// <summary>The book's default cell format: XF 15 in .xls, where 0-14 are style records.</summary>
		protected ICellStyle DefaultStyle => Book.GetCellStyleAt(Book is HSSFWorkbook ? 15 : 0);

		/// <summary>The style of the cell at x, y of the current sheet (the book's default style when the cell does not exist).</summary>
		protected ICellStyle StyleAt(int x, int y) => Sheet.GetRow(y)?.GetCell(x)?.CellStyle ?? DefaultStyle;

		/// <summary>The style of the selection's top-left cell, null without a book.</summary>
		protected ICellStyle TopStyle => Selected() ? StyleAt(current.Sx, current.Sy) : null;

		/// <summary>Gives every cell of the selection a clone of its style with the change made; one clone serves each (old style, change).</summary>
		protected void Style(string key, Action<ICellStyle> change)
		{
			if (Ok() && clonesBook != Book)
			{
				clones.Clear();
				clonesBook = Book;
			}
			// Each distinct (style, change) adds one style to the book, however many cells share
			// it.
			ForEach(c =>
			{
				// For example, "12|WTrue" is WrapText true on cells of style 12. Repeated calls
				// with the same change reuse the clone.
				string k = c.CellStyle.Index + "|" + key;
				if (!clones.TryGetValue(k, out ICellStyle s))
				{
					// change runs only on a new clone; a cached clone already has it.
					s = clones[k] = Book.CreateCellStyle();
					s.CloneStyleFrom(c.CellStyle);
					change(s);
				}
				c.CellStyle = s;
			});
		}

		/// <summary>Style with a changed copy of the style's font.</summary>
		protected void Font(string key, Action<IFont> change) => Style("f" + key, s =>
		{
			// A copy keeps the change away from other styles that share the old font. Each new
			// clone therefore adds a font.
			IFont f = NewFont(Book.GetFontAt(s.FontIndex));
			change(f);
			s.SetFont(f);
		});

		/// <summary>A new font of the book with the settings of old.</summary>
		protected virtual IFont NewFont(IFont old)
		{
			IFont f = Book.CreateFont();
			f.FontName = old.FontName;
			f.FontHeight = old.FontHeight;
			f.IsBold = old.IsBold;
			f.IsItalic = old.IsItalic;
			f.IsStrikeout = old.IsStrikeout;
			f.Underline = old.Underline;
			f.TypeOffset = old.TypeOffset;
			f.Charset = old.Charset;
			f.Color = old.Color;
			return f;
		}

		/// <summary>Colours one part of a style: 0-3 top, bottom, left, right line, 4 diagonals, 5 fill foreground, 6 fill background.</summary>
		protected virtual void Paint(ICellStyle s, int part, object color)
		{
			// Only numeric or enum colours can reach this line. A Color would throw here, so
			// XlsxCore handles it first.
			short i = Convert.ToInt16(color);
			switch (part)
			{
				case 0: s.TopBorderColor = i; break;
				case 1: s.BottomBorderColor = i; break;
				case 2: s.LeftBorderColor = i; break;
				case 3: s.RightBorderColor = i; break;
				case 4: s.BorderDiagonalColor = i; break;
				case 5: s.FillForegroundColor = i; break;
				// Any part above 5 sets the fill background.
				default: s.FillBackgroundColor = i; break;
			}
		}

		protected void Fill(int part, object color) => Style("c" + part + color, s => Paint(s, part, color));

		/// <summary>Draws the lines whose bits are in sides (1 top, 2 bottom, 4 left, 8 right, 16 "\", 32 "/") on every cell of the selection.</summary>
		protected void Line(int sides, BorderStyle style, object color) => Style("L" + sides + style + color, s =>
		{
			// The NPOI border style sits in bits 8 and up, and the low byte may carry a colour.
			// For example, 0x0100 gives style 1.
			NpoiBorderStyle n = (NpoiBorderStyle)((int)style >> 8);
			for (int i = 0; i < 6; i++)
			{
				if ((sides >> i & 1) == 0)
				{
					continue;
				}
				switch (i)
				{
					case 0: s.BorderTop = n; break;
					case 1: s.BorderBottom = n; break;
					case 2: s.BorderLeft = n; break;
					case 3: s.BorderRight = n; break;
					default:
						// i of 4 gives bit 1 ("\") and i of 5 gives bit 2 ("/").
						Diagonal(s, i - 3, n);
						break;
				}
				// Both diagonals share colour part 4.
				Paint(s, Math.Min(i, 4), color);
			}
		});

		/// <summary>Draws diagonal 1 "\" or 2 "/" in style n, or takes it off with None.</summary>
		protected virtual void Diagonal(ICellStyle s, int bit, NpoiBorderStyle n)
		{
			// A cell has one diagonal style for both diagonals. Removing a line clears only its
			// own bit.
			int d = (int)s.BorderDiagonal;
			s.BorderDiagonalLineStyle = n;
			s.BorderDiagonal = (BorderDiagonal)(n == NpoiBorderStyle.None ? d & ~bit : d | bit);
		}

		/// <summary>Box draws the outline of the selection, Ltc every cell's edges.</summary>
		protected void Box(BorderStyle style, BoxType type, object color)
		{
			if (!Selected())
			{
				return;
			}
			if (type == BoxType.Ltc)
			{
				Line(15, style, color);
				return;
			}
			// Narrows the selection to each edge in turn (top row, bottom row, left column, right
			// column) and draws that side there. For example, in B2:D5 the top line goes on B2:D2.
			int[] r = { current.Sx, current.Sy, current.Ex, current.Ey };
			for (int i = 0; i < 4; i++)
			{
				current.Sx = i == 3 ? r[2] : r[0];
				current.Ex = i == 2 ? r[0] : r[2];
				current.Sy = i == 1 ? r[3] : r[1];
				current.Ey = i == 0 ? r[1] : r[3];
				Line(1 << i, style, color);
			}
			// The selection was changed in place and must be restored.
			current.Sx = r[0]; current.Sy = r[1]; current.Ex = r[2]; current.Ey = r[3];
		}

		public int AttrNo
		{
			get { return TopStyle?.Index ?? 0; }
			set
			{
				// Only an existing style index is accepted. It is assigned shared, not cloned.
				if (Ok() && (value < 0 || value >= Book.NumCellStyles))
				{
					ErrorNo = ErrorNo.InvalidArgument;
					return;
				}
				ForEach(c => c.CellStyle = Book.GetCellStyleAt(value));
			}
		}

		public string Format
		{
			get { return TopStyle?.GetDataFormatString() ?? ""; }
			// GetFormat adds the format string to the book when it is new.
			set { Style("F" + value, s => s.DataFormat = Book.CreateDataFormat().GetFormat(value)); }
		}

		public string FontName { set { Font("n" + value, f => f.FontName = value); } }
		public double FontPoint { set { Font("p" + value, f => f.FontHeightInPoints = value); } }
		/// <summary>A palette colour; an RGB colour that XSSF's font kept would win over it.</summary>
		protected void FontColorIndex(xlColor color) => Font("c" + color, f =>
		{
			(f as XSSFFont)?.SetColor(null);
			f.Color = (short)color;
		});

		/// <summary>Bold, Italic, Underline (kept when already set) and Strikeout.</summary>
		public System.Drawing.FontStyle FontStyle
		{
			set
			{
				int v = (int)value;
				Font("s" + v, f =>
				{
					f.IsBold = (v & 1) != 0;
					f.IsItalic = (v & 2) != 0;
					f.IsStrikeout = (v & 8) != 0;
					// Underline bit 4 keeps an existing kind, such as Double, and otherwise sets
					// Single.
					f.Underline = (v & 4) == 0 ? FontUnderlineType.None : f.Underline == FontUnderlineType.None ? FontUnderlineType.Single : f.Underline;
				});
			}
		}

		public FontULine FontULine { set { Font("u" + value, f => f.Underline = (FontUnderlineType)value); } }
		public Pattern Pattern { set { Style("P" + value, s => s.FillPattern = (FillPattern)value); } }
		protected xlColor BackIndex => (xlColor)(TopStyle?.FillBackgroundColor ?? (short)xlColor.Automatic);
		/// <summary>
		/// A negative value becomes 0, which is General.
		/// </summary>
		public HorizontalAlignment HorizontalAlignment { set { Style("H" + value, s => s.Alignment = (NPOI.SS.UserModel.HorizontalAlignment)Math.Max(0, (int)value)); } }
		public VerticalAlignment VerticalAlignment { set { Style("V" + value, s => s.VerticalAlignment = value == VerticalAlignment.Default ? NPOI.SS.UserModel.VerticalAlignment.Bottom : (NPOI.SS.UserModel.VerticalAlignment)value); } }

		/// <summary>Rotation as HSSF counts it (-90..90, 255 stacked); XSSF's setter maps it to its own range.</summary>
		public Orientation Orientation { set { Style("O" + value, s => s.Rotation = new short[] { 0, 0, 255, 90, -90 }[(int)value]); } }
		public bool WrapText { set { Style("W" + value, s => s.WrapText = value); } }
		public bool ShrinkToFit { set { Style("S" + value, s => s.ShrinkToFit = value); } }

		public bool Locked
		{
			get { return TopStyle?.IsLocked ?? false; }
			set
			{
				// The protection is replaced before IsLocked is set.
				Style("K" + value, s =>
				{
					if (s is XSSFCellStyle x && x.GetCoreXf().protection != null)
					{
						x.GetCoreXf().protection = new CT_CellProtection { hidden = s.IsHidden }; // XSSF's clone shares it with its source
					}
					s.IsLocked = value;
				});
			}
		}

		/// <summary>true merges the selection (refused with MergeOverlap over an existing merge when MergeCellAreaCheckMode is on,
		/// else the overlapped merges give way); false unmerges the merges that touch the selection.</summary>
		public bool MergeCells
		{
			set
			{
				if (!Selected())
				{
					return;
				}
				ISheet sh = Sheet;
				CellRangeAddress r = new CellRangeAddress(current.Sy, current.Ey, current.Sx, current.Ex);
				// Runs backwards so removals do not shift regions not yet visited.
				for (int i = sh.NumMergedRegions - 1; i >= 0; i--)
				{
					if (sh.GetMergedRegion(i).Intersects(r))
					{
						// Refuses at the first overlap, before any merge has been removed.
						if (value && MergeCellAreaCheckMode)
						{
							ErrorNo = ErrorNo.MergeOverlap;
							return;
						}
						sh.RemoveMergedRegion(i);
					}
				}
				// A single cell is never merged.
				if (value && r.NumberOfCells > 1)
				{
					sh.AddMergedRegion(r);
				}
			}
		}

		/// <summary>The font colour as a number: the palette index (XlsxCore gives an RGB colour as ARGB).</summary>
		protected virtual int ColorOf(IFont f) => f.Color;

		public void GetFont(int fontNo, ref string fontName, ref double fontPoint, ref int fontColor, ref int fontStyle, ref int fontULine)
		{
			IFont f;
			try
			{
				// A font number that is out of range records InvalidArgument and leaves the refs
				// unchanged.
				f = Ok() ? Book.GetFontAt((short)fontNo) : null;
			}
			catch (Exception)
			{
				f = null;
				ErrorNo = ErrorNo.InvalidArgument;
			}
			if (f == null)
			{
				return;
			}
			fontName = f.FontName;
			fontPoint = f.FontHeightInPoints;
			fontColor = ColorOf(f);
			// Uses the same bits as FontStyle. Underline is reported separately.
			fontStyle = (f.IsBold ? 1 : 0) | (f.IsItalic ? 2 : 0) | (f.IsStrikeout ? 8 : 0);
			fontULine = (int)f.Underline & 0xF;
		}
	}
}

namespace JalvoRia.ExcelCreator.Xlsx
{
	using System.Drawing;
	using NPOI.SS.UserModel;
	using NPOI.XSSF.UserModel;
	using NPOI.OpenXmlFormats.Spreadsheet;
	using NPOI.XSSF.UserModel.Extensions;
	using BorderStyle = JalvoRia.ExcelCreator.BorderStyle;
	using NpoiBorderStyle = NPOI.SS.UserModel.BorderStyle;

	internal partial class XlsxCore
	{
		/// <summary>
		/// The colour's alpha is not kept.
		/// </summary>
		private static XSSFColor XssfColor(Color c) => new XSSFColor { RGB = new[] { c.R, c.G, c.B } };

		protected override IFont NewFont(IFont old)
		{
			XSSFFont f = (XSSFFont)base.NewFont(old), o = (XSSFFont)old;
			// The base copy takes only the indexed colour, so the RGB colour is copied here.
			if (o.GetXSSFColor() != null)
			{
				f.SetColor(o.GetXSSFColor());
			}
			return f;
		}

		/// <summary>A Color paints in RGB, an xlColor by palette index.</summary>
		protected override void Paint(ICellStyle s, int part, object color)
		{
			XSSFCellStyle x = (XSSFCellStyle)s;
			if (!(color is Color))
			{
				base.Paint(s, part, color);
			}
			else if (part < 4)
			{
				// part 0-3 maps to top, bottom, left, right.
				x.SetBorderColor(new[] { BorderSide.TOP, BorderSide.BOTTOM, BorderSide.LEFT, BorderSide.RIGHT }[part], XssfColor((Color)color));
			}
			else if (part == 4)
			{
				x.SetDiagonalBorderColor(XssfColor((Color)color));
			}
			else if (part == 5)
			{
				x.SetFillForegroundColor(XssfColor((Color)color));
			}
			else
			{
				x.SetFillBackgroundColor(XssfColor((Color)color));
			}
		}

		/// <summary>Style and flag on one registered copy of the border: NPOI's flag setter changes a shared border in place, and takes Forward for "\".</summary>
		protected override void Diagonal(ICellStyle s, int bit, NpoiBorderStyle n)
		{
			XSSFCellStyle x = (XSSFCellStyle)s;
			// Changes a copy, so other styles that use the same border stay as they are.
			CT_Border ct = x.GetCTBorder().Copy();
			if (n == NpoiBorderStyle.None)
			{
				ct.unsetDiagonal();
			}
			else
			{
				(ct.diagonal ?? ct.AddNewDiagonal()).style = (ST_BorderStyle)n;
			}
			if (bit == 1)
			{
				// Bit 1 ("\") is diagonalDown. The Specified flags make the flag be written.
				ct.diagonalDown = ct.diagonalDownSpecified = n != NpoiBorderStyle.None;
			}
			else
			{
				ct.diagonalUp = ct.diagonalUpSpecified = n != NpoiBorderStyle.None;
			}
			// PutBorder registers the copy and returns its index.
			x.GetCoreXf().borderId = (uint)((XSSFWorkbook)Book).GetStylesSource().PutBorder(new XSSFCellBorder(ct));
			x.GetCoreXf().applyBorder = true;
		}

		protected override int ColorOf(IFont f)
		{
			XSSFColor c = ((XSSFFont)f).GetXSSFColor();
			// An RGB colour comes back opaque. For example, 0x336699 returns 0xFF336699, which is
			// negative as an int. Otherwise the palette index is returned.
			return c != null && c.IsRGB ? Color.FromArgb(255, c.RGB[0], c.RGB[1], c.RGB[2]).ToArgb() : f.Color;
		}

		public int GetFormatNo(int x, int y) => Ok() ? StyleAt(x, y).DataFormat : 0;
		public Color FontColor { set { Font("C" + value.ToArgb(), f => ((XSSFFont)f).SetColor(XssfColor(value))); } }
		public xlColor FontColor2 { set { FontColorIndex(value); } }

		public Color BackColor
		{
			// ARGB bytes are in order a, r, g, b. No colour gives Color.Empty.
			get { byte[] a = ((TopStyle as XSSFCellStyle)?.FillBackgroundColorColor as XSSFColor)?.ARGB; return a == null ? Color.Empty : Color.FromArgb(a[0], a[1], a[2], a[3]); }
			set { Fill(6, value); }
		}

		public xlColor BackColor2
		{
			get { return BackIndex; }
			set { Fill(6, value); }
		}

		public Color ForeColor { set { Fill(5, value); } }
		public xlColor ForeColor2 { set { Fill(5, value); } }
		public void LineTop(BorderStyle borderStyle, xlColor borderColor) => Line(1, borderStyle, borderColor);
		public void LineTop(BorderStyle borderStyle, Color borderColor) => Line(1, borderStyle, borderColor);
		public void LineBottom(BorderStyle borderStyle, xlColor borderColor) => Line(2, borderStyle, borderColor);
		public void LineBottom(BorderStyle borderStyle, Color borderColor) => Line(2, borderStyle, borderColor);
		public void LineLeft(BorderStyle borderStyle, xlColor borderColor) => Line(4, borderStyle, borderColor);
		public void LineLeft(BorderStyle borderStyle, Color borderColor) => Line(4, borderStyle, borderColor);
		public void LineRight(BorderStyle borderStyle, xlColor borderColor) => Line(8, borderStyle, borderColor);
		public void LineRight(BorderStyle borderStyle, Color borderColor) => Line(8, borderStyle, borderColor);
		public void LineLeftUp(BorderStyle borderStyle, xlColor borderColor) => Line(16, borderStyle, borderColor);
		public void LineLeftUp(BorderStyle borderStyle, Color borderColor) => Line(16, borderStyle, borderColor);
		public void LineRightUp(BorderStyle borderStyle, xlColor borderColor) => Line(32, borderStyle, borderColor);
		public void LineRightUp(BorderStyle borderStyle, Color borderColor) => Line(32, borderStyle, borderColor);
		public void Box(BorderStyle borderStyle, BoxType boxType, xlColor borderColor) => Box(borderStyle, boxType, (object)borderColor);
		public void Box(BorderStyle borderStyle, BoxType boxType, Color borderColor) => Box(borderStyle, boxType, (object)borderColor);
	}
}

namespace JalvoRia.ExcelCreator.Xls
{
	using AttrType = JalvoRia.Xls.AttrType;

	internal partial class XlsCore
	{
		/// <summary>The line style of a BorderStyle with an xlColor added to it, and that colour.</summary>
		private static BorderStyle StyleOf(BorderStyle v) => (BorderStyle)((int)v & ~0xFF);
		/// <summary>
		/// For example, 0x0108 gives colour 8 and style 0x0100.
		/// </summary>
		private static xlColor ColorOf(BorderStyle v) => (xlColor)((int)v & 0xFF);
		private void Line(int sides, BorderStyle v) => Line(sides, StyleOf(v), ColorOf(v));

		public int GetAttrDetails(AttrType attrType) => TopStyle?.DataFormat ?? 0;
		public xlColor FontColor { set { FontColorIndex(value); } }

		public xlColor BackColor
		{
			get { return BackIndex; }
			set { Fill(6, value); }
		}

		public xlColor ForeColor { set { Fill(5, value); } }
		public BorderStyle LineTop { set { Line(1, value); } }
		public BorderStyle LineBottom { set { Line(2, value); } }
		public BorderStyle LineLeft { set { Line(4, value); } }
		public BorderStyle LineRight { set { Line(8, value); } }
		public BorderStyle LineLeftUp { set { Line(16, value); } }
		public BorderStyle LineRightUp { set { Line(32, value); } }
		public void Box(BorderStyle borderStyle, BoxType boxType) => Box(StyleOf(borderStyle), boxType, ColorOf(borderStyle));
	}
}
