namespace JalvoRia.ExcelCreator
{
	using System;

	internal abstract partial class NpoiCore
	{
		public bool MergeCellAreaCheckMode { get; set; }
		public string DefaultFontName { set { throw new NotImplementedException(); } }
		public double DefaultFontPoint { set { throw new NotImplementedException(); } }
		public int AttrNo { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public string Format { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public string FontName { set { throw new NotImplementedException(); } }
		public double FontPoint { set { throw new NotImplementedException(); } }
		public System.Drawing.FontStyle FontStyle { set { throw new NotImplementedException(); } }
		public FontULine FontULine { set { throw new NotImplementedException(); } }
		public Pattern Pattern { set { throw new NotImplementedException(); } }
		public HorizontalAlignment HorizontalAlignment { set { throw new NotImplementedException(); } }
		public VerticalAlignment VerticalAlignment { set { throw new NotImplementedException(); } }
		public Orientation Orientation { set { throw new NotImplementedException(); } }
		public bool WrapText { set { throw new NotImplementedException(); } }
		public bool ShrinkToFit { set { throw new NotImplementedException(); } }
		public bool MergeCells { set { throw new NotImplementedException(); } }
		public bool Locked { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public void GetFont(int fontNo, ref string fontName, ref double fontPoint, ref int fontColor, ref int fontStyle, ref int fontULine) => throw new NotImplementedException();
	}
}

namespace JalvoRia.ExcelCreator.Xlsx
{
	using System;
	using System.Drawing;

	internal partial class XlsxCore
	{
		public int GetFormatNo(int x, int y) => throw new NotImplementedException();
		public Color FontColor { set { throw new NotImplementedException(); } }
		public xlColor FontColor2 { set { throw new NotImplementedException(); } }
		public Color BackColor { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public xlColor BackColor2 { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public Color ForeColor { set { throw new NotImplementedException(); } }
		public xlColor ForeColor2 { set { throw new NotImplementedException(); } }
		public void LineTop(BorderStyle borderStyle, xlColor borderColor) => throw new NotImplementedException();
		public void LineTop(BorderStyle borderStyle, Color borderColor) => throw new NotImplementedException();
		public void LineBottom(BorderStyle borderStyle, xlColor borderColor) => throw new NotImplementedException();
		public void LineBottom(BorderStyle borderStyle, Color borderColor) => throw new NotImplementedException();
		public void LineLeft(BorderStyle borderStyle, xlColor borderColor) => throw new NotImplementedException();
		public void LineLeft(BorderStyle borderStyle, Color borderColor) => throw new NotImplementedException();
		public void LineRight(BorderStyle borderStyle, xlColor borderColor) => throw new NotImplementedException();
		public void LineRight(BorderStyle borderStyle, Color borderColor) => throw new NotImplementedException();
		public void LineLeftUp(BorderStyle borderStyle, xlColor borderColor) => throw new NotImplementedException();
		public void LineLeftUp(BorderStyle borderStyle, Color borderColor) => throw new NotImplementedException();
		public void LineRightUp(BorderStyle borderStyle, xlColor borderColor) => throw new NotImplementedException();
		public void LineRightUp(BorderStyle borderStyle, Color borderColor) => throw new NotImplementedException();
		public void Box(BorderStyle borderStyle, BoxType boxType, xlColor borderColor) => throw new NotImplementedException();
		public void Box(BorderStyle borderStyle, BoxType boxType, Color borderColor) => throw new NotImplementedException();
	}
}

namespace JalvoRia.ExcelCreator.Xls
{
	using System;
	using AttrType = JalvoRia.Xls.AttrType;

	internal partial class XlsCore
	{
		public int GetAttrDetails(AttrType attrType) => throw new NotImplementedException();
		public xlColor FontColor { set { throw new NotImplementedException(); } }
		public xlColor BackColor { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public xlColor ForeColor { set { throw new NotImplementedException(); } }
		/// <summary>Each line takes a BorderStyle with an xlColor added to it.</summary>
		public BorderStyle LineTop { set { throw new NotImplementedException(); } }
		public BorderStyle LineBottom { set { throw new NotImplementedException(); } }
		public BorderStyle LineLeft { set { throw new NotImplementedException(); } }
		public BorderStyle LineRight { set { throw new NotImplementedException(); } }
		public BorderStyle LineLeftUp { set { throw new NotImplementedException(); } }
		public BorderStyle LineRightUp { set { throw new NotImplementedException(); } }
		public void Box(BorderStyle borderStyle, BoxType boxType) => throw new NotImplementedException();
	}
}
