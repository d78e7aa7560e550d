// Stand-in for Syncfusion DocIO, a paid package that is not served here: the enums and format
// objects that ReportService sets. They store what is set; the stand-in renderer reads them back.
using Syncfusion.Drawing;

namespace Syncfusion.DocIO
{
    /// <summary>
    /// This stub defines only the page and page count fields, while Syncfusion's FieldType names
    /// many more kinds of field, such as dates and merge fields.
    /// </summary>
    public enum FieldType
    {
        FieldPage,
        FieldNumPages
    }

    public enum LineDashing
    {
        Solid,
        Dash,
        Dot,
        DashDot,
        DashDotDot
    }
}

namespace Syncfusion.DocIO.DLS
{
    public enum BorderStyle
    {
        None,
        Single,
        Double,
        Dot,
        DashSmallGap,
        DotDash,
        DotDotDash
    }

    public enum HorizontalAlignment
    {
        Left,
        Center,
        Right,
        Justify
    }

    public enum VerticalAlignment
    {
        Top,
        Middle,
        Bottom
    }

    public enum RowAlignment
    {
        Left,
        Center,
        Right
    }

    public enum ShapeHorizontalAlignment
    {
        None,
        Left,
        Center,
        Right
    }

    public enum ShapeVerticalAlignment
    {
        None,
        Top,
        Center,
        Bottom
    }

    public enum TableRowHeightType
    {
        AtLeast,
        Exactly
    }

    public enum PageOrientation
    {
        Portrait,
        Landscape
    }

    public enum BackgroundType
    {
        NoBackground,
        Color
    }

    /// <summary>
    /// Only CheckBox is defined in this stub; Syncfusion's ContentControlType also names other
    /// kinds, such as rich text, plain text, picture and drop-down list.
    /// </summary>
    public enum ContentControlType
    {
        CheckBox
    }

    /// <summary>
    /// Only Arabic numbering is defined here, while Syncfusion's PageNumberStyle also offers Roman
    /// and letter styles.
    /// </summary>
    public enum PageNumberStyle
    {
        Arabic
    }

    /// <summary>
    /// How a table cell takes part in a merge: ApplyHorizontalMerge and ApplyVerticalMerge mark the
    /// first cell Start and the ones it covers Continue.
    /// </summary>
    public enum CellMerge
    {
        None,
        Start,
        Continue
    }

    public class Border
    {
        public BorderStyle BorderType { get; set; }
        public float LineWidth { get; set; } = 0.5f;
        public Color Color { get; set; } = Color.Black;
    }

    public class Borders
    {
        public Border Left { get; } = new Border();
        public Border Top { get; } = new Border();
        public Border Right { get; } = new Border();
        public Border Bottom { get; } = new Border();

        /// <summary>
        /// Setting one of these sets it on all four sides.
        /// </summary>
        public BorderStyle BorderType
        {
            set => ForEach(x => x.BorderType = value);
        }

        public float LineWidth
        {
            set => ForEach(x => x.LineWidth = value);
        }

        public Color Color
        {
            set => ForEach(x => x.Color = value);
        }

        private void ForEach(System.Action<Border> action)
        {
            action(Left);
            action(Top);
            action(Right);
            action(Bottom);
        }
    }

    public class Paddings
    {
        public float Left { get; set; } = 5.4f;
        public float Top { get; set; }
        public float Right { get; set; } = 5.4f;
        public float Bottom { get; set; }

        public float All
        {
            set => Left = Top = Right = Bottom = value;
        }
    }

    public class WCharacterFormat
    {
        public string FontName { get; set; } = "Times New Roman";
        public float FontSize { get; set; } = 10;
        public bool Bold { get; set; }
        public bool Italic { get; set; }
        public bool Strikeout { get; set; }
        public UnderlineStyle UnderlineStyle { get; set; }
        public Color TextColor { get; set; } = Color.Black;
        public short LocaleIdFarEast { get; set; }
    }

    public class WParagraphFormat
    {
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public float LeftIndent { get; set; }
        public float BeforeSpacing { get; set; }
        public float AfterSpacing { get; set; }
        public bool Keep { get; set; }
        public bool KeepFollow { get; set; }
    }

    public class RowFormat
    {
        public Borders Borders { get; } = new Borders();
        public Paddings Paddings { get; } = new Paddings();
        public RowAlignment HorizontalAlignment { get; set; }
        public float LeftIndent { get; set; }
        public float CellSpacing { get; set; }
        public bool IsBreakAcrossPages { get; set; } = true;
    }

    public class CellFormat
    {
        public Borders Borders { get; } = new Borders();
        public Color BackColor { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }
        public CellMerge HorizontalMerge { get; set; }
        public CellMerge VerticalMerge { get; set; }
    }

    public class WPageSetup
    {
        public SizeF PageSize { get; set; } = new SizeF(612, 792);
        public PageOrientation Orientation { get; set; }
        public MarginsF Margins { get; set; } = new MarginsF(72, 72, 72, 72);
        public bool RestartPageNumbering { get; set; }
        public int PageStartingNumber { get; set; } = 1;
        public PageNumberStyle PageNumberStyle { get; set; }
        public float HeaderDistance { get; set; } = 36;
        public float FooterDistance { get; set; } = 36;

        /// <summary>
        /// The width between the left and right margins.
        /// </summary>
        internal float ClientWidth => PageSize.Width - Margins.Left - Margins.Right;
    }

    public class MarginsF
    {
        public float Left { get; set; }
        public float Top { get; set; }
        public float Right { get; set; }
        public float Bottom { get; set; }

        public MarginsF(float left, float top, float right, float bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }
    }

    public class Background
    {
        public BackgroundType Type { get; set; }
        public Color Color { get; set; }
    }

    public class LineFormat
    {
        public LineDashing DashStyle { get; set; }
    }

    public class CheckBoxState
    {
        public string Font { get; set; }
        public string Value { get; set; }
    }

    public class ContentControlProperties
    {
        public bool IsChecked { get; set; }
        public CheckBoxState CheckedState { get; set; }
    }

    public class SubstituteFontEventArgs : System.EventArgs
    {
        public string OriginalFontName { get; }
        public string AlternateFontName { get; set; }

        public SubstituteFontEventArgs(string originalFontName)
        {
            OriginalFontName = originalFontName;
            AlternateFontName = originalFontName;
        }
    }

    public delegate void SubstituteFontEventHandler(object sender, SubstituteFontEventArgs args);

    public class FontSettings
    {
        /// <summary>
        /// Raised by the renderer for a font that is not installed, so the handler can name
        /// another.
        /// </summary>
        public event SubstituteFontEventHandler SubstituteFont;

        internal string Substitute(object sender, string fontName)
        {
            var args = new SubstituteFontEventArgs(fontName);
            SubstituteFont?.Invoke(sender, args);
            return args.AlternateFontName;
        }
    }
}
