/*
 * Describes an image grid block for a report template: a list of child elements plus layout and
 * display options that are saved through both DataContract and JSON. New instances start as a
 * centred, top-aligned grid of 2 columns by 4 rows with gaps on. Clone and UpdateElementProperty
 * copy only the grid's own options plus the shared element properties. Neither of them touches the
 * child element list. The default value is an empty image list, which matches the image-list
 * interface the class implements.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Alsaren.vCloud.Report.Interfaces;

namespace Alsaren.vCloud.Report.Models
{
    [Serializable]
    [DataContract(IsReference = true, Namespace = "")]
    [JsonObject]
    public class AtlasElement : Element, IBlockElement, IInputImageListElement
    {
        /// <summary>
        /// 圖片Element集合
        /// </summary>
        public IReadOnlyList<IElement> Elements { get; private set; }

        /// <summary>
        /// 圖片Element集合
        /// </summary>
        /// <remarks>
        /// 提供給DataContract的Property
        /// </remarks>
        [JsonIgnore]
        [DataMember]
        private List<IElement> DataContractElements
        {
            // Every read builds a new List copy for the serializer, so changing what the getter
            // returns never changes Elements. The setter stores the incoming list itself.
            get { return new List<IElement>(Elements); }
            set { Elements = value; }
        }

        /// <summary>
        /// column
        /// </summary>
        [DataMember]
        public int Column { get; set; }

        /// <summary>
        /// Row
        /// </summary>
        [DataMember]
        public int Row { get; set; }

        /// <summary>
        /// 有無框線
        /// </summary>
        [DataMember]
        public bool HasImageBorder { get; set; }

        /// <summary>
        /// 是否唯獨
        /// </summary>
        [DataMember]
        public bool IsReadOnly { get; set; }

        /// <summary>
        /// 透明背景
        /// </summary>
        [DataMember]
        public bool TransparentBackground { get; set; }

        /// <summary>
        /// 間隔
        /// </summary>
        [DataMember]
        public bool HasGap { get; set; }

        public AtlasElement(IReportElement parent)
            : base(parent)
        {
            // Starts empty, so Elements is never null on a newly built instance.
            this.Elements = new List<IElement>();
            this.ElementType = ElementType.AtlasElement;
            this.HorizontalAlignment = HorizontalLayout.Center;
            this.VerticalAlignment = VerticalLayout.Top;
            this.Column = 2;
            this.Row = 4;
            this.HasGap = true;
        }

        /// <summary>
        /// Copy
        /// </summary>
        public override IElement Clone()
        {
            // The clone has no parent and an empty Elements list; only the grid options and the
            // base properties are copied.
            var cloneElement = new AtlasElement(null);
            this.InitializeCloneElement(cloneElement);
            cloneElement.Row = this.Row;
            cloneElement.Column = this.Column;
            cloneElement.HasImageBorder = this.HasImageBorder;
            cloneElement.IsReadOnly = this.IsReadOnly;
            cloneElement.TransparentBackground = this.TransparentBackground;
            cloneElement.HasGap = this.HasGap;
            return cloneElement;
        }

        /// <summary>
        /// 取得預設的Element值
        /// </summary>
        public IElementValue GetDefaultValue()
        {
            // Each call returns a new, empty image list, so callers never share one default list.
            return new ImageListElementValue(new List<IImageElementValue>());
        }

        /// <summary>
        /// 更新屬性
        /// </summary>
        /// <param name="element">來源Element</param>
        public override void UpdateElementProperty(IElement element)
        {
            // If the source is not an AtlasElement, nothing is copied, not even the base
            // properties.
            var atlasElement = element as AtlasElement;
            if (atlasElement != null)
            {
                this.Row = atlasElement.Row;
                this.Column = atlasElement.Column;
                this.HasImageBorder = atlasElement.HasImageBorder;
                this.IsReadOnly = atlasElement.IsReadOnly;
                this.TransparentBackground = atlasElement.TransparentBackground;
                this.HasGap = atlasElement.HasGap;
                base.UpdateElementProperty(atlasElement);
            }
        }
    }
}
