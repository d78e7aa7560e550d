/*
 * Exercises the report libraries end to end. It builds a template with a header line, a
 * patient-name input, a two-by-two table and a page-number footer, then saves it as JSON and loads
 * it back. The loaded template backs a report whose patient-name value is filled by tag, and that
 * report is rendered to a PDF and to one JPEG preview per page in the given folder. The exit code
 * is 1 on a wrong argument count and 0 otherwise.
 */
using System;
using System.IO;
using System.Linq;
using Alsaren.IUS.Common.Utilities;
using Alsaren.vCloud.Report.Interfaces;
using Alsaren.vCloud.Report.Models;
using ReportService;

namespace Example
{
    /// <summary>
    /// Builds a small report template, fills a report, and writes it as PDF and as page previews.
    /// Usage: dotnet run --project example -- OUTPUT_FOLDER
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("Usage: Example OUTPUT_FOLDER");
                return 1;
            }
            // CreateDirectory also returns a folder that already exists, and FullName makes the
            // printed paths absolute.
            var folder = Directory.CreateDirectory(args[0]).FullName;

            var template = new ReportTemplateDocument { Name = "Example", Author = "Example" };
            template.AddHeaderBlock(Paragraph(template, "General Hospital — Ultrasound report"));

            var body = Paragraph(template, "Patient:");
            var name = ReportTemplateDocument.CreateElement<InputText>(body);
            // This tag is what connects the input to the value set on the report further down.
            name.Tag = ElementTag.PatientName;
            body.AddElement(name);
            template.AddBlock(body);

            var table = ReportTemplateDocument.CreateElement<RTTable>(template);
            table.SetCells(2, 2);
            string[] texts = { "Liver", "Normal", "Kidney", "Normal" };
            foreach (var pair in table.Cells)
            {
                // The text index is row * 2 + column, matching the two columns: the cell at row 1,
                // column 0 takes index 2, "Kidney".
                pair.Value.AddBlock(Paragraph(pair.Value, texts[pair.Key.Row * 2 + pair.Key.Column]));
                table.SetWidth(pair.Key, 200);
            }
            template.AddBlock(table);

            var footer = Paragraph(template, "Page ");
            var pageNumber = ReportTemplateDocument.CreateElement<PageNumberElement>(footer);
            pageNumber.PageNumberStyle = PageNumberStyle.NumberAndTotalNumber;
            footer.AddElement(pageNumber);
            template.AddFooterBlock(footer);

            var templatePath = Path.Combine(folder, "template.json");
            template.Save(templatePath, new ReportTemplateJsonSerializer());
            var loaded = ReportTemplateDocument.Load(templatePath);
            Console.WriteLine($"Template saved to {templatePath} and loaded back: {loaded.Blocks.Count} blocks");

            // The report uses the loaded copy, so what is rendered has gone through the JSON round
            // trip.
            var report = new ReportInfo { Template = loaded };
            report.ElementValues[ElementTag.PatientName] = new TextElementValue("Ann Lee");

            var generater = new ReportPreviewImagesGenerater();
            var pdfPath = Path.Combine(folder, "report.pdf");
            File.WriteAllBytes(pdfPath, generater.ConvertReportToPdf(report));
            Console.WriteLine($"PDF written to {pdfPath}");
            var index = 0;
            foreach (var image in generater.GenerateReportPreviewImages(report))
            {
                // The index is raised before use, so the files are named page1.jpg, page2.jpg and
                // so on.
                var imagePath = Path.Combine(folder, $"page{++index}.jpg");
                image.ImageBuffer.SaveAs(imagePath);
                Console.WriteLine($"Preview written to {imagePath}");
            }

            Console.WriteLine($"Measurement catalogue rows: {MeasureXmlData.XmlDatas.Length}");
            return 0;
        }

        /// <summary>
        /// Builds a paragraph holding one static text; the caller still adds it where it belongs.
        /// </summary>
        private static Paragraph Paragraph(IReportElement parent, string text)
        {
            var paragraph = ReportTemplateDocument.CreateElement<Paragraph>(parent);
            var staticText = ReportTemplateDocument.CreateElement<StaticText>(paragraph);
            staticText.Text = text;
            paragraph.AddElement(staticText);
            return paragraph;
        }
    }
}
