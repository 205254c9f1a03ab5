namespace JalvoRia.ExcelCreator
{
	using System;
	using System.Drawing;
	using System.Globalization;
	using System.Linq;
	using System.Text.RegularExpressions;
	using NPOI.HSSF.UserModel;
	using NPOI.HSSF.Util;
	using NPOI.SS.Format;
	using NPOI.SS.UserModel;
	using NPOI.SS.Util;

	/// <summary>A data validation of the current sheet.</summary>
	public class DataValidation
	{
		/// <summary>Its cells, e.g. "A1:A5" (areas joined by ",").</summary>
		public string Cells { get; internal set; }
		/// <summary>NPOI's ValidationType number (0 any, 1 integer, 2 decimal, 3 list, 4 date, 5 time, 6 text length, 7 formula).</summary>
		public int ValidationType { get; internal set; }
		public string Formula1 { get; internal set; }
		public string Formula2 { get; internal set; }
		/// <summary>The values of a list written in the rule itself, else null.</summary>
		public string[] ListValues { get; internal set; }
	}

	/// <summary>A conditional format of the current sheet.</summary>
	public class ConditionalFormatting
	{
		public string Cells { get; internal set; }
		/// <summary>The first rule's formula.</summary>
		public string Formula { get; internal set; }
		/// <summary>The first rule's NPOI ComparisonOperator number (0 none, 1 between, ... 5 greater than).</summary>
		public int Operator { get; internal set; }
	}

	/// <summary>A hyperlink of the current sheet.</summary>
	public class Hyperlink
	{
		/// <summary>Its cell, e.g. "C2".</summary>
		public string Cell { get; internal set; }
		/// <summary>The link target.</summary>
		public string Address { get; internal set; }
	}

	internal abstract partial class NpoiCore
	{
		private static readonly string[] ColorNames = { "Black", "White", "Red", "Green", "Blue", "Yellow", "Magenta", "Cyan" };

		public bool FullCalcOnload { get; set; }

		protected abstract int SstCount { get; }
		protected abstract string SstAt(int index);
		protected abstract void ForceRecalculation(bool value);

		/// <summary>The index-th of count() things made by get; InvalidArgument and null when out of range.</summary>
		private T At<T>(int index, Func<int> count, Func<int, T> get) where T : class
		{
			if (!Ok())
			{
				return null;
			}
			if (index >= 0 && index < count())
			{
				return get(index);
			}
			ErrorNo = ErrorNo.InvalidArgument;
			return null;
		}

		private static string Cells(CellRangeAddress[] areas) => string.Join(",", areas.Select(a => a.FormatAsString()));

		public int SharedStringCount => Ok() ? SstCount : 0;
		public string GetSharedString(int index) => At(index, () => SstCount, SstAt) ?? "";
		public int GetDataValidationCount() => Ok() ? Sheet.GetDataValidations().Count : 0;
		public int GetConditionalFormattingCount() => Ok() ? Sheet.SheetConditionalFormatting.NumConditionalFormattings : 0;
		public int GetHyperlinkCount() => Ok() ? Sheet.GetHyperlinkList().Count : 0;

		public DataValidation GetDataValidation(int index) => At(index, GetDataValidationCount, i =>
		{
			IDataValidation v = Sheet.GetDataValidations()[i];
			IDataValidationConstraint c = v.ValidationConstraint;
			DVConstraint d = c as DVConstraint;
			return new DataValidation { Cells = Cells(v.Regions.CellRangeAddresses), ValidationType = c.GetValidationType(), Formula1 = c.Formula1 ?? Bound(d?.Value1), Formula2 = c.Formula2 ?? Bound(d?.Value2), ListValues = c.ExplicitListValues };
		});

		/// <summary>A number bound that HSSF keeps in Value1/Value2 (NaN when none), leaving the formula null.</summary>
		private static string Bound(double? value) => value is double x && !double.IsNaN(x) ? x.ToString(CultureInfo.InvariantCulture) : null;

		public ConditionalFormatting GetConditionalFormatting(int index) => At(index, GetConditionalFormattingCount, i =>
		{
			IConditionalFormatting f = Sheet.SheetConditionalFormatting.GetConditionalFormattingAt(i);
			IConditionalFormattingRule r = f.GetRule(0);
			return new ConditionalFormatting { Cells = Cells(f.GetFormattingRanges()), Formula = r.Formula1, Operator = (int)r.ComparisonOperation };
		});

		public Hyperlink GetHyperlink(int index) => At(index, GetHyperlinkCount, i =>
		{
			IHyperlink h = Sheet.GetHyperlinkList()[i];
			return new Hyperlink { Cell = new CellRangeAddress(h.FirstRow, h.LastRow, h.FirstColumn, h.LastColumn).FormatAsString(), Address = h.Address };
		});

		public bool IsDspZeros => Ok() && Sheet.DisplayZeros;

		public double GetRowHeight(int row) => Ok() ? Math.Round(HeightOf(row), 2) : 0;

		/// <summary>A value as Excel shows it by a number format (format, else the built-in format formatNo): dataType 0 formats dblData, any other
		/// stringData (by the text section). With formatMode true, color gets the ARGB of the applied section's colour ([Red], [Color10], ...; sections
		/// chosen by sign), else 0. isDateTime tells whether the format is a date format.</summary>
		public string FormatCellData(int dataType, string stringData, double dblData, string format, int formatNo, bool formatMode, ref int color, ref bool isDateTime)
		{
			bool custom = !string.IsNullOrEmpty(format), text = dataType != (int)CellType.Numeric;
			string f = custom ? format : BuiltinFormats.GetBuiltinFormat(formatNo) ?? "General";
			string[] parts = Regex.Split(f, ";(?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)");
			string part = text ? parts.ElementAtOrDefault(3) ?? "" : parts[dblData < 0 && parts.Length > 1 ? 1 : dblData == 0 && parts.Length > 2 ? 2 : 0];
			Match m = Regex.Match(part, @"\[(?:(" + string.Join("|", ColorNames) + @")|Color(\d{1,2}))\]", RegexOptions.IgnoreCase);
			int index = m.Groups[1].Success ? Array.FindIndex(ColorNames, n => n.Equals(m.Groups[1].Value, StringComparison.OrdinalIgnoreCase)) + 8 : m.Success ? int.Parse(m.Groups[2].Value) + 7 : -1;
			byte[] rgb = formatMode && HSSFColor.GetIndexHash().TryGetValue(index, out HSSFColor c) ? c.GetTriplet() : null;
			color = rgb == null ? 0 : Color.FromArgb(rgb[0], rgb[1], rgb[2]).ToArgb();
			isDateTime = DateUtil.IsADateFormat(custom ? -1 : formatNo, f);
			return text ? CellFormat.GetInstance(f).Apply(stringData ?? "").Text : new DataFormatter(CultureInfo.InvariantCulture).FormatRawCellContents(dblData, custom ? -1 : formatNo, f);
		}

		/// <summary>Sets what the book keeps about itself before it is written.</summary>
		protected void BeforeWrite()
		{
			ForceRecalculation(FullCalcOnload);
		}
	}
}

