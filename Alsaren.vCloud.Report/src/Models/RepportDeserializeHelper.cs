/*
 * Picks a serializer by trying JSON first and falling back to the data contract format. For
 * reports and templates, a null JSON result triggers the fallback; for template output, the
 * fallback runs when the JSON text is null.
 */
using System.IO;
using Alsaren.IUS.Common.Utilities;
using Alsaren.vCloud.Report.Interfaces;

namespace Alsaren.vCloud.Report.Models
{
    public class RepportDeserializeHelper
    {
        public static ReportInfo DeserializeReport(string filePath)
        {
            return ReportJsonSerializer.DeSerialize(filePath) ?? ReportDataContractSerializer.DeSerialize(filePath);
        }

        public static IReportTemplateDocument DeserializeTemplate(Stream stream)
        {
            var document = new ReportTemplateJsonSerializer().DeSerialize(stream);
            if (document != null)
            {
                return document;
            }
            // The failed JSON read has advanced the stream, so it is rewound before the second
            // attempt. This requires a seekable stream.
            stream.Position = 0;
            return new ReportTemplateDataContractSerializer().DeSerialize(stream);
        }

        public static string SerializeTemplate(IReportTemplateDocument reportTemplateDocument)
        {
            var result =  new ReportTemplateJsonSerializer().GetSerializeJson(reportTemplateDocument);
            if (result != null)
            {
                return result;
            }
            return new ReportTemplateDataContractSerializer().GetSerializeJson(reportTemplateDocument);
        }
    }
}
