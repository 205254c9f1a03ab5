/*
 * Declares the library's public enums. Most number their members from 0 in declaration order.
 * xlColor and BorderStyle set their numbers so that a palette index fits the low byte and a line
 * style the byte above it. The Flags enums combine by bit.
 */
namespace JalvoRia.ExcelCreator
{
	using System;

	/// <summary>
	/// OK is 0 and the errors follow as 1 to 10, so an int result can be compared with
	/// (int)ErrorNo.OK, as Program does.
	/// </summary>
	public enum ErrorNo
	{
		OK = 0,
		InvalidFileFormat,
		FileNotFound,
		FileWriteError,
		NoOpenBook,
		InvalidAddress,
		InvalidSheet,
		InvalidArgument,
		NameNotFound,
		VarNotFound,
		MergeOverlap,
	}

	public enum ExcelFileType { Xlsx, Xls }

	public enum xlsxVersion { ver2007 }

	public enum xlsVersion { ver97 }

	public enum CellClearMode { Value, Format, All }

	public enum MaxEndPoint { Normal, Merge }

	/// <summary>Excel palette index.</summary>
	public enum xlColor
	{
		/// <summary>
		/// The values run on from 8, with White at 9 and Gray50 at 23.
		/// </summary>
		Black = 8, White, Red, BrightGreen, Blue, Yellow, Pink, Turquoise,
		DarkRed, Green, DarkBlue, DarkYellow, Violet, Teal, Gray25, Gray50,
		Automatic = 64,
	}

	/// <summary>Line style in the second byte, so that an xlColor can be added to it.</summary>
	public enum BorderStyle
	{
		/// <summary>
		/// Example: Thin plus Red gives 0x100 + 10 = 0x10A. The style byte goes up to 0xD, and the
		/// colour byte up to Automatic's 64.
		/// </summary>
		None = 0, Thin = 0x100, Medium = 0x200, Dashed = 0x300, Dotted = 0x400, Thick = 0x500, Double = 0x600,
		Hair = 0x700, MediumDashed = 0x800, DashDot = 0x900, MediumDashDot = 0xA00, DashDotDot = 0xB00,
		MediumDashDotDot = 0xC00, SlantedDashDot = 0xD00,
	}

	/// <summary>Box draws the outline of the range, Ltc every cell's edges.</summary>
	public enum BoxType { Box, Ltc }

	public enum Pattern { None, Solid, Gray50, Gray75, Gray25, HorizontalStripe, VerticalStripe, ReverseDiagonal, DiagonalStripe }

	public enum FontULine { None, Single, Double }

	/// <summary>
	/// With Default at -1, General is 0 and Distributed is 7.
	/// </summary>
	public enum HorizontalAlignment { Default = -1, General, Left, Center, Right, Fill, Justify, CenterSelection, Distributed }

	public enum VerticalAlignment { Default = -1, Top, Center, Bottom, Justify, Distributed }

	public enum Orientation { Disable, Horizontal, Vertical, Up90, Down90 }

	public enum TextAnchor { Top, Middle, Bottom }

	public enum TextVertical { Horizontal, Vertical, Vertical90, Vertical270, Stacked }

	public enum TextAlign { Left, Center, Right, Justify }

	[Flags]
	public enum HeaderFooterMode { Normal = 0, FirstPage = 1, OddEven = 2 }

	public enum HeaderFooterType { Odd, Even, First }

	public enum VarNameMode { Normal, Full }

	public enum VarInsertMode { Normal, Insert }

	public enum StreamMode { Memory, File }

	public enum DoubleCellValueMode { Round, Raw }

	public enum ImageType { Jpeg, Png }

	public enum PdfEncryptionType { None, Rc4, Aes }

	[Flags]
	public enum PdfPermit { None = 0, Print = 1, Copy = 2, Edit = 4 }
}

namespace JalvoRia.Xls
{
	public enum AttrType { Format }
}
