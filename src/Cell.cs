/*
 * Gives callers a handle on a cell or range whose members all forward to one shared CoreComponent,
 * so neither Cell nor CellAttr stores any cell data itself. Cell carries value, type and size
 * members. CellAttr is reached through Attr, is built on the same core, and carries the
 * formatting. The plain members set one thing, while the members ending in 2 pair a value with an
 * extra argument, such as an attribute number or a formula's answer. Many format members can be
 * set but not read.
 */
namespace JalvoRia.ExcelCreator
{
	using System.Drawing;

	/// <summary>The cell or range that Creator.Cell or Creator.Pos selected.</summary>
	public class Cell
	{
		/// <summary>
		/// Every read and write goes through this core at the moment of the call, so nothing is
		/// cached in Cell.
		/// </summary>
		private readonly CoreComponent core;

		internal Cell(CoreComponent core)
		{
			this.core = core;
			// Attr is created once on the same core, so formats set through it reach the same
			// target as values set here.
			Attr = new CellAttr(core);
		}

		public CellAttr Attr { get; }
		public object Value { get { return core.Value; } set { core.Value = value; } }
		public string Str { get { return core.Str; } set { core.Str = value; } }
		/// <summary>
		/// Long is a 32-bit int and Int64 a 64-bit long, and each forwards to the core member of
		/// the same name.
		/// </summary>
		public int Long { get { return core.Long; } set { core.Long = value; } }
		public double Double { get { return core.Double; } set { core.Double = value; } }
		public long Int64 { get { return core.Int64; } set { core.Int64 = value; } }
		public string Formula => core.Formula;
		public int DataType => core.DataType;
		public int AttrNo { get { return core.AttrNo; } set { core.AttrNo = value; } }
		public int FormatNo => core.FormatNo;
		public double RowHeight { get { return core.RowHeight; } set { core.RowHeight = value; } }
		public double ColWidth { get { return core.ColWidth; } set { core.ColWidth = value; } }
		/// <summary>
		/// Break has no getter, so it can be set but not read back.
		/// </summary>
		public bool Break { set { core.Break = value; } }
		public void Func2(string function, object answer) => core.Func2(function, answer);
		/// <summary>
		/// Each of these passes the value and attrNo to the core in a single call.
		/// </summary>
		public void Value2(object value, int attrNo) => core.Value2(value, attrNo);
		public void Str2(string value, int attrNo) => core.Str2(value, attrNo);
		public void Long2(int value, int attrNo) => core.Long2(value, attrNo);
		public void Double2(double value, int attrNo) => core.Double2(value, attrNo);
		public void Int642(long value, int attrNo) => core.Int642(value, attrNo);
		public void Clear() => core.Clear();
		/// <summary>
		/// The parameterless Clear forwards to the core's own parameterless overload, and the mode
		/// picks Value, Format or All.
		/// </summary>
		public void Clear(CellClearMode cellClearMode) => core.Clear(cellClearMode);
		/// <summary>
		/// Copy and Paste keep nothing in Cell, so anything copied is held by the core.
		/// </summary>
		public void Copy() => core.Copy();
		public void Copy(string cell) => core.Copy(cell);
		public void Paste() => core.Paste();
	}

	/// <summary>The formats of the selected cell or range.</summary>
	public class CellAttr
	{
		private readonly CoreComponent core;

		internal CellAttr(CoreComponent core)
		{
			this.core = core;
		}

		public string Format { get { return core.Format; } set { core.Format = value; } }
		public string FontName { set { core.FontName = value; } }
		public double FontPoint { set { core.FontPoint = value; } }
		public Color FontColor { set { core.FontColor = value; } }
		/// <summary>
		/// Each colour setter has a Color form and a form ending in 2 that takes an xlColor palette
		/// index.
		/// </summary>
		public xlColor FontColor2 { set { core.FontColor2 = value; } }
		/// <summary>
		/// Design.FontStyle is cast by number, and its members share System.Drawing.FontStyle's
		/// values, so combined flags such as Bold | Italic (3) arrive unchanged.
		/// </summary>
		public Design.FontStyle FontStyle { set { core.FontStyle = (System.Drawing.FontStyle)value; } }
		public FontULine FontULine { set { core.FontULine = value; } }
		public Pattern Pattern { set { core.Pattern = value; } }
		public Color ForeColor { set { core.ForeColor = value; } }
		public xlColor ForeColor2 { set { core.ForeColor2 = value; } }
		public Color BackColor { get { return core.BackColor; } set { core.BackColor = value; } }
		public xlColor BackColor2 { get { return core.BackColor2; } set { core.BackColor2 = value; } }
		public HorizontalAlignment HorizontalAlignment { set { core.HorizontalAlignment = value; } }
		public VerticalAlignment VerticalAlignment { set { core.VerticalAlignment = value; } }
		public Orientation Orientation { set { core.Orientation = value; } }
		public bool WrapText { set { core.WrapText = value; } }
		public bool ShrinkToFit { set { core.ShrinkToFit = value; } }
		public bool MergeCells { set { core.MergeCells = value; } }
		public bool Locked { get { return core.Locked; } set { core.Locked = value; } }
		/// <summary>
		/// Each border method has an xlColor overload and a Color overload, and both pass their
		/// arguments on unchanged.
		/// </summary>
		public void LineTop(BorderStyle borderStyle, xlColor borderColor) => core.LineTop(borderStyle, borderColor);
		public void LineTop(BorderStyle borderStyle, Color borderColor) => core.LineTop(borderStyle, borderColor);
		public void LineBottom(BorderStyle borderStyle, xlColor borderColor) => core.LineBottom(borderStyle, borderColor);
		public void LineBottom(BorderStyle borderStyle, Color borderColor) => core.LineBottom(borderStyle, borderColor);
		public void LineLeft(BorderStyle borderStyle, xlColor borderColor) => core.LineLeft(borderStyle, borderColor);
		public void LineLeft(BorderStyle borderStyle, Color borderColor) => core.LineLeft(borderStyle, borderColor);
		public void LineRight(BorderStyle borderStyle, xlColor borderColor) => core.LineRight(borderStyle, borderColor);
		public void LineRight(BorderStyle borderStyle, Color borderColor) => core.LineRight(borderStyle, borderColor);
		public void LineLeftUp(BorderStyle borderStyle, xlColor borderColor) => core.LineLeftUp(borderStyle, borderColor);
		public void LineLeftUp(BorderStyle borderStyle, Color borderColor) => core.LineLeftUp(borderStyle, borderColor);
		public void LineRightUp(BorderStyle borderStyle, xlColor borderColor) => core.LineRightUp(borderStyle, borderColor);
		public void LineRightUp(BorderStyle borderStyle, Color borderColor) => core.LineRightUp(borderStyle, borderColor);
		public void Box(BoxType boxType, BorderStyle borderStyle, xlColor borderColor) => core.Box(boxType, borderStyle, borderColor);
		public void Box(BoxType boxType, BorderStyle borderStyle, Color borderColor) => core.Box(boxType, borderStyle, borderColor);
	}
}
