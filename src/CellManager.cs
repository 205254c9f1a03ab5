/*
 * Fills spreadsheet cells from a tree of CellInfo template nodes, taking values from the first
 * table of a DataSet one record at a time. Run walks the record indexes, and for each one
 * SetCellInfo descends the node tree, repeating nodes and shifting a position offset on each
 * repeat. Nodes of the Cell kind get a Cell from Creator, then receive a value through
 * SetCellValue and formatting through SetCellAttr. The outer record counter is passed down by
 * reference, so the deepest record read by any repeated node tells Run where to resume. After each
 * record, failures are read back from Creator's ErrorNo, and any exception becomes
 * InvalidFileFormat.
 */
using System;
using JalvoRia.ExcelCreator.Design;
using System.Drawing;
using System.Data;
using System.Threading;
using FontStyle = JalvoRia.ExcelCreator.Design.FontStyle;

namespace JalvoRia.ExcelCreator
{
    /// <summary>
    /// 셀정보 설정
    /// Templete정보를 이용하여 데이터를 설정해준다.
    /// </summary>
    class CellManager
    {
        
        /// <summary>
        /// Shared Creator that resolves addresses and ranges to Cell objects and holds the error
        /// state that Run checks after each record.
        /// </summary>
        Creator creator;
        public CellManager(Creator creator)
        {
            this.creator = creator;
        }

        /// <summary>
        /// Returns OK only if every record index from 0 to the last one was processed and Creator
        /// reported no error along the way.
        /// </summary>
        internal ErrorNo Run(CellInfo cellInfo)
        {
            if (cellInfo == null)
                return ErrorNo.InvalidFileFormat;

            ErrorNo errorNo = ErrorNo.OK;
            // The root node's data source is cast to DataSet, so a non-null source of any other
            // type throws InvalidCastException here, outside the try block.
            DataSet dataSet = (DataSet)cellInfo.CellValue.DataSource;
            int breakPoint;

            // With data, one pass is made per row of the first table. Without data, one pass is
            // made per child node; for example, three children give record indexes 0 to 2.
            if ((dataSet != null) && (dataSet.Tables.Count > 0))
                breakPoint = dataSet.Tables[0].Rows.Count - 1;
            else
                breakPoint = cellInfo.CellInfoes.Count - 1;

            // An empty table, or a node with no children and no data, yields -1 and is rejected.
            if (breakPoint < 0)
                return ErrorNo.InvalidFileFormat;

            // The loop counter i is also passed by ref as maxIndex, so SetCellInfo can raise it to
            // the highest record it read and ++i resumes after that. For example, a vertical
            // repeat of 3 starting at record 0 reads records 0 to 2 and leaves i at 2, so the next
            // pass starts at record 3.
            for (int lastIndex = breakPoint, i = 0; i <= lastIndex; ++i)
            {
                breakPoint = lastIndex;
                try
                {
                    // Each pass starts at offset (0,0), so the record index alone decides which
                    // row's data lands in the template's fixed positions.
                    errorNo = SetCellInfo(cellInfo, i, dataSet, new Point(0, 0), breakPoint, ref i);
                }
                catch
                {
                    // Any exception from the node walk, such as a missing table, a bad cast or a
                    // bad position, ends the whole run with this code.
                    return ErrorNo.InvalidFileFormat;
                }

                // Creator records its own failures in ErrorNo rather than throwing, so its state
                // is checked after every pass.
                if ((errorNo = creator.ErrorNo) != ErrorNo.OK)
                    return errorNo;

                // Pauses 1 ms after every pass except those whose index is a multiple of 100,
                // yielding the thread during long runs.
                if (i % 100 != 0)
                     Thread.Sleep(1);

            }

            return errorNo;
        }

