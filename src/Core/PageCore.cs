namespace JalvoRia.ExcelCreator
{
	using System;
	using System.Drawing;

	internal abstract partial class NpoiCore
	{
		public void SetPrintCenter(int printCenter) => throw new NotImplementedException();
		public void SetSheetMode(bool gridline, bool blackWhite, bool draft, bool headNo, int comment, int order) => throw new NotImplementedException();
		public void SetPageMode2(int orientation, int scale, int paperSize, int pageStart) => throw new NotImplementedException();
		public void GetPageMode2(ref int paperSize, ref int scale, ref int orientation, ref int resolution) => throw new NotImplementedException();
		public void SetMargin2(int left, int right, int top, int bottom, int header, int footer) => throw new NotImplementedException();
		public void GetMargin(ref Rectangle margin, ref short header, ref short footer) => throw new NotImplementedException();
		public void Header(string left, string center, string right) => throw new NotImplementedException();
		public void Footer(string left, string center, string right) => throw new NotImplementedException();
		public void SetPaperSize(double height, double width, string paperName, string printerName) => throw new NotImplementedException();
		public void GetPaperSize(ref int height, ref int width, ref string paperName) => throw new NotImplementedException();
		public void PrintArea(int sx, int sy, int ex, int ey) => throw new NotImplementedException();
		public void PrintTitle(int sy, int ey, int sx, int ex) => throw new NotImplementedException();
	}
}

namespace JalvoRia.ExcelCreator.Xlsx
{
	using System;

	internal partial class XlsxCore
	{
		public HeaderFooterMode HeaderFooterMode { set { throw new NotImplementedException(); } }
		public void Header2(string left, string center, string right, HeaderFooterType headerFooterType) => throw new NotImplementedException();
		public void Footer2(string left, string center, string right, HeaderFooterType headerFooterType) => throw new NotImplementedException();
	}
}
