namespace JalvoRia.ExcelCreator
{
	using System;
	using System.Drawing;

	internal abstract partial class NpoiCore
	{
		public string Keyword { get; set; } = "**";
		public VarNameMode VarNameMode { get; set; }
		public VarInsertMode VarInsertMode { get; set; }

		/// <summary>The area of a defined name or template variable; sets ErrorNo when there is none.</summary>
		protected bool FindArea(string text, ref int sx, ref int sy, ref int ex, ref int ey)
		{
			ErrorNo = ErrorNo.InvalidAddress;
			return false;
		}

		public Point MaxData(MaxEndPoint point) => throw new NotImplementedException();
		public Point MaxArea(MaxEndPoint point) => throw new NotImplementedException();
		public bool VarCheck(string varName) => throw new NotImplementedException();
		public Point VarNamePos(string varName, int index) => throw new NotImplementedException();
		public CellPosition[] GetVarNames() => throw new NotImplementedException();
		public void SetDataSource(object dataSource) => throw new NotImplementedException();
		public string[] RangeNames() => throw new NotImplementedException();
		public Point NamePos(string cellName) => throw new NotImplementedException();
		public Rectangle[] NameRangePos(string cellName) => throw new NotImplementedException();
		public void ModifyRange(string cellName, Rectangle oldArea, Rectangle newArea) => throw new NotImplementedException();
		public void DeleteRange(string cellName, Rectangle rc) => throw new NotImplementedException();
		public void AppendRange(string cellName, Rectangle rc) => throw new NotImplementedException();
		public void DeleteName(string cellName, int index) => throw new NotImplementedException();
		public int GetMergeCellCount() => throw new NotImplementedException();
		public Rectangle[] GetMergeCellScope() => throw new NotImplementedException();
		public Point GetMergeTop(int x, int y) => throw new NotImplementedException();
	}
}
