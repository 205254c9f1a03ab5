/*
 * Holds zero-based corner indexes and renders them in A1 form, giving one cell when both corners
 * match and a start:end range otherwise.
 */
namespace JalvoRia.ExcelCreator
{
	/// <summary>A cell area; a template variable's entry also carries its Name.</summary>
	public class CellPosition
	{
		public string Name { get; set; } = "";
		public int StartColumnIndex { get; set; }
		public int StartRowIndex { get; set; }
		public int EndColumnIndex { get; set; }
		public int EndRowIndex { get; set; }

		public override string ToString()
		{
			// Example: column 0, row 0 gives A1, and an end at column 2, row 4 gives A1:C5.
			string start = NPOI.SS.Util.CellReference.ConvertNumToColString(StartColumnIndex) + (StartRowIndex + 1);
			if (StartColumnIndex == EndColumnIndex && StartRowIndex == EndRowIndex)
			{
				return start;
			}
			return start + ":" + NPOI.SS.Util.CellReference.ConvertNumToColString(EndColumnIndex) + (EndRowIndex + 1);
		}
	}
}
