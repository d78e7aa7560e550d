using System;
using System.Collections.Generic;
using System.Linq;
using Alsaren.vCloud.Report.Interfaces;
using Alsaren.vCloud.Report.Models;

namespace Tests
{
    /// <summary>
    /// Builds the sample template and report the tests share, the way a caller of the model would.
    /// </summary>
    internal static class Samples
    {
        public static readonly ElementTag Remark = new ElementTag("remark-id", "Remark", false);

        public static T Add<T>(Paragraph paragraph) where T : Element, IInLineElemnt
        {
            var element = ReportTemplateDocument.CreateElement<T>(paragraph);
            paragraph.AddElement(element);
            return element;
        }

        public static Paragraph Paragraph(IReportElement parent, params string[] texts)
        {
            var paragraph = ReportTemplateDocument.CreateElement<Paragraph>(parent);
            foreach (var text in texts)
            {
                Add<StaticText>(paragraph).Text = text;
            }
            return paragraph;
        }

        /// <summary>
        /// A header paragraph, a body paragraph with static text, input text, a single selector and
        /// a date, a 3×3 table of input texts, and a footer with a page number.
        /// </summary>
        public static ReportTemplateDocument Template()
        {
            var document = new ReportTemplateDocument { Name = "Sample", Author = "Tests" };
            document.AddHeaderBlock(Paragraph(document, "General Hospital"));

            var body = Paragraph(document, "Name:");
            var name = Add<InputText>(body);
            name.Tag = ElementTag.PatientName;
            var gender = Add<SingleSelected>(body);
            gender.Tag = ElementTag.PatientGender;
            gender.Items = new List<string> { "Male", "Female" };
            Add<DateTimeElement>(body).Tag = ElementTag.PatientExamDate;
            document.AddBlock(body);
            document.AddTag(ElementTag.PatientName);
            document.AddTag(Remark);

            document.AddBlock(Table(document, 3, 3));

            var footer = Paragraph(document, "Page");
            Add<PageNumberElement>(footer).PageNumberStyle = PageNumberStyle.NumberAndTotalNumber;
            document.AddFooterBlock(footer);
            return document;
        }

        /// <summary>
        /// A table whose cell (r, c) holds the static text "r,c" and columns 100 wide.
        /// </summary>
        public static RTTable Table(IReportElement parent, int rows, int columns)
        {
            var table = ReportTemplateDocument.CreateElement<RTTable>(parent);
            table.SetCells(rows, columns);
            foreach (var pair in table.Cells)
            {
                pair.Value.AddBlock(Paragraph(pair.Value, $"{pair.Key.Row},{pair.Key.Column}"));
            }
            for (var i = 0; i < columns; i++)
            {
                table.SetWidth(new CellPostion(0, i, 1, 1), 100);
            }
            return table;
        }

        public static string CellText(ICell cell)
        {
            return string.Join("|", cell.Blocks.OfType<Paragraph>().SelectMany(p => p.Elements).OfType<StaticText>().Select(x => x.Text));
        }

        /// <summary>
        /// Every cell as "row,column,rowSpan,columnSpan=text", sorted.
        /// </summary>
        public static string Layout(IGrid grid)
        {
            return string.Join(" ", grid.Cells.OrderBy(x => x.Key)
                .Select(x => $"{x.Key.Row},{x.Key.Column},{x.Key.RowSpan},{x.Key.ColumnSpan}={CellText(x.Value)}"));
        }
    }
}
