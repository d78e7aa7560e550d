/*
 * Single-choice text element that holds a list of item strings, a read-only flag and a display
 * style, which defaults to showing only the selected item. Its default value is empty text. Clone
 * gives the copy its own item list. UpdateElementProperty makes this element share the source's
 * list, so later changes to that list show in both.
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
    public class SingleSelected :
        TextElement,
        ISingleSelected
    {
        private SelectorDisplayStyle _displayStyle;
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
        public SingleSelected(IElement parent) :
            base(parent)
        {
            DisplayStyle = SelectorDisplayStyle.OnlyShowSelectedItem;
            ElementType = ElementType.SingleSelected;
            Items = new List<string>();
        }

        public IElementValue GetDefaultValue()
        {
            // The default value is empty text, not the first item.
            return new TextElementValue(string.Empty);
        }

        public override IElement Clone()
        {
            var selected = new SingleSelected(null);
            InitializeCloneTextElement(selected);
            selected.IsReadOnly = IsReadOnly;
            // ToList copies the items, so adding to or removing from the clone's list leaves this
            // element's list alone.
            selected.Items = Items.ToList();
            selected.DisplayStyle = DisplayStyle;
            return selected;
        }

        public override void UpdateElementProperty(IElement element)
        {
            // Only another SingleSelected is taken over; for any other type nothing changes, base
            // fields included.
            if (element is SingleSelected singleSelected)
            {
                IsReadOnly = singleSelected.IsReadOnly;
                // Assigns the source's list reference, not a copy.
                Items = singleSelected.Items;
                DisplayStyle = singleSelected.DisplayStyle;
                base.UpdateElementProperty(singleSelected);
            }
        }
    }
}
