namespace JalvoRia.ExcelCreator
{
	using System;
	using System.IO;
	using NPOI.SS.UserModel;

	internal abstract partial class NpoiCore
	{
		/// <summary>The anchor offset of px pixels inside a cell cellPx pixels wide (x) or high.</summary>
		protected abstract int AnchorOffset(int px, double cellPx, bool x);

		protected IDrawing Drawing => Sheet.DrawingPatriarch ?? (IDrawing)Sheet.CreateDrawingPatriarch();

		/// <summary>Starts a drawing call: selects sheet sheetNo when it is above 0.</summary>
		protected bool Start(int sheetNo)
		{
			if (Ok() && sheetNo > 0)
			{
				SheetNo = sheetNo;
			}
			return ErrorNo == ErrorNo.OK;
		}

		double CellPx(int i, bool x) => x ? Sheet.GetColumnWidthInPixels(i) : (Sheet.GetRow(i)?.HeightInPoints ?? Sheet.DefaultRowHeightInPoints) * 96 / 72;

		/// <summary>Moves a cell index and a pixel offset until the offset lies inside that cell.</summary>
		void Walk(ref int i, ref int px, bool x)
		{
			for (int w; px >= (w = (int)Math.Round(CellPx(i, x))) && i < (x ? 16383 : 1048575); i++)
			{
				px -= w;
			}
			while (px < 0 && i > 0)
			{
				px += (int)Math.Round(CellPx(--i, x));
			}
			px = Math.Max(px, 0);
		}

		/// <summary>Places a drawing, in pixels: from the selection's top-left corner moved by (sxoff, syoff) to its bottom-right
		/// corner moved by (exoff, eyoff), or width x height from the start when those are above 0; rowOffset rows lower.</summary>
		protected IClientAnchor Place(int sxoff, int syoff, int exoff, int eyoff, int width, int height, int rowOffset)
		{
			int c1 = b.Sx, r1 = b.Sy + rowOffset, c2 = width > 0 ? c1 : b.Ex + 1, r2 = height > 0 ? r1 : b.Ey + 1 + rowOffset;
			int x2 = width > 0 ? sxoff + width : exoff, y2 = height > 0 ? syoff + height : eyoff;
			Walk(ref c1, ref sxoff, true);
			Walk(ref r1, ref syoff, false);
			Walk(ref c2, ref x2, true);
			Walk(ref r2, ref y2, false);
			IClientAnchor a = Book.GetCreationHelper().CreateClientAnchor();
			a.Col1 = c1;
			a.Row1 = r1;
			a.Col2 = c2;
			a.Row2 = r2;
			a.Dx1 = AnchorOffset(sxoff, CellPx(c1, true), true);
			a.Dy1 = AnchorOffset(syoff, CellPx(r1, false), false);
			a.Dx2 = AnchorOffset(x2, CellPx(c2, true), true);
			a.Dy2 = AnchorOffset(y2, CellPx(r2, false), false);
			return a;
		}

		/// <summary>Sets a shape's line (colour 0xRRGGBB, width in the core's unit, NPOI dash) and fill (colour 0xRRGGBB).</summary>
		protected static void Paint(IShape s, bool noLine, int line, double width, int dash, bool noFill, int fill)
		{
			s.SetLineStyleColor(line >> 16 & 255, line >> 8 & 255, line & 255);
			if (width > 0)
			{
				s.LineWidth = width;
			}
			s.LineStyle = noLine ? LineStyle.None : (LineStyle)dash;
			s.IsNoFill = noFill;
			s.SetFillColor(fill >> 16 & 255, fill >> 8 & 255, fill & 255);
		}

		/// <summary>Embeds a PNG or JPEG file (known by its first bytes, else by its extension) placed like the shapes.</summary>
		protected IPicture Picture(string fileName, int sxoff, int syoff, int exoff, int eyoff, int width, int height, int rowOffset, int sheetNo)
		{
			if (!Start(sheetNo))
			{
				return null;
			}
			if (!File.Exists(fileName))
			{
				ErrorNo = ErrorNo.FileNotFound;
				return null;
			}
			byte[] data = File.ReadAllBytes(fileName);
			string ext = Path.GetExtension(fileName).ToLowerInvariant();
			bool png = data.Length > 3 && data[0] == 0x89 && data[1] == 'P', jpeg = data.Length > 2 && data[0] == 0xFF && data[1] == 0xD8;
			if (!png && !jpeg && ext != ".png" && ext != ".jpg" && ext != ".jpeg")
			{
				ErrorNo = ErrorNo.InvalidFileFormat;
				return null;
			}
			int index = Book.AddPicture(data, png || !jpeg && ext == ".png" ? PictureType.PNG : PictureType.JPEG);
			return Drawing.CreatePicture(Place(sxoff, syoff, exoff, eyoff, width, height, rowOffset), index);
		}
	}
}

