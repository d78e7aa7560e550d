/*
 * Border line styles numbered 0 to 6, with None = 0 as the type's default value.
 */
using System.Runtime.Serialization;

namespace Alsaren.vCloud.Report.Models
{
    [DataContract(Namespace = "")]
    public enum RTBorderStyle
    {
        [EnumMember]
        None = 0,
        [EnumMember]
        Solid = 1,
        [EnumMember]
        Dash = 2,
        [EnumMember]
        Dot = 3,
        [EnumMember]
        DashDot = 4,
        [EnumMember]
        DashDotDot = 5,
        [EnumMember]
        Double = 6
    }
}
