/*
 * A vertical multi-select text element that holds its option strings and a read-only flag, and can
 * clone itself or copy these properties from another instance of the same type.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Alsaren.vCloud.Report.Interfaces;
using System.Linq;
using Newtonsoft.Json;

namespace Alsaren.vCloud.Report.Models {
    [Serializable]
    [DataContract(IsReference = true,Namespace = "")]
    [JsonObject]
    public class MultiSelectedVertical : TextElement , IMultiSelected {

        [DataMember]
        public bool IsReadOnly { get; set; }
        private List<string> _items;
        [DataMember]
        public List<string> Items
        {
            get { return _items; }
            set
            {
                _items = value;
            }
        }
        [DataMember]
        public SelectorDisplayStyle DisplayStyle { get; set; }
        public MultiSelectedVertical(IElement parent):base(parent) {
            ElementType = ElementType.MultiSelectedVertical;
            Items = new List<string>();
        }

        public IElementValue GetDefaultValue()
        {
            // Starts as an empty selection list.
            return new StringListElementValue(new List<TextElementValue>());
        }

        public override IElement Clone()
        {
            var element = new MultiSelectedVertical(null);
            InitializeCloneTextElement(element);
            element.IsReadOnly = IsReadOnly;
            // The clone gets its own copy of the item list, so editing one list does not affect
            // the other.
            element.Items = Items.ToList();
            return element;
        }
        public override void UpdateElementProperty(IElement element)
        {
            // Any element that is not a MultiSelectedVertical is ignored, including its base
            // properties.
            if(element is MultiSelectedVertical ele)
            {
                IsReadOnly = ele.IsReadOnly;
                // The list object is shared with the source here, not copied.
                Items = ele.Items;
                base.UpdateElementProperty(ele);
            }
        }
    }
    
}
