/*
 * Converts MeasureDataInfo to and from JSON with Json.NET, writing enums as names and the
 * struct-keyed dictionary through DictionaryJsonConverter. The file overload writes the indented
 * text as UTF-8 bytes. Both read methods log failures and return null rather than throwing.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Alsaren.IUS.Common.Log;
using Alsaren.IUS.Common.Utilities;
using Alsaren.vCloud.Report.JsonConverters;

namespace Alsaren.vCloud.Report.Models
{
    public class MeasureDataSerializer
    {
        public static string Serialize(MeasureDataInfo measureDataInfo, bool indented = true)
        {
            // These settings must match the ones in Deserialize; changing a converter on only one
            // side would leave saved files unreadable.
            var settings = new JsonSerializerSettings
            {
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                Converters = new List<JsonConverter> { new StringEnumConverter(), new DictionaryJsonConverter<MeasureTagMatchInfo, string[]>() }
            };

            return JsonConvert.SerializeObject(measureDataInfo, indented ? Formatting.Indented : Formatting.None, settings);
        }

        public static void Serialize(string filePath, MeasureDataInfo measureDataInfo)
        {
            // Files are always written with indented formatting, because this calls Serialize with
            // its default.
            var contentBytes = new System.Text.UTF8Encoding().GetBytes(Serialize(measureDataInfo));
            FileHelper.SaveFile(filePath, contentBytes);
        }

        public static MeasureDataInfo Deserialize(string jsonStr)
        {
            try
            {
                var settings = new JsonSerializerSettings
                {
                    ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                    Converters = new List<JsonConverter> { new StringEnumConverter(), new DictionaryJsonConverter<MeasureTagMatchInfo, string[]>() }
                };
                return JsonConvert.DeserializeObject<MeasureDataInfo>(jsonStr, settings);
            }
            catch (Exception exception)
            {
                // Any parse or conversion error is logged, and callers get null instead of an
                // exception.
                Logger.WriteLineError(string.Format("Deserialize measure data info error {0}", exception));
                return null;
            }
        }

        public static MeasureDataInfo DeserializeFromFile(string filePath)
        {
            try
            {
                // A missing file returns null without logging.
                if (System.IO.File.Exists(filePath))
                {
                    return Deserialize(System.IO.File.ReadAllText(filePath));
                }
            }
            catch (Exception e)
            {
                Logger.WriteLineError(string.Format("Deserialize measure data info error {0}", e));
            }
            return null;
        }
    }
}