namespace JalvoRia.ExcelCreator.Xlsx
{
	using NPOI.OpenXmlFormats.Spreadsheet;
	using NPOI.XSSF.Model;
	using NPOI.XSSF.UserModel;

	internal partial class XlsxCore
	{
		private SharedStringsTable Sst => ((XSSFWorkbook)Book).GetSharedStringSource();
		protected override int SstCount => Sst.Items.Count;
		protected override string SstAt(int index) => new XSSFRichTextString(Sst.GetEntryAt(index)).String;
		/// <summary>Sets calcPr's fullCalcOnLoad (NPOI's SetForceFormulaRecalculation does not reach the file).</summary>
		protected override void ForceRecalculation(bool value) => (((XSSFWorkbook)Book).GetCTWorkbook().calcPr ??= new CT_CalcPr()).fullCalcOnLoad = value;
	}
}

namespace JalvoRia.ExcelCreator.Xls
{
	using NPOI.HSSF.Record;
	using NPOI.HSSF.UserModel;

	internal partial class XlsCore
	{
		private SSTRecord Sst => (SSTRecord)((HSSFWorkbook)Book).Workbook.FindFirstRecordBySid(SSTRecord.sid);
		protected override int SstCount => Sst?.NumUniqueStrings ?? 0;
		protected override string SstAt(int index) => Sst.GetString(index).String;
		protected override void ForceRecalculation(bool value) => ((HSSFWorkbook)Book).ForceFormulaRecalculation = value;
	}
}
