/*
 * Plain settable data classes that describe a cell design. CellInfo joins a position, a bound
 * value, repeat rules, and font, fill and border settings, and it can hold child CellInfo entries.
 * Every nested object property starts as a new instance, so a fresh CellInfo can be filled in
 * without null checks. Several defaults are values that no named enum member has, such as
 * int.MaxValue cast to Pattern or BorderStyle.
 */
namespace JalvoRia.ExcelCreator.Design
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;

	/// <summary>Same values as System.Drawing.FontStyle.</summary>
	[Flags]
	public enum FontStyle { Regular = 0, Bold = 1, Italic = 2, Underline = 4, Strikeout = 8 }

	public enum InfoKind { Cell, Area, DataArea, LoopArea }

	public enum CellType { Address, Range, Free }

	public enum DataType { String, Integer, Double, DateTime, Formula }

	public enum RepeatType { Disable, Horizontal, Vertical }

	public enum RepeatCondition { DataCount, Times }

	/// <summary>A cell design: where a value goes, how it is bound to the data and how it looks.</summary>
	public class CellInfo
	{
		public string ID { get; set; } = "";
		public InfoKind InfoKind { get; set; }
		public CellType CellType { get; set; }
		public CellPosition CellPosition { get; set; } = new CellPosition();
		public CellValue CellValue { get; set; } = new CellValue();
		/// <summary>
		/// The list has only a getter, so it cannot be replaced, only filled.
		/// </summary>
		public List<CellInfo> CellInfoes { get; } = new List<CellInfo>();
		public RepeatInfo RepeatInfo { get; set; } = new RepeatInfo();
		public string Format { get; set; } = "";
		public FontInfo FontInfo { get; set; } = new FontInfo();
		public PatternInfo PatternInfo { get; set; } = new PatternInfo();
		public BoxInfo BoxInfo { get; set; } = new BoxInfo();
		public LineInfo LineLeft { get; set; } = new LineInfo();
		public LineInfo LineTop { get; set; } = new LineInfo();
		public LineInfo LineRight { get; set; } = new LineInfo();
		public LineInfo LineBottom { get; set; } = new LineInfo();
		public LineInfo LineLeftUp { get; set; } = new LineInfo();
		public LineInfo LineRightUp { get; set; } = new LineInfo();
		/// <summary>
		/// Default is -1 in both alignment enums, which puts it below their first real member.
		/// </summary>
		public HorizontalAlignment HorizontalAlignment { get; set; } = HorizontalAlignment.Default;
		public VerticalAlignment VerticalAlignment { get; set; } = VerticalAlignment.Default;
		public Orientation Orientation { get; set; } = Orientation.Disable;
		public bool WrapText { get; set; }
		public bool ShrinkToFit { get; set; }
		public bool MergeCells { get; set; }
	}

	public class CellValue
	{
		public object DataSource { get; set; }
		/// <summary>"Column" or "Table.Column".</summary>
		public string DisplayMember { get; set; } = "";
		public DataType DataType { get; set; }
		/// <summary>The value written when DataType is Formula.</summary>
		public object Comment { get; set; }
	}

	public class RepeatInfo
	{
		public RepeatType RepeatType { get; set; } = RepeatType.Disable;
		/// <summary>
		/// RepeatCondition starts at DataCount and RepeatTimes at 0, which are their zero values.
		/// </summary>
		public RepeatCondition RepeatCondition { get; set; }
		/// <summary>Columns or rows between two repeats.</summary>
		public int RepeatLength { get; set; } = 1;
		public int RepeatTimes { get; set; }
	}

	public class Font
	{
		public string Name { get; set; } = "";
		public double Size { get; set; } = 11;
	}

	public class FontInfo
	{
		public bool Apply { get; set; }
		public Font Font { get; set; } = new Font();
		public FontStyle FontStyle { get; set; }
		public FontULine FontULine { get; set; }
	}

	public class PatternInfo
	{
		/// <summary>
		/// int.MaxValue matches no Pattern member, so this default differs from every named
		/// pattern, None included.
		/// </summary>
		public Pattern PatternStyle { get; set; } = (Pattern)int.MaxValue;
		public Color ForeColor { get; set; } = Color.Empty;
		/// <summary>
		/// Each colour has a Color form, which starts as Empty, and an xlColor form, which starts
		/// at Automatic (64).
		/// </summary>
		public xlColor FixedForeColor { get; set; } = xlColor.Automatic;
		public Color BackColor { get; set; } = Color.Empty;
		public xlColor FixedBackColor { get; set; } = xlColor.Automatic;
	}

	public class LineInfo
	{
		public BorderStyle BorderStyle { get; set; } = (BorderStyle)int.MaxValue;
		public Color BorderColor { get; set; } = Color.Empty;
		/// <summary>
		/// Unlike the fill colours, the fixed border colour starts at Black (8), not Automatic.
		/// </summary>
		public xlColor FixedBorderColor { get; set; } = xlColor.Black;
	}

	public class BoxInfo : LineInfo
	{
		/// <summary>
		/// BoxInfo adds only BoxType to the inherited style and colours, and it starts at Box, the
		/// enum's 0.
		/// </summary>
		public BoxType BoxType { get; set; }
	}
}
