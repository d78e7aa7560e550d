/*
 * Enumerations for report layout, image scaling, font styles, page numbering and selector display.
 * Each is marked for data contract serialization with an empty namespace, so renaming a member
 * changes what gets written and read.
 */
using System.Runtime.Serialization;

namespace Alsaren.vCloud.Report.Interfaces
{
    [DataContract(Namespace = "")]
    public enum WidthTypeEnum
    {
        [EnumMember]
        MinValue = 0,
        [EnumMember]
        FixedValue = 1

    }
    [DataContract(Namespace = "")]
    public enum VerticalLayout
    {
        [EnumMember]
        Top = 0,
        [EnumMember]
        Center = 1,
        [EnumMember]
        Bottom = 2,
        [EnumMember]
        Stretch = 3
    }
    [DataContract(Namespace = "")]
    public enum ImageStretch
    {
        [EnumMember]
        None = 0,
        [EnumMember]
        Fill = 1,
        [EnumMember]
        Uniform = 2,
        [EnumMember]
        UniformToFill = 3
    }
    /// <summary>
    /// These are single values, not bit flags; ITextElement keeps a List of them so that several
    /// styles can apply at once.
    /// </summary>
    [DataContract(Namespace = "")]
    public enum RTFontStyle
    {
        [EnumMember]
        Regular,
        [EnumMember]
        Bold,
        [EnumMember]
        Italic,
        [EnumMember]
        Underline,
        [EnumMember]
        Strikeout
    }
    [DataContract(Namespace = "")]
    public enum PageNumberStyle
    {
        [EnumMember]
        Number,
        [EnumMember]
        NumberAndTotalNumber
    }
    [DataContract(Namespace = "")]
    public enum SelectorDisplayStyle
    {
        [EnumMember]
        OnlyShowSelectedItem,
        [EnumMember]
        ShowAllItems,
        /// <summary>
        /// All items as check boxes, one under another.
        /// </summary>
        [EnumMember]
        CheckBoxV
    }
}
