/*
 * Models a report table as a dictionary from cell positions (start row, start column, row span,
 * column span) to cells, alongside ordered lists of row heights and column widths. Structural
 * edits work on that dictionary: adding, inserting and deleting rows or columns, and merging and
 * splitting cells. Because a cell's position is its key, each edit takes the affected entries out
 * and adds them back under new positions. It makes fresh cells through CreateCell and restyles
 * borders around them. Most edits then raise CellsChanged with the added and removed entries,
 * after the grid has already changed, and many then ask the owning report template document to
 * make a nearby cell current. The row and column lists forward their own notifications through the
 * grid's events, and IsDelete, IsInsertColumn and IsMergeCell let handlers tell which edit is
 * running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Alsaren.IUS.Common.Args;
using Alsaren.IUS.Common;
using Alsaren.vCloud.Report.Interfaces;

namespace Alsaren.vCloud.Report.Models
{
    /// <summary>
    /// Serialized in two ways: Newtonsoft.Json, under JsonObject's opt-out default, writes the
    /// public members not marked JsonIgnore, such as ColumnDefinitions, RowDefinitions and Cells,
    /// while the DataContract serializer writes only the private DataMember properties below.
    /// IsReference = true makes the DataContract format keep shared object references instead of
    /// duplicating them.
    /// </summary>
    [JsonObject]
    [DataContract(Namespace = "", IsReference = true)]
    [Serializable]
    public class RTGrid : Element, IGrid
    {
        #region Private Fields

        /// <summary>
        /// Slack for floating-point widths: InsertColumn only narrows columns wider than MinWidth +
        /// Tolerance, so a column already at MinWidth after earlier arithmetic is left alone.
        /// </summary>
        private const double Tolerance = 0.0001;
        /// <summary>
        /// Height given to every row added by AddRow, SetCells and InsertRow, and the MinHeight a
        /// row gets back when SetHeight switches it to a fixed value.
        /// </summary>
        private const double MinHeight = 18d;
        /// <summary>
        /// Width of the column InsertColumn adds; when the page is full, DivideColWidth takes this
        /// amount in total from existing columns to make room.
        /// </summary>
        private const double MinWidth = 21d;

        /// <summary>
        /// A merged cell is one entry whose spans cover several grid slots. Since the position is
        /// the key, moving or resizing a cell means removing its entry and adding the same cell
        /// under a new key, the pattern every structural method below follows.
        /// </summary>
        private Dictionary<CellPostion, ICell> _cells;
        /// <summary>
        /// Column i of the grid is entry i; widths live only here, cells carry none. The list is
        /// built with OnColumnDefinitionsCollectionChangedCallback as its callback, which re-raises
        /// changes as ColumnDefinitionCollectionChanged.
        /// </summary>
        private NotificationList<RTColumnDefinition> _columnDefinitions;
        /// <summary>
        /// Row i is entry i; built with OnRowDefinitionsCollectionChangedCallback as its callback,
        /// which re-raises changes as RowDefinitionCollectionChanged.
        /// </summary>
        private NotificationList<RTRowDefinition> _rowDefinitions;

        #endregion Private Fields

        #region Public Event

        /// <summary>
        /// Raised through the column list's callback and also directly by MergeCell after it
        /// collapses columns, with the dropped definitions as the first (removed) argument.
        /// </summary>
        public event EventHandler<CollectionChangedArgs<RTColumnDefinition>> ColumnDefinitionCollectionChanged;
        /// <summary>
        /// Raised by SetWidth and SetAverageColumnWidth with an empty first list and the resized
        /// columns in the second; SplitColumn, MergeCell and DivideColWidth change widths without
        /// raising it.
        /// </summary>
        public event EventHandler<CollectionChangedArgs<RTColumnDefinition>> ColumnWidthChanged;

        public event EventHandler<CollectionChangedArgs<RTRowDefinition>> RowDefinitionCollectionChanged;
        /// <summary>
        /// Raised only by SetHeight, with the rows it touched in the second list.
        /// </summary>
        public event EventHandler<CollectionChangedArgs<RTRowDefinition>> RowHeightChanged;

        /// <summary>
        /// Raised after the dictionary has already been updated, with the entries added and the
        /// entries taken out; in most edits a moved cell appears in both lists, once under its old
        /// key and once under its new one.
        /// </summary>
        public event EventHandler<CellsChangedArgs> CellsChanged;

        /// <summary>
        /// Raised only by UpdateElementProperty, before the grid's cells are replaced, with null
        /// event data.
        /// </summary>
        public event EventHandler CellsClear;

        #endregion

        #region Public Property
        /// <summary>
        /// True only while DeleteSelectedRow or DeleteSelectedColumn runs, so handlers of events
        /// raised during a deletion can tell it apart from other edits.
        /// </summary>
        [JsonIgnore]
        public bool IsDelete { get; set; }

        /// <summary>
        /// True only while InsertColumn runs, from before existing columns are narrowed until after
        /// its CellsChanged has been raised.
        /// </summary>
        [JsonIgnore]
        public bool IsInsertColumn { get; set; }

        /// <summary>
        /// Set at the start of DeleteSelectedRow and left in place afterwards, so it holds the
        /// index of the last row deleted.
        /// </summary>
        [JsonIgnore]
        public int DeleteRowIndex { get; set; }

        /// <summary>
        /// Set at the start of DeleteSelectedColumn and kept afterwards, holding the last deleted
        /// column index.
        /// </summary>
        [JsonIgnore]
        public int DeleteColumnIndex { get; set; }

        /// <summary>
        /// Per-column amount DivideColWidth last took off: MinWidth divided by the number of
        /// columns it finally narrowed; the value stays after InsertColumn returns.
        /// </summary>
        [JsonIgnore]
        public double DivideWidth { get; set; }

        /// <summary>
        /// Null outside MergeCell; true while MergeCell removes column definitions during a
        /// collapse, false once the widths are combined and its direct
        /// ColumnDefinitionCollectionChanged fires, and null again when the merge ends.
        /// </summary>
        [JsonIgnore]
        public bool? IsMergeCell { get; set; }

        /// <summary>
        /// First and last column index removed by the latest collapsing MergeCell; the start is
        /// always that merge's start column plus one. Both keep their values after the merge.
        /// </summary>
        [JsonIgnore]
        public int MergeDeleteStartColumnIndex { get; set; }

        [JsonIgnore]
        public int MergeDeleteEndColumnIndex { get; set; }
        /// <summary>
        /// Returns a new list copy on each access, so callers cannot change the grid's columns
        /// through it, and loops that read Count each iteration build a copy each time.
        /// </summary>
        public IReadOnlyList<RTColumnDefinition> ColumnDefinitions
        {
            get => _columnDefinitions.ToList();
            // Replaces the definitions: clears them, then sets the new ones.
            set
            {
                _columnDefinitions.Clear();
                SetColumnDefinitions(value);
            }
        }

        /// <summary>
        /// The DataContract serializer reads and writes columns through this private member. It
        /// does not run constructors, so this setter is where the notification list and its
        /// callback get created on deserialization.
        /// </summary>
        [DataMember]
        [JsonIgnore]
        private IEnumerable<RTColumnDefinition> DataContractColumnDefinitions
        {
            get => _columnDefinitions;
            set
            {
                // Wraps the deserialized items so later changes again reach
                // ColumnDefinitionCollectionChanged.
                _columnDefinitions = new NotificationList<RTColumnDefinition>(value, OnColumnDefinitionsCollectionChangedCallback);
            }
        }

        /// <summary>
        /// Same snapshot behaviour as ColumnDefinitions; the setter clears the rows and then
        /// appends the given ones.
        /// </summary>
        public IReadOnlyList<RTRowDefinition> RowDefinitions
        {
            get => _rowDefinitions.ToList();
            set
            {
                _rowDefinitions.Clear();
                SetRowDefinitions(value);
            }
        }

        [DataMember]
        [JsonIgnore]
        private IEnumerable<RTRowDefinition> DataContractRowDefinitions
        {
            get => _rowDefinitions;
            set
            {
                // Wraps the deserialized rows so later changes reach
                // RowDefinitionCollectionChanged again.
                _rowDefinitions = new NotificationList<RTRowDefinition>(value, OnRowDefinitionsCollectionChangedCallback);
            }
        }

        /// <summary>
        /// Returns the live dictionary, not a copy, typed read-only. The setter takes a dictionary
        /// over by reference and raises no CellsChanged.
        /// </summary>
        public IReadOnlyDictionary<CellPostion, ICell> Cells
        {
            get => _cells;
            set
            {
                if (_cells != value)
                {
                    // The cast throws InvalidCastException for any IReadOnlyDictionary that is not
                    // a Dictionary<CellPostion, ICell>; a null value is stored as null.
                    _cells = (Dictionary<CellPostion, ICell>)value;
                }
            }
        }

        /// <summary>
        /// DataContract path for the cells; unlike the row and column members it stores the
        /// deserialized dictionary as is, with no wrapping.
        /// </summary>
        [DataMember]
        [JsonIgnore]
        private Dictionary<CellPostion, ICell> DataContractCells
        {
            get => _cells;
            set => _cells = value;
        }

        /// <summary>
        /// Flattens the elements of every cell, through each cell's GetAllElements, into a new list
        /// on each call; it is derived from Cells and not written to JSON.
        /// </summary>
        [JsonIgnore]
        public IReadOnlyList<IElement> Elements => _cells.Values.SelectMany(v => v.GetAllElements()).ToList();

        #endregion Public Property

        #region Public Constructor

        /// <summary>
        /// A new grid has no rows, columns or cells; SetCells or AddRow grow it afterwards.
        /// </summary>
        public RTGrid(IReportElement parent)
            : base(parent)
        {
            HorizontalAlignment = HorizontalLayout.Left;
            ElementType = ElementType.RTGrid;
            _columnDefinitions = new NotificationList<RTColumnDefinition>(OnColumnDefinitionsCollectionChangedCallback, 4);
            _rowDefinitions = new NotificationList<RTRowDefinition>(OnRowDefinitionsCollectionChangedCallback, 4);
            _cells = new Dictionary<CellPostion, ICell>();
        }
        #endregion Public Constructor

        #region Public Methods

        /// <summary>
        /// Cells are keyed with RowDefinitions.Count before the row definition is added, so that
        /// count is still the new row's index: with 3 rows and 2 columns the cells go to (3,0) and
        /// (3,1) and the row count becomes 4. No CellsChanged is raised and no border helper runs,
        /// so the new cells keep CreateCell's empty borders.
        /// </summary>
        public void AddRow()
        {
            // 增加行时，除了行定义还要增加单元格
            for (int i = 0; i < ColumnDefinitions.Count; i++)
            {
                CellPostion pos = new CellPostion(RowDefinitions.Count, i, 1, 1);
                RTCell cell = CreateCell();
                _cells.Add(pos, cell);
            }
            _rowDefinitions.Add(new RTRowDefinition { Height = MinHeight });
        }

        /// <summary>
        /// Replaces every cell whose start lies in the inclusive rectangle of rows
        /// startRowIndex..endRowIndex and columns startColumnIndex..endColumnIndex with one new
        /// cell spanning it. When the merge leaves whole columns redundant, it also deletes those
        /// column definitions, adds their width to the start column and moves cells on their right
        /// leftward, so the merged cell ends up one column wide.
        /// </summary>
        public void MergeCell(int startRowIndex, int endRowIndex, int startColumnIndex, int endColumnIndex)
        {
            var rowCount = RowDefinitions.Count;
            var colCount = ColumnDefinitions.Count;
            // Any index outside the grid or a reversed range ends the call with no change and no
            // event.
            if (startRowIndex < 0 || startRowIndex > (rowCount - 1) ||
                endRowIndex < 0 || endRowIndex > (rowCount - 1) ||
                startColumnIndex < 0 || startColumnIndex > (colCount - 1) ||
                endColumnIndex < 0 || endColumnIndex > (colCount - 1) ||
                startRowIndex > endRowIndex || startColumnIndex > endColumnIndex)
            {
                return;
            }

            // Reached only with start <= end on both axes, so this catches start == end on both: a
            // single cell, nothing to merge.
            if (endRowIndex <= startRowIndex && endColumnIndex <= startColumnIndex)
            {
                return;
            }
            var addedCells = new List<KeyValuePair<CellPostion, ICell>>();
            var removedCells = new List<KeyValuePair<CellPostion, ICell>>();
            // Cells are chosen by their start position only. Their contents are not carried over:
            // the merged cell is created empty and only takes borders and background from these.
            var needRemoveCells = _cells.Where(c => c.Key.Row >= startRowIndex
                                                && c.Key.Row <= endRowIndex
                                                && c.Key.Column >= startColumnIndex
                                                && c.Key.Column <= endColumnIndex).ToList();

            foreach (var needRemoveCell in needRemoveCells)
            {
                _cells.Remove(needRemoveCell.Key);
                removedCells.Add(needRemoveCell);
            }

            // Example: merging rows 1..2 and columns 0..2 gives RowSpan 2 and ColumnSpan 3, unless
            // a branch below collapses the columns and resets the column span to 1.
            var newRowSpan = endRowIndex - startRowIndex + 1;
            var newColumnSpan = endColumnIndex - startColumnIndex + 1;

            // Collects the column definitions a collapse removes, for the single
            // ColumnDefinitionCollectionChanged raised afterwards.
            var removedColumns = new List<RTColumnDefinition>();
            //合并单元格右移
            if (rowCount == 1 && startColumnIndex < endColumnIndex)
            {
                // One-row grid: merged columns collapse into one. Example with 5 columns of width
                // 50, merging columns 1..3: the cell at column 4 moves to column 2, columns 2 and
                // 3 are removed, column 1 becomes 150 wide and the merged cell is (0,1,1,1).
                var column = (endColumnIndex - startColumnIndex);
                // All entries on the right are taken out before any is re-added under its shifted
                // key, so re-adding never meets a position still held by an entry waiting to move.
                var rightCells = _cells
                                .Where(c => c.Key.Row >= startRowIndex
                                            && c.Key.Row <= endRowIndex
                                            && c.Key.Column > endColumnIndex).ToList();
                foreach (var rightCell in rightCells)
                {
                    _cells.Remove(rightCell.Key);
                    removedCells.Add(rightCell);
                }
                foreach (var rightCell in rightCells)
                {
                    var newPos = new CellPostion(rightCell.Key.Row, rightCell.Key.Column - column, rightCell.Key.RowSpan, rightCell.Key.ColumnSpan);
                    var newCell = new KeyValuePair<CellPostion, ICell>(newPos, rightCell.Value);
                    addedCells.Add(newCell);
                    _cells.Add(newCell.Key, newCell.Value);
                }

                IsMergeCell = true;

                MergeDeleteStartColumnIndex = startColumnIndex + 1;
                MergeDeleteEndColumnIndex = endColumnIndex;

                double width = 0d;
                // Every pass removes at the same index because the list closes up behind the
                // removed item; the guard skips a pass when fewer columns remain than expected.
                for (int i = MergeDeleteStartColumnIndex; i <= MergeDeleteEndColumnIndex; i++)
                {
                    if (_columnDefinitions.Count > MergeDeleteStartColumnIndex)
                    {
                        var item = _columnDefinitions[MergeDeleteStartColumnIndex];
                        width += item.Width;
                        removedColumns.Add(item);
                        _columnDefinitions.RemoveAt(MergeDeleteStartColumnIndex);
                    }
                }

                // The start column takes the width of the removed columns, so the grid's total
                // width is unchanged.
                _columnDefinitions[startColumnIndex].Width += width;

                // Handlers of the direct event below see IsMergeCell false, unlike any
                // notification raised while the columns were being removed.
                IsMergeCell = false;
                ColumnDefinitionCollectionChanged?.Invoke(this, new CollectionChangedArgs<RTColumnDefinition>(removedColumns, new List<RTColumnDefinition>()));
                // The collapsed range is now a single grid column, so the merged cell spans one
                // column.
                newColumnSpan = 1;
            }
            //合并单元格下移
            if (rowCount > 1 && startColumnIndex < endColumnIndex)
            {
                // Multi-row grid: columns collapse only if every row outside
                // startRowIndex..endRowIndex has a cell starting at startColumnIndex that spans
                // exactly the merged width, i.e. the same columns are already merged in all other
                // rows. When the merge covers every row, no row is checked and the collapse
                // happens.
                var colSpan = ((endColumnIndex - startColumnIndex) + 1);
                var otherRowsShareSpan = true;
                for (int i = 0; i < rowCount; i++)
                {
                    if (i < startRowIndex || i > endRowIndex)
                    {
                        // The match needs the exact span, so a row whose cell there spans more or
                        // fewer columns blocks the collapse.
                        if (!_cells.Any(a => (a.Key.Row == i && a.Key.Column == startColumnIndex && a.Key.ColumnSpan == colSpan)))
                        {
                            otherRowsShareSpan = false;
                            break;
                        }
                    }
                }
                if (otherRowsShareSpan)
                {
                    // The shift and span reduction both equal the number of columns removed, one
                    // less than the merged width.
                    var newColumnSpanFinal = endColumnIndex - startColumnIndex;
                    // Unlike the one-row branch, cells right of the range move left in every row.
                    // Example: 4 columns, rows 0 and 2 holding (r,1,1,2), merging row 1 over
                    // columns 1..2: each cell at column 3 moves to column 2, (0,1,1,2) and
                    // (2,1,1,2) become one column wide, and column 2's width is added to column 1.
                    var endRowCells = _cells
                                .Where(c => c.Key.Column > endColumnIndex).ToList();
                    foreach (var rowCell in endRowCells)
                    {
                        _cells.Remove(rowCell.Key);
                        removedCells.Add(rowCell);
                    }

                    foreach (var endRowCell in endRowCells)
                    {
                        var newPos = new CellPostion(endRowCell.Key.Row, endRowCell.Key.Column - newColumnSpanFinal, endRowCell.Key.RowSpan, endRowCell.Key.ColumnSpan);
                        var newCell = new KeyValuePair<CellPostion, ICell>(newPos, endRowCell.Value);
                        addedCells.Add(newCell);
                        _cells.Add(newCell.Key, newCell.Value);
                    }

                    // Cells in the other rows that start at the merge's start column lose the
                    // collapsed columns from their span; the check above found such a cell with
                    // the merged width in each of those rows, and this reduces it to 1.
                    var startColumnCells = _cells.Where(c => (c.Key.Row < startRowIndex
                                                || c.Key.Row > endRowIndex) && c.Key.Column == startColumnIndex).ToList();
                    foreach (var rowCell in startColumnCells)
                    {
                        _cells.Remove(rowCell.Key);
                        removedCells.Add(rowCell);
                    }

                    foreach (var startRowCell in startColumnCells)
                    {
                        var newPos = new CellPostion(startRowCell.Key.Row, startRowCell.Key.Column, startRowCell.Key.RowSpan, startRowCell.Key.ColumnSpan - newColumnSpanFinal);
                        var newCell = new KeyValuePair<CellPostion, ICell>(newPos, startRowCell.Value);
                        addedCells.Add(newCell);
                        _cells.Add(newCell.Key, newCell.Value);
                    }

                    IsMergeCell = true;

                    MergeDeleteStartColumnIndex = startColumnIndex + 1;
                    MergeDeleteEndColumnIndex = endColumnIndex;

                    double width = 0d;
                    for (int i = MergeDeleteStartColumnIndex; i <= MergeDeleteEndColumnIndex; i++)
                    {
                        if (_columnDefinitions.Count > MergeDeleteStartColumnIndex)
                        {
                            var item = _columnDefinitions[MergeDeleteStartColumnIndex];
                            width += item.Width;
                            removedColumns.Add(item);
                            _columnDefinitions.RemoveAt(MergeDeleteStartColumnIndex);
                        }
                    }

                    _columnDefinitions[startColumnIndex].Width += width;

                    IsMergeCell = false;
                    ColumnDefinitionCollectionChanged?.Invoke(this, new CollectionChangedArgs<RTColumnDefinition>(removedColumns, new List<RTColumnDefinition>()));
                    newColumnSpan = 1;
                }
            }

            // The merged cell is a new empty cell from CreateCell at the rectangle's top-left with
            // the computed spans.
            var cellPos = new CellPostion(startRowIndex, startColumnIndex, newRowSpan, newColumnSpan);
            var newcell = CreateCell();
            _cells.Add(cellPos, newcell);
            addedCells.Add(new KeyValuePair<CellPostion, ICell>(cellPos, newcell));
            // Borders come from the cells removed at the start, matched to the merged cell's
            // corners.
            SetCellBordersAfterCellMerged(new KeyValuePair<CellPostion, ICell>(cellPos, newcell), needRemoveCells);
            // Reported as added: any shifted entries and the merged cell; as removed: the
            // merged-away cells and the old keys of shifted entries.
            RaiseCellsChanged(addedCells, removedCells);
            // Back to null, the value it holds outside a merge.
            IsMergeCell = null;
        }

        /// <summary>
        /// Grows the grid to at least row rows and column columns and never shrinks it. A 1x1 cell
        /// is created for every slot in a new row or new column; slots inside the old bounds are
        /// not touched, even if no cell covers them. Example: a 2x2 grid given SetCells(3, 3) gains
        /// (0,2), (1,2), (2,0), (2,1) and (2,2), one 18-high row and one column.
        /// </summary>
        public void SetCells(int row, int column)
        {
            var addedCells = new List<KeyValuePair<CellPostion, ICell>>();
            for (int r = 0; r < row; r++)
            {
                for (int c = 0; c < column; c++)
                {
                    // Definitions are appended only after both loops, so these counts still
                    // describe the old grid while the loops run; appending first would make every
                    // slot look existing and create no cell.
                    if (r >= RowDefinitions.Count || c >= ColumnDefinitions.Count)
                    {
                        var cell = CreateCell();
                        var pos = new CellPostion(r, c, 1, 1);
                        addedCells.Add(new KeyValuePair<CellPostion, ICell>(pos, cell));
                        _cells.Add(pos, cell);
                    }
                }
            }

            for (int i = RowDefinitions.Count; i < row; i++)
            {
                _rowDefinitions.Add(new RTRowDefinition { Height = MinHeight });
            }

            for (int i = ColumnDefinitions.Count; i < column; i++)
            {
                // New columns keep RTColumnDefinition's default width; unlike InsertColumn, no
                // width is set here.
                _columnDefinitions.Add(new RTColumnDefinition());
            }
            // Borders are set before CellsChanged, so handlers see the final styles.
            SetCellBordersAfterSplitCell(addedCells);
            RaiseCellsChanged(addedCells, new List<KeyValuePair<CellPostion, ICell>>());
        }

        // 在行上方或者下方插入行
        public void InsertRow(CellPostion position, bool isRowAbove)
        {
            // Cells at or below the new row move down one, spanning cells crossing it grow by a
            // row, and new 1-row cells fill the columns the new row opens up. Example: 3x2 grid of
            // single cells, inserting below (0,0,1,1): newRowIndex is 1, the cells in rows 1 and 2
            // move to rows 2 and 3, and new cells (1,0) and (1,1) are created.
            var rowIndex = position.Row;
            var offsetRowIndex = isRowAbove ? 0 : position.RowSpan;
            var newRowIndex = rowIndex + offsetRowIndex;
            _rowDefinitions.Insert(newRowIndex, new RTRowDefinition { Height = MinHeight });

            // 移走原来行的元素
            var addedCells = new List<KeyValuePair<CellPostion, ICell>>();
            List<KeyValuePair<CellPostion, ICell>> removedCells = new List<KeyValuePair<CellPostion, ICell>>();
            List<KeyValuePair<CellPostion, ICell>> originalBelowCells = new List<KeyValuePair<CellPostion, ICell>>();
            List<KeyValuePair<CellPostion, ICell>> copyCells = new List<KeyValuePair<CellPostion, ICell>>();
            // Every entry whose last row (Row + RowSpan - 1) is at or past the new row; all of
            // them leave their current key, and this list is reported as removed.
            List<KeyValuePair<CellPostion, ICell>> aboveCopyCells = _cells.Where(c => c.Key.Row + c.Key.RowSpan - 1 >= newRowIndex).ToList();
            List<KeyValuePair<CellPostion, ICell>> removedCopyCells = new List<KeyValuePair<CellPostion, ICell>>();

            if (isRowAbove)
            {
                // Inserting above: the cells starting in the clicked row, read before any key
                // changes, set the column layout of the new cells.
                originalBelowCells = _cells.Where(a => a.Key.Row == rowIndex).ToList();
                // Spanning entries (RowSpan > 1) whose range includes newRowIndex, either starting
                // on it or crossing it; they are also in aboveCopyCells but get their own
                // treatment instead of a plain shift.
                copyCells = _cells.Where(c => newRowIndex <= c.Key.Row + c.Key.RowSpan - 1 && newRowIndex >= c.Key.Row && c.Key.RowSpan > 1).ToList();
            }
            else
            {
                // Inserting below: the cells whose last row is the row just above the new one (the
                // filter reduces to Row + RowSpan - 1 == newRowIndex - 1); their column spans
                // shape the new cells.
                originalBelowCells = _cells.Where(a => (a.Key.Row == (newRowIndex - 1) || (a.Key.Row + a.Key.RowSpan - 1) == (newRowIndex - 1)) && (a.Key.Row + a.Key.RowSpan - 1) < newRowIndex).ToList();
                foreach (var cell in originalBelowCells)
                {
                    // Such a cell gets no new cell under it when some cell starts above the new
                    // row, covers this cell's column and reaches down to or past the new row.
                    if (_cells.Any(a => a.Key.Row < newRowIndex && a.Key.Column <= cell.Key.Column && (a.Key.Column + a.Key.ColumnSpan - 1) >= cell.Key.Column && !((a.Key.RowSpan - 1 + a.Key.Row) < newRowIndex)))
                    {
                        removedCopyCells.Add(cell);
                    }
                }
                copyCells = _cells.Where(c => newRowIndex <= c.Key.Row + c.Key.RowSpan - 1 && newRowIndex >= c.Key.Row && c.Key.RowSpan > 1).ToList();
            }

            // Removing everything first means the re-adds below never meet a position still held
            // by an entry that has not moved; copyCells are already gone by the next loop, so
            // their second Remove finds nothing.
            foreach (var removeCell in aboveCopyCells)
            {
                _cells.Remove(removeCell.Key);
            }
            foreach (var removeCopyCell in copyCells)
            {
                _cells.Remove(removeCopyCell.Key);
            }

            // Plain entries move down one row keeping their spans; the spanning entries in
            // copyCells are skipped here and re-added below.
            foreach (var removeCell in aboveCopyCells)
            {
                var copyCopyCell = copyCells.Any(a => a.Key == removeCell.Key);
                if (!copyCopyCell)
                {
                    var newPos = new CellPostion(removeCell.Key.Row + 1, removeCell.Key.Column, removeCell.Key.RowSpan, removeCell.Key.ColumnSpan);
                    var newCell = new KeyValuePair<CellPostion, ICell>(newPos, removeCell.Value);
                    addedCells.Add(newCell);
                    _cells.Add(newCell.Key, newCell.Value);
                }
            }

            // A spanning entry that starts exactly on newRowIndex moves down one row; one that
            // starts above it stays and gains a row of span, unless it is in the clicked cell's
            // column. Example: inserting below (0,0,1,1) beside (0,1,3,1) gives newRowIndex 1, and
            // the spanning entry becomes (0,1,4,1).
            foreach (var cell in copyCells)
            {
                var newRowSpan = 0;
                var newRowSpanIndex = 1;
                if (isRowAbove)
                {
                    newRowSpan = cell.Key.Row == newRowIndex ? 1 : 0;
                    if ((rowIndex > cell.Key.Row && rowIndex <= cell.Key.Row + cell.Key.RowSpan) && cell.Key.Column != position.Column)
                    {
                        newRowSpanIndex = 1;
                    }
                    else
                    {
                        newRowSpanIndex = 0;
                    }

                }
                else
                {
                    newRowSpan = cell.Key.Row == newRowIndex ? 1 : 0;
                    if ((rowIndex + position.RowSpan) > cell.Key.Row && (rowIndex + position.RowSpan) <= cell.Key.Row + cell.Key.RowSpan - 1 && cell.Key.Column != position.Column)
                    {
                        newRowSpanIndex = 1;
                    }
                    else
                    {
                        newRowSpanIndex = 0;
                    }
                }

                // The first value moves the start row, the second widens the span; both are 0 or
                // 1.
                var newPos = new CellPostion(cell.Key.Row + newRowSpan, cell.Key.Column, cell.Key.RowSpan + newRowSpanIndex, cell.Key.ColumnSpan);
                var newCell = new KeyValuePair<CellPostion, ICell>(newPos, cell.Value);

                addedCells.Add(newCell);
                _cells.Add(newCell.Key, newCell.Value);
            }

            // The spanning entries' old keys join the list reported as removed.
            if (copyCells.Count > 0)
            {
                aboveCopyCells.AddRange(copyCells);
            }

            // Each template cell not skipped above gives one new cell at newRowIndex with the
            // template's start column and column span.
            foreach (var copyCell in originalBelowCells)
            {
                var fromCell = removedCopyCells.Any(a => a.Key == copyCell.Key);
                if (!fromCell)
                {
                    // The new cell is one row high even when its template spans several rows.
                    var newPos = new CellPostion(newRowIndex, copyCell.Key.Column, 1, copyCell.Key.ColumnSpan);
                    var newCell = CreateCell();
                    addedCells.Add(new KeyValuePair<CellPostion, ICell>(newPos, newCell));
                    _cells.Add(newPos, newCell);
                    // This list only feeds the border pass; the removed list given to CellsChanged
                    // is aboveCopyCells.
                    removedCells.Add(new KeyValuePair<CellPostion, ICell>(newPos, newCell));
                }
            }

            SetCellBordersAfterInsertRow(removedCells, isRowAbove);
            RaiseCellsChanged(addedCells, aboveCopyCells);
            // Both branches give newRowIndex, so the cell starting at the new row in the clicked
            // column becomes current; when none starts exactly there, FirstOrDefault yields a pair
            // whose Value is null and nothing is raised.
            var index = isRowAbove ? position.Row : (position.Row + position.RowSpan);
            var firstDefault = Cells.Where(a => a.Key.Row == index && a.Key.Column == position.Column).FirstOrDefault().Value;
            if (firstDefault != null)
            {
                var doc = GetReportTemplateDocument();
                doc?.RaiseCurrentElementChanged(firstDefault);
            }
        }

        /// <summary>
        /// Usable page width: page width minus left and right padding minus a fixed 4.5. Returns 0
        /// when the grid has no report template document.
        /// </summary>
        public double GetMaxWidth()
        {
            var doc = GetReportTemplateDocument();
            double maxWidth = 0d;
            if (doc != null)
            {
                maxWidth = doc.PageSize.Width - doc.PagePadding.Left - doc.PagePadding.Right - 4.5;
            }
            return maxWidth;
        }

        // 获取所有列的总宽度
        public double GetTotalWidth()
        {
            // Sums the snapshot's widths; 0 for a grid with no columns.
            return ColumnDefinitions.Sum(a => a.Width);
        }

        // 设置宽度
        public void SetWidth(CellPostion currentPosition, double actualWidth)
        {
            // Gives each column the cell spans the full actualWidth, not a share: a cell spanning
            // two columns with actualWidth 80 leaves both at 80, 160 in total.
            var changedCols = new List<RTColumnDefinition>();
            for (int i = currentPosition.Column; i <= currentPosition.Column + currentPosition.ColumnSpan - 1; i++)
            {
                _columnDefinitions[i].Width = actualWidth;
                changedCols.Add(_columnDefinitions[i]);
            }

            ColumnWidthChanged?.Invoke(this, new CollectionChangedArgs<RTColumnDefinition>(new List<RTColumnDefinition>(), changedCols));
        }

        // 设置高度
        public void SetHeight(CellPostion currentPosition, double height, WidthTypeEnum heightType)
        {
            // Applies to every row the cell spans. FixedValue sets the height exactly and resets
            // MinHeight to 18; any other type only raises the height, never lowers it, and makes
            // the value the row's minimum. Example: a 30-high row set to 20 non-fixed stays 30
            // with MinHeight 20; set to 20 as FixedValue it becomes 20 with MinHeight 18.
            var changedRows = new List<RTRowDefinition>();
            for (int i = currentPosition.Row; i <= currentPosition.Row + currentPosition.RowSpan - 1; i++)
            {
                if (heightType == WidthTypeEnum.FixedValue)
                {
                    _rowDefinitions[i].Height = height;
                    _rowDefinitions[i].MinHeight = MinHeight;
                }
                else
                {
                    if (_rowDefinitions[i].Height < height)
                    {
                        _rowDefinitions[i].Height = height;
                    }
                    _rowDefinitions[i].MinHeight = height;
                }
                _rowDefinitions[i].Type = heightType;
                changedRows.Add(_rowDefinitions[i]);
            }
            RowHeightChanged?.Invoke(this, new CollectionChangedArgs<RTRowDefinition>(new List<RTRowDefinition>(), changedRows));
        }


        // 平均化拆分列
        private void DivideColWidth(List<RTColumnDefinition> existCols)
        {
            // Frees MinWidth of total width by taking an equal share, MinWidth / count, from each
            // given column. If any column would drop below MinWidth after losing its share, it
            // retries with only the columns wider than share + MinWidth, so the share grows.
            // Example: 100, 100, 30 gives share 7 and 93, 93, 23; 100 and 25 gives share 10.5, 25
            // < 31.5, retry on [100] with share 21, leaving 79 and 25.
            var cols = existCols.Count;
            DivideWidth = MinWidth / cols;

            // Comparisons are strict: a column exactly at share + MinWidth neither triggers the
            // retry nor joins it. An empty list gives an infinite share and changes nothing.
            if (existCols.Any(a => a.Width < (DivideWidth + MinWidth)))
            {
                var addDivideWidthCols = existCols.Where(a => a.Width > (DivideWidth + MinWidth)).ToList();
                DivideColWidth(addDivideWidthCols);
                return;
            }

            // Reached only when every given column can lose the share and stay at least MinWidth
            // wide.
            foreach (var col in existCols)
            {
                col.Width -= DivideWidth;
            }
        }

        // 左右插入列
        public void InsertColumn(CellPostion position, bool isLeft)
        {
            // Column counterpart of InsertRow, inserting a MinWidth column at the clicked cell's
            // start column (left) or just past its span (right); existing columns are narrowed
            // first when the page has no room. Example: 3x2 grid of single cells, inserting right
            // of (0,0,1,1): newColIndex is 1, the column 1 cells move to column 2, and new cells
            // (0,1), (1,1) and (2,1) are created.
            var maxWidth = GetMaxWidth();
            var totalWidth = GetTotalWidth();

            IsInsertColumn = true;

            // Without a document GetMaxWidth is 0, so with non-negative widths this branch always
            // runs.
            if (totalWidth + MinWidth > maxWidth)
            {
                // Only columns noticeably wider than MinWidth are handed to DivideColWidth.
                var existCols = _columnDefinitions.Where(a => a.Width > MinWidth + Tolerance).ToList();
                DivideColWidth(existCols);
            }

            var colIndex = position.Column;
            var offsetColIndex = isLeft ? 0 : position.ColumnSpan;
            // Left inserts at the clicked start column, right just past its span: clicking
            // (0,1,1,2) gives 1 or 3.
            var newColIndex = colIndex + offsetColIndex;

            // When there was room, the grid's total width grows by MinWidth here.
            _columnDefinitions.Insert(newColIndex, new RTColumnDefinition { Width = MinWidth });

            var addedCells = new List<KeyValuePair<CellPostion, ICell>>();
            var removedCells = new List<KeyValuePair<CellPostion, ICell>>();
            var copyCells = new List<KeyValuePair<CellPostion, ICell>>();
            // All entries starting at or right of the new column; each leaves its key and the list
            // is reported as removed. Unlike InsertRow, which tests each entry's last row, this
            // tests the start column, so an entry starting left of the new column and spanning
            // across it is handled only through copyCells.
            var aboveCopyCells = _cells.Where(c => c.Key.Column >= newColIndex).ToList();

            List<KeyValuePair<CellPostion, ICell>> originalRightCells = new List<KeyValuePair<CellPostion, ICell>>();
            List<KeyValuePair<CellPostion, ICell>> removedCopyCells = new List<KeyValuePair<CellPostion, ICell>>();

            if (isLeft)
            {
                // Inserting left: the cells starting in the clicked column, read before any key
                // changes, give the new cells their rows and row spans.
                originalRightCells = _cells.Where(a => a.Key.Column == colIndex).ToList();
                copyCells = _cells.Where(c => newColIndex <= c.Key.Column + c.Key.ColumnSpan - 1 && newColIndex >= c.Key.Column && c.Key.ColumnSpan > 1).ToList();
            }
            else
            {
                // Inserting right: the cells whose last column is the one just left of the new
                // column.
                originalRightCells = _cells.Where(a => (a.Key.Column == (newColIndex - 1) || (a.Key.Column + a.Key.ColumnSpan - 1) == (newColIndex - 1)) 
                && (a.Key.Column + a.Key.ColumnSpan - 1) < newColIndex).ToList();
                foreach (var cell in originalRightCells)
                {
                    // Skipped later when a cell that starts left of the new column, covers this
                    // cell's row and reaches to or past the new column exists.
                    if (_cells.Any(a => a.Key.Column < newColIndex && a.Key.Row <= cell.Key.Row && (a.Key.Row + a.Key.RowSpan - 1) >= cell.Key.Row && !((a.Key.ColumnSpan - 1 + a.Key.Column) < newColIndex)))
                    {
                        removedCopyCells.Add(cell);
                    }
                }

                // Entries spanning more than one column whose range includes newColIndex, starting
                // on it or crossing it.
                copyCells = _cells.Where(c => newColIndex <= c.Key.Column + c.Key.ColumnSpan - 1 && newColIndex >= c.Key.Column && c.Key.ColumnSpan > 1).ToList();
            }

            // 移走原来列的元素
            foreach (var removeCell in aboveCopyCells)
            {
                _cells.Remove(removeCell.Key);
            }

            foreach (var removeCell in copyCells)
            {
                _cells.Remove(removeCell.Key);
            }

            // Plain entries move one column right keeping their spans.
            foreach (var removeCell in aboveCopyCells)
            {
                var copyCopyCell = copyCells.Any(a => a.Key == removeCell.Key);
                if (!copyCopyCell)
                {
                    var newPos = new CellPostion(removeCell.Key.Row, removeCell.Key.Column + 1, removeCell.Key.RowSpan, removeCell.Key.ColumnSpan);
                    var newCell = new KeyValuePair<CellPostion, ICell>(newPos, removeCell.Value);
                    addedCells.Add(newCell);
                    _cells.Add(newCell.Key, newCell.Value);
                }
            }

            // A spanning entry starting exactly on newColIndex moves right by one; one starting
            // left of it stays and widens by a column when it is in a different row from the
            // clicked cell. Example: inserting right of (0,0,1,1) with (1,0,1,3) below it gives
            // newColIndex 1, and the spanning entry becomes (1,0,1,4).
            foreach (var cell in copyCells)
            {
                var newColSpan = 0;
                var newColSpanIndex = 1;
                if (isLeft)
                {
                    newColSpan = cell.Key.Column == newColIndex ? 1 : 0;
                    if ((colIndex > cell.Key.Column && colIndex < cell.Key.Column + cell.Key.ColumnSpan) && cell.Key.Row != position.Row)
                    {
                        newColSpanIndex = 1;
                    }
                    else
                    {
                        newColSpanIndex = 0;
                    }
                }
                else
                {
                    newColSpan = cell.Key.Column == newColIndex ? 1 : 0;
                    if ((colIndex + position.ColumnSpan) > cell.Key.Column && (colIndex + position.ColumnSpan) <= cell.Key.Column + cell.Key.ColumnSpan - 1 && cell.Key.Row != position.Row)
                    {
                        newColSpanIndex = 1;
                    }
                    else
                    {
                        newColSpanIndex = 0;
                    }
                }

                // The first value shifts the start column, the second widens the span; both are 0
                // or 1.
                var newPos = new CellPostion(cell.Key.Row, cell.Key.Column + newColSpan, cell.Key.RowSpan, cell.Key.ColumnSpan + newColSpanIndex);
                var newCell = new KeyValuePair<CellPostion, ICell>(newPos, cell.Value);

                addedCells.Add(newCell);
                _cells.Add(newCell.Key, newCell.Value);
            }

            if (copyCells.Count > 0)
            {
                aboveCopyCells.AddRange(copyCells);
            }

            // Each template cell not skipped gives a new cell in the new column with the
            // template's start row and row span.
            foreach (var copyCell in originalRightCells)
            {
                var fromCell = removedCopyCells.Any(a => a.Key == copyCell.Key);
                if (!fromCell)
                {
                    // The new cell keeps the template's row span but is one column wide.
                    var newPos = new CellPostion(copyCell.Key.Row, newColIndex, copyCell.Key.RowSpan, 1);
                    var newCell = CreateCell();
                    addedCells.Add(new KeyValuePair<CellPostion, ICell>(newPos, newCell));
                    _cells.Add(newPos, newCell);
                    removedCells.Add(new KeyValuePair<CellPostion, ICell>(newPos, newCell));
                }
            }

            // Borders are set, then CellsChanged is raised, then IsInsertColumn is cleared, so the
            // flag is still true for CellsChanged handlers.
            SetCellBordersAfterInsertColumn(removedCells, isLeft);
            RaiseCellsChanged(addedCells, aboveCopyCells);
            IsInsertColumn = false;
            // Both branches give newColIndex; the cell now starting at the clicked row in the new
            // column, if any, becomes current.
            var index = isLeft ? position.Column : (position.Column + position.ColumnSpan);
            var firstDefault = Cells.Where(a => a.Key.Row == position.Row && a.Key.Column == index).FirstOrDefault().Value;
            if (firstDefault != null)
            {
                var doc = GetReportTemplateDocument();
                doc?.RaiseCurrentElementChanged(firstDefault);
            }
        }

        // 单元格插入后边框设置
        private void SetCellBordersAfterInsertColumn(List<KeyValuePair<CellPostion, ICell>> newAddedCells, bool isLeft)
        {
            // Styles each new column cell from its neighbour on the side it was inserted from: the
            // cell to its right for a left insert, the cell to its left for a right insert. That
            // neighbour must exist, or the property access throws NullReferenceException.
            foreach (var newCell in newAddedCells)
            {
                var key = newCell.Key;
                var value = newCell.Value;
                // Neighbours are looked up beside the new cell's start row; GetCell returns null
                // left of column 0.
                var leftCell = GetCell(key.Row, key.Column - 1);
                var rightCell = GetCell(key.Row, key.Column + key.ColumnSpan);
                if (isLeft)
                {
                    // A new first-column cell takes over the outer left border and the old first
                    // cell's left border is cleared; a new cell with a cell on its left draws no
                    // left border.
                    value.Borders.Left.BorderStyle = leftCell == null ? rightCell.Borders.Left.BorderStyle : RTBorderStyle.None;
                    value.Borders.Top.BorderStyle = rightCell.Borders.Top.BorderStyle;
                    value.Borders.Bottom.BorderStyle = rightCell.Borders.Bottom.BorderStyle;
                    value.Borders.Right.BorderStyle = rightCell.Borders.Right.BorderStyle;
                    if (leftCell == null)
                    {
                        rightCell.Borders.Left.BorderStyle = RTBorderStyle.None;
                    }

                    value.Borders.Left.Color = rightCell.Borders.Left.Color;
                    value.Borders.Top.Color = rightCell.Borders.Top.Color;
                    value.Borders.Bottom.Color = rightCell.Borders.Bottom.Color;
                    value.Borders.Right.Color = rightCell.Borders.Right.Color;

                    value.Borders.Left.Thickness = rightCell.Borders.Left.Thickness;
                    value.Borders.Top.Thickness = rightCell.Borders.Top.Thickness;
                    value.Borders.Bottom.Thickness = rightCell.Borders.Bottom.Thickness;
                    value.Borders.Right.Thickness = rightCell.Borders.Right.Thickness;
                }
                else
                {
                    // A right insert places the new cell after at least one column, so it draws no
                    // left border and copies the other three styles; colours and thicknesses of
                    // all four sides are still copied.
                    value.Borders.Left.BorderStyle = RTBorderStyle.None;
                    value.Borders.Top.BorderStyle = leftCell.Borders.Top.BorderStyle;
                    value.Borders.Bottom.BorderStyle = leftCell.Borders.Bottom.BorderStyle;
                    value.Borders.Right.BorderStyle = leftCell.Borders.Right.BorderStyle;

                    value.Borders.Left.Color = leftCell.Borders.Left.Color;
                    value.Borders.Top.Color = leftCell.Borders.Top.Color;
                    value.Borders.Bottom.Color = leftCell.Borders.Bottom.Color;
                    value.Borders.Right.Color = leftCell.Borders.Right.Color;

                    value.Borders.Left.Thickness = leftCell.Borders.Left.Thickness;
                    value.Borders.Top.Thickness = leftCell.Borders.Top.Thickness;
                    value.Borders.Bottom.Thickness = leftCell.Borders.Bottom.Thickness;
                    value.Borders.Right.Thickness = leftCell.Borders.Right.Thickness;
                }
            }
        }

        // 单元格插入后边框设置
        private void SetCellBordersAfterInsertRow(List<KeyValuePair<CellPostion, ICell>> newAddedCells, bool isAbove)
        {
            // Row counterpart of SetCellBordersAfterInsertColumn: a cell inserted above copies
            // from the cell below it, one inserted below from the cell above it, and that
            // neighbour must exist.
            foreach (var newCell in newAddedCells)
            {
                var key = newCell.Key;
                var value = newCell.Value;
                // GetCell returns null above row 0 and below the last row, which the branches
                // below use to find the grid's edge.
                var aboveCell = GetCell(key.Row - 1, key.Column);
                var belowCell = GetCell(key.Row + key.RowSpan, key.Column);
                if (isAbove)
                {
                    // Inserted above: the cell below keeps the shared edge, so the new cell's
                    // bottom style is None.
                    value.Borders.Left.BorderStyle = belowCell.Borders.Left.BorderStyle;
                    value.Borders.Top.BorderStyle = belowCell.Borders.Top.BorderStyle;
                    value.Borders.Bottom.BorderStyle = RTBorderStyle.None;
                    value.Borders.Right.BorderStyle = belowCell.Borders.Right.BorderStyle;

                    value.Borders.Left.Color = belowCell.Borders.Left.Color;
                    value.Borders.Top.Color = belowCell.Borders.Top.Color;
                    value.Borders.Bottom.Color = belowCell.Borders.Bottom.Color;
                    value.Borders.Right.Color = belowCell.Borders.Right.Color;

                    value.Borders.Left.Thickness = belowCell.Borders.Left.Thickness;
                    value.Borders.Top.Thickness = belowCell.Borders.Top.Thickness;
                    value.Borders.Bottom.Thickness = belowCell.Borders.Bottom.Thickness;
                    value.Borders.Right.Thickness = belowCell.Borders.Right.Thickness;
                }
                else
                {
                    // Inserted below: if no cell is under it, the new cell takes the outer bottom
                    // style from the cell above and that cell's bottom is cleared; otherwise it
                    // draws none.
                    value.Borders.Bottom.BorderStyle = belowCell != null ? RTBorderStyle.None : aboveCell.Borders.Bottom.BorderStyle;
                    value.Borders.Left.BorderStyle = aboveCell.Borders.Left.BorderStyle;
                    value.Borders.Top.BorderStyle = aboveCell.Borders.Top.BorderStyle;
                    value.Borders.Right.BorderStyle = aboveCell.Borders.Right.BorderStyle;
                    if (belowCell == null)
                    {
                        aboveCell.Borders.Bottom.BorderStyle = RTBorderStyle.None;
                    }

                    value.Borders.Left.Color = aboveCell.Borders.Left.Color;
                    value.Borders.Top.Color = aboveCell.Borders.Top.Color;
                    value.Borders.Bottom.Color = aboveCell.Borders.Bottom.Color;
                    value.Borders.Right.Color = aboveCell.Borders.Right.Color;

                    value.Borders.Left.Thickness = aboveCell.Borders.Left.Thickness;
                    value.Borders.Top.Thickness = aboveCell.Borders.Top.Thickness;
                    value.Borders.Bottom.Thickness = aboveCell.Borders.Bottom.Thickness;
                    value.Borders.Right.Thickness = aboveCell.Borders.Right.Thickness;
                }
            }
        }

        // 根据行索引删除行
        public void DeleteSelectedRow(int rowIndex)
        {
            // Single-row cells in the row are dropped, spanning cells covering it lose one row of
            // span, and everything starting below moves up one. Example: 3x2 grid with A =
            // (0,0,2,1) and single cells elsewhere, deleting row 1: A becomes (0,0,1,1), (1,1) is
            // dropped, and (2,0), (2,1) become (1,0), (1,1).
            IsDelete = true;
            DeleteRowIndex = rowIndex;
            // The definition is removed first, with IsDelete and DeleteRowIndex already set for
            // any handler it triggers.
            _rowDefinitions.RemoveAt(rowIndex);

            // 删除当前行所有单元格，已经有合并 则移动
            var newAddedCells = new List<KeyValuePair<CellPostion, ICell>>();

            // Entries starting on or below the row; all are taken out, those below are re-added
            // one row up, and those starting on the row are dropped unless they span more rows.
            var removedCells = _cells.Where(c => c.Key.Row >= rowIndex).ToList();
            var originalBelowCells = _cells.Where(c => c.Key.Row > rowIndex).ToList();
            // Spanning entries (RowSpan > 1) that start on or cover the deleted row; they come
            // back one row shorter.
            var removedBelowCopyCells = _cells.Where(a => a.Key.Row == rowIndex || (a.Key.Row <= rowIndex && rowIndex <= a.Key.Row + a.Key.RowSpan - 1)).Where(a => a.Key.RowSpan > 1).ToList();


            foreach (var removeCell in removedCells)
            {
                _cells.Remove(removeCell.Key);
            }

            // Entries starting above the row are removed here; ones starting on it were removed
            // just before, so their Remove finds nothing.
            foreach (var removeCell in removedBelowCopyCells)
            {
                _cells.Remove(removeCell.Key);
                removedCells.Add(removeCell);
            }

            // Shrunk entries keep their start row, so one that started on the deleted row stays
            // there and still covers the rows that move up into its span.
            foreach (var belowCell in removedBelowCopyCells)
            {
                var newPos = new CellPostion(belowCell.Key.Row, belowCell.Key.Column, belowCell.Key.RowSpan - 1, belowCell.Key.ColumnSpan);
                var newCell = new KeyValuePair<CellPostion, ICell>(newPos, belowCell.Value);
                newAddedCells.Add(newCell);
                _cells.Add(newCell.Key, newCell.Value);
            }

            foreach (var originalBelowCell in originalBelowCells)
            {
                // Every entry starting below moves up one row, spans unchanged.
                var newPos = new CellPostion(originalBelowCell.Key.Row - 1, originalBelowCell.Key.Column, originalBelowCell.Key.RowSpan, originalBelowCell.Key.ColumnSpan);
                var newCell = new KeyValuePair<CellPostion, ICell>(newPos, originalBelowCell.Value);
                newAddedCells.Add(newCell);
                _cells.Add(newCell.Key, newCell.Value);
            }
            // Restores outer bottom borders on the new last row before handlers see CellsChanged.
            SetCellBordersAfterDeleteRow();
            RaiseCellsChanged(newAddedCells, removedCells);
            IsDelete = false;
            // The cell now starting at the deleted index in column 0 becomes current, or the grid
            // itself when none starts there, for example after the last row is removed.
            var firstDefault = Cells.Where(a => a.Key.Row == rowIndex && a.Key.Column == 0).FirstOrDefault().Value;

            var doc = GetReportTemplateDocument();
            if (firstDefault != null)
            {
                doc?.RaiseCurrentElementChanged(firstDefault);
            }
            else
            {
                doc?.RaiseCurrentElementChanged(this);
            }
        }

        /// <summary>
        /// After a row deletion, gives the last row a bottom border again: for each column, the
        /// cell starting on the last row, or if none starts there the spanning cell in that column
        /// with the highest start row, turns a None bottom into its top style.
        /// </summary>
        private void SetCellBordersAfterDeleteRow()
        {
            var lastRowCell = _cells.Where(a => a.Key.Row == _rowDefinitions.Count - 1).ToList();

            // 特别处理：当删除页脚所在的行时，倒数第二个单元格不显示
            for (int i = 0; i < ColumnDefinitions.Count; i++)
            {
                // Cells are matched by start column, so a column covered by a cell starting
                // further left falls through to the other branch.
                var items = lastRowCell.Where(a => a.Key.Column == i).ToList();
                //当前列中的最后一个交叉的单元格，
                if (items.Count != 0)
                {
                    var item = items[0].Value;
                    // Only a None bottom is replaced; an explicit bottom style is kept.
                    if (item != null && item.Borders.Bottom is object && item.Borders.Bottom.BorderStyle == RTBorderStyle.None)
                    {
                        item.Borders.Bottom.BorderStyle = item.Borders.Top.BorderStyle;
                    }
                }
                else
                {
                    // Among spanning cells that start in this column, the lowest-starting one is
                    // taken.
                    var colCells = _cells.Where(a => a.Key.Column == i).Where(a => a.Key.RowSpan > 1).OrderByDescending(a => a.Key.Row).ToList();

                    if (colCells.Count != 0)
                    {
                        var mergeCell = colCells[0].Value;
                        if (mergeCell is object && mergeCell.Borders.Bottom != null && mergeCell.Borders.Bottom.BorderStyle == RTBorderStyle.None)
                        {
                            mergeCell.Borders.Bottom.BorderStyle = mergeCell.Borders.Top.BorderStyle;
                        }
                    }
                }
            }
        }

        // 根据左边索引删除列
        public void DeleteSelectedColumn(int colIndex)
        {
            // Works like DeleteSelectedRow along columns. Example: (0,0,1,3) above (1,0), (1,1),
            // (1,2) in a 3-column grid, deleting column 1: the spanning cell becomes (0,0,1,2),
            // (1,1) is dropped and (1,2) becomes (1,1). The deleted column's width is not given to
            // any other column.
            IsDelete = true;
            DeleteColumnIndex = colIndex;
            // As in DeleteSelectedRow, the definition is removed first with the flags already set.
            _columnDefinitions.RemoveAt(colIndex);

            // 删除当前列所有单元格，已经有合并 则移动
            var newAddedCells = new List<KeyValuePair<CellPostion, ICell>>();

            var removedCells =  _cells.Where(c => c.Key.Column >= colIndex).ToList();
            var originalRightCells = _cells.Where(c => c.Key.Column > colIndex).ToList();
            // Spanning entries (ColumnSpan > 1) starting on or covering the deleted column; they
            // come back one column narrower.
            var rightCopyCells = _cells.Where(a => a.Key.Column == colIndex || (a.Key.Column <= colIndex && colIndex <= a.Key.Column + a.Key.ColumnSpan - 1)).Where(a => a.Key.ColumnSpan > 1).ToList();

            foreach (var removeCell in removedCells)
            {
                _cells.Remove(removeCell.Key);
            }

            foreach (var removeCell in rightCopyCells)
            {
                _cells.Remove(removeCell.Key);
                removedCells.Add(removeCell);
            }

            // Cells right of the deleted column move left one, spans unchanged.
            foreach (var originalRightCell in originalRightCells)
            {
                var newPos = new CellPostion(originalRightCell.Key.Row, originalRightCell.Key.Column - 1, originalRightCell.Key.RowSpan, originalRightCell.Key.ColumnSpan);
                var newCell = new KeyValuePair<CellPostion, ICell>(newPos, originalRightCell.Value);
                newAddedCells.Add(newCell);
                _cells.Add(newCell.Key, newCell.Value);
            }

            foreach (var rightCell in rightCopyCells)
            {
                // Shrunk entries keep their start column.
                var newPos = new CellPostion(rightCell.Key.Row, rightCell.Key.Column, rightCell.Key.RowSpan, rightCell.Key.ColumnSpan - 1);
                var newCell = new KeyValuePair<CellPostion, ICell>(newPos, rightCell.Value);
                newAddedCells.Add(newCell);
                _cells.Add(newCell.Key, newCell.Value);
            }

            // Re-added cells with nothing on their left now sit in the first column; a None left
            // border gets their top style so the grid keeps an outer left edge.
            foreach (var addCell in newAddedCells)
            {
                var key = addCell.Key;
                var value = addCell.Value;
                var left = GetCell(key.Row, key.Column - 1);
                if (left == null)
                {
                    if (value.Borders.Left.BorderStyle == RTBorderStyle.None)
                    {
                        value.Borders.Left.BorderStyle = value.Borders.Top.BorderStyle;
                    }
                }
            }
            RaiseCellsChanged(newAddedCells, removedCells);
            IsDelete = false;
            // The cell starting at row 0 in the deleted index becomes current, or the grid itself
            // when none starts there.
            var firstDefault = Cells.Where(a => a.Key.Row == 0 && a.Key.Column == colIndex).FirstOrDefault().Value;
            var doc = GetReportTemplateDocument();
            if (firstDefault != null)
            {
                doc?.RaiseCurrentElementChanged(firstDefault);
            }
            else
            {
                doc?.RaiseCurrentElementChanged(this);
            }
        }

        // 拆分行或者列
        public void SplitCell(CellPostion position, int rowCount, int columnCount)
        {
            // Rows are split before columns. A row split may re-key the cell, so the column split
            // looks up the position of the cell that now starts there.
            if (rowCount > 0)
            {
                SplitRow(position, rowCount);
                position = GetCellPosition(GetCell(position.Row, position.Column));
            }
            if (columnCount > 0)
            {
                SplitColumn(position, columnCount);
            }
        }

        /// <summary>
        /// Finds a cell's key by reference comparison over all entries; returns the default
        /// CellPostion when the cell is not in the grid.
        /// </summary>
        public CellPostion GetCellPosition(ICell cell)
        {
            var pos = _cells.FirstOrDefault(c => c.Value == cell).Key;
            return pos;
        }

        public ICell GetCell(int rowIndex, int columnIndex)
        {
            // Returns the cell whose rectangle covers the slot, not only one starting there, or
            // null when none does. Example: (0,1,2,3) covers rows 0..1 and columns 1..3, so
            // GetCell(1, 2) returns it. Negative or out-of-range indexes find nothing, which the
            // border helpers use to detect grid edges.
            return _cells.FirstOrDefault(c => c.Key.Row <= rowIndex
                                              && c.Key.RowSpan + c.Key.Row - 1 >= rowIndex
                                              && c.Key.Column <= columnIndex
                                              && (c.Key.Column + c.Key.ColumnSpan - 1) >= columnIndex).Value;
        }

        public void SetRowDefinitions(IEnumerable<RTRowDefinition> rowDefinitions)
        {
            // Appends to the existing rows; to replace them, clear _rowDefinitions first, as the
            // RowDefinitions setter does.
            _rowDefinitions.AddRange(rowDefinitions);
        }

        public void SetColumnDefinitions(IEnumerable<RTColumnDefinition> columnDefinitions)
        {
            // Appends, like SetRowDefinitions; existing columns stay.
            _columnDefinitions.AddRange(columnDefinitions);
        }
        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Splits the cell at position into rowCount + 1 parts by rows. A one-row cell grows the
        /// grid: new rows copying its row's height, minimum height and type are inserted under it,
        /// and the other cells on that row stretch over them. A taller cell is cut into equal row
        /// slices with no new rows.
        /// </summary>
        private void SplitRow(CellPostion position, int rowCount)
        {
            var rowIndex = position.Row;
            var rowSpan = position.RowSpan;
            // 将原来的单元格下方的单元格都下移
            var newAddedCells = new List<KeyValuePair<CellPostion, ICell>>();
            var removedCells = new List<KeyValuePair<CellPostion, ICell>>();
            var newSplitAddedCells = new List<KeyValuePair<CellPostion, ICell>>();

            // Example: 2x3 grid of single cells, splitting (0,1) with rowCount 1: the row 1 cells
            // move to row 2, a row is inserted at 1, new cell (1,1,1,1) is made, and (0,0), (0,2)
            // become (0,0,2,1), (0,2,2,1).
            if (rowSpan == 1)
            {
                // 将原来的单元格下移
                var oldCells = _cells.Where(c => c.Key.Row > position.Row).ToList();
                // Everything starting below the split row moves down by rowCount, spans unchanged.
                foreach (var cell in oldCells)
                {
                    _cells.Remove(cell.Key);
                }

                foreach (var cell in oldCells)
                {
                    var newPos = new CellPostion(cell.Key.Row + rowCount, cell.Key.Column, cell.Key.RowSpan, cell.Key.ColumnSpan);
                    var newCell = new KeyValuePair<CellPostion, ICell>(newPos, cell.Value);
                    newAddedCells.Add(newCell);
                    _cells.Add(newCell.Key, newCell.Value);
                }

                // Read before inserting, so every new row copies the split row's settings.
                var oldRowHeight = _rowDefinitions[position.Row].Height;
                var minRowHeight = _rowDefinitions[position.Row].MinHeight;
                var type = _rowDefinitions[position.Row].Type;

                // 将原来行增加更多空行
                for (var i = 1; i <= rowCount; i++)
                {
                    // Inserted at Row + 1 to Row + rowCount, directly under the split row.
                    _rowDefinitions.Insert(position.Row + i, new RTRowDefinition { Height = oldRowHeight, MinHeight = minRowHeight, Type = type });
                }

                for (var i = 0; i < rowCount; i++)
                {
                    var copyCellRowIndex = position.Row + i + 1;
                    var cell = CreateCell();
                    // New cells sit under the split cell, one row each, with its column span.
                    var newPos = new CellPostion(copyCellRowIndex, position.Column, 1, position.ColumnSpan);
                    newAddedCells.Add(new KeyValuePair<CellPostion, ICell>(newPos, cell));
                    newSplitAddedCells.Add(new KeyValuePair<CellPostion, ICell>(newPos, cell));
                    _cells.Add(newPos, cell);
                }

                // 原来单元格在新插入行的单元格
                if (position.Column > 0)
                {
                    // Cells to the left that cover the split row, including ones starting above
                    // it, stretch by rowCount over the inserted rows; the new cells are in
                    // position.Column and are not matched.
                    var copyCells = _cells.Where(c => c.Key.Column < position.Column
                                                      && c.Key.Row <= position.Row
                                                      && (c.Key.Row + c.Key.RowSpan - 1) >= position.Row).ToList();

                    foreach (var cell in copyCells)
                    {
                        _cells.Remove(cell.Key);
                        removedCells.Add(cell);
                        // The span grows, the start stays.
                        var newPos = new CellPostion(cell.Key.Row, cell.Key.Column, cell.Key.RowSpan + rowCount, cell.Key.ColumnSpan);
                        var newCell = new KeyValuePair<CellPostion, ICell>(newPos, cell.Value);
                        newAddedCells.Add(newCell);
                        _cells.Add(newCell.Key, newCell.Value);
                    }
                }

                if (position.Column < _columnDefinitions.Count)
                {
                    // Cells to the right that cover the split row stretch over the new rows the
                    // same way.
                    var rightCopyCells = _cells.Where(c => c.Key.Column > position.Column
                                                       && c.Key.Row <= position.Row
                                                       && (c.Key.Row + c.Key.RowSpan - 1) >= position.Row).ToList();

                    foreach (var cell in rightCopyCells)
                    {
                        _cells.Remove(cell.Key);
                        removedCells.Add(cell);
                        var newPos = new CellPostion(cell.Key.Row, cell.Key.Column, cell.Key.RowSpan + rowCount, cell.Key.ColumnSpan);
                        var newCell = new KeyValuePair<CellPostion, ICell>(newPos, cell.Value);
                        newAddedCells.Add(newCell);
                        _cells.Add(newCell.Key, newCell.Value);
                    }
                }
            }
            else
            {
                // Taller cell: the entry at position is replaced by rowCount + 1 slices with the
                // same column span.
                var originalCell = GetCell(position.Row, position.Column);
                removedCells.Add(new KeyValuePair<CellPostion, ICell>(position, originalCell));
                _cells.Remove(position);

                // Slice height by integer division: RowSpan 4 with rowCount 1 gives two slices of
                // 2 rows, at rows r and r + 2; RowSpan 6 with rowCount 2 gives three of 2.
                var offset = position.RowSpan / (rowCount + 1);
                for (var i = 0; i < rowCount + 1; i++)
                {
                    var copyCellRowIndex = rowIndex + i * offset;
                    var cell = CreateCell();
                    // 第一个保留原来单元格的元素
                    if (i == 0)
                    {
                        // Only the first slice gets the old cell's blocks, moved across with their
                        // parent reset; the other slices start empty, and the old cell's borders
                        // are not copied.
                        foreach (var block in originalCell.Blocks)
                        {
                            block.Parent = cell;
                            cell.AddBlock(block);
                        }
                    }

                    // Each slice is offset rows high with the original column span.
                    var newPos = new CellPostion(copyCellRowIndex, position.Column, offset, position.ColumnSpan);
                    newAddedCells.Add(new KeyValuePair<CellPostion, ICell>(newPos, cell));
                    newSplitAddedCells.Add(new KeyValuePair<CellPostion, ICell>(newPos, cell));
                    _cells.Add(newPos, cell);
                }
            }
            // New cells get borders fitting their neighbours, then handlers see CellsChanged, then
            // the first new cell becomes current.
            SetCellBordersAfterSplitCell(newSplitAddedCells);
            RaiseCellsChanged(newAddedCells, removedCells);

            if (newSplitAddedCells.Count > 0)
            {
                var selectionCell = newSplitAddedCells[0].Value;
                if (selectionCell != null)
                {
                    var doc = GetReportTemplateDocument();
                    doc?.RaiseCurrentElementChanged(selectionCell);
                }
            }
        }

        /// <summary>
        /// Column counterpart of SplitRow. A one-column cell inserts columnCount columns after it
        /// and the cells above and below stretch across them; the old column's width is shared out
        /// instead of copied, so the grid's total width is unchanged. A wider cell is cut into
        /// equal column slices.
        /// </summary>
        private void SplitColumn(CellPostion position, int columnCount)
        {
            var colPosition = position.Column;
            var columnSpan = position.ColumnSpan;

            // 将原来的单元格右方的单元格都右移
            var newAddedCells = new List<KeyValuePair<CellPostion, ICell>>();
            var removedCells = new List<KeyValuePair<CellPostion, ICell>>();
            var newSplitAddedCells = new List<KeyValuePair<CellPostion, ICell>>();

            if (columnSpan == 1)
            {
                // 将原来的单元格右移
                var oldCells = _cells.Where(c => c.Key.Column > colPosition).ToList();
                foreach (var cell in oldCells)
                {
                    _cells.Remove(cell.Key);
                }

                foreach (var cell in oldCells)
                {
                    // Everything starting right of the split column moves right by columnCount,
                    // spans unchanged.
                    var newPos = new CellPostion(cell.Key.Row, cell.Key.Column + columnCount, cell.Key.RowSpan, cell.Key.ColumnSpan);
                    var newCell = new KeyValuePair<CellPostion, ICell>(newPos, cell.Value);
                    newAddedCells.Add(newCell);
                    _cells.Add(newCell.Key, newCell.Value);
                }

                var oldColWidth = _columnDefinitions[position.Column].Width;
                // Example: width 90 with columnCount 2 gives three columns of 30.
                var newColWidth = oldColWidth / (columnCount + 1);
                _columnDefinitions[position.Column].Width = newColWidth;

                // 将原来列增加更多空列
                for (var i = 1; i <= columnCount; i++)
                {
                    // Inserted at Column + 1 to Column + columnCount, each with the shared width.
                    _columnDefinitions.Insert(position.Column + i, new RTColumnDefinition { Width = newColWidth });
                }

                for (var i = 0; i < columnCount; i++)
                {
                    var copyCellColIndex = position.Column + i + 1;
                    var cell = CreateCell();
                    // New cells sit right of the split cell, one column each, with its row span.
                    var newPos = new CellPostion(position.Row, copyCellColIndex, position.RowSpan, 1);
                    newAddedCells.Add(new KeyValuePair<CellPostion, ICell>(newPos, cell));
                    newSplitAddedCells.Add(new KeyValuePair<CellPostion, ICell>(newPos, cell));
                    _cells.Add(newPos, cell);
                }

                // 原来单元格在新插入列的单元格
                if (position.Row > 0)
                {
                    // Cells above that cover the split column widen by columnCount over the
                    // inserted columns.
                    var copyCells = _cells.Where(c => c.Key.Row < position.Row
                                                      && c.Key.Column <= position.Column
                                                      && (c.Key.Column + c.Key.ColumnSpan - 1) >= position.Column).ToList();

                    foreach (var cell in copyCells)
                    {
                        _cells.Remove(cell.Key);
                        removedCells.Add(cell);
                        var newPos = new CellPostion(cell.Key.Row, cell.Key.Column, cell.Key.RowSpan, cell.Key.ColumnSpan + columnCount);
                        var newCell = new KeyValuePair<CellPostion, ICell>(newPos, cell.Value);
                        newAddedCells.Add(newCell);
                        _cells.Add(newCell.Key, newCell.Value);
                    }
                }

                if (position.Row < _rowDefinitions.Count)
                {
                    // Cells below that cover the split column widen the same way.
                    var belowCopyCells = _cells.Where(c => c.Key.Row > position.Row
                                                       && c.Key.Column <= position.Column
                                                       && (c.Key.Column + c.Key.ColumnSpan - 1) >= position.Column).ToList();

                    foreach (var cell in belowCopyCells)
                    {
                        _cells.Remove(cell.Key);
                        removedCells.Add(cell);
                        var newPos = new CellPostion(cell.Key.Row, cell.Key.Column, cell.Key.RowSpan, cell.Key.ColumnSpan + columnCount);
                        var newCell = new KeyValuePair<CellPostion, ICell>(newPos, cell.Value);
                        newAddedCells.Add(newCell);
                        _cells.Add(newCell.Key, newCell.Value);
                    }
                }
            }
            else
            {

                var originalCell = GetCell(position.Row, position.Column);
                removedCells.Add(new KeyValuePair<CellPostion, ICell>(position, originalCell));
                _cells.Remove(position);

                // Slice width by integer division, e.g. ColumnSpan 6 with columnCount 2 gives
                // three slices of 2 columns at c, c + 2 and c + 4.
                var offset = position.ColumnSpan / (columnCount + 1);
                for (var i = 0; i < columnCount + 1; i++)
                {
                    var copyCellcolIndex = colPosition + i * offset;
                    var cell = CreateCell();
                    // 第一个保留原来单元格的元素
                    if (i == 0)
                    {
                        foreach (var block in originalCell.Blocks)
                        {
                            block.Parent = cell;
                            cell.AddBlock(block);
                        }
                    }

                    // Each slice is offset columns wide with the original row span.
                    var newPos = new CellPostion(position.Row, copyCellcolIndex, position.RowSpan, offset);
                    newAddedCells.Add(new KeyValuePair<CellPostion, ICell>(newPos, cell));
                    newSplitAddedCells.Add(new KeyValuePair<CellPostion, ICell>(newPos, cell));
                    _cells.Add(newPos, cell);
                }
            }
            SetCellBordersAfterSplitCell(newSplitAddedCells);
            RaiseCellsChanged(newAddedCells, removedCells);
            if (newSplitAddedCells.Count > 0)
            {
                var selectionCell = newSplitAddedCells[0].Value;
                if (selectionCell != null)
                {
                    var doc = GetReportTemplateDocument();
                    doc?.RaiseCurrentElementChanged(selectionCell);
                }
            }
        }

        /// <summary>
        /// Every cell the grid creates comes from here: a new RTCell constructed with this grid and
        /// all four border styles None, which the border helpers then set from neighbours. An
        /// override changes the cells used by every structural edit.
        /// </summary>
        protected virtual RTCell CreateCell()
        {
            var cell = new RTCell(this);
            cell.Borders.Bottom.BorderStyle = RTBorderStyle.None;
            cell.Borders.Top.BorderStyle = RTBorderStyle.None;
            cell.Borders.Left.BorderStyle = RTBorderStyle.None;
            cell.Borders.Right.BorderStyle = RTBorderStyle.None;
            return cell;
        }

        private void OnRowDefinitionsCollectionChangedCallback(object sender, CollectionChangedArgs<RTRowDefinition> e)
        {
            // Re-raises the list's change with the grid as sender; the argument order is removed
            // items first, then added, as in the grid's other raises of these events.
            RowDefinitionCollectionChanged?.Invoke(this, new CollectionChangedArgs<RTRowDefinition>(e.RemovedItems, e.AddedItems));
        }

        private void OnColumnDefinitionsCollectionChangedCallback(object sender, CollectionChangedArgs<RTColumnDefinition> e)
        {
            ColumnDefinitionCollectionChanged?.Invoke(this, new CollectionChangedArgs<RTColumnDefinition>(e.RemovedItems, e.AddedItems));
        }

        private void RaiseCellsChanged(IEnumerable<KeyValuePair<CellPostion, ICell>> addedCells, IEnumerable<KeyValuePair<CellPostion, ICell>> removedCells)
        {
            // Handlers run synchronously, after the dictionary has already been changed.
            var cellsChangedArgs = new CellsChangedArgs(addedCells, removedCells);
            CellsChanged?.Invoke(this, cellsChangedArgs);
        }

        // 单元格拆分后边框设置
        private void SetCellBordersAfterSplitCell(List<KeyValuePair<CellPostion, ICell>> addedCells)
        {
            // For each new cell, clears the bottom or left style on either side of every edge it
            // now shares with a neighbour. Neighbours are looked up just outside the cell's
            // rectangle at its start row or column, and GetCell returns null past the grid's edge,
            // so outer borders keep their styles.
            foreach (var addedCell in addedCells)
            {
                var key = addedCell.Key;
                var value = addedCell.Value;

                var upperCell = GetCell(key.Row - 1, key.Column);
                var leftCell = GetCell(key.Row, key.Column - 1);
                var rightCell = GetCell(key.Row, key.Column + key.ColumnSpan);
                var lowerCell = GetCell(key.Row + key.RowSpan, key.Column);

                // 如果上方存在单元格，则设置上方单元格的Bottom为NONE
                if (upperCell != null)
                {
                    upperCell.Borders.Bottom.BorderStyle = RTBorderStyle.None;
                }

                // 如果左边存在单元格，则设置本单元格的Left为NONE
                if (leftCell != null)
                {
                    value.Borders.Left.BorderStyle = RTBorderStyle.None;
                }

                // 如果右边存在单元格，则设置右方单元格的Left为NONE
                if (rightCell != null)
                {
                    rightCell.Borders.Left.BorderStyle = RTBorderStyle.None;
                }

                // 如果下方存在单元格， 则设置本单元格的Bottom为NONE
                if (lowerCell != null)
                {
                    value.Borders.Bottom.BorderStyle = RTBorderStyle.None;
                    // The lower cell's top is forced to Solid whatever its previous style, so the
                    // edge under the new cell stays drawn.
                    lowerCell.Borders.Top.BorderStyle = RTBorderStyle.Solid;
                }
            }
        }

        /// <summary>
        /// Copies the merged cell's outer sides from the removed cells at its corners: top, left
        /// and background from the top-left one, right from the top-right one, bottom from the
        /// bottom-left one. A corner with no removed cell leaves that side as CreateCell set it.
        /// </summary>
        private void SetCellBordersAfterCellMerged(KeyValuePair<CellPostion, ICell> newCell, List<KeyValuePair<CellPostion, ICell>> removedCells)
        {
            var key = newCell.Key;
            var value = newCell.Value;

            var topLeftCell = GetCellFromRemovedCells(key.Row, key.Column, removedCells);
            if (topLeftCell != null)
            {
                CopyBorderStyle(topLeftCell.Borders.Top, value.Borders.Top);
                CopyBorderStyle(topLeftCell.Borders.Left, value.Borders.Left);
                value.Background = topLeftCell.Background;
            }

            var rightTopCell = GetCellFromRemovedCells(key.Row, key.Column + key.ColumnSpan - 1, removedCells);
            if (rightTopCell != null)
            {
                CopyBorderStyle(rightTopCell.Borders.Right, value.Borders.Right);
            }

            var lefBottomCell = GetCellFromRemovedCells(key.Row + key.RowSpan - 1, key.Column, removedCells);
            if (lefBottomCell != null)
            {
                CopyBorderStyle(lefBottomCell.Borders.Bottom, value.Borders.Bottom);
            }
        }

        /// <summary>
        /// Copies colour, style and thickness from one border to another.
        /// </summary>
        private void CopyBorderStyle(RTBorder sourceBorder, RTBorder targetBorder)
        {
            targetBorder.Color = sourceBorder.Color;
            targetBorder.BorderStyle = sourceBorder.BorderStyle;
            targetBorder.Thickness = sourceBorder.Thickness;
        }

        private ICell GetCellFromRemovedCells(int rowIndex, int columnIndex, IEnumerable<KeyValuePair<CellPostion, ICell>> removedCells)
        {
            // Same covering test as GetCell, run over a given list instead of the dictionary, so
            // cells already taken out can still be found by slot.
            return removedCells.FirstOrDefault(c => c.Key.Row <= rowIndex
                                                    && c.Key.RowSpan + c.Key.Row - 1 >= rowIndex
                                                    && c.Key.Column <= columnIndex
                                                    && (c.Key.Column + c.Key.ColumnSpan - 1) >= columnIndex).Value;
        }

        public override IElement Clone()
        {
            // Copy without a parent: the new grid goes through InitializeCloneElement, each cell
            // is cloned under a cloned key and reparented to the copy, and the definitions are
            // rebuilt as new objects with the same sizes. Cells whose clone is not an RTCell are
            // left out, and no CellsChanged is raised on the copy.
            var element = new RTGrid(null);
            InitializeCloneElement(element);
            var cells = new Dictionary<CellPostion, ICell>();
            foreach (var cell in Cells)
            {
                // The key is cloned as well, so the two grids share no position objects.
                if (cell.Value.Clone() is RTCell value)
                {
                    value.Parent = element;
                    cells.Add(cell.Key.Clone(), value);
                }
            }

            element.Cells = cells;
            // Definitions are rebuilt field by field, so the copy's rows and columns are separate
            // objects.
            element.SetRowDefinitions(RowDefinitions.Select(x => new RTRowDefinition { Height = x.Height, MinHeight = x.MinHeight, Type = x.Type }).ToList());
            element.SetColumnDefinitions(ColumnDefinitions.Select(x => new RTColumnDefinition { Width = x.Width }).ToList());
            return element;
        }

        public override void UpdateElementProperty(IElement element)
        {
            // Makes this grid match another RTGrid: definitions are replaced by copies, CellsClear
            // tells handlers the old cells are going, the other grid's cells are cloned and
            // installed, and CellsChanged lists all of them as added. Any other element type is
            // ignored entirely, base properties included.
            if (element is RTGrid came)
            {
                _rowDefinitions.Clear();
                SetRowDefinitions(came.RowDefinitions.Select(x => new RTRowDefinition { Height = x.Height, MinHeight = x.MinHeight, Type = x.Type }).ToList());
                _columnDefinitions.Clear();
                SetColumnDefinitions(came.ColumnDefinitions.Select(x => new RTColumnDefinition { Width = x.Width }).ToList());

                CellsClear?.Invoke(this, null);
                var cells = new Dictionary<CellPostion, ICell>();
                foreach (var cell in came.Cells)
                {
                    if (cell.Value.Clone() is RTCell value)
                    {
                        value.Parent = came;
                        cells.Add(cell.Key.Clone(), value);
                    }
                }
                // The cloned cells are taken over and reparented to this grid below, so the two
                // grids share no cells.
                Cells = cells;
                foreach (var cell in Cells)
                {
                    cell.Value.Parent = this;
                }

                // Every new cell is reported as added; the old ones appear in no removed list,
                // only CellsClear was raised for them.
                RaiseCellsChanged(cells, new List<KeyValuePair<CellPostion, ICell>>());
                // Base properties are copied last, after all grid events have fired.
                base.UpdateElementProperty(came);
            }
        }

        public void SetAverageColumnWidth()
        {
            var columnDefinitions = new List<RTColumnDefinition>();
            // Gives every column the mean width, keeping the total: 100, 50 and 30 become 60 each.
            // With no columns the division gives NaN, but the loop does nothing and the event
            // carries an empty list.
            var dividedWidth = GetTotalWidth()/ColumnDefinitions.Count;
            foreach (var item in _columnDefinitions)
            {
                item.Width = dividedWidth;
                columnDefinitions.Add(item);
            }
            ColumnWidthChanged?.Invoke(this,
                new CollectionChangedArgs<RTColumnDefinition>(new List<RTColumnDefinition>(), columnDefinitions));
        }

        #endregion Private Methods
    }
}
