/*
 * Gives each implementing report element a settable string Id.
 */
namespace Alsaren.vCloud.Report.Interfaces
{
    public interface IReportElement
    {
        string Id { get; set; }
    }
}
