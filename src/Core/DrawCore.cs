/*
 * Places pictures, lines, shapes and text boxes on a sheet for both the .xlsx and .xls cores. Each
 * public Add method checks the selection (the .xls ones switch sheet through Start), turns the
 * selection plus pixel offsets into an anchor with Place, and creates the shape in the sheet's
 * single drawing container. The shared static Paint and Rich then style it. Place leaves the unit
 * of the in-cell offset to each core's AnchorOffset: EMU for .xlsx, fractions of the cell for
 * .xls. Each core has its own DrawValue, which it turns into Paint's arguments or writes straight
 * into DrawingML or Escher properties.
 */
namespace JalvoRia.ExcelCreator
{
	using System;
	using System.IO;
	using NPOI.SS.UserModel;
	using NPOI.Util;

	internal abstract partial class NpoiCore
	{
		/// <summary>px pixels in a cell cellPx wide (x) or high, in anchor units.</summary>
		protected abstract int AnchorOffset(int px, double cellPx, bool x);

		/// <summary>
		/// Reuses the sheet's drawing container once it exists, so every shape of a sheet lands in
		/// the same one.
		/// </summary>
		protected IDrawing Drawing => Sheet.DrawingPatriarch ?? Sheet.CreateDrawingPatriarch();

		/// <summary>
		/// Switches sheet only for a sheetNo above 0 and a valid selection; 0 or less draws on the
		/// current sheet. Callers stop unless ErrorNo is still OK.
		/// </summary>
		protected bool Start(int sheetNo)
		{
			if (Selected() && sheetNo > 0)
			{
				SheetNo = sheetNo;
			}
			return ErrorNo == ErrorNo.OK;
		}

		/// <summary>
		/// A column's width as the sheet reports it, or a row's height converted from points at
		/// 96/72, so a 15 pt row is 20 px.
		/// </summary>
		double CellPx(int i, bool x) => x ? Sheet.GetColumnWidthInPixels(i) : HeightOf(i) * Units.PIXEL_DPI / Units.POINT_DPI;

		/// <summary>Anchors a drawing (pixels) from the selection's top-left corner + (sxoff, syoff) to its bottom-right corner
		/// + (exoff, eyoff), or width x height from the start when above 0; rowOffset rows lower.</summary>
		protected IClientAnchor Place(int sxoff, int syoff, int exoff, int eyoff, int width, int height, int rowOffset)
		{
			int r = current.Sy + rowOffset;
			// Pairs of (cell, pixel offset) for start column, start row, end column, end row.
			// Without a width the end is the left edge of the column after Ex, plus exoff; with
			// one it is Sx plus sxoff + width, so sxoff 10 and width 100 give offset 110, carried
			// on below. Rows work the same way.
			int[] v = { current.Sx, sxoff, r, syoff, width > 0 ? current.Sx : current.Ex + 1, width > 0 ? sxoff + width : exoff, height > 0 ? r : current.Ey + 1 + rowOffset, height > 0 ? syoff + height : eyoff };
			for (int i = 0; i < 8; i += 2)
			{
				bool x = i % 4 == 0;
				// Carries an offset past the cell's end into later cells: in 64 px columns, offset
				// 150 becomes 86 one column on, then 22 two columns on.
				while (v[i + 1] >= (int)CellPx(v[i], x))
				{
					v[i + 1] -= (int)CellPx(v[i]++, x);
				}
				// A negative offset walks back into earlier cells, stopping at cell 0, where the
				// rest is clamped to 0.
				while (v[i + 1] < 0 && v[i] > 0)
				{
					v[i + 1] += (int)CellPx(--v[i], x);
				}
				// Converts the in-cell pixel offset to the core's anchor unit, using the size of
				// the cell it ended in.
				v[i + 1] = AnchorOffset(Math.Max(v[i + 1], 0), CellPx(v[i], x), x);
			}
			return Drawing.CreateAnchor(v[1], v[3], v[5], v[7], v[0], v[2], v[4], v[6]);
		}

