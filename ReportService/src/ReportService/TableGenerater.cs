/*
 * Turns report-template tables and image lists into Syncfusion DocIO Word tables. Generate first
 * removes rows whose only content is invisible nested tables. For a top-level table it then walks
 * the nested tables depth-first through FindChildRTTable: ResetParentRowDefinitions regroups each
 * fold-occupy table, and the height it saves is taken off the row of the parent cell that holds
 * it. After that, InitializeTable sizes the Word grid, MergeCell applies spans, colours and
 * borders, and SetTableCell writes paragraphs, nested tables (by calling Generate again) and image
 * lists. The static _widthZoomRatio is set on each Generate call and read by later width
 * calculations, so they use the ratio of the most recent call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Syncfusion.DocIO.DLS;
using Alsaren.vCloud.Report.Interfaces;
using Alsaren.vCloud.Report.Models;
using Syncfusion.Drawing;
using Alsaren.vCloud.ReportGenerator;
using SkiaSharp;

namespace ReportService
{
    public static class TableGenerater
    {
        //寬度zoom 比率 (1: 100%)
        static float _widthZoomRatio = 1;

        //Generate
        public static void Generate(ReportInfo reportInfo, RTTable table, WTextBody wordTextBody, float widthZoomRatio = 1.0f, bool isTopTable = false)
        {
            // The ratio is stored before any other work because InitializeTable, GenerateTableLine
            // and the image-list sizing read the static field rather than a parameter.
            // SetTableCell hands the same value back in when it recurses into a nested table.
            _widthZoomRatio = widthZoomRatio;

            // Maps every RTTable that sits directly in a cell of this table to its visibility for
            // this report. It is built once, before any row is deleted or regrouped, and
            // SetTableCell later looks nested tables up in it. ToDictionary throws if the same
            // table object appears in two cells.
            var validDictionary = table.Cells
                .SelectMany(x => x.Value.Blocks)
                .OfType<RTTable>().ToDictionary(x => x, x => x.IsVisibleIn(reportInfo));

            //刪除只包含不可見表格的行
            var mergeCellRow = table.Cells.GroupBy(x => x.Key.Row, x => x.Value).OrderByDescending(x => x.Key).ToArray();
            // The template document is needed because deleting a row from a table in the header
            // also shrinks the document's recorded header height.
            var parent = table.GetReportTemplateDocument();
            var isInHeader = EntityHelper.IsInHeader(wordTextBody);
            // Rows are visited from the highest index down, so deleting one row never shifts the
            // index of a row that is still waiting to be checked.
            foreach (var row in mergeCellRow)
            {
                // Cells are grouped by their starting row, so a cell that spans several rows
                // counts only for the row it starts in.
                var blocks = row.SelectMany(x => x.Blocks).ToArray();
                // A row is deleted only when it has at least one block and every block is a hidden
                // nested table. For example, a row holding [hidden table] goes, while [hidden
                // table, paragraph] or a row with no blocks stays.
                if (blocks.Length > 0 && blocks.All(x =>
                {
                    var childTable = x as RTTable;
                    // The lookup succeeds for every RTTable here, because validDictionary was
                    // built from these same cell blocks.
                    return childTable != null && !validDictionary[childTable];
                }))
                {
                    var index = row.Key;
                    // When the table is in a header and the header height is set, the removed
                    // row's height is subtracted from it so the header does not keep the space.
                    // For example, a header of 120 loses a 30-high row and becomes 90.
                    var documentHeaderHeight = parent.HeaderHeight;
                    if (documentHeaderHeight != null && isInHeader)
                    {
                        parent.HeaderHeight =
                            documentHeaderHeight - (float)table.RowDefinitions[index].Height;
                    }
                    table.DeleteSelectedRow(index);
                }
            }

            //若 Table 是位於最上層
            if (isTopTable)
            {
                // The empty cell id marks the top table, so its own saving is not recorded, and a
                // column width of 0 skips the width test in ResetParentRowDefinitions. Regrouping
                // can leave the table with no rows; in that case nothing is written.
                FindChildRTTable(table, reportInfo, "", 0);
                if (table.RowDefinitions?.Count <= 0)
                {
                    return;
                }
            }

            // A table with no rows or no columns adds nothing to the body, not even the spacer
            // paragraph below.
            if (table.RowDefinitions.Count > 0 && table.ColumnDefinitions.Count > 0)
            {
                var wordTable = wordTextBody.AddTable();

                // InitializeTable creates the full row-by-column grid, so every Rows[r].Cells[c]
                // used in the loop below exists before any merge is applied.
                InitializeTable(table, wordTable);

                //是否位於報告的最下層
                bool isExistsEnd = table == (table.Parent as IReportTemplateBody)?.Blocks?.Last();
                // The table counts as last only when it is the final block of a parent that is an
                // IReportTemplateBody. Any other parent gives null here, so the table is treated
                // as not last and is kept with what follows.
                if (!isExistsEnd)
                {
                    wordTable.GetStyle().ParagraphFormat.KeepFollow = true;
                    wordTable.GetStyle().ParagraphFormat.Keep = true;
                }

                wordTable.TableFormat.IsBreakAcrossPages = table.AllowBreakAcrossPages;
                // Table-wide borders are cleared, so the only lines drawn are the per-cell borders
                // that MergeCell sets from the template.
                wordTable.TableFormat.Borders.BorderType = BorderStyle.None;

                SetTableAlignment(table.HorizontalAlignment, wordTable);

                foreach (var cell in table.Cells)
                {
                    // Spans and formatting are applied before the content. Each cell is addressed
                    // by its top-left position, which ResetCells created as its own Word cell.
                    MergeCell(wordTable, cell.Key, table);

                    var wordCell = wordTable.Rows[cell.Key.Row].Cells[cell.Key.Column];
                    SetTableCell(reportInfo, wordCell, cell.Value, validDictionary);
                }
                //第二頁的表格開始前加一個空行 避免出現A4/B4的報告 留白範圍中看到Table內容
                if (!isExistsEnd)
                {
                    // A zero-size paragraph mark follows each table that is not last. It separates
                    // this table from the next block while taking up as little height as possible.
                    var paragraph = wordTextBody.AddParagraph();
                    paragraph.BreakCharacterFormat.FontSize = 0;
                }
            }
        }

        /// <summary>
        /// Works depth-first and post-order. Each nested table is handled (and possibly regrouped)
        /// before its parent. Then the parent itself is regrouped, and then the parent's rows are
        /// shrunk by what its children saved. It returns this table's own saving keyed by cellId,
        /// which is the id of the parent cell that holds the table. colWidth is that cell's width.
        /// </summary>
        private static Dictionary<string,double> FindChildRTTable(RTTable table, ReportInfo reportInfo, string cellId, double colWidth)
        {
            // Maps the id of a cell in this table to the total height saved by the nested tables
            // inside that cell.
            var parentTableInfo = new Dictionary<string, double>();

            foreach (var cell in table.Cells)
            {
                foreach (var eachBlock in cell.Value.Blocks)
                {
                    var childTable = eachBlock as RTTable;
                    if (childTable != null) 
                    {
                        var columnWidth = 0.0;
                            // The width offered to a nested table is the sum of the columns its
                            // cell spans. For example, a cell at column 1 spanning 3 columns of
                            // widths 50, 60 and 70 gets 180.
                            if (cell.Key.ColumnSpan > 1)
                            {
                                for (var i = 0; i < cell.Key.ColumnSpan; i++)
                                {
                                    var colIndex = cell.Key.Column + i;
                                    columnWidth += table.ColumnDefinitions[colIndex].Width;
                                }
                            }
                            else
                            {
                                columnWidth = table.ColumnDefinitions[cell.Key.Column].Width;
                            }

                            // The child's result has at most one entry, keyed by the cell id
                            // passed here, and only when the child was fold-occupy and actually
                            // regrouped.
                            var childTableInfo = FindChildRTTable(childTable, reportInfo, cell.Value.Id, columnWidth);
                            //childTable為數據表格 且childTable存在復選框時
                            if (childTableInfo?.Count > 0)
                            {
                                // Only the first entry is taken, which is the child's single
                                // cellId entry. Two tables in one cell add up their savings.
                                var childInfo = childTableInfo.FirstOrDefault();
                                // TryGetValue leaves saved at 0 when the cell has no entry yet, so
                                // the first table in a cell starts the sum from zero.
                                parentTableInfo.TryGetValue(childInfo.Key, out var saved);
                                parentTableInfo[childInfo.Key] = saved + childInfo.Value;
                            }
                    }
                } 
            }

            // This table is regrouped before its rows are shrunk for the children. Its returned
            // saving is therefore measured without the child savings, which are subtracted
            // afterwards.
            var result = ResetParentRowDefinitions(table, reportInfo, cellId, colWidth);

            //備註單元格有"\n"時下一行的高度會是空白的解決方法
            if (parentTableInfo?.Count > 0) 
            { 
                // Each row is reduced by the smallest saving among its cells that hold nested
                // tables, because the row must stay tall enough for the cell that shrank least.
                // For example, a row whose cells saved 30 and 12 is reduced by 12.
                Dictionary<int, double>
                    parentHeightInfo = new Dictionary<int, double>(); //parent table指定行需要減去的高度
                foreach (var item in parentTableInfo.Keys)
                {
                    // The cell is looked up by id in table.Cells as it stands after the regroup
                    // above, and its current row decides which row definition is reduced.
                    var cellInfo = table.Cells.FirstOrDefault(c => c.Value.Id == item);
                    if (!parentHeightInfo.Keys.Contains(cellInfo.Key.Row))
                        parentHeightInfo.Add(cellInfo.Key.Row, parentTableInfo[item]);
                    else
                    {
                        if (parentHeightInfo[cellInfo.Key.Row] > parentTableInfo[item])
                            parentHeightInfo[cellInfo.Key.Row] = parentTableInfo[item];
                    }
                }

                if (parentHeightInfo?.Count > 0)
                {
                    foreach (int key in parentHeightInfo.Keys)
                    {
                        // Only positive savings are applied. A regroup that made a nested table
                        // taller does not enlarge the parent row.
                        if (parentHeightInfo[key] > 0)
                        {
                                table.RowDefinitions[key].Height -= parentHeightInfo[key];
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Regroups a fold-occupy table in place: cells, row definitions and possibly columns are
        /// replaced. It returns { cellId: original height minus new height } so the caller can
        /// shrink the row that holds this table. Any exception is written to the console and
        /// thrown on, so a partly changed table is not written.
        /// </summary>
        private static Dictionary<string, double> ResetParentRowDefinitions(RTTable table, ReportInfo reportInfo, string cellId, double colWidth)
        {
            var result = new Dictionary<string, double>();

            try
            {
                //使用foldoccupy方式，generate word時不再使用cell的rowspan功能
                //排除沒有child table的table & 排除是table最後一層的表格
                if (table.IsFoldOccupy)
                {
                    // A fold-occupy table with no rows or no columns is left untouched and reports
                    // no saving.
                    if (table.RowDefinitions.Count > 0 && table.ColumnDefinitions.Count > 0)
                    {
                        bool isAvailable = true;
                        //判斷colWidth!=0 且 colWidth大於所有column width五個像素以表格寬度有變短為依據
                        if (colWidth > 0)
                        {
                            // isAvailable becomes false only when the width offered by the parent
                            // exceeds this table's total column width by more than 5. For example,
                            // 200 offered against 190 in columns disables it, while 194 does not.
                            // The flag is passed on as the hide-all-borders switch.
                            double columnWidthTotal= table.ColumnDefinitions.Sum(c => c.Width);
                            // Compares the parent cell's width with this table's total column
                            // width; a margin of up to 5 is tolerated.
                            if (colWidth - columnWidthTotal > 5)//colWidth>columnWidthTotal
                            {
                                isAvailable = false;
                            }
                        }
                        // Only the call from Generate passes an empty cell id, so only the
                        // outermost table is treated as top-level for the border rules below.
                        bool isTopTable = true;
                        if (!string.IsNullOrEmpty(cellId))
                        {
                            isTopTable = false;
                        }

                        double lastHeight = 0;
                        double originHeight = 0;
                        // Original height is the sum of row heights. A MinValue row counts as the
                        // larger of Height and MinHeight. For example, a MinValue row with Height
                        // 20 and MinHeight 25, plus a fixed row of 30, gives 55.
                        foreach (var row in table.RowDefinitions)
                        {
                            if (row.Type == WidthTypeEnum.MinValue)
                            {
                                originHeight += row.Height > row.MinHeight ? row.Height : row.MinHeight;
                            }
                            else
                            {
                                originHeight += row.Height;
                            }
                        }
                        int colCount = table.ColumnDefinitions.Count;
                        int rowCount = table.RowDefinitions.Count;

                        //  處理table row span中group field欄位值相同行的合併情況
                        var otherMergeRowIndexs = CalculateCellMergeInfo(table, colCount);
                        // otherMergeRowIndexs lists every row covered by a cell that has a group
                        // field and a RowSpan above 1. The query below treats cells in those rows
                        // as merge-row cells instead of group-field candidates.
                        var groupFieldList = new List<string>();
                        var groupMaxRows = new Dictionary<int, int>();
                        List<int> existMergeRowIndexs = new List<int>();
                        bool isAllFill = true;
                        // The query always returns a tuple. Item1 is the distinct lower-case group
                        // fields found with values, Item2 the smallest RowSpan per merge row,
                        // Item3 the merge-row list passed in, Item4 the keep-phrase list, and
                        // Item5 is true when no cell has any border.
                        var queryResult = QueryIsExistBindValue(table, otherMergeRowIndexs, reportInfo);
                        var queryNotExistGroupFields = new List<string>();
                        if (queryResult != null)
                        {
                            groupFieldList = queryResult.Item1;
                            groupMaxRows = queryResult.Item2;
                            existMergeRowIndexs = queryResult.Item3;
                            queryNotExistGroupFields = queryResult.Item4;
                            isAllFill = queryResult.Item5;
                        }

                        var existCellDictionary = new Dictionary<CellPostion, ICell>();//row span大于0的单元格
                        var otherMergeCellDictionary = new Dictionary<CellPostion, ICell>();//需要筛掉的单元格

                        ICell waitCloneICell = null;
                        var cellRowInfos = new Dictionary<string, RTRowDefinition>();
                        var isFixedGroupField = false;//是否有需要固定在前面的GroupField

                        var filterResult = FilterFoldOccupyCells(table, existMergeRowIndexs, groupFieldList, rowCount, colCount);
                        if (filterResult != null)
                        {
                            // The tuple is unpacked crosswise: otherMergeCellDictionary receives
                            // Item1, the group-field and row-header cells to regroup, and
                            // existCellDictionary receives Item4, the merge-row cells. The calls
                            // below pass them on in that order, so each callee's parameter names
                            // match what it receives.
                            otherMergeCellDictionary = filterResult.Item1;
                            waitCloneICell = filterResult.Item2;
                            cellRowInfos = filterResult.Item3;
                            existCellDictionary = filterResult.Item4;
                            isFixedGroupField = filterResult.Item5;
                        }
                        // When no cell was collected for either list, the table is emptied of
                        // rows, cells and columns, so Generate writes nothing for it.
                        if (otherMergeCellDictionary?.Count > 0 || existCellDictionary.Count > 0)
                        {
                            // isFixedGroupField is set when a non-empty group field appears on
                            // more than one source row. That case uses the band layout of
                            // ResetTableGroupRowDefinition instead of simple left-to-right
                            // packing.
                            if (isFixedGroupField)
                            {
                                var resetResult = ResetTableGroupRowDefinition(queryNotExistGroupFields, groupFieldList, table, otherMergeCellDictionary, colCount, cellRowInfos, waitCloneICell, isAvailable, isTopTable, isAllFill);
                                table.Cells = resetResult;
                            }
                            else
                            {
                                int newCellCount = 0;
                                // ResetTableRowDefinition may replace RowDefinitions and returns
                                // the number of blank filler cells needed. newCellCount comes back
                                // as the number of slots for regrouped cells; the merge-row cells
                                // are then added to it so ResetTableCell can tell whether fillers
                                // are still missing.
                                int diffCellCount = ResetTableRowDefinition(table, otherMergeCellDictionary, colCount, cellRowInfos, existCellDictionary, ref newCellCount);

                                newCellCount += existCellDictionary.Count;
                                // When the keep-phrase list is as long as the group-field list,
                                // the table is cleared. This includes the case where both lists
                                // are empty because no group field had a value.
                                if (queryNotExistGroupFields.Count == groupFieldList.Count)
                                {
                                    table.Cells = new Dictionary<CellPostion, ICell>();
                                    table.RowDefinitions = new List<RTRowDefinition>();
                                }
                                else
                                {

                                    var resetResult = ResetTableCell(isTopTable, otherMergeCellDictionary, waitCloneICell, groupMaxRows, table.RowDefinitions.Count, colCount, diffCellCount, newCellCount, existCellDictionary, isAvailable, isAllFill);
                                    table.Cells = resetResult;
                                }
                            }

                            double newHeight = 0;
                            foreach (var c in table.RowDefinitions)
                            {
                                if (c.Type == WidthTypeEnum.MinValue)
                                {
                                    newHeight += c.Height  > c.MinHeight ? c.Height : c.MinHeight;
                                }
                                else
                                {
                                    newHeight += c.Height;
                                }
                            }

                            // A positive difference means the regroup made the table shorter. For
                            // example, four rows of 20 folded into two rows of 20 report 40 under
                            // the parent cell's id.
                            lastHeight = originHeight - newHeight;
                            // The top table has no cell id, so its saving is computed but not
                            // returned.
                            if (!string.IsNullOrWhiteSpace(cellId))
                            {
                                result.Add(cellId, lastHeight);
                            }
                        }
                        else
                        {
                            table.RowDefinitions = new List<RTRowDefinition>();
                            table.Cells = new Dictionary<CellPostion, ICell>();
                            table.ColumnDefinitions = new List<RTColumnDefinition>();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and then rethrown with its original stack, so generation
                // stops.
                Console.WriteLine(string.Format("Generate table isFoldOccupy error {0}", ex));
                throw;
            }

            return result;
        }

        /// <summary>
        /// 判斷「ater pivot and fold occupy」中最後要保留的單元格是否存在有值的內容
        /// 若Row中全部的單元格皆有值時 需要合併指定的Line
        /// 若部分的單元格皆有值時 不需要合併指定的Line 因為已經有值了
        /// </summary>
        /// <param name="table"></param>
        /// <param name="mergeRowIndexs"></param>
        /// <returns></returns>
        private static Tuple<List<string>, Dictionary<int, int>,List<int>,List<string>, bool>
            QueryIsExistBindValue(RTTable table, List<int> mergeRowIndexs, ReportInfo reportInfo)
        {
            // Despite its name, this holds the smallest RowSpan found among the merge-row cells
            // that start in each row.
            var groupFieldList = new List<string>();
            var groupMaxRows = new Dictionary<int, int>();//key為行號 value為該行中最小的rowSpan
            List<string> keepGroupFieldsPhrase = new List<string>();//保留在fixedGroupFields中的字元
            List<string> fixedGroupFieldsPhrase = new List<string>();//需要移動至fixedGroupFields中的字元
            bool canFillAll = true;
            // canFillAll ends up true only when no side of any cell in the table has a border
            // style.
            foreach (var cell in table.Cells)//把所有列出來
            {
                var border = cell.Value.Borders;
                if (border.Bottom.BorderStyle != RTBorderStyle.None)
                    canFillAll = false;//如果有其中一條及以上的邊框有被標記為有border line 則canFIllAll = false

                if (border.Top.BorderStyle != RTBorderStyle.None)
                    canFillAll = false;

                if (border.Left.BorderStyle != RTBorderStyle.None)
                    canFillAll = false;

                if (border.Right.BorderStyle != RTBorderStyle.None)
                    canFillAll = false;

                // Only cells outside merge rows can add group fields. A field is added in lower
                // case when the paragraph query for its cell reports a value.
                if (!mergeRowIndexs.Contains(cell.Key.Row))//篩選剩下的單元格資料
                {
                    var groupField = ((RTCell) cell.Value).GroupField; //左側有出現Group Field
                    if (!string.IsNullOrWhiteSpace(groupField))//所有需要group 的不為空白的單元格資料
                    {
                        var isExist = false;
                        foreach (var item in cell.Value.Blocks)
                        {
                            if (item is Paragraph p)
                            {
                                foreach (var element in p.Elements)
                                {
                                    // isExist keeps the result of the last element queried. It is
                                    // not reset per block, so the check after each block reflects
                                    // the most recent paragraph element seen in this cell. The two
                                    // phrase lists are passed along and are read after the loop.
                                    isExist = ParagraphGenerater.QueryElement(element, reportInfo, keepGroupFieldsPhrase ,fixedGroupFieldsPhrase, groupField);
                                }
                            }

                            if (isExist)
                            {
                                groupFieldList.Add(groupField.ToLower());
                            }
                        }
                    }
                }
                else
                {
                    //記錄合併行中最小的rowSpan
                    if (groupMaxRows.Keys.Contains(cell.Key.Row))
                    {
                        // Example: if row 3 has merge cells with RowSpan 2 and 1, row 3 records 1.
                        if (groupMaxRows[cell.Key.Row] > cell.Key.RowSpan)
                        {
                            groupMaxRows[cell.Key.Row] = cell.Key.RowSpan;
                        }
                    }
                    else
                    {
                        groupMaxRows.Add(cell.Key.Row, cell.Key.RowSpan);
                    }
                }
            }

            //讓fixedGroupFields中的元素搬至未被新增的字元後面
            if (keepGroupFieldsPhrase?.Count > 0 && fixedGroupFieldsPhrase?.Count > 0)
            {
                foreach(string item in fixedGroupFieldsPhrase)
                {
                    keepGroupFieldsPhrase.Remove(item);
                }
                if (keepGroupFieldsPhrase?.Count > 0)
                {
                    groupFieldList.AddRange(keepGroupFieldsPhrase);//確保其他沒有被比較過的元素會被保留在原先的位置
                }
            }
            
            // Distinct keeps the first occurrence of each field, so the order of the found fields
            // is preserved.
            groupFieldList = groupFieldList.Distinct().ToList();
            return Tuple.Create(groupFieldList, groupMaxRows, mergeRowIndexs, keepGroupFieldsPhrase, canFillAll);
        }

        /// <summary>
        /// Collects every row covered by a cell that has a non-empty group field and a RowSpan
        /// above 1. For example, a cell at row 2 spanning 3 rows adds rows 2, 3 and 4.
        /// </summary>
        private static List<int> CalculateCellMergeInfo(RTTable table, int columnCount)
        {
            var mergeRowIndexs = new List<int>();
            var rowSpanList = table.Cells.Where(c => c.Key.RowSpan > 1);
            foreach (var rowSpan in rowSpanList)
            {
                var groupField = ((RTCell)rowSpan.Value).GroupField;
                if (!string.IsNullOrEmpty(groupField))
                {
                    for (int i = 0; i < rowSpan.Key.RowSpan; i++)
                    {
                        mergeRowIndexs.Add(rowSpan.Key.Row + i);
                    }
                }
            }

            // The list is returned sorted ascending with no repeats, however many spanning cells
            // overlap.
            mergeRowIndexs = mergeRowIndexs.Distinct().OrderBy(c => c).ToList();

            return mergeRowIndexs;

        }

        /// <summary>
        /// 過濾出不存在需要重組的orw和column的單元格
        /// 1.header table中行表頭
        /// groupField=""
        /// rowSpan=1
        /// columnSpan=1
        /// 2.統計需要重組的表格
        /// groupField != ""
        /// rowSpan=1
        /// columnSpan=1
        ///
        /// otherMergeDictionary:除去groupField存在和重組的其他類型
        /// waitCloneICell : 其他類型單元格的配置數據
        /// cellRowInfos : groupField存在單元格所在的行的配置屬性
        /// existCellDictionary : groupField存在單元格(需重組)
        /// </summary>
        /// <param name="table"></param>
        /// <param name="otherMergeRowIndexs"></param>
        /// <param name="groupFieldList"></param>
        /// <returns></returns>
        private static Tuple<Dictionary<CellPostion, ICell>, ICell, Dictionary<string, RTRowDefinition>, Dictionary<CellPostion, ICell>, bool>
            FilterFoldOccupyCells(RTTable table, List<int> otherMergeRowIndexs, List<string> groupFieldList, int rowCount, int columnCount)
        {
            // The grid is scanned row by row, left to right, so each dictionary receives its cells
            // in that order. ResetTableCell later places cells in the order it enumerates them.
            var otherMergeCellDictionary = new Dictionary<CellPostion, ICell>();
            var existCellDictionary = new Dictionary<CellPostion, ICell>();
            var cellRowInfos = new Dictionary<string, RTRowDefinition>();
            bool isFixedGroupField = false;

            var groupFieldDictionary = new Dictionary<string, List<int>>();
            ICell waitCloneICell = null;

            for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
            {
                for (int columnIndex = 0; columnIndex < columnCount; columnIndex++)
                {
                    // Only a cell whose top-left corner is at this position matches. Positions
                    // covered by another cell's span give the default pair, whose null key is
                    // skipped. Each lookup scans all cells.
                    var cell = table.Cells?.FirstOrDefault(c => c.Key.Row == rowIndex && c.Key.Column == columnIndex) ?? default(KeyValuePair<CellPostion, ICell>);
                    if (cell.Key != null && cell.Key.RowSpan > 0)
                    {
                        // Records the definition of the row where the cell starts, keyed by cell
                        // id. It is later used as the template height when rows are rebuilt. Add
                        // throws if two cells share an id.
                        cellRowInfos.Add(cell.Value.Id, table.RowDefinitions[rowIndex]);
                        var groupField = ((RTCell)cell.Value).GroupField;
                        // A cell without a group field goes to the merge list when its row is a
                        // merge row. Otherwise it is kept as a row header only when its first
                        // block has elements, and it is grouped under the empty key.
                        if (string.IsNullOrWhiteSpace(groupField))
                        {
                            //row span中未被修改的內容
                            if (otherMergeRowIndexs.Contains(cell.Key.Row))
                            {
                                otherMergeCellDictionary.Add(cell.Key, cell.Value);
                            }
                            else
                            {
                                var rowHeadInfo = (cell.Value.Blocks?.Count > 0 && cell.Value.Blocks[0]?.Elements?.Count > 0);
                                if (rowHeadInfo)
                                {
                                    existCellDictionary.Add(cell.Key, cell.Value);
                                    if (groupFieldDictionary.Keys.Contains(groupField))
                                    {
                                        groupFieldDictionary[groupField].Add(cell.Key.Row);
                                    }
                                    else
                                    {
                                        groupFieldDictionary.Add(groupField, new List<int>() { cell.Key.Row });
                                    }
                                }
                            }
                        }
                        else
                        {
                            // A cell with a group field is kept only when the lower-case field was
                            // found with a value by QueryIsExistBindValue. Fields without a value
                            // drop out of the regrouped table.
                            if (groupFieldList.Contains(groupField.ToLower()))
                            {
                                existCellDictionary.Add(cell.Key, cell.Value);
                                if (groupFieldDictionary.Keys.Contains(groupField))
                                {
                                    groupFieldDictionary[groupField].Add(cell.Key.Row);
                                }
                                else
                                {
                                    groupFieldDictionary.Add(groupField, new List<int>() { cell.Key.Row });
                                }
                            }
                        }

                        // The cell at the grid origin, with its blocks cleared, becomes the
                        // template for every blank filler cell. If no cell starts at (0,0), the
                        // template stays null.
                        if (rowIndex == 0 && columnIndex == 0)
                        {
                            waitCloneICell = cell.Value.Clone() as RTCell;//保存第一行為數據的單元格
                            waitCloneICell.ClearBlocks();//清空單元格內的block element
                        }
                    }
                }
            }

            // Example: a field "a" starting on rows 1 and 2 sets the flag. The empty key used by
            // row headers is ignored.
            foreach (string key in groupFieldDictionary.Keys)
            {
                if (!string.IsNullOrEmpty(key))
                {
                    var rowIndexList = groupFieldDictionary[key];
                    if (rowIndexList.Distinct().Count() > 1)
                    {
                        isFixedGroupField = true;
                        break;
                    }
                }
            }
            // Item1 holds the cells to regroup and Item4 the merge-row cells; the caller unpacks
            // them in that order.
            return Tuple.Create(existCellDictionary, waitCloneICell, cellRowInfos, otherMergeCellDictionary, isFixedGroupField);

        }

        /// <summary>
        /// 依序重新排列單元格
        /// 1)groupField存在的單元格依欄數換行排列
        /// 2)不足一行時以空白單元格補齊
        /// 3)其他合併行的單元格接在後面
        /// </summary>
        /// <param name="isTopTable"></param>
        /// <param name="existCellDictionary"></param>
        /// <param name="waitCloneICell"></param>
        /// <param name="minRowSpanDic"></param>
        /// <param name="tableRowCount"></param>
        /// <param name="columnCount"></param>
        /// <param name="diffCellCount"></param>
        /// <param name="newCellCount"></param>
        /// <param name="otherMergeCellDictionary"></param>
        /// <param name="isAllFill"></param>
        /// <param name="isHiddenBorder"></param>
        /// <returns></returns>
        private static Dictionary<CellPostion, ICell> ResetTableCell(bool isTopTable, Dictionary<CellPostion, ICell> existCellDictionary, ICell waitCloneICell,
            Dictionary<int, int> minRowSpanDic, int tableRowCount, int columnCount, int diffCellCount, int newCellCount,
            Dictionary<CellPostion, ICell> otherMergeCellDictionary, bool isAllFill, bool isHiddenBorder)
        {
            // Places the regrouped cells left to right, wrapping at columnCount, then adds blank
            // fillers, and then places the merge-row cells below them. rowIndex and columnIndex
            // hold the next free target position.
            int rowIndex = 0;
            int columnIndex = 0;
            var resultCellDictionary = new Dictionary<CellPostion, ICell>();

            foreach (var cellPostion in existCellDictionary.Keys)
            {
                var cellInfo = existCellDictionary[cellPostion];
                // Borders are set for the target position, not the source one. isShowTopBorder is
                // false here, so in the no-border case the first row of a top table loses its top
                // line.
                ResetCellBorderStyle(cellInfo, columnIndex, rowIndex, tableRowCount, columnCount, cellPostion.RowSpan, cellPostion.ColumnSpan, isAllFill, isTopTable, false, isHiddenBorder);
                if (cellPostion.ColumnSpan > 1)
                {
                    //該行剩餘的欄位放不下時 以空白單元格補齊並換行
                    if (columnIndex + cellPostion.ColumnSpan > columnCount)
                    {
                        if (diffCellCount > 0)
                        {
                            int remainCount = columnCount - columnIndex;
                            for (int i = 0; i < remainCount; i++)
                            {
                                if (i > 0)
                                {
                                    columnIndex++;
                                }
                                resultCellDictionary.Add(new CellPostion(rowIndex, columnIndex, 1, 1), waitCloneICell.Clone() as RTCell);
                            }
                            columnIndex = 0;
                            rowIndex++;
                            diffCellCount = 0;
                        }
                    }
                }

                // The source CellPostion objects are changed in place and reused as keys of the
                // result. RowSpan becomes 1 and ColumnSpan is kept.
                cellPostion.RowSpan = 1;
                cellPostion.Row = rowIndex;
                cellPostion.Column = columnIndex;
                resultCellDictionary.Add(cellPostion, cellInfo);
                if (cellPostion.ColumnSpan > 1)
                {
                    columnIndex += cellPostion.ColumnSpan;
                }

                // The wrap test runs after the cell is placed. With 4 columns, single cells fill
                // columns 0 to 3 and then wrap. A 3-wide cell at column 0 leaves columnIndex at 3,
                // and 3+1 >= 4 wraps, so column 3 stays empty.
                if (columnIndex + 1 >= columnCount)
                {
                    rowIndex++;
                    columnIndex = 0;
                }
                else if (cellPostion.ColumnSpan <= 1)
                {
                    columnIndex++;
                }
            }

            //補上空白單元格
            if (newCellCount > resultCellDictionary.Count)
            {
                // The fillers have a solid bottom and a white background, and they start at the
                // current column. The first filler uses columnIndex as it is, and each later one
                // moves one column right.
                if (diffCellCount > 0)
                {
                    for (int i = 0; i < diffCellCount; i++)
                    {
                        if (i > 0)
                        {
                            columnIndex++;
                        }
                        var tempICell = waitCloneICell.Clone() as RTCell;
                        tempICell.Borders.Bottom.BorderStyle = RTBorderStyle.Solid;
                        tempICell.Background = RTColor.White;
                        ResetCellBorderStyle(tempICell, columnIndex, rowIndex, tableRowCount, columnCount, 1, 1, isAllFill, isTopTable, true, isHiddenBorder);
                        resultCellDictionary.Add(new CellPostion(rowIndex, columnIndex, 1, 1), tempICell);
                    }
                    rowIndex++;
                }
            }

            //其他合併行的單元格
            if (otherMergeCellDictionary.Count > 0)
            {
                int? lastRow = null;
                foreach (var cellPostion in otherMergeCellDictionary.Keys)
                {
                    // Merge-row cells keep their column. When the source row changes, the target
                    // row moves down by the smallest RowSpan recorded for the new source row; the
                    // first cell, with no row before it, stays on the current row.
                    if (lastRow != null && lastRow != cellPostion.Row)
                    {
                        // Example: merge cells from source rows 5, 5 and 6 with a smallest RowSpan
                        // of 2 for row 6 go to target rows r, r and r+2. The key exists because
                        // QueryIsExistBindValue recorded every merge row that has a starting cell.
                        rowIndex += minRowSpanDic[cellPostion.Row];
                    }
                    var cellInfo = otherMergeCellDictionary[cellPostion];
                    ResetCellBorderStyle(cellInfo, cellPostion.Column, rowIndex, tableRowCount, columnCount, cellPostion.RowSpan, cellPostion.ColumnSpan, isAllFill, isTopTable, true, isHiddenBorder);
                    lastRow = cellPostion.Row;
                    var newPosition = new CellPostion(rowIndex, cellPostion.Column, cellPostion.RowSpan, cellPostion.ColumnSpan);
                    resultCellDictionary.Add(newPosition, cellInfo);
                }
            }

            return resultCellDictionary;
        }

        /// <summary>
        /// 若Column合併為1欄 且合併的Row為2行 則需做需求上的特別處理
        /// 1)判斷變化比較多的行並於前面加上一個b行
        /// 2)重新寫入單元格
        /// </summary>
        /// <param name="fixedGroupFields"></param>
        /// <param name="groupFieldList"></param>
        /// <param name="table"></param>
        /// <param name="existCellDictionary"></param>
        /// <param name="columnCount"></param>
        /// <param name="cellRowInfos"></param>
        /// <param name="waitCloneICell"></param>
        /// <param name="isAllFill"></param>
        /// <param name="isTopTable"></param>
        /// <param name="isHiddenBorder"></param>
        /// <returns></returns>
        private static Dictionary<CellPostion, ICell> ResetTableGroupRowDefinition(List<string> fixedGroupFields, List<string> groupFieldList, RTTable table,
            Dictionary<CellPostion, ICell> existCellDictionary, int columnCount, Dictionary<string, RTRowDefinition> cellRowInfos, ICell waitCloneICell,
            bool isAllFill, bool isTopTable, bool isHiddenBorder)
        {
            // Lays the non-fixed group fields out in bands. Each band has as many rows as the
            // first field has source rows, and it holds up to rowPerCount fields side by side.
            // Fixed fields keep their original positions on top, and blank fillers complete the
            // last band.
            var existCells = existCellDictionary.ToList();
            if (fixedGroupFields.Count == groupFieldList.Count)//當沒有有值得groupfield時直接回傳空數值
            {
                return new Dictionary<CellPostion, ICell>();
            }
            // The layout is modelled on the cells of the first entry of groupFieldList, and only
            // its single-column cells set the band width.
            var existNotFixedCells = existCells.Where(c => ((RTCell)c.Value).GroupField.ToLower() == groupFieldList[0]).ToList() ?? new List<KeyValuePair<CellPostion, ICell>>();

            var otherMergeCells = existNotFixedCells.Where(c => c.Key.ColumnSpan == 1).ToList() ?? new List<KeyValuePair<CellPostion, ICell>>();

            //單一顯示的欄數 計算表格出來的row是多少
            //需要做除的話 ROW Count需要是一個不同的量
            int rowPerCount = columnCount / otherMergeCells.Count();

            // rowPerCount is columnCount divided by the number of single-column cells of the first
            // field, using integer division; a count of zero throws. For example, 8 columns and 2
            // such cells give 4 fields per band, and 10 non-fixed fields give 3 bands and 12 field
            // slots.
            int groupRows = (groupFieldList.Count - fixedGroupFields.Count) / rowPerCount + ((groupFieldList.Count - fixedGroupFields.Count) % rowPerCount > 0 ? 1 : 0);
            int pivotColumns = groupRows * rowPerCount;

            var rowDefinitions = new List<RTRowDefinition>();

            // The first rows of the table, one per fixed field, are kept as they are.
            if (fixedGroupFields?.Count > 0)
            {
                for (var i = 0; i < fixedGroupFields.Count; i++)
                {
                    var cell = table.RowDefinitions[i];
                    rowDefinitions.Add(cell);
                }
            }

            var lastRowDefinitions = new List<RTRowDefinition>();
            // The template rows are the distinct source rows of the first field's cells. Each
            // contributes the definition recorded for the id of its first cell.
            var groupMaxRows = existNotFixedCells.Select(c => c.Key.Row).Distinct().ToList();
            for (var i = 0; i < groupMaxRows.Count; i++)
            {
                if (cellRowInfos.Keys.Contains(existNotFixedCells.FirstOrDefault(c => c.Key.Row == groupMaxRows[i]).Value.Id))
                {
                    var rowTemplate = cellRowInfos[existNotFixedCells.FirstOrDefault(c => c.Key.Row == groupMaxRows[i]).Value.Id];
                    lastRowDefinitions.Add(rowTemplate);
                }
            }

            // The template block is repeated once per band, so the same definition instances
            // appear several times. For example, 1 fixed row, 2 template rows and 3 bands give 7
            // rows.
            for (var i = 0; i < groupRows; i++)
            {
                for (var j = 0; j < lastRowDefinitions.Count; j++)
                {
                    rowDefinitions.Add(lastRowDefinitions[j]);
                }
            }

            if (rowDefinitions.Count > 0)
            {
                table.RowDefinitions = rowDefinitions;
            }

            //reset table.Cells
            int otherMergeCount = pivotColumns - (groupFieldList.Count - fixedGroupFields.Count);
            // otherMergeCount is the number of empty field slots in the last band. In the example
            // of 12 slots and 10 fields, 2 slots × 2 template rows × 2 single-column cells make 8
            // fillers. maxCellCount adds the cells of the non-fixed fields, counted at the first
            // field's size, and one cell per fixed field.
            var diffCellCount = otherMergeCount * groupMaxRows.Count * otherMergeCells.Count;
            var maxCellCount = diffCellCount + (groupFieldList.Count - fixedGroupFields.Count) * existNotFixedCells.Count + fixedGroupFields.Count;
            var allRow = table.RowDefinitions.Count;//allRow == rowCount

            var resultCellDictionary = new Dictionary<CellPostion, ICell>();

            var addFixedRowIndex = 0;
            var addTableColumnIndex = 0;

            // Fixed-field cells keep their original keys. Their count becomes the row where the
            // first band starts.
            for (var i = 0; i < fixedGroupFields.Count; i++)
            {
                var existedCell = existCells.FirstOrDefault(c => ((RTCell)c.Value).GroupField.ToLower() == fixedGroupFields[i]);
                resultCellDictionary.Add(existedCell.Key, existedCell.Value);
                addFixedRowIndex++;
            }

            // This takes the leading non-fixed part of groupFieldList, where the appended keep
            // phrases are not included, and sorts it by length and then alphabetically. For
            // example, "b10", "a" and "b2" become "a", "b2", "b10".
            var insertGroupFields = groupFieldList.GetRange(0, groupFieldList.Count - fixedGroupFields.Count);
            var insertKeyWords = insertGroupFields.OrderBy(c => c.Length).ThenBy(c => c).ToList();


            for (int i = 0; i < groupRows; i++)
            {
                var currentGroupRow = i * rowPerCount;
                var pendingGroupField = 0;
                // Each band takes rowPerCount fields, or what remains. With 10 fields and 4 per
                // band, the third band starts at index 8 and takes 2.
                if (insertKeyWords.Count - currentGroupRow > rowPerCount)
                {
                    pendingGroupField = rowPerCount;
                }
                else
                {
                    pendingGroupField = insertKeyWords.Count - currentGroupRow;
                }

                var rangeGroupField = insertKeyWords.GetRange(currentGroupRow, pendingGroupField);
                int maxRow = i * groupMaxRows.Count + addFixedRowIndex;
                int newRowIndex = 0;
                int newColumnIndex = addTableColumnIndex;

                // newRowIndex holds the target column and rowMergeIndex the target row. A field's
                // cells from one source row are placed left to right, and its next source row goes
                // one target row lower starting at the same column. After the last source row, the
                // next field starts to the right of where that row ended.
                for (int k = 0; k < rangeGroupField.Count; k++)
                {
                    newRowIndex = newColumnIndex;
                    int rowMergeIndex= maxRow;
                    var cells = existCells.Where(c => ((RTCell)c.Value).GroupField.ToLower() == rangeGroupField[k]).OrderBy(c => c.Key.Row).ThenBy(c => c.Key.Column).ToList();
                    var curKeyRowIndexs = cells.Select(c => c.Key.Row).Distinct().ToList();
                    // Taken before the keys move, so a cell moved onto a later source row is not placed twice.
                    var cellsByRow = cells.ToLookup(c => c.Key.Row);
                    for (int d = 0; d < curKeyRowIndexs.Count; d++)
                    {
                        var rowCellDic=cellsByRow[curKeyRowIndexs[d]].ToList() ?? new List<KeyValuePair<CellPostion, ICell>>();

                        foreach (var rowCell in rowCellDic)
                        {
                            var tempICell = rowCell.Value;
                            // Border rules get the target column first and then the target row,
                            // which matches ResetCellBorderStyle's parameter order.
                            ResetCellBorderStyle(tempICell, newRowIndex, rowMergeIndex, allRow, columnCount, rowCell.Key.RowSpan, rowCell.Key.ColumnSpan, isAllFill, isTopTable, true, isHiddenBorder);
                            // As in ResetTableCell, the original keys are moved in place.
                            rowCell.Key.Row = rowMergeIndex;
                            rowCell.Key.Column = newRowIndex;
                            resultCellDictionary.Add(rowCell.Key, tempICell);
                            if (rowCell.Key.ColumnSpan > 1)
                            {
                                newRowIndex += rowCell.Key.ColumnSpan;
                            }
                            else
                            {
                                newRowIndex++;
                            }
                        }

                        if (d < curKeyRowIndexs.Count - 1)
                        {
                            rowMergeIndex++;
                            newRowIndex = newColumnIndex;
                        }
                        else
                        {
                            newColumnIndex = newRowIndex;
                        }
                    }
                }
                // After the last band, addFixedRowIndex points at that band's first row, which is
                // where the fillers start.
                if (i == groupRows - 1)
                {
                    addFixedRowIndex = maxRow;
                }
            }

            int maxColumnCount;
            // Fillers start at the column after the first field's single-column cells. When the
            // last band is full there are no fillers, and the start column is set to columnCount.
            if (otherMergeCount == 0)
            {
                maxColumnCount = columnCount;
            }
            else
            {
                maxColumnCount = otherMergeCells.Count;
            }

            addTableColumnIndex = maxColumnCount;

            if (maxCellCount > resultCellDictionary.Count)
            {
                // Fillers move right until the last column and then continue one row lower from
                // the start column. For example, starting at column 2 with 8 columns and 8
                // fillers, they fill columns 2–7 and then columns 2–3 of the next row.
                if (diffCellCount > 0)
                {
                    //Generater word的方式是依據批次來的 所需要的額外的空格必須要是要添加或刪除所在行底下的格式
                    for (int def = 0; def < diffCellCount; def++)
                    {
                        var tempICell = (waitCloneICell.Clone() as RTCell);
                        tempICell.Borders.Bottom.BorderStyle = RTBorderStyle.Solid;
                        tempICell.Background = RTColor.White;
                        //補上要合併欄段底線的格式（不可刪除case:空格比較多時）
                        ResetCellBorderStyle(tempICell, maxColumnCount, addFixedRowIndex, allRow, columnCount, 1, 1, isAllFill, isTopTable, true, isHiddenBorder);
                        resultCellDictionary.Add(new CellPostion(addFixedRowIndex, maxColumnCount, 1, 1), tempICell);
                        if (maxColumnCount + 1 < columnCount)
                        {
                            maxColumnCount++;
                        }
                        else
                        {
                            addFixedRowIndex++;
                            maxColumnCount = addTableColumnIndex;
                        }

                    }
                }
            }
            return resultCellDictionary;

        }

        /// <summary>
        /// 不修改
        /// Row 1  = 1
        /// Row 2  = 3
        /// Column =8 
        ///  其他 =====
        ///  其他 =====
        ///  3
        /// </summary>
        /// <param name="table"></param>
        /// <param name="existCellDictionary"></param>
        /// <param name="columnCount"></param>
        /// <param name="cellRowInfos"></param>
        /// <param name="otherMergeCellDictionary"></param>
        /// <param name="newCellCount">返回需表格全部顯示每行前全部要顯示的欄位數</param>
        /// <returns></returns>
        private static int ResetTableRowDefinition(RTTable table, Dictionary<CellPostion, ICell> existCellDictionary, int columnCount, Dictionary<string, RTRowDefinition> cellRowInfos, Dictionary<CellPostion, ICell> otherMergeCellDictionary, ref int newCellCount)
        {
            //計算行合併的單元格 存在多少
            //將這些Cell的欄位合併資訊改為1
            var rowSpanTable = existCellDictionary.Where(c => c.Key.ColumnSpan >= 1 && c.Key.RowSpan == 1)?.ToList() ?? new List<KeyValuePair<CellPostion, ICell>>();

            // rowSpanTable is the RowSpan-1 cells to regroup, in dictionary order. The loop below
            // simulates packing them into rows of columnCount columns, one slot per cell. When a
            // cell overflows, the columns left on that row are counted as slots (at least one),
            // and the row's slot total is stored in columnCountDictionary under its 1-based row
            // number.
            newCellCount = 0;
            int rowMergeCount = 0, columnMergeCount = 0;//rowMergeCount:groupfield(>=2)所有存在cell的換行數 columnMergeCount:rowSpan=1
            var columnCountDictionary = new Dictionary<int, int>();//key=行號 value=最後一個行該行內column的數量
            int tempcolumnMergeIndex = 0;
            foreach (var cell in rowSpanTable)
            {
                //row=1,column=3
                //row=2,column=4
                //row=3,column=5
                //row=4,column=2
                var tempColumnIndex = columnMergeCount;//groupField(rowSpan=1)cell的column起始數值
                // Example with 4 columns and spans 1, 1, 3: the first two cells give 2 slots. The
                // 3-wide cell overflows at column 2, so row 1 records 4 slots and the count of
                // newCellCount becomes 4. The trailing step below then records 2 slots for row 2
                // and brings newCellCount to 5, so 2 fillers are returned.
                columnMergeCount += cell.Key.ColumnSpan;//計算column總數
                if (columnMergeCount > columnCount)//判斷表格實際欄數是夠
                {
                    var diffCount = columnCount - tempColumnIndex;//計算需要补足的column數量+1可做一行換行時的column的數量
                    newCellCount = newCellCount + (diffCount > 0 ? diffCount : 1);	//計算需要换行時的最終column數量
                    tempcolumnMergeIndex += diffCount;
                    rowMergeCount++;//col遇到第一行第二列時加1
                    columnMergeCount = cell.Key.ColumnSpan;
                    columnCountDictionary.Add(rowMergeCount, tempcolumnMergeIndex);//1:2
                    tempcolumnMergeIndex = 1;
                }
                else
                {
                    newCellCount = newCellCount + 1;//計算換行時前的column數量
                    tempcolumnMergeIndex++; //tempcolumnMergeIndex+=1
                }
            }

            // The last, partly filled row is closed by counting its free columns as slots. With no
            // cells at all, this yields one row of columnCount slots.
            if (columnMergeCount <= columnCount)
            {
                //y欄=8 佔用1欄 佔用rowspan>2--->1
                //3欄--->佔用1欄 佔用rowspan=1--->2
                //2欄--->最後一行+最後的欄合併中的欄位=新的欄號
                rowMergeCount++;
                newCellCount = newCellCount + (columnCount - columnMergeCount);	// // 4+(8-1)-----> 2+2+7=11
                tempcolumnMergeIndex += columnCount - columnMergeCount;
                columnCountDictionary.Add(rowMergeCount, tempcolumnMergeIndex);
            }

            List<RTRowDefinition> rowDefinitions = new List<RTRowDefinition>();

            // RowDefinitions is non-empty here because the caller checked it. Its first MinHeight
            // is the height of every blank row created below.
            double minRowHeight = table.RowDefinitions[0].MinHeight;

            // Rows are rebuilt only when packing needs fewer rows than the table has; otherwise
            // RowDefinitions is left unchanged and only the filler count is returned.
            if (rowMergeCount < table.RowDefinitions.Count)
            {
                int cellIndex = 0;
                // Each target row consumes its recorded number of slots. A slot backed by a cell
                // contributes that cell's source row definition, and a slot past the last cell
                // contributes a blank MinValue row. The tallest candidate becomes the row, reusing
                // the existing instance.
                for (var i = 1; i <= rowMergeCount; i++)
                {
                    var groupCount = columnCountDictionary[i];//表格每行應呈現的欄數
                    var cells = new List<RTRowDefinition>();
                    for (var j = 0; j < groupCount; j++)
                    {
                        if (rowSpanTable.Count - 1 < cellIndex)
                        {
                            var rowDefinition = new RTRowDefinition() { Type = WidthTypeEnum.MinValue, Height = minRowHeight, MinHeight = minRowHeight };
                            cells.Add(rowDefinition);
                        }
                        else
                        {
                            var id = rowSpanTable[cellIndex].Value.Id;
                            if (cellRowInfos.Keys.Contains(rowSpanTable[cellIndex].Value.Id))
                            {
                                cells.Add(cellRowInfos[rowSpanTable[cellIndex].Value.Id]);
                            }

                            cellIndex++;
                        }
                    }

                    var maxCell = cells.OrderByDescending(c => c.Height).FirstOrDefault();
                    rowDefinitions.Add(maxCell);
                }

                //另外處理pivot中的Column Span情況
                var otherMergeCellDictionaryRowIndexs = otherMergeCellDictionary.Select(c => c.Key.Row).Distinct().ToList();
                foreach (var item in otherMergeCellDictionaryRowIndexs)
                {
                    var maxCell = new RTRowDefinition() { Type = WidthTypeEnum.MinValue, Height = minRowHeight, MinHeight = minRowHeight };
                    var tempOtherMergeCellDictionary =
                        otherMergeCellDictionary.Where(c => c.Key.Row == item);

                    foreach (var eachCell in tempOtherMergeCellDictionary)
                    {
                        if (cellRowInfos.Keys.Contains(eachCell.Value.Id))
                        {
                            if (maxCell.Height == 0d)
                            {
                                maxCell.Height = cellRowInfos[eachCell.Value.Id].Height;
                            }
                            else
                            {
                                if (cellRowInfos[eachCell.Value.Id].Height < maxCell.Height)
                                {
                                    maxCell.Height = cellRowInfos[eachCell.Value.Id].Height;
                                }
                            }

                            maxCell.Type = cellRowInfos[eachCell.Value.Id].Type;
                            maxCell.MinHeight = cellRowInfos[eachCell.Value.Id].MinHeight;

                        }
                    }

                    rowDefinitions.Add(maxCell);

                }

                table.RowDefinitions = rowDefinitions;
            }

            // Fillers needed are the slots minus the cells. In the example above, 5 − 3 = 2.
            var diffCellCount = newCellCount - rowSpanTable.Count;
            return diffCellCount;
        }

        private static bool IsContinuous(List<int> numList)
        {
            numList.Sort((x, y) => -x.CompareTo(y));
            bool isContinuous = false;
            if (numList.Count <= 1)
            {
                return true;
            }

            for (int i = 1; i < numList.Count(); i++)
            {

                if (numList[i] == numList[i - 1] - 1)
                    isContinuous = true;
                else
                {
                    isContinuous = false;
                    break;
                }
            }

            return isContinuous;
        }

        /// <summary>
        /// With isHiddenBorder set, all four sides are cleared and nothing else changes. Otherwise
        /// a cell that has any border gets one style applied to its outer edges by position, and a
        /// cell with no border gets solid inner lines. Every visible side ends at least 1 thick.
        /// </summary>
        private static void ResetCellBorderStyle(ICell cellInfo, int colIndex, int rowIndex, int tableRowCount, int tableColumnCount, int rowSpan, int columnSpan, bool isAllFill, bool isTopTable, bool isShowTopBorder = true, bool isHiddenBorder = true)
        {
            if (isHiddenBorder)
            {
                cellInfo.Borders.Left.BorderStyle = RTBorderStyle.None;
                cellInfo.Borders.Right.BorderStyle = RTBorderStyle.None;
                cellInfo.Borders.Top.BorderStyle = RTBorderStyle.None;
                cellInfo.Borders.Bottom.BorderStyle = RTBorderStyle.None;
            }
            else
            {
                if (cellInfo.Borders.Left.BorderStyle != RTBorderStyle.None ||
                        cellInfo.Borders.Right.BorderStyle != RTBorderStyle.None ||
                        cellInfo.Borders.Bottom.BorderStyle != RTBorderStyle.None ||
                        cellInfo.Borders.Top.BorderStyle != RTBorderStyle.None)
                {
                    // One style is used for all sides, taken from the first visible side in the
                    // order left, top, right, bottom.
                    var borderStyle = RTBorderStyle.None;
                    if (cellInfo.Borders.Left.BorderStyle != RTBorderStyle.None)
                    {
                        borderStyle = cellInfo.Borders.Left.BorderStyle;
                    }
                    else if (cellInfo.Borders.Top.BorderStyle != RTBorderStyle.None)
                    {
                        borderStyle = cellInfo.Borders.Top.BorderStyle;
                    }
                    else if (cellInfo.Borders.Right.BorderStyle != RTBorderStyle.None)
                    {
                        borderStyle = cellInfo.Borders.Right.BorderStyle;
                    }
                    else
                    {
                        borderStyle = cellInfo.Borders.Bottom.BorderStyle;
                    }


                    if (isTopTable)
                    {
                        if (borderStyle == RTBorderStyle.None)//combo major table
                        {
                            borderStyle = RTBorderStyle.Solid;
                        }
                    }

                    if (colIndex == 0)
                    {
                        // A cell is on the bottom row when its start row plus its span reaches the
                        // row count. For example, row 5 with span 1 in a 6-row table: the bottom
                        // line is kept for the top table and removed for a nested one.
                        if (rowIndex + rowSpan == tableRowCount)
                        {
                            if (isTopTable)
                            {
                                cellInfo.Borders.Bottom.BorderStyle = borderStyle;//report table & header table all isfill
                            }
                            else
                            {
                                cellInfo.Borders.Bottom.BorderStyle = RTBorderStyle.None;
                            }
                        }

                        // First-column cells get top and right lines. The left line is drawn only
                        // for the top table, so a nested table does not double its parent cell's
                        // border.
                        cellInfo.Borders.Top.BorderStyle = borderStyle;
                        if (isTopTable)
                        {
                            cellInfo.Borders.Left.BorderStyle = borderStyle;//report table & header table all isfill
                        }
                        else
                        {
                            cellInfo.Borders.Left.BorderStyle = RTBorderStyle.None;
                        }

                        cellInfo.Borders.Right.BorderStyle = borderStyle;
                        if (rowIndex == 0)
                        {
                            if (isTopTable)
                            {
                                cellInfo.Borders.Top.BorderStyle = RTBorderStyle.Solid;//report table & header table all isfill
                            }
                            else
                            {
                                cellInfo.Borders.Top.BorderStyle = RTBorderStyle.None;
                            }
                        }
                    }
                    else
                    {
                        if (rowIndex + rowSpan == tableRowCount)
                        {
                            if (isTopTable)
                            {
                                cellInfo.Borders.Bottom.BorderStyle = RTBorderStyle.Solid;
                            }
                            else
                            {
                                cellInfo.Borders.Bottom.BorderStyle = RTBorderStyle.None;
                            }
                        }

                        cellInfo.Borders.Top.BorderStyle = borderStyle;
                        cellInfo.Borders.Right.BorderStyle = borderStyle;
                        // A cell is in the last column when its column plus its span reaches the
                        // column count, for example column 6 with span 2 of 8. When no cell had a
                        // border (isAllFill), the right line is kept only for the top table.
                        if (colIndex + columnSpan == tableColumnCount)
                        {
                            if (isAllFill)
                            {
                                if (isTopTable)
                                {
                                    cellInfo.Borders.Right.BorderStyle = borderStyle;
                                }
                                else
                                {
                                    cellInfo.Borders.Right.BorderStyle = RTBorderStyle.None;
                                }
                            }
                            else
                            {
                                cellInfo.Borders.Right.BorderStyle = borderStyle;
                            }

                        }

                        if (rowIndex == 0)
                        {
                            if (isTopTable)
                            {
                                cellInfo.Borders.Top.BorderStyle = RTBorderStyle.Solid;
                            }
                            else
                            {
                                cellInfo.Borders.Top.BorderStyle = RTBorderStyle.None;
                            }
                        }
                    }
                }
                else
                {
                    // A cell with no border gets solid bottom, top and right lines. Its left side
                    // stays none, so each line between cells is drawn once by the neighbour on the
                    // left.
                    cellInfo.Borders.Bottom.BorderStyle = cellInfo.Borders.Top.BorderStyle = cellInfo.Borders.Right.BorderStyle = RTBorderStyle.Solid;
                    if (rowIndex == 0)
                    {
                        if (isTopTable)
                        {
                            if (isShowTopBorder)
                            {
                                cellInfo.Borders.Top.BorderStyle = RTBorderStyle.Solid;
                            }
                            else
                            {
                                cellInfo.Borders.Top.BorderStyle =
                                    RTBorderStyle.None; //report table & header table all isfill
                            }

                        }
                        else
                        {
                            cellInfo.Borders.Top.BorderStyle = RTBorderStyle.None;
                        }
                    }

                    // The bottom edge follows the last row, as in the branch above; the right edge
                    // follows the last column.
                    if (rowIndex + rowSpan == tableRowCount)
                    {
                        if (isTopTable)
                        {
                            cellInfo.Borders.Bottom.BorderStyle = RTBorderStyle.Solid;

                        }
                        else
                        {
                            cellInfo.Borders.Bottom.BorderStyle = RTBorderStyle.None;
                        }
                    }

                    if (colIndex + columnSpan == tableColumnCount)
                    {
                        if (isAllFill)
                        {
                            // When no cell in the table had a border, the last column's right edge
                            // stays open.
                            cellInfo.Borders.Right.BorderStyle = RTBorderStyle.None;
                        }
                        else
                        {
                            cellInfo.Borders.Right.BorderStyle = RTBorderStyle.Solid;
                        }
                    }
                }

                // A visible side thinner than 1 is raised to 1, so a line given a style but zero
                // thickness still shows; SetCellBorderStyle would otherwise skip it.
                if (cellInfo.Borders.Right.BorderStyle != RTBorderStyle.None && cellInfo.Borders.Right.Thickness < 1)
                {
                    cellInfo.Borders.Right.Thickness = 1;
                }

                if (cellInfo.Borders.Bottom.BorderStyle != RTBorderStyle.None && cellInfo.Borders.Bottom.Thickness < 1)
                {
                    cellInfo.Borders.Bottom.Thickness = 1;
                }

                if (cellInfo.Borders.Top.BorderStyle != RTBorderStyle.None && cellInfo.Borders.Top.Thickness < 1)
                {
                    cellInfo.Borders.Top.Thickness = 1;
                }

                if (cellInfo.Borders.Left.BorderStyle != RTBorderStyle.None && cellInfo.Borders.Left.Thickness < 1)
                {
                    cellInfo.Borders.Left.Thickness = 1;
                }
            }
        }

        //Generate Table Line
        public static void GenerateTableLine(WTextBody wordTextBody, Line line)
        {
            // A horizontal line is drawn as a borderless table of one column and two rows: the
            // line is the bottom border of the first row, which is exactly 4 high, and the second
            // row is 4 plus the line thickness high.
            var wordTable = wordTextBody.AddTable();

            var paragraph = line.Parent as Paragraph;
            // Alignment follows the parent paragraph when there is one; otherwise the table keeps
            // its default alignment.
            if (paragraph != null)
            {
                SetTableAlignment(paragraph.HorizontalAlignment, wordTable);
            }

            wordTable.ResetCells(2, 1);

            wordTable.TableFormat.Borders.BorderType = BorderStyle.None;

            wordTable.Rows[0].Cells[0].ChildEntities.Clear();
            wordTable.Rows[1].Cells[0].ChildEntities.Clear();

            wordTable.Rows[0].Cells[0].CellFormat.Borders.Bottom.LineWidth = (float)line.Thickness;
            // With InvertColor set, each channel becomes 255 minus itself. For example, stroke
            // (200, 30, 0) is drawn as (55, 225, 255).
            wordTable.Rows[0].Cells[0].CellFormat.Borders.Bottom.Color = line.GetReportTemplateDocument().InvertColor
                ? Color.FromArgb(255 - line.Stroke.R, 255 - line.Stroke.G, 255 - line.Stroke.B)
                : Color.FromArgb(line.Stroke.R, line.Stroke.G, line.Stroke.B);

            // Both rows get the line width scaled by the ratio from the most recent Generate call.
            wordTable.Rows[0].Cells[0].Width = (float)line.Width * _widthZoomRatio;
            wordTable.Rows[1].Cells[0].Width = (float)line.Width * _widthZoomRatio;
            wordTable.Rows[0].Height = 4;
            wordTable.Rows[0].HeightType = TableRowHeightType.Exactly;
            wordTable.Rows[1].Height = (float)(4 + line.Thickness);
            wordTable.Rows[1].HeightType = TableRowHeightType.Exactly;

            SetBorderType(wordTable.Rows[0].Cells[0].CellFormat.Borders.Bottom, line.BorderStyle);
        }

        //Generate Input Image List
        public static void GenerateInputImageList(ReportInfo reportInfo, InputImageList inputImageList, WTextBody wordTextBody, bool showImageIndex=false)
        {
            // Nothing is written unless the element has a tag whose value in the report is an
            // image list.
            if (inputImageList.Tag == null || !reportInfo.ElementValues.ContainsKey(inputImageList.Tag))
            {
                return;
            }

            var values = reportInfo.ElementValues[inputImageList.Tag] as ImageListElementValue;
            if (values == null)
            {
                return;
            }

            var column = inputImageList.Column;
            var totalRows = values.Value.Count();
            // Rows are the image count divided by the column count, rounded up. For example, 7
            // images in 3 columns give 3 rows. A column count of 0 throws at the division.
            int rowCount = totalRows / column;
            if (totalRows % column != 0)
            {
                rowCount++;
            }

            // With no images there are no rows, and no table is added.
            if (rowCount <= 0) return;

            var wordTable = AddImageListTable(inputImageList, wordTextBody, rowCount);

            var imageWidth = inputImageList.ImageWidth;
            var imageHeight = inputImageList.ImageHeight;

            // Height is scaled by the width ratio too, so the image cell keeps its aspect ratio.
            // InflateImageListTable may reduce both values through the ref parameters.
            double width = imageWidth * _widthZoomRatio;
            double height = imageHeight * _widthZoomRatio;
            InflateImageListTable(inputImageList, wordTable, ref width, ref height);

            AddImageListValues(wordTable, values.Value.ToArray(), width, height,
                inputImageList.TransparentBackground, showImageIndex);
        }

        /// <summary>
        /// Both the input image list and the atlas paths use this to build the outer borderless
        /// grid of rows × Column cells, with zero padding and the element's alignment.
        /// </summary>
        public static IWTable AddImageListTable(IInputImageListElement element, WTextBody container, int rowsNum)
        {
            //建立Table
            var wordTable = container.AddTable();
            wordTable.TableFormat.Paddings.All = 0; //上下左右填充Padding為零
            SetTableAlignment(element.HorizontalAlignment, wordTable);
            wordTable.RemoveAbsPosition();
            wordTable.TableFormat.Borders.BorderType = BorderStyle.None;
            wordTable.ResetCells(rowsNum, element.Column);
            return wordTable;
        }

        /// <summary>
        /// Works out the outer cell size from the inner image size, adding the gap and border
        /// allowances. If that exceeds the width the table gave its last cell, or the usable page
        /// height, both inner and outer sizes shrink by the excess. The cells and their inner
        /// tables are then built.
        /// </summary>
        public static void InflateImageListTable(IInputImageListElement element,IWTable table,ref double innerWidth, ref double innerHeight)
        {
            //計算cell的width會因為cell的大小因為指定文字大小的緣故原本的cell width計算會不正確
            //因此需要先算出Table到最後一個Cell內的啥必要高度與其寬度需要用其總和與實際寬
            //此可避免不必要的縮放
            var actualWidth = table.LastCell.Width;

            // Usable height is the page client height, less 10 and less the top and bottom border
            // thickness of every RTCell that contains the element.
            var parent = element.GetReportTemplateDocument();
            var cellBordersHeight = element.GetLogicalAncestry().OfType<RTCell>()
                .Sum(x => x.Borders.Top.Thickness + x.Borders.Bottom.Thickness);
            var fullHeight = parent.GetPageClientHeight() - 10 - cellBordersHeight;

            double width = innerWidth;
            double height = innerHeight;

            // The gap allowance is 3 × (Column + 1) / Column, computed in floating point. For
            // example, 3 columns add 4.
            if (element.HasGap)
            {
                //圖像間隔
                table.TableFormat.CellSpacing = InputImageList.ImageListCellSpacing;
                //圖像大小減去兩倍圖像之間的間距
                width += 3.0f * (element.Column + 1) / element.Column;
            }
            if (element.HasImageBorder)
            {
                //減去一倍的圖像左右邊框，上下邊框
                width += InputImage.ImageBorderIncreament;
                height += InputImage.ImageBorderIncreament;
            }

            // Example: an inner width of 100 grows to 104 with gaps. Against a last-cell width of
            // 90, the 14 excess is taken from both, giving an inner width of 86 and an outer width
            // of 90.
            var realWidth = width - actualWidth;
            if (realWidth > 0)
            {
                innerWidth -= realWidth;
                width = width - realWidth;
            }

            var realHeight = height - fullHeight;
            if (realHeight > 0)
            {
                innerHeight -= realHeight;
                height = height - realHeight;
            }
            AddImageListInnerTable(element, table, width, height, innerWidth, innerHeight);
        }
        /// <summary>
        /// Every row gets the outer height, and every cell gets the outer width, middle alignment
        /// and, if requested, the image border. Each cell's content is cleared first, so the 1×1
        /// inner table added here is its first child; AddImageListValues relies on that to find
        /// where the picture goes.
        /// </summary>
        private static void AddImageListInnerTable(IInputImageListElement element, IWTable table, double width,double height,double innerWidth, double innerHeight)
        {
            foreach (WTableRow row in table.Rows)
            {
                row.Height = (float) height;

                foreach (WTableCell cell in row.Cells)
                {
                    cell.CellFormat.VerticalAlignment = VerticalAlignment.Middle;
                    cell.Width = (float) width;

                    if (element.HasImageBorder)
                    {
                        cell.CellFormat.Borders.BorderType = BorderStyle.Single;
                        cell.CellFormat.Borders.LineWidth = InputImage.ImageBorderThickness;
                        //為圖像添加Border
                        cell.CellFormat.Borders.Color = Color.FromArgb(InputImage.ImageBorderColor.A,
                            InputImage.ImageBorderColor.R, InputImage.ImageBorderColor.G,
                            InputImage.ImageBorderColor.B);
                    }

                    cell.ChildEntities.Clear();
                    IWTable table4Img = cell.AddTable();
                    table4Img.TableFormat.Paddings.All = 0; //上下左右填充Padding為零
                    table4Img.RemoveAbsPosition();
                    table4Img.TableFormat.Borders.BorderType = BorderStyle.None;

                    //內部的Table靠中 因為閥值欄寬不是很夠
                    table4Img.TableFormat.HorizontalAlignment = RowAlignment.Center;
                    table4Img.ResetCells(1, 1);
                    table4Img.FirstRow.Height = (float) innerHeight;

                    //修改最後Column的寬度相當於設定內部Cell的寬度
                    table4Img.LastCell.Width = (float) innerWidth;

                    //內部的Cell垂直置中
                    table4Img.LastCell.CellFormat.VerticalAlignment = VerticalAlignment.Middle;
                }
            }
        }
        /// <summary>
        /// Values are placed row by row: valueIndex = rowIndex × columnCount + colIndex, so in 3
        /// columns, row 1 column 2 takes value 5. Cells beyond the last value lose their borders.
        /// imageIndex counts only images actually written, starting at 1.
        /// </summary>
        public static void AddImageListValues(IWTable table, IImageElementValue[] values, double width, double height,bool transparentBackground,bool showImageIndex=false,ElementTag elementTag=null)
        {
            //判斷表格有無資料
            if (table.Rows == null)  return;
            int columnCount = table.Rows[0].Cells.Count;

            int imageIndex = 1;//atlasElement起始Index
            for (int rowIndex = 0; rowIndex < table.Rows.Count; rowIndex++)
            {
                for (int colIndex = 0; colIndex < columnCount; colIndex++)
                {
                    int valueIndex = rowIndex * columnCount + colIndex;
                    if (valueIndex < values.Length)
                    {
                        var cell = table.Rows[rowIndex].Cells[colIndex];

                        byte[] imageBytes = null;
                        // Only file and buffer values produce bytes. Any other value, or a file
                        // without a buffer, leaves its cell empty but bordered.
                        switch (values[valueIndex])
                        {
                            case FileImageValue fileValue:
                                imageBytes = fileValue.ImageBuffer?.GetBytes();
                                break;
                            case BufferImageValue bufferValue:
                                imageBytes = bufferValue.Value;
                                break;
                        }

                        if (imageBytes != null)
                        {
                            //添加AtlasElement ImageShowIndex功能
                            var valueCell = ((IWTable) cell.ChildEntities.FirstItem).LastCell;
                            //skip添加背景
                            if (!transparentBackground) valueCell.CellFormat.BackColor = Color.Black;

                            if (showImageIndex)
                            {
                                // The numbered copy is sized for the same cell, so
                                // AddImageListValue still fits it into width × height.
                                var imgWithIndexBytes = GetImageBytesWithIndex(imageBytes,imageIndex,width,height);
                                AddImageListValue(valueCell, imgWithIndexBytes, width, height, elementTag);
                                imageIndex++;
                            }
                            else
                            {
                                AddImageListValue(valueCell, imageBytes, width, height, elementTag);
                            }
                        }
                    }
                    else
                    {
                        var cell = table.Rows[rowIndex].Cells[colIndex];
                        cell.CellFormat.Borders.BorderType = BorderStyle.None;
                        cell.CellFormat.Borders.LineWidth = 0;
                    }
                }
            }
        }

        //Index值顯示在atlasElement左上處function
        private static byte[] GetImageBytesWithIndex(byte[] imgBytes,int index,double width,double height)
        {
            // When decoding or drawing fails, the image is used as it is, without the index.
            byte[] imgWithIndexBytes = imgBytes;
            try
            {
                // Draws the image letterboxed on a black canvas three times the target size,
                // writes the index in the top-left corner and re-encodes the result as JPEG at
                // quality 100. The resized bitmap only supplies the canvas size; the original
                // bitmap is drawn scaled into the rectangle.
                using (var bitmap = SKBitmap.Decode(imgBytes))
                {
                    int multiple = 3;
                    // The cast applies before the multiply, so a width of 120.7 gives a 360-pixel
                    // canvas.
                    using (var resizedBitmap= bitmap.Resize(new SKImageInfo((int)width*multiple, (int)height*multiple), new SKSamplingOptions(SKCubicResampler.Mitchell)))
                    {
                        using (SKSurface surface = SKSurface.Create(new SKImageInfo(resizedBitmap.Width, resizedBitmap.Height)))
                        {
                            SKCanvas canvas = surface.Canvas;
                            canvas.Clear(SKColors.Black);//drawbitmap之前添加背景
                            float originalRatio = (float)bitmap.Width / bitmap.Height;//原始圖片
                            #region 裝
                            // Example: a 120×90 target and a 1000×500 image. 120/90 is below 2, so
                            // the image fills the width: heightBase = 60 × 3 = 180 on a 270-high
                            // canvas, drawn from y = 45 to 225.
                            if (width / height > originalRatio)
                            {
                                var widthBase = (int)(height * originalRatio)*multiple;
                                var widthStart = (resizedBitmap.Width - widthBase) / 2;
                                SKRectI rect = new SKRectI(widthStart, 0, widthStart + widthBase, resizedBitmap.Height);
                                canvas.DrawBitmap(bitmap, rect);
                            }
                            else
                            {
                                var heightBase = (int)(width / originalRatio)*multiple;
                                var heightStart = (resizedBitmap.Height - heightBase) / 2;
                                SKRectI rect = new SKRectI(0, heightStart, resizedBitmap.Width, heightStart + heightBase);
                                canvas.DrawBitmap(bitmap, rect);
                            }
                            #endregion

                            //文字索引值添加在左上侧
                            var originText = (resizedBitmap.Height / height)*0.6;//比例:（基础文字大小像素数）:（原图像素数=图像缩小放大的比例）
                            // The canvas height over the target height is about 3, so the font is
                            // about 3 × 0.6 × 14 ≈ 25 pixels. Using the font size as the baseline
                            // keeps the digits at the top edge.
                            var fontSize = Math.Round(originText*14);
                            using var typeface = SKTypeface.FromFamilyName("Arial");
                            using var font = new SKFont(typeface, (float) fontSize);
                            using var paint = new SKPaint
                            {
                                Color = SKColors.SkyBlue
                            };
                            canvas.DrawText(index.ToString(), 0, (float) fontSize, SKTextAlign.Left, font, paint);
                            using (SKImage image = surface.Snapshot())
                            {
                                using (MemoryStream memStream = new MemoryStream())
                                {
                                    using (var data = image.Encode(SKEncodedImageFormat.Jpeg, 100)) data.SaveTo(memStream);
                                    imgWithIndexBytes = memStream.ToArray();
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
            
            return imgWithIndexBytes;
        }
        /// <summary>
        /// Shrinks width × height to the image's aspect ratio inside the given box. For example, a
        /// 100×100 box and a 400×200 image (ratio 2) give 100×50. The finally block adds the
        /// picture even when the image cannot be read; the exception still propagates after it, and
        /// the box size is used unchanged.
        /// </summary>
        private static void AddImageListValue(WTableCell cell, byte[] bytes, double width, double height, ElementTag elementTag=null)
        {
            try
            {
                var ratio = 0.0f;

                using (MemoryStream ms = new MemoryStream(bytes))
                {
                    Image image = Image.FromStream(ms);
                    if (elementTag != null && elementTag.Name == "PatientECGImage")
                    {
                    }
                    else
                    {
                        var imageHeight = image.Height;
                        var imageWidth = image.Width;

                        if (imageHeight > 0)
                        {
                            ratio = (float) imageWidth / imageHeight;
                        }

                        if (ratio > 0)
                        {
                            if ((width / height) > ratio)
                            {
                                width = (float) (height * ratio);
                            }
                            else
                            {
                                height = (float) (width / ratio);
                            }
                        }
                    }
                }
            }
            finally
            {
                var paragraph = cell.AddParagraph();
                // A digital signature is left-aligned with an indent of 3, and every other image
                // is centred in its cell.
                if (elementTag != null && elementTag.Equals(ElementTag.DigitalSignature))
                {
                    paragraph.ParagraphFormat.HorizontalAlignment = HorizontalAlignment.Left;
                    paragraph.ParagraphFormat.LeftIndent = 3;
                }
                else
                {
                    paragraph.ParagraphFormat.HorizontalAlignment = HorizontalAlignment.Center;
                }
                
                var image = paragraph.AppendPicture(bytes);

                image.Width = (float) width;
                image.Height = (float) height;
            }
        }

        //Generate AtlasElement
        public static void GenerateAtlasElement(ReportInfo reportInfo, AtlasElement atlasElement, WTextBody wordTextBody, ReportWordDocument wordDocument)
        {
            if (atlasElement.Tag == null || !reportInfo.ElementValues.ContainsKey(atlasElement.Tag))
            {
                return;
            }

            var values = reportInfo.ElementValues[atlasElement.Tag] as ImageListElementValue;
            if (values == null || values.Value.Count() <= 0)
            {
                return;
            }

            // Images are split into tables of Row × Column cells, with the count of tables rounded
            // up. For example, 10 images on a 2×2 grid need 3 tables. A grid of zero cells still
            // gives one table.
            var count = values.Value.Count();
            int totalTable = 1;
            var column = atlasElement.Column;
            var row = atlasElement.Row;
            var total = row * column;
            if (total > 0)
            {
                var j = count / total;
                var k = count % total > 0 ? 1 : 0;
                totalTable = j + k;
            }


            double cellWidth = 0;  
            double cellHeight = 0;
            // The cell size comes from the page size and is computed once, so every table of the
            // atlas has identical cells.
            CalcActualCellWidth(reportInfo, atlasElement, ref cellWidth, ref cellHeight);

            for (int i = 0; i < totalTable; i++)
            {
                // The first table goes into the current body; each later one starts a new section
                // of the document.
                WTextBody textBody = i == 0 ? wordTextBody : wordDocument.AddSection().Body;
                IWTable wordTable = AddImageListTable(atlasElement, textBody, row);

                double width, height;
                DeflateImageListTable(atlasElement, wordTable, cellWidth, cellHeight, out width, out height);

                // Each table receives the values from its first index onward; AddImageListValues
                // uses only as many as the table has cells.
                var tableValues = values.Value.Skip(i * total).ToArray();
                AddImageListValues(wordTable, tableValues, width, height,atlasElement.TransparentBackground);
            }
        }
        /// <summary>
        /// Works inward from a fixed cell size. Horizontal gaps reduce only the inner width, while
        /// vertical gaps and borders reduce both the inner and outer heights. For example, 2 rows
        /// with gaps take 3 × 3 / 2 = 4.5 from the height.
        /// </summary>
        private static void DeflateImageListTable(AtlasElement element, IWTable table, double width, double height, out double innerWidth, out double innerHeight)
        {
            //縮減Table的真實大小 不然會出現table嵌套table超出表格範圍的現象
            innerWidth = width;
            innerHeight = height;
            //修改Table的間隔
            if (element.HasGap)
            {
                //圖像間隔
                table.TableFormat.CellSpacing = InputImageList.ImageListCellSpacing; //代表著上下左右的間距量
                //圖像大小減去兩倍圖像之間的間距
                innerWidth -= 3.0f * (element.Column + 1) / element.Column;

                var gap = 3.0f * (element.Row + 1) / element.Row;
                innerHeight -= gap;
                height -= gap;
            }

            //修改Image Border
            if (element.HasImageBorder)
            {
                //減去一倍的圖像左右邊框，上下邊框
                innerWidth -= InputImage.ImageBorderIncreament;
                innerHeight -= InputImage.ImageBorderIncreament;
                height -= 2;
            }

            AddImageListInnerTable(element, table, width, height, innerWidth, innerHeight);
        }
        private static void CalcActualCellWidth(ReportInfo reportInfo, AtlasElement atlasElement, ref double cellWidth,ref double cellHeight)
        {
            int rowNum = atlasElement.Row;
            int columnNum = atlasElement.Column;
            // Each cell gets the client width divided by the columns, and the client height
            // divided by the rows, minus 1 each. The cell is then fitted to 4:3. For example, a
            // 600×800 client on a 2×2 grid gives 299×399; the ratio 0.75 is below 4/3, so the cell
            // is 299 wide and 224.25 high.
            double cellPageAvailableWidth = reportInfo.Template.GetPageClientWidth()/ columnNum - 1;
            double cellPageAvailableHeight = reportInfo.Template.GetPageClientHeight()/rowNum-1;

            double availableRatio = cellPageAvailableWidth / cellPageAvailableHeight;
            //依可用寬高比決定單元格大小 保持4:3的寬高比
            //1.寬度較窄時：以寬度為準計算高度
            //2.否則：以高度為準計算寬度
            if (availableRatio < 4.0 / 3.0)
            {
                cellWidth = cellPageAvailableWidth;
                cellHeight = cellPageAvailableWidth / (4.00 / 3.00);
            }
            else
            {
                cellWidth = cellPageAvailableHeight * (4.00 / 3.00);
                cellHeight = cellPageAvailableHeight;
            }
        }

        private static void SetTableAlignment(HorizontalLayout horizontalLayout, IWTable wordTable)
        {
            // Any other layout value leaves the table's alignment unchanged.
            switch (horizontalLayout)
            {
                case HorizontalLayout.Left:
                    wordTable.TableFormat.HorizontalAlignment = RowAlignment.Left;
                    break;
                case HorizontalLayout.Center:
                    wordTable.TableFormat.HorizontalAlignment = RowAlignment.Center;
                    break;
                case HorizontalLayout.Right:
                    wordTable.TableFormat.HorizontalAlignment = RowAlignment.Right;
                    break;
            }
        }

        private static void InitializeTable(RTTable table, IWTable wordTable)
        {
            wordTable.TableFormat.Paddings.All = 0;
            wordTable.TableFormat.LeftIndent = (float)table.Margin.Left;

            //設定row與column數量
            int rowCount = table.RowDefinitions.Count;
            int columnCount = table.ColumnDefinitions.Count;
            // ResetCells builds the complete grid that MergeCell and SetTableCell later index
            // into.
            wordTable.ResetCells(rowCount, columnCount);

            for (int i = 0; i < rowCount; i++)
            {
                for (int j = 0; j < columnCount; j++)
                {
                    // A NaN column width leaves that Word cell at its default width. The other
                    // widths are scaled by the zoom ratio.
                    if (double.IsNaN(table.ColumnDefinitions[j].Width)) continue;
                    wordTable.Rows[i].Cells[j].Width = (float)table.ColumnDefinitions[j].Width * _widthZoomRatio;
                }

                if (double.IsNaN(table.RowDefinitions[i].Height)) continue;

                var height = (float)table.RowDefinitions[i].Height;
                var parent = table.GetReportTemplateDocument();
                var fullHeight = parent.GetPageClientHeight();
                // A row is capped at the page client height. For example, a row of 1200 on a page
                // with 900 usable becomes 900.
                if (height > fullHeight) height = (float) fullHeight;

                wordTable.Rows[i].Height = height;
            }
        }
        private static void SetTableCell(ReportInfo reportInfo, WTableCell wordCell, ICell cell, Dictionary<RTTable, bool> validDictionary)
        {
            // The cell's default content is removed first, so only the template's blocks remain.
            wordCell.ChildEntities.Clear();

            foreach (var block in cell.Blocks)
            {
                var paragraph = block as Paragraph;
                if (paragraph != null)
                {
                    ParagraphGenerater.Generate(reportInfo, paragraph, wordCell);
                    continue;
                }

                //Nested Table 靠左布局的話 Margin 與 TableLeftIndent會起衝突 
                //通常Nested Table外框Border會往右偏
                cell.HorizontalAlignment = HorizontalLayout.Left;
                block.HorizontalAlignment = HorizontalLayout.Left;

                //加入表格中的表格
                var nestedTable = block as RTTable;
                // Nested tables are written only when visible. The recursive call is not
                // top-level, so FindChildRTTable does not run again; nested regrouping already
                // happened during the top-level pass.
                if (nestedTable != null && validDictionary[nestedTable])
                {
                    Generate(reportInfo, nestedTable, wordCell, _widthZoomRatio);
                }

                //加入表格中的圖像列表
                var inputImageList = block as InputImageList;
                if (inputImageList != null)
                {
                    GenerateInputImageList(reportInfo, inputImageList, wordCell);
                }
            }

            // Only direct paragraphs count. The first gets a space of 3 before it and the last a
            // space of 3 after it; with a single paragraph, both go on the same one.
            var paragraphs = wordCell.ChildEntities.OfType<WParagraph>().ToArray();
            if (paragraphs.Length != 0) paragraphs.First().ParagraphFormat.BeforeSpacing = paragraphs.Last().ParagraphFormat.AfterSpacing = 3; //上下偏移3 避免文字黏在表格線上
        }

        private static void MergeCell(IWTable wordTable, CellPostion cellPostion, RTTable table)
        {
            // Each row of the span is merged across, and each column of the span is merged down.
            // For example, a cell at (1, 2) spanning 2 rows and 3 columns merges columns 2–4 on
            // rows 1 and 2, and rows 1–2 in columns 2, 3 and 4.
            if (cellPostion.ColumnSpan > 1)
            {
                for (var i = 0; i < cellPostion.RowSpan; i++)
                {
                    wordTable.ApplyHorizontalMerge(
                        cellPostion.Row + i,
                        cellPostion.Column,
                        cellPostion.Column + cellPostion.ColumnSpan - 1);
                }
            }
            if (cellPostion.RowSpan > 1)
            {
                for (var i = 0; i < cellPostion.ColumnSpan; i++)
                    wordTable.ApplyVerticalMerge(
                        cellPostion.Column + i,
                        cellPostion.Row,
                        cellPostion.Row + cellPostion.RowSpan - 1);
            }

            var cell = table.GetCell(cellPostion.Row, cellPostion.Column);
            var invertColor = table.GetReportTemplateDocument().InvertColor;
            // Every grid cell under the span gets the same background, alignment and borders. A
            // row's height type is set by each cell that starts or spans there, so the last cell
            // visited decides it.
            for (int i = cellPostion.Row; i < cellPostion.RowSpan + cellPostion.Row; i++)
            {
                wordTable.Rows[i].HeightType = cell.HeightType == WidthTypeEnum.FixedValue
                    ? TableRowHeightType.Exactly
                    : TableRowHeightType.AtLeast;
                for (int j = cellPostion.Column; j < cellPostion.Column + cellPostion.ColumnSpan; j++)
                {

                    var wordTableCell = wordTable.Rows[i].Cells[j];
                    // Inversion keeps alpha and flips each colour channel. For example, a
                    // background of (255, 255, 255, 255) becomes (255, 0, 0, 0).
                    wordTableCell.CellFormat.BackColor = invertColor
                        ? Color.FromArgb(cell.Background.A, 255 - cell.Background.R, 255 - cell.Background.G,
                            255 - cell.Background.B)
                        : Color.FromArgb(cell.Background.A, cell.Background.R, cell.Background.G, cell.Background.B);
                    SetCellAlignment(cell, wordTableCell);

                    SetCellBorderStyle(wordTableCell.CellFormat.Borders.Left, cell.Borders.Left, invertColor);
                    SetCellBorderStyle(wordTableCell.CellFormat.Borders.Top, cell.Borders.Top, invertColor);
                    SetCellBorderStyle(wordTableCell.CellFormat.Borders.Right, cell.Borders.Right, invertColor);
                    SetCellBorderStyle(wordTableCell.CellFormat.Borders.Bottom, cell.Borders.Bottom, invertColor);
                }
            }
        }

        private static void SetCellBorderStyle(Border border, RTBorder rtBorder, bool invertColor)
        {
            // A side with no style or zero thickness keeps the Word cell's default border.
            if (rtBorder.BorderStyle == RTBorderStyle.None || rtBorder.Thickness == 0) return;

            border.LineWidth = rtBorder.Thickness;
            // The three-argument FromArgb drops the template colour's alpha, so borders are always
            // opaque.
            border.Color = invertColor
                ? Color.FromArgb(255 - rtBorder.Color.R, 255 - rtBorder.Color.G, 255 - rtBorder.Color.B)
                : Color.FromArgb(rtBorder.Color.R, rtBorder.Color.G, rtBorder.Color.B);
            SetBorderType(border, rtBorder.BorderStyle);
        }

        private static void SetCellAlignment(ICell cell, WTableCell wordTableCell)
        {
            // Any other vertical layout leaves the Word cell's vertical alignment unchanged.
            switch (cell.VerticalAlignment)
            {
                case VerticalLayout.Center:
                    wordTableCell.CellFormat.VerticalAlignment = VerticalAlignment.Middle;
                    break;
                case VerticalLayout.Top:
                    wordTableCell.CellFormat.VerticalAlignment = VerticalAlignment.Top;
                    break;
                case VerticalLayout.Bottom:
                    wordTableCell.CellFormat.VerticalAlignment = VerticalAlignment.Bottom;
                    break;
            }
        }

        private static void SetBorderType(Border border, RTBorderStyle rtBorderStyle)
        {
            // Each template style maps to one Word border type; any other value leaves the border
            // type unchanged.
            switch (rtBorderStyle)
            {
                case RTBorderStyle.Solid:
                    border.BorderType = BorderStyle.Single; break;
                case RTBorderStyle.Dash:
                    border.BorderType = BorderStyle.DashSmallGap; break;
                case RTBorderStyle.Dot:
                    border.BorderType = BorderStyle.Dot; break;
                case RTBorderStyle.DashDot:
                    border.BorderType = BorderStyle.DotDash; break;
                case RTBorderStyle.DashDotDot:
                    border.BorderType = BorderStyle.DotDotDash; break;
                case RTBorderStyle.Double:
                    border.BorderType = BorderStyle.Double; break;
                case RTBorderStyle.None:
                    border.BorderType = BorderStyle.None; break;
            }
        }
    }
}
