/*
 * Formatting contract for inline text: font name, size, styles, colour, background, line length
 * and width, and wrapping. Events signal changes to the styles and the colour.
 */
using System;
using System.Collections.Generic;

namespace Alsaren.vCloud.Report.Interfaces
{
    public interface ITextElement : IInLineElemnt
    {
        event EventHandler OnFontStylesChanged;
        event EventHandler OnFontColorChanged;

        string FontName { get; set; }
        double FontSize { get; set; }
        List<RTFontStyle> FontStyles { get; set; }
        RTColor FontColor { get; set; }

        RTColor Background { get; set; }
        int LineLength { get; set; }
        double LineWidth { get; set; }
        bool TextWrap { get; set; }
    }
}