        /// <summary>
        /// Processes one node for record recordIndex and then its children. The node repeats
        /// GetRepeatCount times, and repeat i uses record recordIndex + i at an offset shifted i
        /// times by RepeatLength. Because Point is a struct, offset is a copy: shifts made here
        /// never move the caller's position, and each child starts from this node's current offset.
        /// </summary>
        private ErrorNo SetCellInfo(CellInfo cellInfo, int recordIndex, DataSet dataSet, Point offset, int breakPoint, ref int maxIndex)
        {
            ErrorNo errorNo = ErrorNo.OK;
            int startIndex = recordIndex;

            // GetRepeatCount is called with 1, so a node whose RepeatType is Disable runs once.
            for (int i = 0, repeatCount = GetRepeatCount(cellInfo, 1, dataSet); i < repeatCount; ++i)
            {

                foreach (CellInfo info in cellInfo.CellInfoes)
                {
                    startIndex = recordIndex + i;
                    // Children are filled before the node's own cell. A child's own repeats start
                    // from the parent's record for this repeat, so nested repeats add their
                    // indexes on top of it.
                    errorNo = SetCellInfo(info, startIndex, dataSet, offset, breakPoint, ref maxIndex);
                    if (errorNo != ErrorNo.OK)
                        return errorNo;
                }


                startIndex = recordIndex + i;

                switch (cellInfo.InfoKind)
                {
                    case InfoKind.Cell:
                        Cell cell;
                        switch (cellInfo.CellType)
                        {
                            case CellType.Address:
                                // An address is resolved by Creator with the offset applied, so a
                                // repeated node moves to a new cell on each pass.
                                cell = creator.Cell(cellInfo.CellPosition.ToString(), offset.X, offset.Y);
                                break;

                            case CellType.Range:
                                // A range is built from the node's start and end column and row
                                // indexes, each shifted by the offset, so the whole rectangle
                                // moves together.
                                cell = creator.Pos(cellInfo.CellPosition.StartColumnIndex + offset.X, cellInfo.CellPosition.StartRowIndex + offset.Y, cellInfo.CellPosition.EndColumnIndex + offset.X, cellInfo.CellPosition.EndRowIndex + offset.Y);
                                break;

                            case CellType.Free:
                            default:
                                // Free cells, and any unrecognised type, are looked up by the
                                // node's ID string.
                                cell = creator.Cell(cellInfo.ID, offset.X, offset.Y);
                                break;
                        }
                        // The value is written before formatting, and both target the same Cell
                        // object.
                        SetCellValue(dataSet, cellInfo, cell, startIndex, breakPoint, ref maxIndex);
                        SetCellAttr(cell, cellInfo);
                        break;

                    // Area, DataArea and LoopArea nodes place no cell of their own; only their
                    // children, handled above, produce output.
                    case InfoKind.Area:

                        break;

                    case InfoKind.DataArea:

                        break;

                    case InfoKind.LoopArea:

                        break;
                }

                ++startIndex;

                // A node repeated 3 times vertically with RepeatLength 2 writes at Y offsets 0, 2
                // and 4. A node with any other repeat type keeps the same offset on each pass.
                if (cellInfo.RepeatInfo.RepeatType == RepeatType.Horizontal)
                    offset.X += cellInfo.RepeatInfo.RepeatLength;
                else if (cellInfo.RepeatInfo.RepeatType == RepeatType.Vertical)
                    offset.Y += cellInfo.RepeatInfo.RepeatLength;
            }

            return errorNo;
        }

        /// <summary>
        /// Dataset 필드명만 가져오기
        /// </summary>
        /// <param name="fieldString"></param>
        /// <returns></returns>
        internal string GetFieldName(string fieldString)
        {
            // Returns the last dot-separated segment: "A.B.C" gives "C", "A..B" gives "B", and
            // text without a dot is returned unchanged.
            string FieldName = fieldString;
            try
            {
                if (fieldString.IndexOf(".") != -1)
                {
                    string[] strField = fieldString.Split(new string[] { "." }, StringSplitOptions.RemoveEmptyEntries);
                    FieldName = strField[strField.Length - 1];

                }
            }
            catch
            {
                // Input that throws, such as null (IndexOf on a null reference) or "." (splitting
                // leaves no segments, so the index is -1), comes back exactly as given.
                FieldName = fieldString;

            }
            return FieldName;
        }

