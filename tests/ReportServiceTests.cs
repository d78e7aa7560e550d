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
                    lines.AddRange(table.Rows.SelectMany(r => r.Cells).SelectMany(Texts));
                }
            }
            return lines;
        }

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

            using (var document = (ReportWordDocument)ReportWordDocumentManager.GetGenerateWordDocument(report))
            {
                var section = document.Sections.Single();
                Assert.Equal("General Hospital", Texts(section.HeadersFooters.Header).Single().Trim());
                var body = Texts(section.Body);
                Assert.Equal("Name:Ann LeeFemale", body[0]);
                Assert.Equal("0,0", body[1].Trim());
                Assert.Equal("2,2", body[9].Trim());
                Assert.Equal("Page{Page}/{Pages}", Texts(section.HeadersFooters.Footer).Single().Trim());
                Assert.True(section.PageSetup.RestartPageNumbering);
                Assert.Equal(595.2756f, section.PageSetup.PageSize.Width, 3);
            }
            Assert.Null(ReportWordDocumentManager.GetGenerateWordDocument(null));
        }
    }
}