namespace JalvoRia.ExcelCreator.Xlsx
{
	using NPOI.HSSF.Record;
	using NPOI.OpenXmlFormats.Dml;
	using NPOI.SS.UserModel;
	using NPOI.XSSF.UserModel;
	using SixLabors.ImageSharp.PixelFormats;

	/// <summary>Drawing settings that CoreComponent fills for XlsxCore; colours are ARGB, lineWeight in EMU (0: default),
	/// lineStyle 0x(compound)(dash), arrows 0x(length 0-2 &lt;&lt; 2 | width 0-2)(kind), fontPoint in 1/100 pt.</summary>
	internal struct DrawValue
	{
		public int lineColor;
		public int lineWeight;
		public int lineStyle;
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
		static readonly int[] Dash = { 0, 0, 3, 2, 6, 8, 7, 9, 10, 0, 3, 0, 0, 0, 0, 0 };
		static readonly TextDirection[] Direction = { TextDirection.HORIZONTAL, TextDirection.VERTICAL, TextDirection.VERTICAL, TextDirection.VERTICAL_270, TextDirection.STACKED };

		public bool IsIndex(int color) => (color >> 24 & 0xFF) == 8;
		public uint GetColorPal(int color) => (uint)(color & 0xFF);

		/// <summary>A colour of NPOI's default palette as 0x00BBGGRR (black when the index has none).</summary>
		public uint GetPalette(int index)
		{
			byte[] c = new PaletteRecord().GetColor((short)index) ?? new byte[3];
			return (uint)(c[2] << 16 | c[1] << 8 | c[0]);
		}

		/// <summary>EMU.</summary>
		protected override int AnchorOffset(int px, double cellPx, bool x) => px * 9525;

		XSSFDrawing XDrawing => (XSSFDrawing)Drawing;

		XSSFClientAnchor XPlace(int sxoff, int syoff, int exoff, int eyoff, int width, int height, int rowOffset) => (XSSFClientAnchor)Place(sxoff, syoff, exoff, eyoff, width, height, rowOffset);

		CT_LineProperties Paint(XSSFShape s, NPOI.OpenXmlFormats.Dml.Spreadsheet.CT_ShapeProperties sp, DrawValue d)
		{
			Paint(s, false, d.lineColor, d.lineWeight / 12700.0, Dash[d.lineStyle & 0xF], d.isNoFill, d.fillColor);
			if (d.lineStyle >> 4 > 1)
			{
				s.CompoundLineType = (CompoundLineType)(d.lineStyle >> 4 & 0xF);
			}
			if (d.islnNoFill)
			{
				sp.ln.solidFill = null;
				sp.ln.noFill = new CT_NoFillProperties();
			}
			return sp.ln;
		}

		static CT_LineEndProperties Arrow(int a) => new CT_LineEndProperties { type = (ST_LineEndType)(a & 0xF), w = (ST_LineEndWidth)(a >> 4 & 3), len = (ST_LineEndLength)(a >> 6 & 3) };

		public void AddImage(string fileName, int sxoff, int syoff, int exoff, int eyoff, int width, int height, DrawValue drawValue, int rowOffset, int sheetNo, string name)
		{
			XSSFPicture p = (XSSFPicture)Picture(fileName, sxoff, syoff, exoff, eyoff, width, height, rowOffset, sheetNo);
			if (p != null && !string.IsNullOrEmpty(name))
			{
				p.GetCTPicture().nvPicPr.cNvPr.name = name;
			}
		}

		public void AddLine(int shapeType, int sxoff, int syoff, int exoff, int eyoff, int width, int height, DrawValue drawValue, int rowOffset)
		{
			if (Start(0))
			{
				XSSFConnector c = XDrawing.CreateConnector(XPlace(sxoff, syoff, exoff, eyoff, width, height, rowOffset));
				c.ShapeType = (ST_ShapeType)shapeType;
				CT_LineProperties ln = Paint(c, c.GetCTConnector().spPr, drawValue);
				ln.headEnd = Arrow(drawValue.arrowTypeS);
				ln.tailEnd = Arrow(drawValue.arrowTypeE);
			}
		}

