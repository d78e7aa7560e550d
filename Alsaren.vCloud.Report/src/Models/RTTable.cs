/*
 * Table element of a report template, built on the grid base, that adds hiding, folding and
 * page-break flags. Clone makes an independent copy of cells, row definitions and column
 * definitions. UpdateElementProperty copies only the four flags before the grid's own update.
 * IsVisibleIn and IsFoldVisibleIn both ask whether any logical descendant has a tag in the given
 * report, so a table with AutoHide or IsFoldOccupy set drops out when none of its contents is
 * filled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Alsaren.vCloud.Report.Interfaces;

namespace Alsaren.vCloud.Report.Models
{
    [Serializable]
    [JsonObject]
    [DataContract(IsReference = true, Namespace = "")]
    public class RTTable : RTGrid, IRTTable
    {
        [DataMember]
        public bool AutoHide { get; set; }

        [DataMember]
        public bool IsAverageColumnWidth { get; set; }

        [DataMember]
        public bool AllowBreakAcrossPages { get; set; }

        /// <summary>
        /// The table folds when it is printed: cells whose group field has no value in the report
        /// are dropped and the rest close up.
        /// </summary>
        [DataMember]
        public bool IsFoldOccupy { get; set; }

        public RTTable(IReportElement parent)
            : base(parent)
        {
            // AllowBreakAcrossPages starts true, while AutoHide, IsAverageColumnWidth and
            // IsFoldOccupy start false.
            ElementType = ElementType.RTTable;
            AllowBreakAcrossPages = true;
        }

        public override IElement Clone()
        {
            RTTable rtTable = new RTTable(null);
            InitializeCloneElement(rtTable);
            // Cell keys are cloned along with the cells, and each cloned cell is re-parented to
            // the new table. A cell whose clone is not an RTCell is left out of the copy.
            var cells = new Dictionary<CellPostion, ICell>();
            foreach (var cell in Cells)
            {
                if (cell.Value.Clone() is RTCell rtCell)
                {
                    rtCell.Parent = rtTable;
                    cells.Add(cell.Key.Clone(), rtCell);
                }
            }

            rtTable.Cells = cells;
            // Row definitions keep Height, MinHeight and Type, while column definitions keep only
            // Width. New definition objects are made, so edits to the clone's layout do not reach
            // this table.
            rtTable.SetRowDefinitions(
                RowDefinitions.Select(
                        x => new RTRowDefinition
                        {
                            Height = x.Height,
                            MinHeight = x.MinHeight,
                            Type = x.Type
                        })
                    .ToList());
            rtTable.SetColumnDefinitions(
                ColumnDefinitions.Select(
                        x => new RTColumnDefinition
                        {
                            Width = x.Width
                        })
                    .ToList());
            rtTable.AutoHide = AutoHide;
            rtTable.IsAverageColumnWidth = IsAverageColumnWidth;
            rtTable.AllowBreakAcrossPages = AllowBreakAcrossPages;
            rtTable.IsFoldOccupy = IsFoldOccupy;
            return rtTable;
        }

        public override void UpdateElementProperty(IElement element)
        {
            if (element is RTTable rtTable)
            {
                AutoHide = rtTable.AutoHide;
                IsAverageColumnWidth = rtTable.IsAverageColumnWidth;
                AllowBreakAcrossPages = rtTable.AllowBreakAcrossPages;
                IsFoldOccupy = rtTable.IsFoldOccupy;
                base.UpdateElementProperty(rtTable);
            }
        }

        /// <summary>
        /// Each cell made through this override is an RTCell whose parent is this table.
        /// </summary>
        protected override RTCell CreateCell()
        {
            return new RTCell(this);
        }

        public override bool IsVisibleIn(ReportInfo reportInfo)
        {
            // Without a report, visibility falls back to the grid's rule and AutoHide plays no
            // part.
            if (reportInfo == null)
            {
                return base.IsVisibleIn(null);
            }

            // With AutoHide true and no descendant tagged in reportInfo, the table is hidden. With
            // AutoHide false, it is shown whatever the data.
            return !AutoHide ||
                   ReportTemplateDocumentHelper.GetLogicalDescendants<Element>(this).Any(x => x.HasTagIn(reportInfo));
        }

        /// <summary>
        /// A folding table is left out of a report in which none of its elements has a value, as
        /// all its cells would fold away; any other table stays.
        /// </summary>
        public bool IsFoldVisibleIn(ReportInfo reportInfo)
        {
            // Unlike IsVisibleIn, there is no null check here, so reportInfo goes to HasTagIn on
            // each descendant as it is.
            return !IsFoldOccupy ||
                   ReportTemplateDocumentHelper.GetLogicalDescendants<Element>(this).Any(x => x.HasTagIn(reportInfo));
        }

        /// <summary>
        /// The table itself never counts as tagged, so only its descendants can keep it visible.
        /// </summary>
        public override bool HasTagIn(ReportInfo reportInfo)
        {
            return false;
        }
    }
}
