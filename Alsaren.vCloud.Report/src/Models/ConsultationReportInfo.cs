/*
 * Turns an existing ReportInfo into this subtype, sharing the source's id, template, tag list and
 * quality fields.
 */
using Alsaren.vCloud.Report.Interfaces;

namespace Alsaren.vCloud.Report.Models
{
    public class ConsultationReportInfo : ReportInfo
    {
        public ConsultationReportInfo() : base()
        {
            
        }
        public ConsultationReportInfo(ReportInfo reportInfo)
        {
            Id = reportInfo.Id;
            Template = reportInfo.Template;
            CustomTagList = reportInfo.CustomTagList;
            QualifiedState = reportInfo.QualifiedState;
            QualityType = reportInfo.QualityType;
            // The implicitly called base constructor has already created an empty ElementValues
            // dictionary, so the entries are added to it and the source dictionary is not shared.
            foreach (var elementValue in reportInfo.ElementValues)
            {
                ElementValues.Add(elementValue.Key, elementValue.Value);
            }
        }
    }
}