		public void AddShape(int shapeType, int sxoff, int syoff, int exoff, int eyoff, int width, int height, DrawValue drawValue, int rowOffset)
		{
			if (Start(0))
			{
				XSSFSimpleShape s = XDrawing.CreateSimpleShape(XPlace(sxoff, syoff, exoff, eyoff, width, height, rowOffset));
				s.ShapeType = shapeType;
				Paint(s, s.GetCTShape().spPr, drawValue);
			}
		}

		/// <summary>A text box of shapeType (a rectangle when it is 0) with text in one font.</summary>
		public void AddTextBox(int shapeType, string text, int sxoff, int syoff, int exoff, int eyoff, int width, int height, DrawValue d, int rowOffset)
		{
			if (!Start(0))
			{
				return;
			}
			XSSFTextBox t = (XSSFTextBox)XDrawing.CreateTextbox(XPlace(sxoff, syoff, exoff, eyoff, width, height, rowOffset));
			if (shapeType > 0)
			{
				t.ShapeType = shapeType;
			}
			Paint(t, t.GetCTShape().spPr, d);
			t.SetText(text ?? "");
			t.VerticalAlignment = (VerticalAlignment)d.textAnchor;
			t.TextDirection = Direction[d.textVertical];
			foreach (XSSFTextParagraph p in t.TextParagraphs)
			{
				p.TextAlign = (TextAlign)(d.textAlign + 1);
				foreach (XSSFTextRun r in p.TextRuns)
				{
					if (!string.IsNullOrEmpty(d.fontName))
					{
						r.SetFont(d.fontName);
					}
					r.FontSize = d.fontPoint / 100.0;
					r.FontColor = new Rgb24((byte)(d.fontColor >> 16), (byte)(d.fontColor >> 8), (byte)d.fontColor);
					r.IsBold = (d.fontStyle & 1) != 0;
					r.IsItalic = (d.fontStyle & 2) != 0;
					r.IsUnderline = (d.fontStyle & 4) != 0 || d.fontULine != 0;
					r.IsStrikethrough = (d.fontStyle & 8) != 0;
				}
			}
		}
	}
}

namespace JalvoRia.ExcelCreator.Xls
{
	using System.Reflection;
	using NPOI.DDF;
	using NPOI.HSSF.Record;
	using NPOI.HSSF.UserModel;
	using NPOI.HSSF.Util;
	using NPOI.SS.UserModel;

	/// <summary>Drawing settings that CoreComponent fills for XlsCore; colours are 0x00RRGGBB or 0x08000000 | palette index,
	/// lineWeight in EMU, lineStyle/lineDash/arrows/textVertical as escher values, textAnchor 0-2 (top, middle, bottom).</summary>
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

		/// <summary>0x00RRGGBB of a drawing colour, looking up the book's palette for 0x08000000 | index.</summary>
		int Rgb(uint c)
		{
			if (c >> 24 != 8)
			{
				return (int)(c & 0xFFFFFF);
			}
			byte[] p = Palette.GetColor((short)(c & 0xFF))?.RGB ?? new byte[3];
			return p[0] << 16 | p[1] << 8 | p[2];
		}

