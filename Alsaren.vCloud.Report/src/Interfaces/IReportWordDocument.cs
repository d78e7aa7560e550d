using System;

namespace Alsaren.vCloud.Report.Interfaces
{
    /// <summary>
    /// A Word document built from a report; the report service hands it out and the caller
    /// disposes it.
    /// </summary>
    public interface IReportWordDocument : IDisposable
    {
    }
}
