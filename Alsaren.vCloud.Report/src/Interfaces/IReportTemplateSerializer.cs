using System.IO;

namespace Alsaren.vCloud.Report.Interfaces
{
    /// <summary>
    /// Converts templates to and from storage: a file path or a caller's stream.
    /// </summary>
    public interface IReportTemplateSerializer
    {
        void Serialize(string filePath, IReportTemplateDocument reportTemplateDocument);
        /// <summary>
        /// Returns the serialized form as a string instead of writing a file.
        /// </summary>
        string GetSerializeJson(IReportTemplateDocument reportTemplateDocument);
        IReportTemplateDocument DeSerialize(string filePath);
        void Serialize(Stream stream, IReportTemplateDocument reportTemplateDocument);
        IReportTemplateDocument DeSerialize(Stream stream);
    }
}
