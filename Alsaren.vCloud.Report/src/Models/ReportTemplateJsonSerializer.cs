/*
 * Writes report template documents as indented JSON with Json.NET and reads them back. Both write
 * paths stamp the current template version on the document before serializing, so saving changes
 * the object passed in. Reading goes through a document-level converter. Any failure is logged and
 * turned into null, which RepportDeserializeHelper uses to fall back to the data contract format.
 * The file-based methods wrap the stream-based ones.
 */
using System;
using System.IO;
using Alsaren.IUS.Common.Log;
using Alsaren.IUS.Common.Utilities;
using Alsaren.vCloud.Report.Interfaces;
using Alsaren.vCloud.Report.JsonConverters;
using Newtonsoft.Json;
using System.Text;
using Newtonsoft.Json.Converters;

namespace Alsaren.vCloud.Report.Models
{
    public class ReportTemplateJsonSerializer : IReportTemplateSerializer
    {
        public void Serialize(string filePath, IReportTemplateDocument reportTemplateDocument)
        {
            // Serializes into memory first, then writes the whole file in one call.
            using (var stream = new MemoryStream())
            {
                Serialize(stream, reportTemplateDocument);
                FileHelper.SaveFile(filePath, stream.ToArray());
            }
        }

        public void Serialize(Stream stream, IReportTemplateDocument reportTemplateDocument)
        {
            reportTemplateDocument.Version = ReportTemplateVersion.GetReportTemplateVersion();
            var str = GetSerializeJson(reportTemplateDocument);
            // new UTF8Encoding() writes no byte order mark, so the stream holds only the JSON
            // text.
            var bytes = new UTF8Encoding().GetBytes(str);
            stream.Write(bytes, 0, bytes.Length);
        }

        public string GetSerializeJson(IReportTemplateDocument reportTemplateDocument)
        {
            reportTemplateDocument.Version = ReportTemplateVersion.GetReportTemplateVersion();
            // Reference loops are written instead of raising an error, and enums are written as
            // their names. The cell dictionary goes through its own converter.
            JsonSerializerSettings jsonSerializerSettings =
                new JsonSerializerSettings
                {
                    ReferenceLoopHandling = ReferenceLoopHandling.Serialize,
                    Converters = new System.Collections.Generic.List<JsonConverter>()
                    {
                        new StringEnumConverter(),
                        new ReadOnlyCellDictionaryJsonConverter()
                    }
                };

            return JsonConvert.SerializeObject(reportTemplateDocument, Formatting.Indented, jsonSerializerSettings);
        }
        public IReportTemplateDocument DeSerialize(string filePath)
        {
            // The file is closed when this returns, whether reading succeeded or yielded null.
            using (var fileStream = File.OpenRead(filePath))
            {
                return DeSerialize(fileStream);
            }
        }

        public IReportTemplateDocument DeSerialize(Stream stream)
        {
            try
            {
                var jsonSerializerSettings = new JsonSerializerSettings
                {
                    ReferenceLoopHandling = ReferenceLoopHandling.Serialize,
                    Converters = new System.Collections.Generic.List<JsonConverter>()
                    {
                        new ReportTemplateDocumentJsonConverter()
                    }
                };
                // The reader is not disposed, so the caller's stream stays open.
                // DeserializeTemplate relies on this when it rewinds the stream after a failed
                // attempt.
                var sr = new StreamReader(stream);
                var file = new JsonTextReader(sr);
                var jsonSerializer = JsonSerializer.Create(jsonSerializerSettings);
                // The target type is the concrete ReportTemplateDocument, read through
                // ReportTemplateDocumentJsonConverter.
                return (IReportTemplateDocument)jsonSerializer
                .Deserialize(file, typeof(ReportTemplateDocument));
            }
            catch(Exception ex)
            {
                Logger.WriteLineError($"Deserialize report template document error {ex}");
                return null;
            }
        }
        public IReportTemplateDocument DeSerializeJson(string json)
        {
            try
            {
                // A shape check runs before parsing: the text must start and end with matching
                // braces or brackets, so leading or trailing whitespace yields null. A null string
                // throws inside the try and is logged.
                if (IsValidJson(json))
                {
                    var jsonSerializerSettings = new JsonSerializerSettings
                    {
                        ReferenceLoopHandling = ReferenceLoopHandling.Serialize,
                        Converters = new System.Collections.Generic.List<JsonConverter>()
                    {
                        new ReportTemplateDocumentJsonConverter()
                    }
                    };

                    return JsonConvert.DeserializeObject<ReportTemplateDocument>(json, jsonSerializerSettings);
                }
                return null;
            }
            catch (Exception ex)
            {
                Logger.WriteLineError($"Deserialize report template document error {ex}");
                return null;
            }
        }
        private bool IsValidJson(string value)
        {
            return (value.StartsWith("{") && value.EndsWith("}")) || (value.StartsWith("[") && value.EndsWith("]"));
        }
    }
}
