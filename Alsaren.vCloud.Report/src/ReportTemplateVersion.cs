/*
 * Builds the template version string from the fixed template version and the version of the
 * assembly that holds this class, joined by an underscore.
 */
using System.Reflection;

namespace Alsaren.vCloud.Report
{
    public class ReportTemplateVersion
    {
        /// <summary>
        /// 最新報告中心樣板版本
        /// </summary>
        private const string LatestReportTemplateVersion = "1.1";

        /// <summary>
        /// 取得報告中心樣板版本
        /// </summary>
        /// <returns>報告中心樣板版本</returns>
        public static string GetReportTemplateVersion()
        {
            var version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            // The result is "1.1_" followed by the four-part assembly version.
            return string.Format("{0}_{1}", LatestReportTemplateVersion, version);
        }
    }
}
