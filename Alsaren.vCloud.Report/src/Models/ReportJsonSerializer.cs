/*
 * Converts ReportInfo to and from JSON with Json.NET. Writing uses converters for string enums,
 * tag-keyed dictionaries and element values, while reading relies on a single ReportJsonConverter.
 * The reading methods log any exception and return null instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Alsaren.IUS.Common.Log;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Alsaren.vCloud.Report.JsonConverters;
using Alsaren.IUS.Common.Utilities;
using Alsaren.vCloud.Report.Interfaces;

namespace Alsaren.vCloud.Report.Models
{
    public class ReportJsonSerializer
    {
        public static string Serialize(ReportInfo reportInfo, bool needLine = true)
        {
            // Reference loops are skipped instead of raising an error when the object graph points
            // back to itself.
            var settings = new JsonSerializerSettings
            {
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                Converters = new List<JsonConverter>
                    {
                        new StringEnumConverter(),
                         new ReadOnlyCellDictionaryJsonConverter(),
                        new ElementValueDictionaryJsonConverter(),
                        new ElementValueJsonConverter(),
                        new DictionaryJsonConverter<MeasureTag, TextElementValue>(),
                        new DictionaryJsonConverter<ElementTag, Dictionary<MeasureTag, TextElementValue>>(),
                    }
            };
            // needLine picks indented output when true and compact single-line JSON otherwise.
            return JsonConvert.SerializeObject(reportInfo, needLine? Formatting.Indented : Formatting.None , settings);
        }

        public static void Serialize(string filePath, ReportInfo reportInfo)
        {
            var encoding = new UTF8Encoding();
            // Files are always written indented, because the default needLine is used.
            var bytes = encoding.GetBytes(Serialize(reportInfo));
            FileHelper.SaveFile(filePath, bytes);
        }

        public static ReportInfo Deserialize(string jsonStr)
        {
            try
            {
                var settings = new JsonSerializerSettings
                {
                    ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                    Converters = new List<JsonConverter> { new ReportJsonConverter() }
                };

                return JsonConvert.DeserializeObject<ReportInfo>(jsonStr, settings);
            }
            catch (Exception ex)
            {
                Logger.WriteLineError($"Deserialize report info error {ex}");
                return null;
            }
        }

        public static ReportInfo DeSerialize(string filePath)
        {
            try
            {
                // Read errors such as a missing file also end in a logged null, the same as bad
                // content.
                return Deserialize(File.ReadAllText(filePath));
            }
            catch (Exception ex)
            {
                Logger.WriteLineError($"Deserialize report info error {ex}");
                return null;
            }
        }
    }
}
