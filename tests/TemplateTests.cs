/*
 * Exercises the in-memory template model: block and element indexes after inserts and removals,
 * table edits that must keep every grid slot covered by exactly one cell, and clone, update and
 * undelete steps that must give back a template whose JSON matches the original. It also checks
 * that descendant searches reach into nested tables, and how `AutoHide` decides a table's
 * visibility from a report's element and measure values. Results are compared through
 * `Samples.Layout`, `Samples.CellText` and the JSON serializer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alsaren.IUS.Common.Args;
using Alsaren.vCloud.Report.Interfaces;
using Alsaren.vCloud.Report.Models;
using Xunit;

namespace Tests
{
    public class TemplateTests
    {
        [Fact]
        public void Template_IsBuiltFromBlocksWhoseIndexesStayInOrder()
        {
            var document = Samples.Template();
            var changes = new List<CollectionChangedArgs<IBlockElement>>();
            document.BlocksCollectionChanged += (s, e) => changes.Add(e);

            Assert.Single(document.Header);
            Assert.Equal(2, document.Blocks.Count);
            Assert.IsType<PageNumberElement>(document.Footer[0].Elements[1]);
            // `GetAllTags` collects the tags set on elements, in document order, while `Tags`
            // holds only the two added through `AddTag`; the two lists differ.
            Assert.Equal(new[] { ElementTag.PatientName, ElementTag.PatientGender, ElementTag.PatientExamDate },
                document.GetAllTags().ToArray());
            Assert.Equal(2, document.Tags.Count);
            Assert.Same(document, document.Blocks[1].GetReportTemplateDocument());

            var extra = Samples.Paragraph(document, "extra");
            // Inserting at 1 renumbers the later blocks, so the indexes stay 0, 1, 2 with no gaps.
            document.InsertBlock(extra, 1);
            Assert.Equal(new[] { 0, 1, 2 }, document.Blocks.Select(b => b.Index));
            Assert.Same(extra, document.Blocks[1]);
            document.RemoveBlock(document.Blocks[0]);
            Assert.Equal(new[] { 0, 1 }, document.Blocks.Select(b => b.Index));
            Assert.Same(extra, document.Blocks[0]);
            // The insert and the removal each raised one event; the first carries the inserted
            // paragraph.
            Assert.Equal(2, changes.Count);
            Assert.Same(extra, changes[0].AddedItems.Single());

            var paragraph = (Paragraph)document.Header[0];
            var inserted = ReportTemplateDocument.CreateElement<Space>(paragraph);
            paragraph.InsertElement(inserted, 0);
            Assert.Equal(new[] { 0, 1 }, paragraph.Elements.Select(e => e.Index));
            paragraph.RemoveElement(0);
            Assert.Equal(0, paragraph.Elements.Single().Index);
            // `CreateElement` returns null for a Shape under a paragraph parent instead of
            // throwing.
            Assert.Null(ReportTemplateDocument.CreateElement<Shape>(paragraph));
        }

        [Fact]
        public void Table_EditsKeepCellsAndSpansConsistent()
        {
            var document = new ReportTemplateDocument();
            var table = Samples.Table(document, 3, 3);
            document.AddBlock(table);
            var cellEvents = 0;
            var rowEvents = 0;
            var columnEvents = 0;
            var current = new List<IElement>();
            table.CellsChanged += (s, e) => cellEvents++;
            table.RowDefinitionCollectionChanged += (s, e) => rowEvents++;
            table.ColumnDefinitionCollectionChanged += (s, e) => columnEvents++;
            document.CurrentElementChanged += (s, e) => current.Add(e);

            // With false, the new row goes below the given cell: the old rows 1 and 2 move to 3
            // and 4, row 1 is left empty, and the new cell (1,0) becomes the current element.
            table.InsertRow(table.GetCellPosition(table.GetCell(0, 0)), false);
            Assert.Equal("0,0,1,1=0,0 0,1,1,1=0,1 0,2,1,1=0,2 1,0,1,1= 1,1,1,1= 1,2,1,1= 2,0,1,1=1,0 2,1,1,1=1,1 2,2,1,1=1,2 3,0,1,1=2,0 3,1,1,1=2,1 3,2,1,1=2,2",
                Samples.Layout(table));
            Assert.Same(table.GetCell(1, 0), current.Last());

            // With true, the new column goes before column 2, so the text "0,2" moves to column 3,
            // the fourth cell of row 0.
            table.InsertColumn(table.GetCellPosition(table.GetCell(0, 2)), true);
            Assert.Equal(4, table.ColumnDefinitions.Count);
            Assert.Equal("0,3,1,1=0,2", Samples.Layout(table).Split(' ')[3]);

            // Merges rows 2 and 3 of column 0. Row 0 and row 1 hold four cells each, so the merged
            // cell is the ninth in sorted order, and no key starts at (3,0) anymore.
            table.MergeCell(2, 3, 0, 0);
            Assert.Equal("2,0,2,1=", Samples.Layout(table).Split(' ')[8]);
            Assert.Null(table.Cells.Keys.FirstOrDefault(k => k.Row == 3 && k.Column == 0));

            table.SplitCell(new CellPostion(2, 0, 2, 1), 1, 1);
            Assert.Equal(5, table.ColumnDefinitions.Count);
            // The merged cell splits into two rows, then its upper half into two columns; the
            // other cells of that column widen over the new one.
            Assert.Contains(new CellPostion(2, 0, 1, 1), table.Cells.Keys);
            Assert.Contains(new CellPostion(2, 1, 1, 1), table.Cells.Keys);
            Assert.Contains(new CellPostion(3, 0, 1, 2), table.Cells.Keys);
            // Every slot of the grid is covered by exactly one cell.
            AssertCovered(table);

            // Row 1 is the empty row inserted above, so the original rows move back to 0 to 2.
            table.DeleteSelectedRow(1);
            Assert.Equal(3, table.RowDefinitions.Count);
            AssertCovered(table);
            table.DeleteSelectedColumn(4);
            Assert.Equal(4, table.ColumnDefinitions.Count);
            AssertCovered(table);
            // Column 4 held the original column 2, and the split added a column at 1, so the
            // original column 1 now sits at 2; cell (1,2) therefore holds "1,1".
            Assert.Equal("1,1", Samples.CellText(table.GetCell(1, 2)));

            table.AddRow();
            Assert.Equal(4, table.RowDefinitions.Count);
            AssertCovered(table);
            table.SetHeight(new CellPostion(3, 0, 1, 1), 40, WidthTypeEnum.FixedValue);
            Assert.Equal(40, table.RowDefinitions[3].Height);
            table.SetAverageColumnWidth();
            Assert.All(table.ColumnDefinitions, c => Assert.Equal(table.ColumnDefinitions[0].Width, c.Width));

            // The totals fit one cell event for each of the seven structural edits, and row or
            // column events only for the three edits that change each definition list.
            Assert.Equal(7, cellEvents);
            Assert.Equal(3, rowEvents);
            Assert.Equal(3, columnEvents);

            // A range outside the grid or a single cell merges nothing.
            var layout = Samples.Layout(table);
            // `MergeCell(0, 9, ...)` reaches past the last row and `MergeCell(1, 1, 1, 1)` covers
            // a single cell, so the layout string must stay as it was.
            table.MergeCell(0, 9, 0, 0);
            table.MergeCell(1, 1, 1, 1);
            Assert.Equal(layout, Samples.Layout(table));
        }

        [Fact]
        public void CloneUpdateAndUndelete_GiveBackAnEqualTemplate()
        {
            var serializer = new ReportTemplateJsonSerializer();
            var document = Samples.Template();
            var original = serializer.GetSerializeJson(document);

            var clone = document.Clone();
            Assert.Equal(original, serializer.GetSerializeJson(clone));
            Assert.NotSame(document.Blocks[1], clone.Blocks[1]);
            Assert.Same(clone, clone.Blocks[1].GetReportTemplateDocument());

            // Editing the table, then updating it from the untouched clone, restores it.
            var table = (RTTable)document.Blocks[1];
            // The snapshot is taken before the edits, so updating from it undoes them.
            var snapshot = (RTTable)table.Clone();
            table.MergeCell(0, 1, 0, 1);
            table.AutoHide = true;
            var cleared = 0;
            table.CellsClear += (s, e) => cleared++;
            // The update clears the cells once and rebuilds them from the snapshot with the table
            // as their parent, and the whole document's JSON matches the original again.
            table.UpdateElementProperty(snapshot);
            Assert.Equal(1, cleared);
            Assert.Equal(original, serializer.GetSerializeJson(document));
            Assert.All(table.Cells.Values, c => Assert.Same(table, c.Parent));
            // The two tables share no cells afterwards: editing one leaves the other alone.
            table.MergeCell(0, 0, 0, 2);
            Assert.Equal(9, snapshot.Cells.Count);
            Assert.All(snapshot.Cells.Values, c => Assert.Same(snapshot, c.Parent));
            table.UpdateElementProperty(snapshot);

            // Page settings come back from CloneForUndoRedo.
            var page = document.CloneForUndoRedo();
            Assert.NotEqual(document.Id, page.Id);
            Assert.Empty(page.Blocks);
            var pageChanged = 0;
            document.PageSizeChanged += (s, e) => pageChanged++;
            document.PageSize = RTPageSize.B5;
            document.PagePadding.Left = 1;
            document.UpdateElementProperty(page);
            Assert.Equal(1, pageChanged);
            Assert.Equal(original, serializer.GetSerializeJson(document));

            var current = new List<IElement>();
            document.CurrentElementChanged += (s, e) => current.Add(e);
            var paragraph = (Paragraph)document.Blocks[0];
            var name = paragraph.Elements[1];
            // The paragraph has four elements before the delete; `UnDelete` puts the element back
            // at the index it still holds and makes it the current element.
            name.Delete();
            Assert.Equal(3, paragraph.Elements.Count);
            name.UnDelete(null, name.Index);
            Assert.Same(name, current.Last());

            paragraph.Delete();
            Assert.Single(document.Blocks);
            paragraph.UnDelete(null, 0);
            var footer = document.Footer[0];
            footer.Delete();
            Assert.Empty(document.Footer);
            footer.UnDelete(false, 0);
            var cellParagraph = (Paragraph)table.GetCell(1, 1).Blocks[0];
            // Deleting the only element of a cell's only paragraph removes the paragraph too,
            // leaving the cell with no blocks, so it is the paragraph that is undeleted.
            cellParagraph.Elements[0].Delete();
            Assert.Empty(table.GetCell(1, 1).Blocks);
            cellParagraph.UnDelete(null, 0);
            Assert.Equal(original, serializer.GetSerializeJson(document));

            // The sole element of a cell's second paragraph comes back into that cell.
            var cell = table.GetCell(0, 0);
            var second = Samples.Paragraph(cell, "second");
            cell.AddBlock(second);
            var secondText = second.Elements[0];
            secondText.Delete();
            secondText.UnDelete(null, 0);
            Assert.Same(second, cell.Blocks[1]);
            // The restored paragraph lands in the cell and not in the document body.
            Assert.Equal(2, document.Blocks.Count);

            var atlas = ReportTemplateDocument.CreateElement<AtlasElement>(document);
            atlas.IsReadOnly = true;
            // `Clone` copies `IsReadOnly`.
            Assert.True(((AtlasElement)atlas.Clone()).IsReadOnly);
        }

        [Fact]
        public void Descendants_AreFoundInsideTablesAndAutoHideFollowsTheValues()
        {
            var document = Samples.Template();
            var table = (RTTable)document.Blocks[1];
            // Places a second table inside cell (2,2), so the searches below must look inside
            // nested tables.
            var inner = Samples.Table(table.GetCell(2, 2), 1, 2);
            table.GetCell(2, 2).AddBlock(inner);
            var measured = ReportTemplateDocument.CreateElement<InputText>(table.GetCell(0, 0).Blocks[0]);
            measured.MeasureTag = new MeasureTag { Mode = "Tissue", BaseType = "Distance", OutputV2 = "Distance" };
            measured.Tag = Samples.Remark;
            ((Paragraph)table.GetCell(0, 0).Blocks[0]).AddElement(measured);

            var texts = document.GetLogicalDescendants<StaticText>().Select(x => x.Text).ToList();
            // Texts come in document order, depth first: the inner table's "0,0" and "0,1" follow
            // the outer cell "2,2", and the footer text comes last.
            Assert.Equal(new[] { "General Hospital", "Name:", "0,0", "0,1", "0,2", "1,0", "1,1", "1,2", "2,0", "2,1", "2,2", "0,0", "0,1", "Page" }, texts);
            Assert.Equal(2, document.GetLogicalDescendants<RTTable>().Count());
            Assert.Same(measured, document.GetTemplateMeasureElements().Single());
            // With no tag on the table, the fetus tag is `FetusA`; tagging the enclosing table
            // `FetusB` changes it, and `FetusB` gives fetus index 1.
            Assert.Equal(ElementTag.FetusA, measured.GetFetusTag());
            table.Tag = ElementTag.FetusB;
            Assert.Equal(ElementTag.FetusB, measured.GetFetusTag());
            Assert.Equal(1, measured.GetMeasrueMatchInfo().FetusIndex);

            var report = new ReportInfo { Template = document };
            Assert.True(table.IsVisibleIn(report));
            table.AutoHide = true;
            // With `AutoHide` set and no values for anything inside, the table is hidden; with no
            // report at all it counts as visible.
            Assert.False(table.IsVisibleIn(report));
            Assert.True(table.IsVisibleIn(null));
            // A measure value under the table's fetus tag and the element's measure tag makes the
            // table visible; after clearing that value, a plain element value for the element's
            // tag does the same.
            report.MeasureElementValues[ElementTag.FetusB][measured.MeasureTag] = new TextElementValue("12");
            Assert.True(table.IsVisibleIn(report));
            report.MeasureElementValues[ElementTag.FetusB].Clear();
            report.ElementValues[Samples.Remark] = new TextElementValue("seen");
            Assert.True(table.IsVisibleIn(report));
            Assert.True(document.Blocks[0].IsVisibleIn(report));
        }

        private static void AssertCovered(IGrid grid)
        {
            // For each slot (r, c), exactly one key must satisfy Row ≤ r < Row + RowSpan and
            // Column ≤ c < Column + ColumnSpan; for example, key (3,0,1,2) covers (3,0) and (3,1).
            for (var r = 0; r < grid.RowDefinitions.Count; r++)
            {
                for (var c = 0; c < grid.ColumnDefinitions.Count; c++)
                {
                    Assert.Single(grid.Cells.Keys, k => k.Row <= r && r < k.Row + k.RowSpan && k.Column <= c && c < k.Column + k.ColumnSpan);
                }
            }
        }
    }
}