        /// <summary>
        /// 다중조인관계의 필드명도 가져오기 최대2단계
        /// </summary>
        /// <param name="fieldString"></param>
        /// <returns></returns>
        internal string GetLongFieldName(string fieldString)
        {
            string[] strField;
            // With three or more segments, the last two are rejoined, so "A.B.C" gives "B.C". With
            // two segments only the last is kept, so "A.B" gives "B". Failures return the input
            // unchanged.
            string longFieldName = fieldString;
            try
            {
                if (fieldString.IndexOf(".") != -1)
                {
                    strField = fieldString.Split(new string[] { "." }, StringSplitOptions.RemoveEmptyEntries);

                    // 중첩 조인의 경우 
                    if (strField.Length > 2)
                    {
                        longFieldName = strField[strField.Length - 2];
                        longFieldName += ("." + strField[strField.Length - 1]);

                    }
                    else
                    {
                        longFieldName = strField[strField.Length - 1];
                    }
                }
            }
            catch
            {
                longFieldName = fieldString;

            }
            return longFieldName;
        }
        /// <summary>
        /// 숫자 확인
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private static bool IsNumeric(string str)
        {
            int v;
            // Uses NumberStyles.Any with the current culture, so signs, thousands separators and
            // currency symbols are accepted as long as the result fits an Int32.
            return int.TryParse(str, System.Globalization.NumberStyles.Any, null, out v);
        }

        /// <summary>
        /// 숫자 확인
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private static bool IsNumeric(object obj)
        {
            // Formats the object with ToString before parsing, so a null object throws here rather
            // than returning false.
            return IsNumeric(obj.ToString());
        }

        /// <summary>
        /// double 형 확인
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private static bool IsDouble(string str)
        {
            double v;
            // Same permissive NumberStyles.Any parsing as IsNumeric, but into a double. Any text
            // that passes IsNumeric also passes this test.
            return double.TryParse(str, System.Globalization.NumberStyles.Any, null, out v);
        }

        /// <summary>
        /// double 형 확인
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private static bool IsDouble(object obj)
        {
            return IsDouble(obj.ToString());

        }

