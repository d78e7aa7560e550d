/*
 * Vertical variant of the single-choice text element, with the same item list, read-only flag and
 * display style, and empty text as default value. Its constructor does not set DisplayStyle, so a
 * new element starts at the enum's default value rather than showing only the selected item. Clone
 * and UpdateElementProperty copy the same fields as the horizontal variant, but they accept only
 * this type as source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Alsaren.vCloud.Report.Interfaces;

namespace Alsaren.vCloud.Report.Models
{
    [Serializable]
    [JsonObject]
    [DataContract(IsReference = true, Namespace = "")]
    public class SingleSelectedVertical :
        TextElement,
        ISingleSelected
    {
        private List<string> _items;

        [DataMember]
        public bool IsReadOnly { get; set; }

        [DataMember]
        public List<string> Items
        {
            get => _items;
            set => _items = value;
        }

        [DataMember]
        public SelectorDisplayStyle DisplayStyle { get; set; }

        /// <summary>
        ///     Construction function for data binding
        /// </summary>
        public SingleSelectedVertical(IElement parent) :
            base(parent)
        {
            ElementType = ElementType.SingleSelectedVertical;
            Items = new List<string>();
        }

        public IElementValue GetDefaultValue()
        {
            return new TextElementValue(string.Empty);
        }

        public override IElement Clone()
        {
            var selected = new SingleSelectedVertical(null);
            // Shared text fields are copied first, then the selector's own fields.
            InitializeCloneTextElement(selected);
            selected.IsReadOnly = IsReadOnly;
            // The clone gets its own item list.
            selected.Items = Items.ToList();
            selected.DisplayStyle = DisplayStyle;
            return selected;
        }

        public override void UpdateElementProperty(IElement element)
        {
            // A SingleSelected source is not accepted here even though both types implement
            // ISingleSelected, so such an update changes nothing.
            if (element is SingleSelectedVertical singleSelected)
            {
                IsReadOnly = singleSelected.IsReadOnly;
                // The update shares the source's Items list.
                Items = singleSelected.Items;
                DisplayStyle = singleSelected.DisplayStyle;
                base.UpdateElementProperty(singleSelected);
            }
        }
    }
}