		/// <summary>Colours 0xRRGGBB, width in the core's unit.</summary>
		protected static void Paint(IShape s, bool noLine, int line, double width, int dash, bool noFill, int fill)
		{
			// Splits 0xRRGGBB into bytes: 0x336699 gives 0x33, 0x66, 0x99.
			s.SetLineStyleColor(line >> 16 & 255, line >> 8 & 255, line & 255);
			// A width of 0 or less keeps the current line width.
			s.LineWidth = width > 0 ? width : s.LineWidth;
			s.LineStyle = noLine ? LineStyle.None : (LineStyle)dash;
			s.IsNoFill = noFill;
			s.SetFillColor(fill >> 16 & 255, fill >> 8 & 255, fill & 255);
		}

		/// <summary>point 1/100 pt, style 1 bold, 2 italic, 4 underline, 8 strikeout.</summary>
		protected static T Rich<T>(T text, IFont f, string name, int point, int style, int uline) where T : IRichTextString
		{
			f.FontName = string.IsNullOrEmpty(name) ? f.FontName : name;
			// point is in hundredths, so 1050 becomes 10.5 pt.
			f.FontHeightInPoints = point / 100.0;
			f.IsBold = (style & 1) != 0;
			f.IsItalic = (style & 2) != 0;
			// A non-zero uline wins; otherwise style bit 4 gives 1 and its absence 0.
			f.Underline = (FontUnderlineType)(uline != 0 ? uline : style >> 2 & 1);
			f.IsStrikeout = (style & 8) != 0;
			text.ApplyFont(f);
			return text;
		}

		/// <summary>PNG or JPEG, by its first byte or extension.</summary>
		protected void Picture(string fileName, int sxoff, int syoff, int exoff, int eyoff, int width, int height, int rowOffset, int sheetNo)
		{
			if (!Start(sheetNo))
			{
				return;
			}
			if (!File.Exists(fileName))
			{
				ErrorNo = ErrorNo.FileNotFound;
				return;
			}
			byte[] data = File.ReadAllBytes(fileName);
			string ext = Path.GetExtension(fileName).ToLowerInvariant();
			// Only the first byte is read; a file of 0 or 1 bytes goes by extension alone.
			int head = data.Length > 1 ? data[0] : 0;
			// The first byte decides before the name: 0x89 is PNG, 0xFF JPEG, so a .png starting
			// with 0xFF loads as JPEG. Any other first byte falls back to .png, .jpg or .jpeg.
			PictureType type = head == 0x89 || head != 0xFF && ext == ".png" ? PictureType.PNG : head == 0xFF || ext is ".jpg" or ".jpeg" ? PictureType.JPEG : PictureType.None;
			if (type == PictureType.None)
			{
				ErrorNo = ErrorNo.InvalidFileFormat;
				return;
			}
			// The data is added to the workbook, then anchored over the selection by Place.
			Drawing.CreatePicture(Place(sxoff, syoff, exoff, eyoff, width, height, rowOffset), Book.AddPicture(data, type));
		}
	}
}

namespace JalvoRia.ExcelCreator.Xlsx
{
	using NPOI.HSSF.Record;
	using NPOI.OpenXmlFormats.Dml;
	using NPOI.SS.UserModel;
	using NPOI.Util;
	using NPOI.XSSF.UserModel;
	using Sp = NPOI.OpenXmlFormats.Dml.Spreadsheet;

	/// <summary>XlsxCore's drawing settings: colours ARGB, lineWeight EMU (0: default), lineStyle 0x(compound)(dash),
	/// arrows 0x(length &lt;&lt; 2 | width)(kind).</summary>
	internal struct DrawValue
	{
		public int lineColor;
		public int lineWeight;
		/// <summary>
		/// Low nibble indexes Dash, high nibble is the compound type: 0x32 gives Dash[2] and
		/// compound 3.
		/// </summary>
		public int lineStyle;
		/// <summary>
		/// Bits 0-3 the end kind, 4-5 its width, 6-7 its length.
		/// </summary>
		public int arrowTypeS;
		public int arrowTypeE;
		public int fillColor;
		public string fontName;
		public int fontPoint;
		public int fontColor;
		public int fontStyle;
		public int fontULine;
		public int textAnchor;
		public int textVertical;
		public int textAlign;
		public bool isNoFill;
		public bool islnNoFill;
	}