        /// <summary>
        /// Cell 에 정보입력
        /// </summary>
        /// <param name="cellInfo"></param>
        /// <param name="cell"></param>
        private void SetCellValue(DataSet dataSet, CellInfo cellInfo, Cell cell, int index, int breakPoint, ref int maxIndex)
        {
            // Data binding applies only to non-formula nodes that name a column and have a DataSet
            // with at least one table. Formula nodes are handled by the block at the end instead.
            if (cellInfo.CellValue.DisplayMember.Length != 0 && cellInfo.CellValue.DataType != DataType.Formula && dataSet != null && dataSet.Tables.Count != 0)
            {
                // Records past the last valid row are skipped, so repeats that run beyond the data
                // leave their cells empty instead of failing.
                if (breakPoint < index)
                    return;

                // Raises the caller's counter, which is Run's loop variable, so records already
                // placed by repeats are not processed again as new passes.
                if (maxIndex < index)
                    maxIndex = index;

                object data;
                //1개 Join 관계 또는 단일 테이블
                //자신의 테이블에 Column 검색 후 없으면
                //상위 테이블에서 검색(1개만)
                try
                {
                    // The first attempt looks in the first table at this row, using only the last
                    // segment of DisplayMember as the column name.
                    data = dataSet.Tables[0].Rows[index][GetFieldName(cellInfo.CellValue.DisplayMember)];
                }
                catch (Exception)
                {
                    //다중Join 지원

                    if (cellInfo.CellValue.DisplayMember.IndexOf(".") != cellInfo.CellValue.DisplayMember.LastIndexOf("."))
                    {
                        try
                        {
                            data = dataSet.Tables[0].Rows[index][GetLongFieldName(cellInfo.CellValue.DisplayMember)];
                        }
                        catch
                        {
                            data = null;
                        }
                    }
                    else
                    {
                        if (cellInfo.CellValue.DisplayMember.Contains("."))
                        {
                            try
                            {
                                // With exactly one dot, the part before it names another table
                                // read at the same row index. For example, "Customer.Name" reads
                                // column "Name" of table "Customer", row index.
                                int dotPosition = cellInfo.CellValue.DisplayMember.IndexOf(".");
                                string tableName = cellInfo.CellValue.DisplayMember.Substring(0, dotPosition);
                                //set parent table name
                                data = dataSet.Tables[tableName].Rows[index][GetFieldName(cellInfo.CellValue.DisplayMember)];
                            }
                            catch
                            {
                                data = null;
                            }
                        }
                        else
                        {
                            data = null;
                        }
                    }
                }

                // Conversion follows DataType. A value that fails its check or its conversion
                // becomes null and is not written.
                if (data != null)
                {
                    try
                    {
                        switch (cellInfo.CellValue.DataType)
                        {
                            case DataType.String:
                                // A DBNull from the table becomes an empty string here, because
                                // DBNull.ToString returns "".
                                data = data.ToString();
                                break;

                            case DataType.Double:
                                
                                if (IsDouble(data))
                                {
                                    data = Convert.ToDouble(data);
                                }
                                else

                                {
                                    data = null;
                                }
                                    
                                break;

                            case DataType.Integer:

                                if (IsNumeric(data))
                                {
                                    data = Convert.ToInt32(data);
                                }
                                else
                                {
                                    data = null;
                                }
                                break;

                            case DataType.DateTime:
                                // Dates are stored as OLE Automation serial numbers, the numeric
                                // form spreadsheets use for dates. A value that cannot be
                                // converted throws and is nulled by the catch below.
                                data = Convert.ToDateTime(data).ToOADate();
                                break;
                        }

                    }
                    catch
                    {
                        data = null;
                    }
                }

                // A null result leaves the cell's existing value in place instead of clearing it.
                if (data != null)
                    cell.Value = data;
            }

            // For formulas, the text in CellValue.Comment is written as the cell value.
            // Number-like text is converted first, and an empty or null Comment writes nothing.
            if (cellInfo.CellValue.DataType == DataType.Formula)
            {
                object comment = cellInfo.CellValue.Comment;

                if (comment != null && comment.ToString().Length > 0)
                {
                    // Integer-like text also passes IsDouble, so it ends as a double. For example,
                    // "12" becomes Int32 12 and then 12.0.
                    if (IsNumeric(comment))
                        comment = Convert.ToInt32(comment);

                    if (IsDouble(comment))
                        comment = Convert.ToDouble(comment);

                    cell.Value = comment;
                }
            }
        }

