/*
 * Carries measured values for one report template and measure result, keyed by MeasureTagMatchInfo
 * with an array of strings per key.
 */
using System.Collections.Generic;

namespace Alsaren.vCloud.Report.Models
{
    public class MeasureDataInfo
    {
        public string ReportTemplateId { get; set; }

        public string MeasureResultsId { get; set; }

        public Dictionary<MeasureTagMatchInfo, string[]> MeasureElementValues { get; set; }
    }
}
