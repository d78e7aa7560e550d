/*
 * Saves and loads report template documents as XML through a single DataContractSerializer built
 * in the static constructor. Its known types are the public, non-interface types in this assembly
 * that implement IReportElement, so those element types round-trip without being registered by
 * hand. The file-path overloads open or create the file and pass the stream to the stream
 * overloads. Writing stamps the current template version first, and reading logs any failure and
 * returns null.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Reflection;
using System.Runtime.Serialization;
using Alsaren.IUS.Common.Log;
using Alsaren.vCloud.Report.Interfaces;

namespace Alsaren.vCloud.Report.Models
{
    public class ReportTemplateDataContractSerializer : IReportTemplateSerializer
    {
        static ReportTemplateDataContractSerializer()
        {
            // A new element type is only serializable if it is public in this assembly and
            // implements IReportElement.
            var knownTypes = Assembly.GetExecutingAssembly().GetExportedTypes()
                .Where(x => !x.IsInterface)
                .Where(x => !x.IsGenericTypeDefinition)
                .Where(x => typeof(IReportElement).IsAssignableFrom(x));

            // The root element is named ReportTemplateDocument with an empty namespace.
            Serializer = new DataContractSerializer(typeof(ReportTemplateDocument),
                "ReportTemplateDocument",
                "",
                knownTypes);
                              
            WriterSettings = new XmlWriterSettings
            {
                Indent = true,
                OmitXmlDeclaration = true
            };
        }

        public IReportTemplateDocument DeSerialize(string filePath)
        {
            using (var stream = File.OpenRead(filePath))
            {
                return DeSerialize(stream);
            }
        }
        public string GetSerializeJson(IReportTemplateDocument reportTemplateDocument)
        {
            return "";
        }

        public void Serialize(string filePath, IReportTemplateDocument reportTemplateDocument)
        {
            using (var stream = File.Create(filePath))
            {
                Serialize(stream, reportTemplateDocument);
            }
        }

        public void Serialize(Stream stream, IReportTemplateDocument reportTemplateDocument)
        {
            // The caller's document is changed in place before it is written.
            reportTemplateDocument.Version = ReportTemplateVersion.GetReportTemplateVersion();
            using (var xmlWrtier =XmlWriter.Create(stream, WriterSettings))
            {
                Serializer.WriteStartObject(xmlWrtier, reportTemplateDocument);
                // Declaring the arrays prefix on the root lets nested collection items share it
                // instead of repeating the namespace declaration.
                xmlWrtier.WriteAttributeString("xmlns", "arrays", null, "http://schemas.microsoft.com/2003/10/Serialization/Arrays");
                Serializer.WriteObjectContent(xmlWrtier, reportTemplateDocument);
                Serializer.WriteEndObject(xmlWrtier);
            }
        }

        public IReportTemplateDocument DeSerialize(Stream stream)
        {
          
            try
            {
                // Malformed XML, an unexpected root or a failed cast all end in the catch below.
                return (IReportTemplateDocument)Serializer.ReadObject(stream);
            }
            catch (Exception exp)
            {
                Logger.WriteLineError(string.Format("Deserialize report template document error {0}", exp));
                return null;
            }
        }

        private static readonly DataContractSerializer Serializer;
        private static readonly XmlWriterSettings WriterSettings;
    }
}