	internal partial class XlsxCore
	{
		/// <summary>DrawingML's dash for each lineStyle dash, the one .xls draws.</summary>
		static readonly int[] Dash = { 0, 0, 9, 8, 2, 4, 3, 5, 6, 0, 9, 0, 0, 0, 0, 0 };

		/// <summary>
		/// Top byte 8 marks a palette index, held in the low byte, rather than a colour.
		/// </summary>
		public bool IsIndex(int color) => color >> 24 == 8;
		public uint GetColorPal(int color) => (uint)(color & 0xFF);

		/// <summary>NPOI's default palette colour as 0x00BBGGRR.</summary>
		public uint GetPalette(int index)
		{
			// An index the default palette lacks gives black.
			byte[] c = new PaletteRecord().GetColor((short)index) ?? new byte[3];
			// Byte 0, red, goes lowest: {255, 0, 0} gives 0x0000FF.
			return (uint)(c[2] << 16 | c[1] << 8 | c[0]);
		}

		/// <summary>EMU.</summary>
		protected override int AnchorOffset(int px, double cellPx, bool x) => px * Units.EMU_PER_PIXEL;

		/// <summary>
		/// Runs the shared Paint, then sets the preset dash, keeps only one of fill and noFill, and
		/// applies compound type and a no-fill line. Returns the line properties so AddLine can set
		/// arrow ends.
		/// </summary>
		CT_LineProperties Paint(XSSFShape s, Sp.CT_ShapeProperties sp, DrawValue d)
		{
			// At 12700 EMU a point, lineWeight 25400 is 2 pt and 0 keeps the width. Dash 0 is
			// passed because the preset dash is set next.
			Paint(s, false, d.lineColor, d.lineWeight / (double)Units.EMU_PER_POINT, 0, d.isNoFill, d.fillColor);
			sp.ln.prstDash = new CT_PresetLineDashProperties { val = (ST_PresetLineDashVal)Dash[d.lineStyle & 0xF] };
			if (d.isNoFill)
			{
				sp.solidFill = null;
			}
			else
			{
				sp.noFill = null; // NPOI's IsNoFill setter adds it even for false
			}
			// Only high nibbles above 1 set a compound type; 0 and 1 keep NPOI's.
			if (d.lineStyle >> 4 > 1)
			{
				s.CompoundLineType = (CompoundLineType)(d.lineStyle >> 4 & 0xF);
			}
			// Swaps the line's solid fill for noFill, hiding the line whatever its colour.
			if (d.islnNoFill)
			{
				sp.ln.solidFill = null;
				sp.ln.noFill = new CT_NoFillProperties();
			}
			return sp.ln;
		}

		/// <summary>
		/// 0x52 gives kind 2, width 1, length 1.
		/// </summary>
		static CT_LineEndProperties Arrow(int a) => new CT_LineEndProperties { type = (ST_LineEndType)(a & 0xF), w = (ST_LineEndWidth)(a >> 4 & 3), len = (ST_LineEndLength)(a >> 6 & 3) };

		public void AddImage(string fileName, int sxoff, int syoff, int exoff, int eyoff, int width, int height, DrawValue drawValue, int rowOffset, int sheetNo, string name) => Picture(fileName, sxoff, syoff, exoff, eyoff, width, height, rowOffset, sheetNo);

		/// <summary>
		/// No sheet switch here; draws on the current sheet.
		/// </summary>
		public void AddLine(int shapeType, int sxoff, int syoff, int exoff, int eyoff, int width, int height, DrawValue drawValue, int rowOffset)
		{
			if (Selected())
			{
				XSSFConnector c = ((XSSFDrawing)Drawing).CreateConnector((XSSFClientAnchor)Place(sxoff, syoff, exoff, eyoff, width, height, rowOffset));
				c.ShapeType = (ST_ShapeType)shapeType;
				CT_LineProperties ln = Paint(c, c.GetCTConnector().spPr, drawValue);
				ln.headEnd = Arrow(drawValue.arrowTypeS);
				ln.tailEnd = Arrow(drawValue.arrowTypeE);
			}
		}

		XSSFSimpleShape Simple(XSSFSimpleShape s, int shapeType, DrawValue d)
		{
			// shapeType 0 or less keeps the type NPOI gave the new shape.
			s.ShapeType = shapeType > 0 ? shapeType : s.ShapeType;
			Paint(s, s.GetCTShape().spPr, d);
			return s;
		}

