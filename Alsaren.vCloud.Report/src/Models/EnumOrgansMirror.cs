/*
 * Organ choices, with Null and NotSpecified kept as separate members.
 */
namespace Alsaren.vCloud.Report.Models
{
    public enum EnumOrgansMirror
    {
        Null,
        NotSpecified,
        Breast,
        Abdomen,
        Liver,
        Cholecyst
    }
}
