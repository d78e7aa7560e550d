/*
 * Drives the report service end to end. Templates built with Samples and the helpers here are
 * filled with element values, turned into a DocIO document by ReportWordDocumentManager, and read
 * back through Texts into plain lines that the assertions compare. Texts and Items fix the
 * notation every expected string uses. FullReport builds the shared report containing every
 * element kind, and the Word, preview image and PDF tests all reuse it. Png makes solid-colour
 * pictures whose pixel sizes drive the expected drawn sizes. The last tests check the same report
 * as JPEG page previews and as a PDF, and that one failing element makes the whole result null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Alsaren.vCloud.Report.Interfaces;
using Alsaren.vCloud.Report.Models;
using ReportService;
using Syncfusion.DocIO;
using Syncfusion.DocIO.DLS;
using Xunit;

namespace Tests
{
    public class ReportServiceTests
    {
        /// <summary>
        /// The texts of a text body's paragraphs and table cells, in document order, a paragraph a
        /// line, with fields as {Page} and {Pages}, pictures as [w×h] and check boxes as [x] or [ ].
        /// </summary>
        internal static List<string> Texts(WTextBody body)
        {
            var lines = new List<string>();
            foreach (var child in body.ChildEntities)
            {
                if (child is WParagraph paragraph)
                {
                    lines.Add(string.Concat(Items(paragraph.ChildEntities)));
                }
                else if (child is WTable table)
                {
                    // Tables are flattened row by row and cell by cell, each cell's body read
                    // recursively, so nested tables add their lines inline.
                    lines.AddRange(table.Rows.SelectMany(r => r.Cells).SelectMany(Texts));
                }
            }
            return lines;
        }

        /// <summary>
        /// Items of any other kind produce no text. A page field prints {Page}, and any other field
        /// prints {Pages}.
        /// </summary>
        private static IEnumerable<string> Items(EntityCollection items)
        {
            foreach (var item in items)
            {
                switch (item)
                {
                    case WField field:
                        yield return field.FieldType == FieldType.FieldPage ? "{Page}" : "{Pages}";
                        break;
                    case WTextRange text:
                        yield return text.Text;
                        break;
                    case WPicture picture:
                        yield return $"[{picture.Width}×{picture.Height}]";
                        break;
                    case InlineContentControl box:
                        // A check box prints its mark and then recurses into its own paragraph
                        // items, so its label follows the mark.
                        yield return (box.ContentControlProperties.IsChecked ? "[x]" : "[ ]") + string.Concat(Items(box.ParagraphItems));
                        break;
                }
            }
        }

        [Fact]
        public void WordDocument_HoldsTheReportText()
        {
            var report = new ReportInfo { Template = Samples.Template() };
            report.ElementValues[ElementTag.PatientName] = new TextElementValue("Ann Lee");
            report.ElementValues[ElementTag.PatientGender] = new TextElementValue("Female");

            // The manager's result is cast to ReportWordDocument and disposed by the using block.
            using (var document = (ReportWordDocument)ReportWordDocumentManager.GetGenerateWordDocument(report))
            {
                var section = document.Sections.Single();
                Assert.Equal("General Hospital", Texts(section.HeadersFooters.Header).Single().Trim());
                var body = Texts(section.Body);
                Assert.Equal("Name:Ann LeeFemale", body[0]);
                Assert.Equal("0,0", body[1].Trim());
                Assert.Equal("2,2", body[9].Trim());
                Assert.Equal("Page{Page}/{Pages}", Texts(section.HeadersFooters.Footer).Single().Trim());
                // The section restarts page numbering, and its width is 595.2756 points, A4's 210
                // mm × 72 / 25.4, checked to three decimals.
                Assert.True(section.PageSetup.RestartPageNumbering);
                Assert.Equal(595.2756f, section.PageSetup.PageSize.Width, 3);
            }
            // A null report gives null rather than an exception.
            Assert.Null(ReportWordDocumentManager.GetGenerateWordDocument(null));
        }

        /// <summary>
        /// A solid-colour PNG of the given pixel size, encoded with SkiaSharp.
        /// </summary>
        internal static byte[] Png(int width, int height, SkiaSharp.SKColor color)
        {
            using (var bitmap = new SkiaSharp.SKBitmap(width, height))
            {
                bitmap.Erase(color);
                using (var data = bitmap.Encode(SkiaSharp.SKEncodedImageFormat.Png, 100))
                {
                    return data.ToArray();
                }
            }
        }

        /// <summary>
        /// Wraps one element of type T in a new paragraph, sets its tag, runs the optional setup
        /// before the paragraph joins the document, and returns the element.
        /// </summary>
        private static T Element<T>(ReportTemplateDocument document, ElementTag tag, Action<T> setup = null) where T : Element, IInLineElemnt
        {
            var paragraph = ReportTemplateDocument.CreateElement<Paragraph>(document);
            var element = Samples.Add<T>(paragraph);
            element.Tag = tag;
            setup?.Invoke(element);
            document.AddBlock(paragraph);
            return element;
        }

        /// <summary>
        /// A report with every kind of element, a table with a merged cell and borders, a hidden
        /// AutoHide table, an image list and an atlas.
        /// </summary>
        internal static ReportInfo FullReport(double? headerHeight)
        {
            // Whether headerHeight is set changes how the header is written, as the test further
            // down shows.
            var document = new ReportTemplateDocument { HeaderHeight = headerHeight };
            document.AddHeaderBlock(Samples.Paragraph(document, "Header"));
            var items = new List<string> { "Liver", "Kidney", "Spleen" };
            var first = Samples.Paragraph(document, "Static");
            Samples.Add<InputText>(first).Tag = ElementTag.PatientName;
            // The exam date follows a Space of width 11, which the expected text shows as five
            // spaces.
            Samples.Add<Space>(first).SpaceWidth = 11;
            Samples.Add<DateTimeElement>(first).Tag = ElementTag.PatientExamDate;
            Samples.Add<PageNumberElement>(first);
            document.AddBlock(first);
            // Several selectors share one tag, so one value is rendered each way: as plain text,
            // as all items with marks, as a row of check boxes, and one box per line.
            Element<SingleSelected>(document, ElementTag.PatientGender, x => x.Items = new List<string> { "Male", "Female" });
            Element<SingleSelected>(document, ElementTag.PatientGender, x => { x.Items = new List<string> { "Male", "Female" }; x.DisplayStyle = SelectorDisplayStyle.ShowAllItems; });
            Element<MultiSelected>(document, ElementTag.PatientInspectionSite, x => x.Items = items);
            Element<MultiSelected>(document, ElementTag.PatientInspectionSite, x => { x.Items = items; x.DisplayStyle = SelectorDisplayStyle.ShowAllItems; });
            Element<MultiSelected>(document, ElementTag.PatientInspectionSite, x => { x.Items = items; x.DisplayStyle = SelectorDisplayStyle.CheckBoxV; });
            Element<MultiSelectedVertical>(document, ElementTag.PatientInspectionSite, x => x.Items = items);
            // The 40×30 pixel source is drawn at the element's 80×60, and the 30×30 signature
            // fills its 60×60 box.
            Element<StaticImage>(document, null, x => { x.Source = Png(40, 30, SkiaSharp.SKColors.Red); x.Width = 80; x.Height = 60; });
            Element<InputImage>(document, ElementTag.DigitalSignature, x => { x.Width = 60; x.Height = 60; });
            Element<Line>(document, null, x => x.Width = 300);
            // The physician's value is a base64 PNG of 26×13 pixels. The expected [130×65] shows
            // it is decoded and drawn at five times its pixel size.
            Element<InputText>(document, ElementTag.ReportPhysician);

            var table = Samples.Table(document, 3, 3);
            // This merges rows 0 and 1 of column 0, as the vertical merge asserts show, and dashes
            // the bottom border of cell 2,2.
            table.MergeCell(0, 1, 0, 0);
            table.GetCell(2, 2).Borders.Bottom.BorderStyle = RTBorderStyle.Dash;
            document.AddBlock(table);
            // An AutoHide table whose only element, PatientAge, has no value, so it is left out of
            // the output.
            var hidden = Samples.Table(document, 1, 1);
            hidden.AutoHide = true;
            // The element is created against the cell's paragraph and then added to it explicitly.
            var missing = ReportTemplateDocument.CreateElement<InputText>(hidden.GetCell(0, 0).Blocks[0]);
            missing.Tag = ElementTag.PatientAge;
            ((Paragraph)hidden.GetCell(0, 0).Blocks[0]).AddElement(missing);
            document.AddBlock(hidden);

            // Slots of 120×90: the 40×30 image scales to fill them exactly, and the 30×40 image is
            // limited by height, giving 30 × 90 / 40 = 67.5 wide.
            var list = ReportTemplateDocument.CreateElement<InputImageList>(document);
            list.Tag = ElementTag.ReportImages;
            list.ImageWidth = 120;
            list.ImageHeight = 90;
            document.AddBlock(list);
            // The atlas gets three images of 40, 41 and 42 by 30 pixels, one of them the same
            // bytes as the first list image.
            var atlas = ReportTemplateDocument.CreateElement<AtlasElement>(document);
            atlas.Tag = ElementTag.AutoFollicleImages;
            document.AddBlock(atlas);

            var footer = Samples.Paragraph(document, "Footer");
            Samples.Add<PageNumberElement>(footer).PageNumberStyle = Alsaren.vCloud.Report.Interfaces.PageNumberStyle.NumberAndTotalNumber;
            document.AddFooterBlock(footer);

            var report = new ReportInfo { Template = document };
            report.ElementValues[ElementTag.PatientName] = new TextElementValue("Ann");
            report.ElementValues[ElementTag.PatientExamDate] = new DateTimeElementValue(new DateTime(2026, 12, 1));
            report.ElementValues[ElementTag.PatientGender] = new TextElementValue("Female");
            report.ElementValues[ElementTag.PatientInspectionSite] = new StringListElementValue(new[] { new TextElementValue("Liver"), new TextElementValue("Spleen") });
            report.ElementValues[ElementTag.DigitalSignature] = new BufferImageValue(Png(30, 30, SkiaSharp.SKColors.Blue));
            report.ElementValues[ElementTag.ReportPhysician] = new TextElementValue(Convert.ToBase64String(Png(26, 13, SkiaSharp.SKColors.Green)));
            var png = Png(40, 30, SkiaSharp.SKColors.Gray);
            report.ElementValues[ElementTag.ReportImages] = new ImageListElementValue(new IImageElementValue[]
            {
                new FileImageValue("one.png") { ImageBuffer = new Alsaren.IUS.Common.IO.ByteBuffer(png) },
                new BufferImageValue(Png(30, 40, SkiaSharp.SKColors.Gray)),
            });
            report.ElementValues[ElementTag.AutoFollicleImages] = new ImageListElementValue(new IImageElementValue[]
            {
                new BufferImageValue(png), new BufferImageValue(Png(41, 30, SkiaSharp.SKColors.Gray)), new BufferImageValue(Png(42, 30, SkiaSharp.SKColors.Gray)),
            });
            return report;
        }

        [Fact]
        public void WordDocument_HoldsEveryElementInOrder()
        {
            using (var document = (ReportWordDocument)ReportWordDocumentManager.GetGenerateWordDocument(FullReport(null)))
            {
                var section = document.Sections.Single();
                // Empty lines are dropped first, so only content and order count: the selector
                // renderings, the pictures at their drawn sizes and the table cells, in template
                // order.
                Assert.Equal(new[]
                {
                    "StaticAnn     2026-12-01{Page}",
                    "Female",
                    "[ ]Male [x]Female ",
                    "Liver;Spleen",
                    "[x]Liver [ ]Kidney [x]Spleen ",
                    "[x]Liver ", "[ ]Kidney ", "[x]Spleen ",
                    "[x]Liver", "[ ]Kidney", "[x]Spleen",
                    "[80×60]",
                    "[60×60]",
                    "[130×65]",
                    "0,1", "0,2", "1,1", "1,2", "2,0", "2,1", "2,2",
                    "[120×90]", "[67.5×90]",
                    "[234.8078×176.10585]", "[235.3078×172.17644]", "[235.3078×168.077]",
                }, Texts(section.Body).Where(x => x != ""));
                // Header and footer are separate text bodies. The footer's number-and-total page
                // element renders as {Page}/{Pages}.
                Assert.Equal(new[] { "Header" }, Texts(section.HeadersFooters.Header));
                Assert.Equal(new[] { "Footer{Page}/{Pages}" }, Texts(section.HeadersFooters.Footer));

                // Tables: the two check box lists, the input image, the line, the 3×3 table, the
                // image list and the atlas; the AutoHide table without values is left out.
                var tables = section.Body.ChildEntities.OfType<WTable>().ToList();
                Assert.Equal(7, tables.Count);
                // The line element is a one-cell table 300 wide whose bottom border draws the
                // line.
                var line = tables[3].Rows[0].Cells[0];
                Assert.Equal(300, line.Width);
                Assert.Equal(BorderStyle.Single, line.CellFormat.Borders.Bottom.BorderType);
                var table = tables[4];
                // The merge becomes VerticalMerge Start then Continue. RTBorderStyle.Dash maps to
                // DashSmallGap, while the neighbouring cell keeps a Single bottom border, and the
                // three columns are 100 wide each.
                Assert.Equal(CellMerge.Start, table.Rows[0].Cells[0].CellFormat.VerticalMerge);
                Assert.Equal(CellMerge.Continue, table.Rows[1].Cells[0].CellFormat.VerticalMerge);
                Assert.Equal(BorderStyle.DashSmallGap, table.Rows[2].Cells[2].CellFormat.Borders.Bottom.BorderType);
                Assert.Equal(BorderStyle.Single, table.Rows[2].Cells[1].CellFormat.Borders.Bottom.BorderType);
                Assert.Equal(new[] { 100f, 100f, 100f }, table.Rows[0].Cells.Select(c => c.Width));
                // The image list lays out two cells in one row, and the atlas table has four rows
                // for its three images.
                Assert.Equal(2, tables[5].Rows[0].Cells.Count);
                Assert.Equal(4, tables[6].Rows.Count);
            }

            // With a header height the header goes into a table of that height, less 5.
            using (var document = (ReportWordDocument)ReportWordDocumentManager.GetGenerateWordDocument(FullReport(60)))
            {
                // The header table's single row is exactly 60 − 5 = 55 points high.
                var header = document.Sections.Single().HeadersFooters.Header;
                var row = ((WTable)header.ChildEntities.FirstItem).Rows.Single();
                Assert.Equal(55, row.Height);
                Assert.Equal(TableRowHeightType.Exactly, row.HeightType);
                Assert.Equal(new[] { "Header" }, Texts(header));
            }

            // On a narrower page the table widths shrink by the ratio of the client widths.
            using (var document = (ReportWordDocument)ReportWordDocumentManager.GetGenerateWordDocumentAdaptPageSetting(FullReport(null), RTPageSize.B5, new RTThickness(56.83)))
            {
                var section = document.Sections.Single();
                // The B5 page is 517 wide, leaving 517 − 2 × 56.83 = 403.34 points of client
                // width, and a 100-wide cell shrinks to 83.7.
                Assert.Equal(517, section.PageSetup.PageSize.Width);
                var table = section.Body.ChildEntities.OfType<WTable>().ElementAt(4);
                Assert.Equal(83.7f, table.Rows[0].Cells[0].Width, 3);
            }
            // A null report gives null here too.
            Assert.Null(ReportWordDocumentManager.GetGenerateWordDocumentAdaptPageSetting(null, RTPageSize.B5, new RTThickness(0)));
        }

        [Fact]
        public void SingleSelectedVertical_TicksItsValueOneItemALine()
        {
            var document = new ReportTemplateDocument();
            var report = new ReportInfo { Template = document };
            var items = new List<string> { "Male", "Female" };
            var empty = new ElementTag("empty-id", "Empty", false);
            report.ElementValues[ElementTag.PatientGender] = new TextElementValue("Female");
            report.ElementValues[empty] = new TextElementValue("");
            // Each tag gets a standalone vertical selector plus a folding table whose grouped cell
            // holds another selector for the same tag.
            foreach (var tag in new[] { ElementTag.PatientGender, empty })
            {
                Element<SingleSelectedVertical>(document, tag, x => x.Items = items);
                // A folding table whose group holds only the selector is kept only when it has a value.
                var folding = Samples.Table(document, 1, 1);
                folding.IsFoldOccupy = true;
                var cell = (RTCell)folding.GetCell(0, 0);
                cell.GroupField = tag.Name;
                cell.ClearBlocks();
                cell.AddBlock(ReportTemplateDocument.CreateElement<Paragraph>(cell));
                var selector = Samples.Add<SingleSelectedVertical>((Paragraph)cell.Blocks[0]);
                selector.Tag = tag;
                selector.Items = items;
                document.AddBlock(folding);
            }

            using (var word = (ReportWordDocument)ReportWordDocumentManager.GetGenerateWordDocument(report))
            {
                var body = word.Sections.Single().Body;
                // Female is ticked in both the standalone and the folded gender selectors, and
                // nothing is ticked for the empty value. Its folding table is dropped, leaving
                // three tables.
                Assert.Equal(new[] { "[ ]Male", "[x]Female", "[ ]Male", "[x]Female", "[ ]Male", "[ ]Female" }, Texts(body).Where(x => x != ""));
                Assert.Equal(3, body.ChildEntities.OfType<WTable>().Count());
            }
        }

        /// <summary>
        /// Makes a tag named after the group, points the cell's GroupField at it and replaces the
        /// cell's blocks with one InputText for that tag. A null value records nothing.
        /// </summary>
        private static ElementTag Group(RTCell cell, string group, ReportInfo report, string value)
        {
            var tag = new ElementTag(group + "-id", group, false);
            cell.GroupField = group;
            cell.ClearBlocks();
            var paragraph = ReportTemplateDocument.CreateElement<Paragraph>(cell);
            Samples.Add<InputText>(paragraph).Tag = tag;
            cell.AddBlock(paragraph);
            if (value != null)
            {
                report.ElementValues[tag] = new TextElementValue(value);
            }
            return tag;
        }

        /// <summary>
        /// Rows are joined by " / " and cells by " | ", each cell's text trimmed, with "_" added
        /// when the cell has a bottom border.
        /// </summary>
        private static string Cells(WTable table)
        {
            return string.Join(" / ", table.Rows.Select(r => string.Join(" | ", r.Cells.Select(c =>
                string.Concat(Texts(c)).Trim() + (c.CellFormat.Borders.Bottom.BorderType == BorderStyle.None ? "" : "_")))));
        }

        [Fact]
        public void FoldingTables_CloseUpAroundTheirValues()
        {
            // The values of the grouped cells move to the top; the cells of the rows that a
            // grouped cell spans follow them, one row each.
            var document = new ReportTemplateDocument();
            var report = new ReportInfo { Template = document };
            // A 3×2 table with rows 0 and 1 of column 0 merged into a valueless title group, and
            // fields a and b in row 2.
            var table = Samples.Table(document, 3, 2);
            table.IsFoldOccupy = true;
            table.MergeCell(0, 1, 0, 0);
            Group((RTCell)table.GetCell(0, 0), "title", report, null);
            Group((RTCell)table.GetCell(2, 0), "a", report, "1");
            Group((RTCell)table.GetCell(2, 1), "b", report, "2");
            document.AddBlock(table);
            var empty = Samples.Table(document, 1, 1);
            empty.IsFoldOccupy = true;
            Group((RTCell)empty.GetCell(0, 0), "c", report, null);
            document.AddBlock(empty);

            using (var word = (ReportWordDocument)ReportWordDocumentManager.GetGenerateWordDocument(report))
            {
                // The folding table without values is left out.
                var wordTable = word.Sections.Single().Body.ChildEntities.OfType<WTable>().Single();
                // The values 1 and 2 come first, both with bottom edges. Then cells 0,1 and 1,1
                // follow, one row each, under an empty first column, and only the last of them has
                // a bottom edge.
                Assert.Equal("1_ | 2_ /  | 0,1 /  | 1,1_", Cells(wordTable));
            }

            // A folding table inside a cell draws no bottom edge of its own, in any column.
            document = new ReportTemplateDocument();
            report = new ReportInfo { Template = document };
            var parent = Samples.Table(document, 1, 1);
            // The parent cell is 200 wide, and every nested cell except 0,0 has all its borders
            // cleared.
            parent.SetWidth(new CellPostion(0, 0, 1, 1), 200);
            var cell = parent.GetCell(0, 0);
            cell.ClearBlocks();
            var nested = Samples.Table(cell, 2, 2);
            nested.IsFoldOccupy = true;
            foreach (var pair in nested.Cells)
            {
                Group((RTCell)pair.Value, $"g{pair.Key.Row}{pair.Key.Column}", report, $"v{pair.Key.Row}{pair.Key.Column}");
                if (pair.Key.Row + pair.Key.Column > 0)
                {
                    var borders = pair.Value.Borders;
                    borders.Left.BorderStyle = borders.Top.BorderStyle = borders.Right.BorderStyle = borders.Bottom.BorderStyle = RTBorderStyle.None;
                }
            }
            cell.AddBlock(nested);
            document.AddBlock(parent);
            using (var word = (ReportWordDocument)ReportWordDocumentManager.GetGenerateWordDocument(report))
            {
                var outer = word.Sections.Single().Body.ChildEntities.OfType<WTable>().Single();
                Assert.Equal("v00 | v01_ / v10 | v11", Cells(outer.Rows[0].Cells[0].ChildEntities.OfType<WTable>().Single()));
            }

            // Fields whose label sits above their value keep all their cells, one field under the
            // other, below the title when there is one; two folding tables in one cell are both written.
            document = new ReportTemplateDocument();
            report = new ReportInfo { Template = document };
            foreach (var title in new[] { "Title", null })
            {
                var stacked = Samples.Table(document, 3, 2);
                stacked.IsFoldOccupy = true;
                stacked.MergeCell(0, 0, 0, 1);
                var titleCell = (RTCell)stacked.GetCell(0, 0);
                // Row 0 is a merged title group, row 1 holds the labels of fields a and b, and row
                // 2 their values. The first table has a title text, and the second has none.
                titleCell.GroupField = "title";
                if (title != null)
                {
                    titleCell.AddBlock(Samples.Paragraph(titleCell, title));
                }
                ((RTCell)stacked.GetCell(1, 0)).GroupField = "a";
                ((RTCell)stacked.GetCell(1, 1)).GroupField = "b";
                Group((RTCell)stacked.GetCell(2, 0), "a", report, "1");
                Group((RTCell)stacked.GetCell(2, 1), "b", report, "2");
                document.AddBlock(stacked);
            }
            parent = Samples.Table(document, 1, 1);
            cell = parent.GetCell(0, 0);
            cell.ClearBlocks();
            foreach (var group in new[] { "x", "y" })
            {
                nested = Samples.Table(cell, 1, 1);
                nested.IsFoldOccupy = true;
                Group((RTCell)nested.GetCell(0, 0), group, report, group + "1");
                cell.AddBlock(nested);
            }
            document.AddBlock(parent);
            using (var word = (ReportWordDocument)ReportWordDocumentManager.GetGenerateWordDocument(report))
            {
                var tables = word.Sections.Single().Body.ChildEntities.OfType<WTable>().ToList();
                // Each field's label and value are stacked in the first column, with the second
                // column empty, below "Title" when it is present.
                Assert.Equal("Title |  / 1,0 |  / 1_ |  / 1,1 |  / 2_ | ", Cells(tables[0]));
                Assert.Equal("1,0 |  / 1_ |  / 1,1 |  / 2_ | ", Cells(tables[1]));
                // Both folding tables nested in the same cell keep their values.
                Assert.Equal(new[] { "x1", "y1" }, Texts(tables[2].Rows[0].Cells[0]).Select(x => x.Trim()).Where(x => x != ""));
            }
        }

        [Fact]
        public void WordDocument_IsNullWhenAnElementFails()
        {
            // A signature whose value is empty leaves its place empty; one naming a missing file
            // fails the whole document instead of giving part of it.
            var document = new ReportTemplateDocument();
            var report = new ReportInfo { Template = document };
            Element<InputImage>(document, ElementTag.DigitalSignature, x => { x.Width = 60; x.Height = 60; });
            document.AddBlock(Samples.Paragraph(document, "after"));
            // A null text value leaves the signature's place empty, and the rest of the document
            // still renders.
            report.ElementValues[ElementTag.DigitalSignature] = new TextElementValue(null);
            using (var word = (ReportWordDocument)ReportWordDocumentManager.GetGenerateWordDocument(report))
            {
                Assert.Equal("after", Texts(word.Sections.Single().Body).Last(x => x != ""));
            }

            // A path to a file that does not exist: the plain document, the page-adapted document
            // and the PDF all come back null.
            report.ElementValues[ElementTag.DigitalSignature] = new TextElementValue("/missing/signature.png");
            Assert.Null(ReportWordDocumentManager.GetGenerateWordDocument(report));
            Assert.Null(ReportWordDocumentManager.GetGenerateWordDocumentAdaptPageSetting(report, document.PageSize, document.PagePadding));
            Assert.Null(new ReportPreviewImagesGenerater().ConvertReportToPdf(report));
        }

        /// <summary>
        /// Checks the bytes are exactly one JPEG of 4× an A4 page in points, with dark (text)
        /// pixels in the page's top left, where the header is.
        /// </summary>
        private static void AssertPagePreview(ImageInfo image)
        {
            var bytes = image.ImageBuffer.GetBytes();
            // A JPEG starts with FF D8 and ends with FF D9, so these two checks require one
            // complete image with nothing trailing.
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, bytes.Take(2));
            Assert.Equal(new byte[] { 0xFF, 0xD9 }, bytes.Skip(bytes.Length - 2));
            using (var bitmap = SkiaSharp.SKBitmap.Decode(bytes))
            {
                // 4 × 595.28 ≈ 2381 and 4 × 841.89 ≈ 3367.6, so the ranges allow for rounding.
                Assert.InRange(bitmap.Width, 2380, 2382);
                Assert.InRange(bitmap.Height, 3367, 3368);
                var dark = 0;
                // Every second pixel in x 200–899 and y 120–239 is sampled, 350 × 60 = 21,000 in
                // all. Between 50 and 20,000 must have red below 100, so the area must hold some
                // text but not be solid dark.
                for (var y = 120; y < 240; y += 2)
                {
                    for (var x = 200; x < 900; x += 2)
                    {
                        dark += bitmap.GetPixel(x, y).Red < 100 ? 1 : 0;
                    }
                }
                Assert.InRange(dark, 50, 20000);
            }
        }

        [Fact]
        public void PreviewImages_AreOneJpegPerPage()
        {
            // The full report spans two pages, so it gives two previews, and a null report gives
            // an empty sequence.
            var generater = new ReportPreviewImagesGenerater();
            var images = generater.GenerateReportPreviewImages(FullReport(null)).ToList();
            Assert.Equal(2, images.Count);
            images.ForEach(AssertPagePreview);
            Assert.Empty(generater.GenerateReportPreviewImages(null));
        }

        [Fact]
        public void Pdf_HoldsTheReportPages()
        {
            var generater = new ReportPreviewImagesGenerater();
            var pdf = generater.ConvertReportToPdf(FullReport(null));
            // The bytes must start with %PDF, have %%EOF within the last 8 bytes and hold two
            // pages. A null report gives null.
            Assert.Equal("%PDF", System.Text.Encoding.ASCII.GetString(pdf, 0, 4));
            Assert.Contains("%%EOF", System.Text.Encoding.ASCII.GetString(pdf, pdf.Length - 8, 8));
            Assert.Equal(2, PDFtoImage.Conversion.GetPageCount(pdf));
            Assert.Null(generater.ConvertReportToPdf(null));
        }

        [Fact]
        public void PdfFile_BecomesOneJpegPerPage()
        {
            var generater = new ReportPreviewImagesGenerater();
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".pdf");
            try
            {
                // The report with a header height is written to a temporary PDF, and converting
                // that file back must again give two page previews.
                File.WriteAllBytes(path, generater.ConvertReportToPdf(FullReport(60)));
                var images = generater.ConvertPDFReportToImage(path).ToList();
                Assert.Equal(2, images.Count);
                images.ForEach(AssertPagePreview);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
