/*
 * Models a text element whose value the user fills in. It adds only IsReadOnly to TextElement,
 * starts from an empty TextElementValue, and its clone and update copy IsReadOnly on top of the
 * shared text element state.
 */
using System;
using Newtonsoft.Json;
using Alsaren.vCloud.Report.Interfaces;
using Alsaren.vCloud.Report.Utilities;
using System.Runtime.Serialization;

namespace Alsaren.vCloud.Report.Models
{
    [Serializable]
    [JsonObject]
    [DataContract(IsReference = true, Namespace = "")]

	public class InputText : TextElement, IInputText
    {
        [DataMember]
        public bool IsReadOnly { get; set; }

        public InputText(IElement parent)
            : base(parent)
        {
            ElementType = ElementType.InputText;
        }

        public IElementValue GetDefaultValue()
        {
            return new TextElementValue(string.Empty);
        }

        public override IElement Clone()
        {
            InputText cloned = new InputText(null);
            InitializeCloneTextElement(cloned);
            cloned.IsReadOnly = IsReadOnly;
            return cloned;
        }

        public override void UpdateElementProperty(IElement element)
        {
            var inputText = element as InputText;
            // An element that is not an InputText is ignored, including its base text properties.
            if (inputText != null)
            {
                IsReadOnly = inputText.IsReadOnly;
                base.UpdateElementProperty(inputText);
            }
        }
	}
}
