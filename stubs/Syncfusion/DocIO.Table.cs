// Stand-in for Syncfusion DocIO, a paid package that is not served here: tables of rows of cells,
// with the members that ReportService calls. Cells are text bodies, so they hold paragraphs and
// nested tables.
using System.Collections.Generic;
using System.Linq;

namespace Syncfusion.DocIO.DLS
{
    public class WTableStyle
    {
        public WParagraphFormat ParagraphFormat { get; } = new WParagraphFormat();
    }

    public interface IWTable : IEntity
    {
        IReadOnlyList<WTableRow> Rows { get; }
        RowFormat TableFormat { get; }
        WTableCell LastCell { get; }
        WTableRow FirstRow { get; }
        void ResetCells(int rowsCount, int columnsCount);
        WTableStyle GetStyle();
        void RemoveAbsPosition();
        void ApplyHorizontalMerge(int rowIndex, int startCellIndex, int endCellIndex);
        void ApplyVerticalMerge(int columnIndex, int startRowIndex, int endRowIndex);
    }

    public class WTable : Entity, IWTable
    {
        private readonly List<WTableRow> _rows = new List<WTableRow>();
        private readonly WTableStyle _style = new WTableStyle();

        public IReadOnlyList<WTableRow> Rows => _rows;
        public RowFormat TableFormat { get; } = new RowFormat();
        public WTableCell LastCell => _rows.LastOrDefault()?.Cells.LastOrDefault();
        public WTableRow FirstRow => _rows.FirstOrDefault();

        /// <summary>
        /// Replaces the content with rows × columns empty cells that share the width the table has
        /// where it stands.
        /// </summary>
        public void ResetCells(int rowsCount, int columnsCount)
        {
            _rows.Clear();
            var width = columnsCount > 0 ? AvailableWidth() / columnsCount : 0;
            for (var r = 0; r < rowsCount; r++)
            {
                var row = new WTableRow { Owner = this };
                for (var c = 0; c < columnsCount; c++)
                {
                    row.AddCell(new WTableCell { Owner = row, Width = width });
                }
                _rows.Add(row);
            }
        }

        public WTableStyle GetStyle()
        {
            return _style;
        }

        /// <summary>
        /// The stand-in places every table in the flow of its text body, so there is no absolute
        /// position to remove.
        /// </summary>
        public void RemoveAbsPosition()
        {
        }

        public void ApplyHorizontalMerge(int rowIndex, int startCellIndex, int endCellIndex)
        {
            var cells = _rows[rowIndex].Cells;
            cells[startCellIndex].CellFormat.HorizontalMerge = CellMerge.Start;
            for (var i = startCellIndex + 1; i <= endCellIndex; i++)
            {
                cells[i].CellFormat.HorizontalMerge = CellMerge.Continue;
            }
        }

        public void ApplyVerticalMerge(int columnIndex, int startRowIndex, int endRowIndex)
        {
            _rows[startRowIndex].Cells[columnIndex].CellFormat.VerticalMerge = CellMerge.Start;
            for (var i = startRowIndex + 1; i <= endRowIndex; i++)
            {
                _rows[i].Cells[columnIndex].CellFormat.VerticalMerge = CellMerge.Continue;
            }
        }

        private float AvailableWidth()
        {
            for (var owner = Owner; owner != null; owner = owner.Owner)
            {
                if (owner is WTableCell cell)
                {
                    return cell.Width;
                }
                if (owner is WSection section)
                {
                    return section.PageSetup.ClientWidth;
                }
            }
            return 0;
        }
    }

    public class WTableRow : Entity
    {
        private readonly List<WTableCell> _cells = new List<WTableCell>();

        public IReadOnlyList<WTableCell> Cells => _cells;
        public float Height { get; set; }
        public TableRowHeightType HeightType { get; set; }

        internal void AddCell(WTableCell cell)
        {
            _cells.Add(cell);
        }
    }

    public class WTableCell : WTextBody
    {
        public CellFormat CellFormat { get; } = new CellFormat();
        public float Width { get; set; }
    }
}
