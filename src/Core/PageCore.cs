namespace JalvoRia.ExcelCreator
{
	using System;
	using System.Drawing;
	using System.Linq;
	using System.Reflection;
	using NPOI.HSSF.Record;
	using NPOI.HSSF.UserModel;
	using NPOI.SS.UserModel;
	using NPOI.SS.Util;

	internal abstract partial class NpoiCore
	{
		/// <summary>Known papers: Excel code, name, width and height in mm.</summary>
		private static readonly (int Code, string Name, int Width, int Height)[] papers = { (1, "Letter", 216, 279), (5, "Legal", 216, 356), (8, "A3", 297, 420), (9, "A4", 210, 297), (11, "A5", 148, 210), (12, "B4", 257, 364), (13, "B5", 182, 257) };
		/// <summary>
		/// Same order as SetMargin2's arguments: left, right, top, bottom, header, footer.
		/// </summary>
		private static readonly MarginType[] margins = { MarginType.LeftMargin, MarginType.RightMargin, MarginType.TopMargin, MarginType.BottomMargin, MarginType.HeaderMargin, MarginType.FooterMargin };
		/// <summary>
		/// NPOI keeps margins in inches.
		/// </summary>
		private const double MmPerInch = 25.4;

		/// <summary>SetPaperSize's printer, kept as given.</summary>
		protected string printerName;

		/// <summary>Applies a setting to the current sheet; a range NPOI refuses sets InvalidArgument.</summary>
		protected void OnPage(Action<ISheet> action) => Try(() => action(Sheet));

		protected static void PutHeaderFooter(IHeaderFooter hf, string left, string center, string right)
		{
			hf.Left = left;
			hf.Center = center;
			hf.Right = right;
		}

		protected abstract void PrintComments(ISheet sheet, int comment);

		/// <summary>Centres the printout: flag 1 horizontally, 2 vertically.</summary>
		public void SetPrintCenter(int printCenter) => OnPage(s =>
		{
			s.HorizontallyCenter = (printCenter & 1) != 0;
			s.VerticallyCenter = (printCenter & 2) != 0;
		});

		/// <summary>Print options; comment 0 none, 1 at end of sheet, 2 as displayed; order 0 down then over, 1 over then down.</summary>
		public void SetSheetMode(bool gridline, bool blackWhite, bool draft, bool headNo, int comment, int order) => OnPage(s =>
		{
			s.IsPrintGridlines = gridline;
			s.IsPrintRowAndColumnHeadings = headNo;
			s.PrintSetup.NoColor = blackWhite;
			s.PrintSetup.Draft = draft;
			s.PrintSetup.LeftToRight = order == 1;
			PrintComments(s, comment);
		});

		/// <summary>orientation 1 portrait, 2 landscape; scale in percent; paperSize an Excel paper code; pageStart the first page number, 0 automatic.</summary>
		public void SetPageMode2(int orientation, int scale, int paperSize, int pageStart) => OnPage(s =>
		{
			// Checked before any setting changes; the exception becomes InvalidArgument through
			// OnPage.
			IPrintSetup p = scale < 10 || scale > 400 ? throw new ArgumentOutOfRangeException(nameof(scale)) : s.PrintSetup;
			p.Landscape = orientation == 2;
			p.Scale = (short)scale;
			p.PaperSize = (short)paperSize;
			// pageStart 0 leaves PageStart as it was and only turns UsePage off.
			if (pageStart > 0)
			{
				p.PageStart = (short)pageStart;
			}
			p.UsePage = pageStart > 0;
		});

		public void GetPageMode2(ref int paperSize, ref int scale, ref int orientation, ref int resolution)
		{
			if (Ok())
			{
				IPrintSetup p = Sheet.PrintSetup;
				paperSize = p.PaperSize;
				scale = p.Scale;
				orientation = p.Landscape ? 2 : 1;
				resolution = p.HResolution;
			}
		}

		/// <summary>Sets the margins in millimetres.</summary>
		public void SetMargin2(int left, int right, int top, int bottom, int header, int footer) => OnPage(s =>
		{
			int[] mm = { left, right, top, bottom, header, footer };
			for (int i = 0; i < mm.Length; i++)
			{
				// 20 mm becomes about 0.787 inches.
				s.SetMargin(margins[i], mm[i] / MmPerInch);
			}
		});

		/// <summary>The margins in millimetres: margin is new Rectangle(left, top, right, bottom), so X = left, Y = top, Width = right, Height = bottom.</summary>
		public void GetMargin(ref Rectangle margin, ref short header, ref short footer)
		{
			if (Ok())
			{
				ISheet s = Sheet;
				// Rounded back to whole mm, so 20 mm reads back as 20.
				int[] mm = margins.Select(m => (int)Math.Round(s.GetMargin(m) * MmPerInch)).ToArray();
				margin = new Rectangle(mm[0], mm[2], mm[1], mm[3]);
				header = (short)mm[4];
				footer = (short)mm[5];
			}
		}

		public void Header(string left, string center, string right) => OnPage(s => PutHeaderFooter(s.Header, left, center, right));
		public void Footer(string left, string center, string right) => OnPage(s => PutHeaderFooter(s.Footer, left, center, right));

		/// <summary>Picks the paper by its size in mm when height and width are given, else by its name ("A4"); an unknown paper sets InvalidArgument.</summary>
		public void SetPaperSize(double height, double width, string paperName, string printerName) => OnPage(s =>
		{
			// Kept even when the paper turns out unknown.
			this.printerName = printerName;
			// Size matches within 1 mm on each side and needs both height and width above 0, else
			// the name is compared ignoring case. 210 by 297 finds A4; the swapped 297 by 210
			// finds nothing.
			var paper = papers.FirstOrDefault(p => height > 0 && width > 0 ? Math.Abs(p.Height - height) < 1 && Math.Abs(p.Width - width) < 1 : string.Equals(p.Name, paperName, StringComparison.OrdinalIgnoreCase));
			if (paper.Code == 0)
			{
				ErrorNo = ErrorNo.InvalidArgument;
				return;
			}
			s.PrintSetup.PaperSize = (short)paper.Code;
		});

		/// <summary>The current paper's size in mm and name; an unknown paper sets InvalidArgument.</summary>
		public void GetPaperSize(ref int height, ref int width, ref string paperName)
		{
			if (!Ok())
			{
				return;
			}
			// A code outside the list gives InvalidArgument and leaves the outputs unchanged.
			short code = Sheet.PrintSetup.PaperSize;
			var paper = papers.FirstOrDefault(p => p.Code == code);
			if (paper.Code == 0)
			{
				ErrorNo = ErrorNo.InvalidArgument;
				return;
			}
			height = paper.Height;
			width = paper.Width;
			paperName = paper.Name;
		}

		/// <summary>In .xls the Print_Area name is made through the book first: HSSF's SetPrintArea adds one that the book's name list misses, and its titles split.</summary>
		public void PrintArea(int sx, int sy, int ex, int ey) => OnPage(s =>
		{
			if (Book is HSSFWorkbook && Book.GetPrintArea(current.SheetNo) == null)
			{
				// When NPOI has no such private method, GetMethod answers null and Invoke throws,
				// which OnPage turns into InvalidArgument.
				typeof(HSSFWorkbook).GetMethod("CreateBuiltInName", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Book, new object[] { NameRecord.BUILTIN_PRINT_AREA, current.SheetNo });
			}
			// NPOI takes columns before rows: start column, end column, start row, end row.
			Book.SetPrintArea(current.SheetNo, sx, ex, sy, ey);
		});

		/// <summary>Rows sy..ey and columns sx..ex repeated on each page, -1 for none.</summary>
		public void PrintTitle(int sy, int ey, int sx, int ex) => OnPage(s =>
		{
			// -1 marks the unused axis of each range; a negative start removes the titles.
			s.RepeatingRows = sy < 0 ? null : new CellRangeAddress(sy, ey, -1, -1);
			s.RepeatingColumns = sx < 0 ? null : new CellRangeAddress(-1, -1, sx, ex);
		});
	}
}

