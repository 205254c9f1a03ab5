namespace JalvoRia.ExcelCreator.Xlsx
{
	using System;

	/// <summary>Drawing settings that CoreComponent fills for XlsxCore; colours are ARGB.</summary>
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
		public bool IsIndex(int color) => throw new NotImplementedException();
		public uint GetColorPal(int color) => throw new NotImplementedException();
		public uint GetPalette(int index) => throw new NotImplementedException();
		public void AddImage(string fileName, int sxoff, int syoff, int exoff, int eyoff, int width, int height, DrawValue drawValue, int rowOffset, int sheetNo, string name) => throw new NotImplementedException();
		public void AddLine(int shapeType, int sxoff, int syoff, int exoff, int eyoff, int width, int height, DrawValue drawValue, int rowOffset) => throw new NotImplementedException();
		public void AddShape(int shapeType, int sxoff, int syoff, int exoff, int eyoff, int width, int height, DrawValue drawValue, int rowOffset) => throw new NotImplementedException();
		public void AddTextBox(int shapeType, string text, int sxoff, int syoff, int exoff, int eyoff, int width, int height, DrawValue drawValue, int rowOffset) => throw new NotImplementedException();
	}
}

namespace JalvoRia.ExcelCreator.Xls
{
	using System;

	/// <summary>Drawing settings that CoreComponent fills for XlsCore; colours are 0x00BBGGRR or 0x08000000 | palette index.</summary>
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
		public void AddImage(string fileName, int sxoff, int syoff, int exoff, int eyoff, int width, int height, DrawValue drawValue, int rowOffset, int sheetNo) => throw new NotImplementedException();
		public void AddLine(int shapeType, int sxoff, int syoff, int exoff, int eyoff, int width, int height, DrawValue drawValue, int rowOffset, int sheetNo) => throw new NotImplementedException();
		public void AddShape(int shapeType, int sxoff, int syoff, int exoff, int eyoff, int width, int height, DrawValue drawValue, int rowOffset, int sheetNo) => throw new NotImplementedException();
		public void AddTextBox(int shapeType, string text, int sxoff, int syoff, int exoff, int eyoff, int width, int height, DrawValue drawValue, int rowOffset, int sheetNo) => throw new NotImplementedException();
	}
}
