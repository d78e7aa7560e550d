/*
 * Abstract base for inline elements that carry text, holding font, color, background and line
 * settings. FontStyles and FontColor raise change events only when the assigned value differs, by
 * list reference and by Equals respectively, while the other properties are plain.
 * InitializeCloneTextElement gives a clone its own style list. UpdateElementProperty shares the
 * source's list, so a later in-place change to it reaches both elements without any event.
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
    public abstract class TextElement :
        InlineElement,
        ITextElement
    {
        private RTColor _fontColor;
        private List<RTFontStyle> _fontStyles;

        protected TextElement(IElement parent) : base(parent)
        {
            // Defaults are a line length of 5, size 10.5, a fixed font name, no styles, white
            // background and vertical centring.
            LineLength = 5;
            FontSize = 10.5;
            FontName = "宋体";
            FontStyles = new List<RTFontStyle>();
            // The field is set directly, so construction raises no color change.
            _fontColor = RTColor.Black;
            Background = RTColor.White;
            VerticalAlignment = VerticalLayout.Center;
        }

        [DataMember]
        public string FontName { get; set; }

        [DataMember]
        public double FontSize { get; set; }

        [DataMember]
        public List<RTFontStyle> FontStyles
        {
            get => _fontStyles;
            set
            {
                // Only a different list instance raises the event, with the new list as sender.
                // Adding or removing styles in the current list raises nothing.
                if (!ReferenceEquals(_fontStyles, value))
                {
                    _fontStyles = value;
                    OnFontStylesChanged?.Invoke(_fontStyles, EventArgs.Empty);
                }
            }
        }

        [DataMember]
        public RTColor FontColor
        {
            get => _fontColor;
            set
            {
                // Equals decides: assigning an equal color does nothing, while any other color
                // raises the event with the new color as sender.
                if (!_fontColor.Equals(value))
                {
                    _fontColor = value;
                    OnFontColorChanged?.Invoke(_fontColor, EventArgs.Empty);
                }
            }
        }

        [DataMember]
        public RTColor Background { get; set; }

        [DataMember]
        public int LineLength { get; set; }

        [DataMember]
        public double LineWidth { get; set; }

        [DataMember]
        public bool TextWrap { get; set; }

        public event EventHandler OnFontColorChanged;

        public event EventHandler OnFontStylesChanged;

        protected void InitializeCloneTextElement(ITextElement element)
        {
            InitializeCloneElement(element);
            element.FontName = FontName;
            element.FontSize = FontSize;
            // ToList gives the clone its own style list.
            element.FontStyles = FontStyles.ToList();
            element.FontColor = FontColor;
            element.Background = Background;
            element.LineLength = LineLength;
            element.LineWidth = LineWidth;
            element.TextWrap = TextWrap;
        }

        public override void UpdateElementProperty(IElement element)
        {
            if (element is TextElement textElement)
            {
                FontName = textElement.FontName;
                FontSize = textElement.FontSize;
                // This shares the source's list, and the event fires only if it is a different
                // instance from the current one.
                FontStyles = textElement.FontStyles;
                FontColor = textElement.FontColor;
                Background = textElement.Background;
                LineLength = textElement.LineLength;
                LineWidth = textElement.LineWidth;
                TextWrap = textElement.TextWrap;
                // Shared element fields are copied last, after the text settings.
                base.UpdateElementProperty(textElement);
            }
        }
    }
}