        /// <summary>
        /// Copies each formatting setting that the template marks as set. Settings left unset are
        /// not touched, so the cell keeps whatever it already had for them.
        /// </summary>
        private void SetCellAttr(Cell cell, CellInfo cellInfo)
        {
            //Format
            if (cellInfo.Format.Length != 0)
                cell.Attr.Format = cellInfo.Format;

            //FontInfo
            if (cellInfo.FontInfo.Apply)
            {

                // Name and size are always copied when Apply is set, but style and underline are
                // copied only when they differ from Regular and None.
                cell.Attr.FontName = cellInfo.FontInfo.Font.Name;
                cell.Attr.FontPoint = cellInfo.FontInfo.Font.Size;
                if (cellInfo.FontInfo.FontStyle != FontStyle.Regular)
                    cell.Attr.FontStyle = cellInfo.FontInfo.FontStyle;
                if (cellInfo.FontInfo.FontULine != FontULine.None)
                    cell.Attr.FontULine = cellInfo.FontInfo.FontULine;
            }

            //Pattern
            if ((int)cellInfo.PatternInfo.PatternStyle != int.MaxValue)
            {
                cell.Attr.Pattern = cellInfo.PatternInfo.PatternStyle;

                // A colour whose Name is "0" (the name an empty Color reports) or blank falls back
                // to the Fixed colour through the *2 setter. Any other colour is set directly.
                if (cellInfo.PatternInfo.ForeColor.Name != "0")
                {
                    if (cellInfo.PatternInfo.ForeColor.Name.Trim() != "")
                        cell.Attr.ForeColor = cellInfo.PatternInfo.ForeColor;
                    else
                        cell.Attr.ForeColor2 = cellInfo.PatternInfo.FixedForeColor;
                }
                else
                {
                    cell.Attr.ForeColor2 = cellInfo.PatternInfo.FixedForeColor;
                }

                if (cellInfo.PatternInfo.BackColor.Name != "0")
                {
                    if (cellInfo.PatternInfo.BackColor.Name.Trim() != "")
                        cell.Attr.BackColor = cellInfo.PatternInfo.BackColor;
                    else
                        cell.Attr.BackColor2 = cellInfo.PatternInfo.FixedBackColor;
                }
                else
                {
                    cell.Attr.BackColor2 = cellInfo.PatternInfo.FixedBackColor;
                }
            }

            //Box
            if ((int)cellInfo.BoxInfo.BorderStyle != int.MaxValue)
            {
                if (cellInfo.BoxInfo.BorderColor.Name != "0")
                {
                    if (cellInfo.BoxInfo.BorderColor.Name.Trim() != "")
                        cell.Attr.Box(cellInfo.BoxInfo.BoxType, cellInfo.BoxInfo.BorderStyle, cellInfo.BoxInfo.BorderColor);
                    else
                        cell.Attr.Box(cellInfo.BoxInfo.BoxType, cellInfo.BoxInfo.BorderStyle, cellInfo.BoxInfo.FixedBorderColor);
                }
                else
                {
                    cell.Attr.Box(cellInfo.BoxInfo.BoxType, cellInfo.BoxInfo.BorderStyle, cellInfo.BoxInfo.FixedBorderColor);
                }

            }

            //LineInfo
            //LineLeft
            if ((int)cellInfo.LineLeft.BorderStyle != int.MaxValue)
            {
                if (cellInfo.LineLeft.BorderColor.Name != "0")
                {
                    if (cellInfo.LineLeft.BorderColor.Name.Trim() != "")
                        cell.Attr.LineLeft(cellInfo.LineLeft.BorderStyle, cellInfo.LineLeft.BorderColor);
                    else
                        cell.Attr.LineLeft(cellInfo.LineLeft.BorderStyle, cellInfo.LineLeft.FixedBorderColor);
                }
                else
                {
                    cell.Attr.LineLeft(cellInfo.LineLeft.BorderStyle, cellInfo.LineLeft.FixedBorderColor);
                }
            }

            //LineTop
            if ((int)cellInfo.LineTop.BorderStyle != int.MaxValue)
            {
                if (cellInfo.LineTop.BorderColor.Name != "0")
                {
                    if (cellInfo.LineTop.BorderColor.Name.Trim() != "")
                        cell.Attr.LineTop(cellInfo.LineTop.BorderStyle, cellInfo.LineTop.BorderColor);
                    else
                        cell.Attr.LineTop(cellInfo.LineTop.BorderStyle, cellInfo.LineTop.FixedBorderColor);
                }
                else
                {
                    cell.Attr.LineTop(cellInfo.LineTop.BorderStyle, cellInfo.LineTop.FixedBorderColor);
                }
            }

            //LineRight
            if ((int)cellInfo.LineRight.BorderStyle != int.MaxValue)
            {
                if (cellInfo.LineRight.BorderColor.Name != "0")
                {
                    if (cellInfo.LineRight.BorderColor.Name.Trim() != "")
                        cell.Attr.LineRight(cellInfo.LineRight.BorderStyle, cellInfo.LineRight.BorderColor);
                    else
                        cell.Attr.LineRight(cellInfo.LineRight.BorderStyle, cellInfo.LineRight.FixedBorderColor);
                }
                else
                {
                    cell.Attr.LineRight(cellInfo.LineRight.BorderStyle, cellInfo.LineRight.FixedBorderColor);
                }
            }

            //LineBottom
            if ((int)cellInfo.LineBottom.BorderStyle != int.MaxValue)
            {
                if (cellInfo.LineBottom.BorderColor.Name != "0")
                {
                    if (cellInfo.LineBottom.BorderColor.Name.Trim() != "")
                        cell.Attr.LineBottom(cellInfo.LineBottom.BorderStyle, cellInfo.LineBottom.BorderColor);
                    else
                        cell.Attr.LineBottom(cellInfo.LineBottom.BorderStyle, cellInfo.LineBottom.FixedBorderColor);
                }
                else
                {
                    cell.Attr.LineBottom(cellInfo.LineBottom.BorderStyle, cellInfo.LineBottom.FixedBorderColor);
                }
            }

            //LineLeftUp
            if ((int)cellInfo.LineLeftUp.BorderStyle != int.MaxValue)
            {
                if (cellInfo.LineLeftUp.BorderColor.Name != "0")
                {
                    if (cellInfo.LineLeftUp.BorderColor.Name.Trim() != "")
                        cell.Attr.LineLeftUp(cellInfo.LineLeftUp.BorderStyle, cellInfo.LineLeftUp.BorderColor);
                    else
                        cell.Attr.LineLeftUp(cellInfo.LineLeftUp.BorderStyle, cellInfo.LineLeftUp.FixedBorderColor);
                }
                else
                {
                    cell.Attr.LineLeftUp(cellInfo.LineLeftUp.BorderStyle, cellInfo.LineLeftUp.FixedBorderColor);
                }
            }

            //LineRightUp
            if ((int)cellInfo.LineRightUp.BorderStyle != int.MaxValue)
            {
                if (cellInfo.LineRightUp.BorderColor.Name != "0")
                {
                    if (cellInfo.LineRightUp.BorderColor.Name.Trim() != "")
                        cell.Attr.LineRightUp(cellInfo.LineRightUp.BorderStyle, cellInfo.LineRightUp.BorderColor);
                    else
                        cell.Attr.LineRightUp(cellInfo.LineRightUp.BorderStyle, cellInfo.LineRightUp.FixedBorderColor);
                }
                else
                {
                    cell.Attr.LineRightUp(cellInfo.LineRightUp.BorderStyle, cellInfo.LineRightUp.FixedBorderColor);
                }
            }

            //그 외
            if (cellInfo.HorizontalAlignment != HorizontalAlignment.Default)
                cell.Attr.HorizontalAlignment = cellInfo.HorizontalAlignment;

            // Alignment and orientation are written only when they differ from Default or Disable.
            if (cellInfo.VerticalAlignment != VerticalAlignment.Default)
                cell.Attr.VerticalAlignment = cellInfo.VerticalAlignment;

            if (cellInfo.Orientation != Orientation.Disable)
                cell.Attr.Orientation = cellInfo.Orientation;

            // These three flags are only ever turned on here. A false value in the template never
            // clears a flag already set on the cell.
            if (cellInfo.WrapText == true)
                cell.Attr.WrapText = true;

            if (cellInfo.ShrinkToFit == true)
                cell.Attr.ShrinkToFit = true;

            if (cellInfo.MergeCells == true)
                cell.Attr.MergeCells = true;
        }

        /// <summary>
        /// With repeatType 0, the count is RepeatTimes or the row count, whatever RepeatType is.
        /// Any other repeatType returns 1 for a disabled repeat and otherwise the same two choices.
        /// When RepeatCondition is not Times, the first table of dataSet is read, so a null DataSet
        /// throws, and Run turns that into InvalidFileFormat.
        /// </summary>
        internal int GetRepeatCount(CellInfo cellInfo, int repeatType, DataSet dataSet)
        {
            //가로 반복
            if (repeatType == 0)
            {
                if (cellInfo.RepeatInfo.RepeatCondition == RepeatCondition.Times)
                    return cellInfo.RepeatInfo.RepeatTimes;
                else
                {
                    return dataSet.Tables[0].Rows.Count;
                }
            }
            else
            {
                if (cellInfo.RepeatInfo.RepeatType == RepeatType.Disable)
                    return 1;
                else
                {
                    if (cellInfo.RepeatInfo.RepeatCondition == RepeatCondition.Times)
                        return cellInfo.RepeatInfo.RepeatTimes;
                    else
                        return dataSet.Tables[0].Rows.Count;
                }
            }
        }
    }
}
