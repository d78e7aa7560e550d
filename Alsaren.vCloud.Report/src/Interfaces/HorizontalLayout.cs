/*
 * Horizontal placement choices for an element; data-contract serialization writes each choice
 * under its member name, so renaming one changes stored data.
 */
using System.Runtime.Serialization;

namespace Alsaren.vCloud.Report.Interfaces
{
    [DataContract(Namespace = "")]
    public enum HorizontalLayout
    {
        [EnumMember]
        Left,

        [EnumMember]
        Center,

        [EnumMember]
        Right,

        [EnumMember]
        Stretch
    }
}
