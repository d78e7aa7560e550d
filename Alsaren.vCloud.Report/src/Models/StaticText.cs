/*
 * Fixed text element whose default text is a translated string, and setting Text keeps LineLength
 * equal to the text length. IgnoreUndo is true except while UpdateElementProperty copies from
 * another static text, and it is excluded from JSON.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Alsaren.IUS.Common.Utilities;
using Alsaren.vCloud.Report.Interfaces;

namespace Alsaren.vCloud.Report.Models
{
    [Serializable]
    [JsonObject]
    [DataContract(IsReference = true, Namespace = "")]
    public class StaticText :
        TextElement,
        IStaticText
    {
        private string _text;

        public StaticText(IElement parent) :
            base(parent)
        {
            IgnoreUndo = true;
            ElementType = ElementType.StaticText;
            Text = TranslateHelper.Translate("DefaultStaticTextValue");
        }

        public event EventHandler OnTextChanged;

        [JsonIgnore]
        public bool IgnoreUndo { get; set; }

        [DataMember]
        public string Text
        {
            get => _text;
            set
            {
                if (_text != value)
                {
                    _text = value;
                    // "Total" gives a LineLength of 5, while null or empty text gives 0. Assigning
                    // the same text again does not recompute it.
                    LineLength = string.IsNullOrEmpty(_text) ? 0 : _text.Length;
                }
            }
        }

        public override IElement Clone()
        {
            var StaticText = new StaticText(null);
            InitializeCloneTextElement(StaticText);
            // Text is set after the shared copy, so when it differs from the constructor's
            // translated default, the setter recomputes LineLength from it.
            StaticText.Text = Text;
            return StaticText;
        }

        public override void UpdateElementProperty(IElement element)
        {
            if (element is StaticText StaticText)
            {
                IgnoreUndo = false;
                // The base update that follows copies LineLength from the source, so the final
                // value is the source's even when Text was unchanged.
                Text = StaticText.Text;
                base.UpdateElementProperty(StaticText);
                IgnoreUndo = true;
            }
        }
    }
}
