namespace JalvoRia.ExcelCreator
{
	using System;

	public class DataValidation
	{
	}

	public class ConditionalFormatting
	{
	}

	public class Hyperlink
	{
	}

	internal abstract partial class NpoiCore
	{
		public bool FullCalcOnload { get; set; }
		public int SharedStringCount { get { throw new NotImplementedException(); } }
		public string GetSharedString(int index) => throw new NotImplementedException();
		public int GetDataValidationCount() => throw new NotImplementedException();
		public DataValidation GetDataValidation(int index) => throw new NotImplementedException();
		public int GetConditionalFormattingCount() => throw new NotImplementedException();
		public ConditionalFormatting GetConditionalFormatting(int index) => throw new NotImplementedException();
		public int GetHyperlinkCount() => throw new NotImplementedException();
		public Hyperlink GetHyperlink(int index) => throw new NotImplementedException();
		public bool IsDspZeros { get { throw new NotImplementedException(); } }
		public string FormatCellData(int dataType, string stringData, double dblData, string format, int formatNo, bool formatMode, ref int color, ref bool isDateTime) => throw new NotImplementedException();
		public double GetRowHeight(int row) => throw new NotImplementedException();

		/// <summary>Sets what the book keeps about itself before it is written.</summary>
		protected void BeforeWrite()
		{
		}
	}
}