		/// <summary>Sets escher properties that HSSF's API does not reach.</summary>
		static void Escher(HSSFShape s, params short[] idValue)
		{
			EscherOptRecord o = (EscherOptRecord)typeof(HSSFShape).GetMethod("GetOptRecord", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(s, null);
			for (int i = 0; i < idValue.Length; i += 2)
			{
				o.SetEscherProperty(new EscherSimpleProperty(idValue[i], idValue[i + 1]));
			}
		}

		HSSFClientAnchor Place(int sxoff, int syoff, int exoff, int eyoff, int width, int height, int rowOffset, int sheetNo, int shapeType)
		{
			if (Start(sheetNo) && shapeType < 0)
			{
				ErrorNo = ErrorNo.InvalidArgument;
			}
			return ErrorNo == ErrorNo.OK ? (HSSFClientAnchor)Place(sxoff, syoff, exoff, eyoff, width, height, rowOffset) : null;
		}

		void Paint(HSSFShape s, DrawValue d)
		{
			Paint(s, d.islnNoFill || d.lineDash == 0xFF, Rgb(d.lineColor), d.lineWeight, d.lineDash, d.isNoFill, Rgb(d.fillColor));
			Escher(s, EscherProperties.LINESTYLE__LINESTYLE, (short)d.lineStyle);
		}

		public void AddImage(string fileName, int sxoff, int syoff, int exoff, int eyoff, int width, int height, DrawValue drawValue, int rowOffset, int sheetNo) => Picture(fileName, sxoff, syoff, exoff, eyoff, width, height, rowOffset, sheetNo);
		public void AddLine(int shapeType, int sxoff, int syoff, int exoff, int eyoff, int width, int height, DrawValue drawValue, int rowOffset, int sheetNo) => Shape(shapeType, Place(sxoff, syoff, exoff, eyoff, width, height, rowOffset, sheetNo, shapeType), drawValue, true);
		public void AddShape(int shapeType, int sxoff, int syoff, int exoff, int eyoff, int width, int height, DrawValue drawValue, int rowOffset, int sheetNo) => Shape(shapeType, Place(sxoff, syoff, exoff, eyoff, width, height, rowOffset, sheetNo, shapeType), drawValue, false);

		/// <summary>A shape of escher options word shapeType ((type &lt;&lt; 4) | 2); a line also takes the arrows (width = size % 3, length = size / 3).</summary>
		void Shape(int shapeType, HSSFClientAnchor a, DrawValue d, bool line)
		{
			if (a == null)
			{
				return;
			}
			HSSFSimpleShape s = Patriarch.CreateSimpleShape(a);
			s.ShapeType = shapeType >> 4;
			Paint(s, d);
			if (line)
			{
				Escher(s, EscherProperties.LINESTYLE__LINESTARTARROWHEAD, (short)d.arrowStyleS, EscherProperties.LINESTYLE__LINEENDARROWHEAD, (short)d.arrowStyleE,
					EscherProperties.LINESTYLE__LINESTARTARROWWIDTH, (short)(d.arrowSizeS % 3), EscherProperties.LINESTYLE__LINESTARTARROWLENGTH, (short)(d.arrowSizeS / 3),
					EscherProperties.LINESTYLE__LINEENDARROWWIDTH, (short)(d.arrowSizeE % 3), EscherProperties.LINESTYLE__LINEENDARROWLength, (short)(d.arrowSizeE / 3));
			}
		}

		/// <summary>A rectangular text box (HSSF fixes a text box's shape) with text in one font.</summary>
		public void AddTextBox(int shapeType, string text, int sxoff, int syoff, int exoff, int eyoff, int width, int height, DrawValue d, int rowOffset, int sheetNo)
		{
			HSSFClientAnchor a = Place(sxoff, syoff, exoff, eyoff, width, height, rowOffset, sheetNo, 0);
			if (a == null)
			{
				return;
			}
			HSSFTextbox t = (HSSFTextbox)Patriarch.CreateTextbox(a);
			Paint(t, d);
			IFont f = Book.CreateFont();
			f.FontName = d.fontName;
			f.FontHeightInPoints = d.fontPoint / 100.0;
			f.IsBold = (d.fontStyle & 1) != 0;
			f.IsItalic = (d.fontStyle & 2) != 0;
			f.Underline = d.fontULine != 0 ? (FontUnderlineType)d.fontULine : (d.fontStyle & 4) != 0 ? FontUnderlineType.Single : FontUnderlineType.None;
			f.IsStrikeout = (d.fontStyle & 8) != 0;
			int c = Rgb((uint)d.fontColor);
			f.Color = d.fontColor >> 24 == 8 ? (short)(d.fontColor & 0xFF) : d.fontColor >> 24 == 0x70 ? HSSFColor.COLOR_NORMAL : Palette.FindSimilarColor((byte)(c >> 16), (byte)(c >> 8), (byte)c).Indexed;
			HSSFRichTextString s = new HSSFRichTextString(text ?? "");
			s.ApplyFont(f);
			t.String = s;
			t.VerticalAlignment = (VerticalTextAlignment)(d.textAnchor + 1);
			t.HorizontalAlignment = d.textAlign > 4 ? HorizontalTextAlignment.Left : (HorizontalTextAlignment)d.textAlign;
			Escher(t, EscherProperties.TEXT__TEXTFLOW, (short)d.textVertical);
		}
	}
}
