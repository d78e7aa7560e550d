using System.ComponentModel;

namespace Alsaren.vCloud.Report.Models
{
    /// <summary>
    /// Has no DataContract attributes, unlike the report enums.
    /// </summary>
    public enum CustomTagEnumeration
    {
        Group = 0,
        Lable = 1
    }

    public enum MeasureResultType
    {
        /// <summary>
        /// The Description text matches the member name.
        /// </summary>
        [Description("Statistical")]
        Statistical = 0,
        [Description("Measures")]
        Measures = 1,
        /// <summary>
        /// The computed part of a result, the text from its first '['.
        /// </summary>
        [Description("Compute")]
        Compute = 2,
    }
}