namespace JalvoRia.ExcelCreator.Xlsx
{
	using NPOI.OpenXmlFormats.Spreadsheet;
	using NPOI.SS.UserModel;
	using NPOI.XSSF.UserModel;

	internal partial class XlsxCore
	{
		protected override void PrintComments(ISheet sheet, int comment)
		{
			((XSSFSheet)sheet).GetCTWorksheet().pageSetup.cellComments = comment == 1 ? ST_CellComments.atEnd : comment == 2 ? ST_CellComments.asDisplayed : ST_CellComments.none;
		}

		/// <summary>Flags FirstPage (different first page) and OddEven (different odd and even pages) of the current sheet.</summary>
		public HeaderFooterMode HeaderFooterMode
		{
			set
			{
				OnPage(s =>
				{
					CT_Worksheet ws = ((XSSFSheet)s).GetCTWorksheet();
					// Adds the headerFooter element when the sheet has none.
					CT_HeaderFooter hf = ws.headerFooter ?? (ws.headerFooter = new CT_HeaderFooter());
					hf.differentFirst = (value & HeaderFooterMode.FirstPage) != 0;
					hf.differentOddEven = (value & HeaderFooterMode.OddEven) != 0;
				});
			}
		}

		public void Header2(string left, string center, string right, HeaderFooterType headerFooterType) => OnPage(s =>
		{
			XSSFSheet x = (XSSFSheet)s;
			// Any type other than First or Even writes the odd header.
			PutHeaderFooter(headerFooterType == HeaderFooterType.First ? x.FirstHeader : headerFooterType == HeaderFooterType.Even ? x.EvenHeader : x.OddHeader, left, center, right);
		});

		public void Footer2(string left, string center, string right, HeaderFooterType headerFooterType) => OnPage(s =>
		{
			XSSFSheet x = (XSSFSheet)s;
			PutHeaderFooter(headerFooterType == HeaderFooterType.First ? x.FirstFooter : headerFooterType == HeaderFooterType.Even ? x.EvenFooter : x.OddFooter, left, center, right);
		});
	}
}

namespace JalvoRia.ExcelCreator.Xls
{
	using NPOI.HSSF.UserModel;
	using NPOI.SS.UserModel;

	internal partial class XlsCore
	{
		/// <summary>0x200: the record's end-notes bit.</summary>
		protected override void PrintComments(ISheet sheet, int comment)
		{
			HSSFPrintSetup p = (HSSFPrintSetup)sheet.PrintSetup;
			// Notes stays on for both 1 and 2; only 1 sets the end bit.
			p.Notes = comment != 0;
			p.Options = (short)(comment == 1 ? p.Options | 0x200 : p.Options & ~0x200);
		}
	}
}
