/*
 * Kinds of element tag, General or DiagnosticEntry; data-contract serialization writes each one
 * under its member name.
 */
using System.Runtime.Serialization;

namespace Alsaren.vCloud.Report.Interfaces
{
    [DataContract(Namespace = "")]
    public enum ElementTagType
    {
        [EnumMember]
        General,

        [EnumMember]
        // ReSharper disable once ReviewBeforePublish.RequiresReview
        DiagnosticEntry
    }
}