		public void AddShape(int shapeType, int sxoff, int syoff, int exoff, int eyoff, int width, int height, DrawValue drawValue, int rowOffset)
		{
			if (Selected())
			{
				Simple(((XSSFDrawing)Drawing).CreateSimpleShape((XSSFClientAnchor)Place(sxoff, syoff, exoff, eyoff, width, height, rowOffset)), shapeType, drawValue);
			}
		}

		public void AddTextBox(int shapeType, string text, int sxoff, int syoff, int exoff, int eyoff, int width, int height, DrawValue d, int rowOffset)
		{
			if (!Selected())
			{
				return;
			}
			XSSFSimpleShape t = Simple(((XSSFDrawing)Drawing).CreateTextbox(Place(sxoff, syoff, exoff, eyoff, width, height, rowOffset)), shapeType, d);
			// The colour takes fontColor's low three bytes as RGB, leaving out the top byte.
			XSSFFont f = new XSSFFont();
			f.SetColor(new XSSFColor(new[] { (byte)(d.fontColor >> 16), (byte)(d.fontColor >> 8), (byte)d.fontColor }));
			t.SetText(Rich(new XSSFRichTextString(text ?? ""), f, d.fontName, d.fontPoint, d.fontStyle, d.fontULine));
			t.VerticalAlignment = (VerticalAlignment)d.textAnchor;
			CT_TextBodyProperties p = t.GetCTShape().txBody.bodyPr;
			p.vert = (ST_TextVerticalType)new[] { 0, 2, 1, 0, 3 }[d.textVertical]; // as .xls; NPOI's TextDirection setter is one off
			p.vertSpecified = true;
			// Every paragraph gets the same alignment, one above textAlign.
			t.TextParagraphs.ForEach(p => p.TextAlign = (TextAlign)(d.textAlign + 1));
		}
	}
}

namespace JalvoRia.ExcelCreator.Xls
{
	using System.Reflection;
	using NPOI.DDF;
	using NPOI.HSSF.Record;
	using NPOI.HSSF.UserModel;
	using NPOI.SS.UserModel;

	/// <summary>XlsCore's drawing settings: colours 0x00RRGGBB or 0x08000000 | palette index, lineWeight EMU,
	/// lineStyle, lineDash, arrows, textVertical escher values.</summary>
	internal class DrawValue
	{
		public uint lineColor;
		public uint lineWeight;
		public ushort lineStyle;
		public ushort lineDash;
		public ushort arrowStyleS;
		public ushort arrowSizeS;
		public ushort arrowStyleE;
		public ushort arrowSizeE;
		public uint fillColor;
		public string fontName;
		public int fontPoint;
		public int fontColor;
		public int fontStyle;
		public int fontULine;
		public ushort textAnchor;
		public ushort textVertical;
		public ushort textAlign;
		public bool isNoFill;
		public bool islnNoFill;
	}

	internal partial class XlsCore
	{
		/// <summary>1/1024 of the column width, 1/256 of the row height.</summary>
		protected override int AnchorOffset(int px, double cellPx, bool x) => cellPx > 0 ? (int)(px * (x ? 1024 : 256) / cellPx) : 0;

		HSSFPatriarch Patriarch => (HSSFPatriarch)Drawing;

		HSSFPalette Palette => ((HSSFWorkbook)Book).GetCustomPalette();

		/// <summary>
		/// Returns 0xRRGGBB: 0x00336699 comes back unchanged, 0x0800000A takes palette entry 10,
		/// and an index the palette lacks gives black.
		/// </summary>
		int Rgb(uint c)
		{
			byte[] p = c >> 24 != 8 ? new[] { (byte)(c >> 16), (byte)(c >> 8), (byte)c } : Palette.GetColor((short)(c & 0xFF))?.RGB ?? new byte[3];
			return p[0] << 16 | p[1] << 8 | p[2];
		}

