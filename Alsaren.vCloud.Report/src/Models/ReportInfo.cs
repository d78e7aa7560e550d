/*
 * Holds one report's data: its template, values keyed by ElementTag, per-fetus measurement values
 * keyed by MeasureTag, preview images, custom tags and quality fields. It can gather file images,
 * copy itself with cloned values, and fill the measurement slots with placeholder text taken from
 * the template.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Alsaren.vCloud.Report.Interfaces;
using Alsaren.IUS.Common.Interfaces;
using Newtonsoft.Json;

namespace Alsaren.vCloud.Report.Models
{
    [DataContract(IsReference = true, Namespace = "")]
    [JsonObject]
    public class ReportInfo : IFileStorage
    {
        [DataMember]
        public string Id { get; set; }
        [DataMember]
        public IReportTemplateDocument Template { get; set; }
        [DataMember]
        public Dictionary<ElementTag, IElementValue> ElementValues { get; set; }

        [DataMember]
        public Dictionary<ElementTag, Dictionary<MeasureTag, TextElementValue>> MeasureElementValues
        {
            get; set;
        }

        [DataMember]
        public List<ImageInfo> PreviewImages { get; set; }

        [DataMember]
        public List<string> CustomTagList { get; set; }
        [DataMember]
        public EnumOrgansMirror EnumOrgansMirror { get; set; }

        [DataMember]
        public DateTime UpdateTime { get; set; }
        [DataMember]
        public int QualifiedState { get; set; }
        [DataMember]
        public int QualityType { get; set; }
        public ReportInfo()
        {
            // Each new instance gets a fresh GUID, which Clone then overwrites to keep the source
            // id.
            Id = Guid.NewGuid().ToString();
            CustomTagList = new List<string>();
            ElementValues = new Dictionary<ElementTag, IElementValue>();
            // One empty measurement dictionary is created per fetus tag, so indexing by a fetus
            // tag in SimuMeasureTagValues finds an entry.
            MeasureElementValues = ElementTag.FetusTags.ToDictionary(x => x, x => new Dictionary<MeasureTag, TextElementValue>());
            PreviewImages = new List<ImageInfo>();
        }

        public IEnumerable<FileImageValue> GetAllFileImageValues()
        {
            // Direct file images come first, then those inside image-list values; other value
            // kinds are skipped.
            var imageValues = ElementValues.Values.OfType<FileImageValue>().ToList();
            var listImageValues = ElementValues.Values.OfType<ImageListElementValue>().SelectMany(v => v.Value).OfType<FileImageValue>();
            imageValues.AddRange(listImageValues);
            return imageValues;
        }

        public ReportInfo Clone()
        {
            var newInfo = new ReportInfo
            {
                Id = Id
            };
            // A null template stays null; otherwise the cast needs a ReportTemplateDocument and
            // throws InvalidCastException for anything else.
            if (Template != null)
                newInfo.Template = ((ReportTemplateDocument)Template).Clone();

            foreach (var elementValue in ElementValues)
            {
                newInfo.ElementValues.Add(elementValue.Key, elementValue.Value.Clone());
            }
            // The tag list is shared, not copied, so edits to it show in both instances.
            newInfo.CustomTagList = CustomTagList;
            newInfo.EnumOrgansMirror = EnumOrgansMirror;
            // Every measurement value is cloned for each fetus tag and measure tag.
            newInfo.MeasureElementValues = MeasureElementValues.ToDictionary(x => x.Key, x => Clone(x, x.Value));
            return newInfo;
        }
        private static Dictionary<MeasureTag, TextElementValue> Clone(KeyValuePair<ElementTag, Dictionary<MeasureTag, TextElementValue>> pair, Dictionary<MeasureTag, TextElementValue> value)
        {
            return value.ToDictionary(x => x.Key, y => (TextElementValue)y.Value.Clone());
        }

        public void SimuMeasureTagValues(Func<string, string> factoryIdTranslator)
        {
            var template = Template;

            // For each measure element, a placeholder is built from its tag's description, which
            // is obtained through factoryIdTranslator.
            foreach (var element in ReportTemplateDocumentHelper.GetTemplateMeasureElements(template))
            {
                var measureTag = element.MeasureTag;
                var descrption = measureTag.GetDescrption(factoryIdTranslator);
                var simuMeasureTag = new TextElementValue(descrption);

                // The same value object is stored under this measure tag for every fetus tag.
                ElementTag.FetusTags.ForEach(x => MeasureElementValues[x][measureTag] = simuMeasureTag);
                // The element is also restyled with a fixed font color and italic as its only font
                // style, which replaces any earlier styles.
                element.FontColor = new RTColor(255, 128, 128, 128);
                element.FontStyles.Clear();
                element.FontStyles.Add(RTFontStyle.Italic);
            }
        }
    }
}
