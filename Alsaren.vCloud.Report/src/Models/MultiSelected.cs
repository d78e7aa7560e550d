/*
 * A multi-select text element that holds its option strings, a read-only flag and a display style,
 * and can clone itself or copy these properties from another instance of the same type.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Alsaren.vCloud.Report.Interfaces;
using Newtonsoft.Json;
using Alsaren.IUS.Common.Interfaces;
using System.Linq;
namespace Alsaren.vCloud.Report.Models
{
    [Serializable]
    [DataContract(IsReference = true, Namespace = "")]
    [JsonObject]
    public class MultiSelected : TextElement, IMultiSelected
    {
        private SelectorDisplayStyle _displayStyle;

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
        public MultiSelected(IElement parent) : base(parent)
        {
            // New instances show only the selected item until a caller changes the style.
            DisplayStyle = SelectorDisplayStyle.OnlyShowSelectedItem;
            ElementType = ElementType.MultiSelected;
            Items = new List<string>();
        }

        public IElementValue GetDefaultValue()
        {
            // The default value is an empty selection list, not null.
            return new StringListElementValue(new List<TextElementValue>());
        }

        public override IElement Clone()
        {
            var element = new MultiSelected(null);
            InitializeCloneTextElement(element);
            element.IsReadOnly = IsReadOnly;
            // ToList gives the clone its own item list, so later edits to either list stay
            // separate.
            element.Items = Items.ToList();
            element.DisplayStyle = DisplayStyle;
            return element;
        }
        public override void UpdateElementProperty(IElement element)
        {
            // Elements of any other type are ignored, and their base properties are not copied
            // either.
            if (element is MultiSelected ele)
            {
                IsReadOnly = ele.IsReadOnly;
                // Unlike Clone, this shares the source's list object instead of copying it.
                Items = ele.Items;
                DisplayStyle = ele.DisplayStyle;
                base.UpdateElementProperty(ele);
            }
        }
    }
}