		/// <summary>Escher properties id, id + 1, ...</summary>
		static void Escher(HSSFShape s, short id, params int[] values)
		{
			// Gets the options record through HSSFShape's non-public GetOptRecord, then writes
			// values[i] under id + i, so the ids must run in the order the values are given.
			EscherOptRecord o = (EscherOptRecord)typeof(HSSFShape).GetMethod("GetOptRecord", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(s, null);
			for (int i = 0; i < values.Length; i++)
			{
				o.SetEscherProperty(new EscherSimpleProperty((short)(id + i), values[i]));
			}
		}

		void Paint(HSSFShape s, DrawValue d)
		{
			// islnNoFill or lineDash 0xFF hides the line; colours go through Rgb, lineWeight in as
			// EMU.
			Paint(s, d.islnNoFill || d.lineDash == 0xFF, Rgb(d.lineColor), d.lineWeight, d.lineDash, d.isNoFill, Rgb(d.fillColor));
			Escher(s, EscherProperties.LINESTYLE__LINESTYLE, d.lineStyle);
		}

		public void AddImage(string fileName, int sxoff, int syoff, int exoff, int eyoff, int width, int height, DrawValue drawValue, int rowOffset, int sheetNo) => Picture(fileName, sxoff, syoff, exoff, eyoff, width, height, rowOffset, sheetNo);

		/// <summary>shapeType: escher (type &lt;&lt; 4) | 2.</summary>
		public void AddShape(int shapeType, int sxoff, int syoff, int exoff, int eyoff, int width, int height, DrawValue drawValue, int rowOffset, int sheetNo)
		{
			// A failed Start leaves ErrorNo set, so the next check skips drawing on either error.
			if (Start(sheetNo) && shapeType < 0)
			{
				ErrorNo = ErrorNo.InvalidArgument;
			}
			if (ErrorNo == ErrorNo.OK)
			{
				HSSFSimpleShape s = Patriarch.CreateSimpleShape((HSSFClientAnchor)Place(sxoff, syoff, exoff, eyoff, width, height, rowOffset));
				// Drops the low nibble: 322, that is (20 << 4) | 2, gives type 20.
				s.ShapeType = shapeType >> 4;
				Paint(s, drawValue);
			}
		}

		/// <summary>Arrow width size % 3, length size / 3.</summary>
		public void AddLine(int shapeType, int sxoff, int syoff, int exoff, int eyoff, int width, int height, DrawValue d, int rowOffset, int sheetNo)
		{
			AddShape(shapeType, sxoff, syoff, exoff, eyoff, width, height, d, rowOffset, sheetNo);
			if (ErrorNo == ErrorNo.OK)
			{
				// The last child is the shape AddShape just made. Values fill consecutive ids from
				// the start arrowhead; arrowSizeS 5 gives width 2, length 1.
				Escher(Patriarch.Children[^1], EscherProperties.LINESTYLE__LINESTARTARROWHEAD, d.arrowStyleS, d.arrowStyleE, d.arrowSizeS % 3, d.arrowSizeS / 3, d.arrowSizeE % 3, d.arrowSizeE / 3);
			}
		}

		/// <summary>A rectangle: HSSF fixes a text box's shape.</summary>
		public void AddTextBox(int shapeType, string text, int sxoff, int syoff, int exoff, int eyoff, int width, int height, DrawValue d, int rowOffset, int sheetNo)
		{
			if (!Start(sheetNo))
			{
				return;
			}
			HSSFTextbox t = (HSSFTextbox)Patriarch.CreateTextbox(Place(sxoff, syoff, exoff, eyoff, width, height, rowOffset));
			Paint(t, d);
			IFont f = Book.CreateFont();
			int c = Rgb((uint)d.fontColor);
			// The font takes a palette index, so the RGB goes to the nearest palette colour.
			f.Color = Palette.FindSimilarColor((byte)(c >> 16), (byte)(c >> 8), (byte)c).Indexed;
			t.String = Rich(new HSSFRichTextString(text ?? ""), f, d.fontName, d.fontPoint, d.fontStyle, d.fontULine);
			// textAnchor counts from 0, NPOI's vertical alignment from 1.
			t.VerticalAlignment = (VerticalTextAlignment)(d.textAnchor + 1);
			t.HorizontalAlignment = (HorizontalTextAlignment)(d.textAlign > 4 ? 1 : d.textAlign);
			Escher(t, EscherProperties.TEXT__TEXTFLOW, d.textVertical);
		}
	}
}
