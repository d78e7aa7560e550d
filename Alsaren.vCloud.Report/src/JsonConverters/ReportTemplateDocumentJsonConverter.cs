/*
 * Builds a ReportTemplateDocument from JSON and accepts older files that lack Version, header and
 * footer sizes, or other optional settings. The whole token is loaded first and scalar fields are
 * read by key. Nested values such as padding, page size, tags and the customization sets are
 * turned back into text and deserialized separately. The header, body and footer block lists go
 * through BlockJsonConverter, and each block gets the document as its Parent before it is added to
 * its section.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Alsaren.vCloud.Report.Interfaces;
using Alsaren.vCloud.Report.Models;

namespace Alsaren.vCloud.Report.JsonConverters
{
    public class ReportTemplateDocumentJsonConverter : JsonConverter
    {
        /// <summary>
        /// Writing is a no-op, so serializing through this converter emits nothing for the
        /// document.
        /// </summary>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            JToken jo = JToken.ReadFrom(reader);

            // A JSON null or an empty string token prints as empty text, so either one yields a
            // null document.
            if (String.IsNullOrEmpty(jo.ToString()))
            {
                return null;
            }

            var document = new ReportTemplateDocument();

            // Id, Name, Author, PagePadding, PageSize, Tags, Header, Blocks and Footer are read
            // without null checks, so these keys must be present.
            document.Id = jo["Id"].ToString();

            // If the value is missing or does not parse, the property keeps whatever value the new
            // document starts with; UpdateTime below is handled the same way.
            if (Boolean.TryParse(jo["IsCustom"]?.ToString(), out bool isCustom))
            {
                document.IsCustom = isCustom;
            }

            if (DateTime.TryParse(jo["UpdateTime"]?.ToString(), out DateTime updateTime))
            {
                document.UpdateTime = updateTime;
            }

            //如果舊版本格式沒有Version則以1.0_1.5.0.8564轉換
            if (jo["Version"] == null || String.IsNullOrEmpty(jo["Version"].ToString()))
            {
                document.Version = "1.0_1.5.0.8564";
            }
            else
            {
                // Any non-empty Version is copied as text without validation.
                document.Version = jo["Version"].ToString();
            }

            document.Name = jo["Name"].ToString();
            document.Author = jo["Author"].ToString();

            // Nested objects are re-serialized and deserialized on their own, so the caller's
            // serializer settings do not apply to them.
            document.PagePadding = JsonConvert.DeserializeObject<RTThickness>(jo["PagePadding"].ToString());

            document.PageSize = JsonConvert.DeserializeObject<RTPageSize>(jo["PageSize"].ToString());

            //如果舊版本格式沒有Height則不設置
            if (jo["HeaderHeight"] != null && !string.IsNullOrEmpty(jo["HeaderHeight"].ToString()))
            {
                document.HeaderHeight = Convert.ToDouble(jo["HeaderHeight"].ToString());
            }
            else
            {
                // A missing height is explicitly set to null, while a missing distance below
                // leaves the document's own default in place.
                document.HeaderHeight = null;
            }

            if (jo["FooterHeight"] != null && !string.IsNullOrEmpty(jo["FooterHeight"].ToString()))
            {
                document.FooterHeight = Convert.ToDouble(jo["FooterHeight"].ToString());
            }
            else
            {
                document.FooterHeight = null;
            }

            if (jo["HeaderDistance"] != null && !string.IsNullOrEmpty(jo["HeaderDistance"].ToString()))
            {
                document.HeaderDistance = Convert.ToDouble(jo["HeaderDistance"].ToString());
            }

            if (jo["FooterDistance"] != null && !string.IsNullOrEmpty(jo["FooterDistance"].ToString()))
            {
                document.FooterDistance = Convert.ToDouble(jo["FooterDistance"].ToString());
            }
            // A missing key gives "", which deserializes to null, so the existing default is kept.
            document.BaseFontSize = JsonConvert.DeserializeObject<double?>(jo["BaseFontSize"]?.ToString() ?? "") ?? document.BaseFontSize;
            // A boolean token prints as "True" or "False", so it is lowered to the JSON literal
            // "true" or "false" before parsing.
            document.InvertColor = JsonConvert.DeserializeObject<bool?>(jo["InvertColor"]?.ToString().ToLower() ?? "") ?? document.InvertColor;

            Dictionary<string, ElementTag> tags = JsonConvert.DeserializeObject<Dictionary<string, ElementTag>>(jo["Tags"].ToString());
            // A null or empty tag map leaves document.Tags unchanged; otherwise each entry is
            // added to the document's existing collection.
            if (tags != null && tags.Any())
            {
                foreach (KeyValuePair<string, ElementTag> pair in tags)
                {
                    document.Tags.Add(pair.Key, pair.Value);
                }
            }

            string jsonCustomizeTranslation = jo["CustomizeTranslation"]?.ToString() ?? "";
            // Missing keys deserialize from "" to null, so these customization collections can be
            // null after reading.
            document.CustomizeTranslation = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(jsonCustomizeTranslation);

            string jsonCustomizeComments = jo["CustomizeComments"]?.ToString() ?? "";
            document.CustomizeComments = JsonConvert.DeserializeObject<HashSet<string>>(jsonCustomizeComments);

            string jsonCustomizeReportComments = jo["CustomizeReportComments"]?.ToString() ?? "";
            document.CustomizeReportComments = JsonConvert.DeserializeObject<HashSet<string>>(jsonCustomizeReportComments);

            string jsonCustomizeCalculations = jo["CustomizeCalculations"]?.ToString() ?? "";
            document.CustomizeCalculations = JsonConvert.DeserializeObject<HashSet<CustomizeCalculation>>(jsonCustomizeCalculations);

            // BlockJsonConverter is what turns each JSON entry into a concrete IBlockElement for
            // the three section lists.
            JsonSerializerSettings serializerSettings = new JsonSerializerSettings
            {
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                Converters = new List<JsonConverter>
                {
                    new BlockJsonConverter()
                }
            };

            var headers = JsonConvert.DeserializeObject<List<IBlockElement>>(jo["Header"].ToString(), serializerSettings);
            foreach (var header in headers)
            {
                // Each block is linked to the document before it is added, and list order is kept
                // within each section.
                header.Parent = document;
                document.AddHeaderBlock(header);
            }

            List<IBlockElement> blocks = JsonConvert.DeserializeObject<List<IBlockElement>>(jo["Blocks"].ToString(), serializerSettings);
            foreach (IBlockElement block in blocks)
            {
                block.Parent = document;
                document.AddBlock(block);
            }

            var footers = JsonConvert.DeserializeObject<List<IBlockElement>>(jo["Footer"].ToString(), serializerSettings);
            foreach (IBlockElement footer in footers)
            {
                footer.Parent = document;
                document.AddFooterBlock(footer);
            }

            return document;
        }

        public override bool CanConvert(Type objectType)
        {
            // Any type assignable to IReportTemplateDocument matches, but ReadJson always returns
            // a ReportTemplateDocument.
            return typeof(IReportTemplateDocument).IsAssignableFrom(objectType);
        }
    }
}
