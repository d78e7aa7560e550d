namespace Alsaren.vCloud.Report.Interfaces
{
    /// <summary>
    /// Converts templates to and from storage; DeSerialize reads from a file path only.
    /// </summary>
    public interface IReportTemplateSerializer
    {
        void Serialize(string filePath, IReportTemplateDocument reportTemplateDocument);
        /// <summary>
        /// Returns the serialized form as a string instead of writing a file.
        /// </summary>
        string GetSerializeJson(IReportTemplateDocument reportTemplateDocument);
        IReportTemplateDocument DeSerialize(string filePath);
    }
}
