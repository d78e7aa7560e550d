/*
 * A Syncfusion WordDocument usable wherever IReportWordDocument is expected.
 */
namespace ReportService
{
    using Syncfusion.DocIO.DLS;
    using Alsaren.IUS.Common.IO;
    using Alsaren.vCloud.Report.Interfaces;

    public class ReportWordDocument : WordDocument, IReportWordDocument
    {
    }
}
