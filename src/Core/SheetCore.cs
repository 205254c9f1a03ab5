namespace JalvoRia.ExcelCreator
{
	using System;

	internal abstract partial class NpoiCore
	{
		public void RowDelete(int sy, int count) => throw new NotImplementedException();
		public void RowClear(int sy, int count) => throw new NotImplementedException();
		public void RowInsert(int sy, int count) => throw new NotImplementedException();
		public void RowCopy(int sy, int dy) => throw new NotImplementedException();
		public void RowPaste(int dy) => throw new NotImplementedException();
		public void ColumnDelete(int sx, int count) => throw new NotImplementedException();
		public void ColumnClear(int sx, int count) => throw new NotImplementedException();
		public void ColumnInsert(int sx, int count) => throw new NotImplementedException();
		public void ColumnCopy(int sx, int dx) => throw new NotImplementedException();
		public void ColumnPaste(int dx) => throw new NotImplementedException();
		public void RowCopyEx(int sheetNo, int sy, int dy, int count) => throw new NotImplementedException();
		public void GetBreakCount(ref int vCount, ref int hCount) => throw new NotImplementedException();
		public string SheetName2(int sheetNo) => throw new NotImplementedException();
		public int SheetNo2(string sheetName) => throw new NotImplementedException();
		public string SheetName { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public void AddSheet(int sheetCount, int insertPosition) => throw new NotImplementedException();
		public void DeleteSheet(int sheetNo, int deleteCount) => throw new NotImplementedException();
		public void CopySheet(int sheetNo, int insertPosition, string sheetName) => throw new NotImplementedException();
		public int SheetCount { get { throw new NotImplementedException(); } }
		public int ActiveSheet { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public bool ModeGrid { set { throw new NotImplementedException(); } }
		public int Zoom { set { throw new NotImplementedException(); } }
		public bool IsVisibleSheet { get { throw new NotImplementedException(); } }
		public bool IsProtectedSheet { get { throw new NotImplementedException(); } }
		public bool TabSelected { set { throw new NotImplementedException(); } }
		public void Activate() => throw new NotImplementedException();
		public double ColWidth { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public double RowHeight { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
		public bool Break { set { throw new NotImplementedException(); } }
	}
}

namespace JalvoRia.ExcelCreator.Xlsx
{
	using System;

	internal partial class XlsxCore
	{
		public void TableRowInsert(int sy, int count) => throw new NotImplementedException();
		public void TableRowDelete(int sy, int count) => throw new NotImplementedException();
	}
}

namespace JalvoRia.ExcelCreator.Xls
{
	internal partial class XlsCore
	{
		public string RefSheet { get; set; }
	}
}
