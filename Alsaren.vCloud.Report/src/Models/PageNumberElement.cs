/*
 * A text element that stands for a page number and carries the style used to show it; cloning and
 * property copying carry that style along with the base text properties.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Alsaren.vCloud.Report.Interfaces;

namespace Alsaren.vCloud.Report.Models
{
    [Serializable]
    [DataContract(IsReference = true, Namespace = "")]
    [JsonObject]
    public class PageNumberElement : TextElement, IPageNumberElement
    {
        [DataMember]
        public PageNumberStyle PageNumberStyle { get; set; }

        public PageNumberElement(IElement parent) : base(parent)
        {
            ElementType = ElementType.PageNumber;
        }

        public override IElement Clone()
        {
            var pageNumberElementClone = new PageNumberElement(null);
            // The base text properties are copied first, then the page number style.
            InitializeCloneTextElement(pageNumberElementClone);
            pageNumberElementClone.PageNumberStyle = PageNumberStyle;
            return pageNumberElementClone;
        }

        public override void UpdateElementProperty(IElement element)
        {
            // Other element types are ignored entirely.
            if (element is PageNumberElement e)
            {
                PageNumberStyle = e.PageNumberStyle;
                base.UpdateElementProperty(e);
            }
        }
    }
}
