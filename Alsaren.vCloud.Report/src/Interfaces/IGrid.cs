/*
 * Contract for a grid block element made of column and row definitions plus a dictionary of cells
 * keyed by CellPostion. Cells are found by row and column index through GetCell, or a cell's
 * position is looked up through GetCellPosition. Events report changes to either definition
 * collection, to row heights, to column widths and to cells, and signal when the cells are
 * cleared.
 */
using System;
using System.Collections.Generic;
using Alsaren.IUS.Common.Args;

namespace Alsaren.vCloud.Report.Interfaces
{
    public interface IGrid : IBlockElement
    {
        event EventHandler<CollectionChangedArgs<RTColumnDefinition>> ColumnDefinitionCollectionChanged;

        event EventHandler<CollectionChangedArgs<RTRowDefinition>> RowDefinitionCollectionChanged;

        /// <summary>
        /// Height and width change events reuse the collection-changed argument type and carry row
        /// or column definitions.
        /// </summary>
        event EventHandler<CollectionChangedArgs<RTRowDefinition>> RowHeightChanged;

        event EventHandler<CollectionChangedArgs<RTColumnDefinition>> ColumnWidthChanged;

        event EventHandler<CellsChangedArgs> CellsChanged;

        event EventHandler CellsClear;
        /// <summary>
        /// 列定义集合
        /// </summary>
        IReadOnlyList<RTColumnDefinition> ColumnDefinitions { get; }

        /// <summary>
        /// 行定义集合
        /// </summary>
        IReadOnlyList<RTRowDefinition> RowDefinitions { get; }

        /// <summary>
        /// 单元格集合
        /// </summary>
        IReadOnlyDictionary<CellPostion, ICell> Cells { get; }

        void MergeCell(int startRowIndex, int endRowIndex, int startColumnIndex, int endColumnIndex);

        void SetCells(int row, int column);

        CellPostion GetCellPosition(ICell cell);

        ICell GetCell(int rowIndex, int columnIndex);
    }
}
