/*
 * Reads and writes ReportInfo as DataContract XML through one shared serializer that the static
 * constructor builds once. Every string, file and stream overload goes through the stream methods;
 * failures while reading are logged and turned into null, while errors during writing propagate.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using Alsaren.IUS.Common.Log;
using Alsaren.vCloud.Report.Interfaces;
using Alsaren.vCloud.Report.Models;

namespace Alsaren.vCloud.Report.Models {
    public static class ReportDataContractSerializer {
        static ReportDataContractSerializer() {
            // Every exported concrete report element or element value type is registered as a
            // known type, so polymorphic members can be written and read back.
            var types = System.Reflection.Assembly.GetExecutingAssembly().GetExportedTypes()
                .Where(x => !x.IsInterface && !x.IsGenericTypeDefinition)
                .Where(x => typeof(IReportElement).IsAssignableFrom(x) || typeof(IElementValue).IsAssignableFrom(x));
            Serializer = new DataContractSerializer(typeof(ReportInfo),"ReportInfo", "", types);
            // Entitizing newlines keeps line breaks inside text values intact through the indented
            // output.
            WriterSettings = new XmlWriterSettings {Indent = true, NewLineHandling = NewLineHandling.Entitize,OmitXmlDeclaration = true};
        }

        private static readonly DataContractSerializer Serializer;

        private static readonly XmlWriterSettings WriterSettings;

        public static ReportInfo Deserialize(string jsonStr) {
            // The text is encoded as UTF-8 bytes and parsed by the XML serializer.
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(jsonStr))) {
                return DeSerialize(stream);
            }
        }

        public static ReportInfo DeSerialize(string filePath) {
            // Opening the file happens outside the try block, so a missing file throws instead of
            // returning null.
            using (var stream = File.OpenRead(filePath)) {
                return DeSerialize(stream);
            }
        }

        public static ReportInfo DeSerialize(Stream stream) {
            try {
                return (ReportInfo)Serializer.ReadObject(stream);
            }
            catch (Exception ex) {
                Logger.WriteLineError($"Deserialize report info error {ex}");
                return null;
            }
        }

        public static string Serialize(ReportInfo reportInfo, bool needLine = true) {
            using (var stream = new MemoryStream()) {
                Serialize(stream, reportInfo);
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        public static void Serialize(string filePath, ReportInfo reportInfo) {
            using (var stream = File.Create(filePath)) {
                Serialize(stream, reportInfo);
            }
        }


        public static void Serialize(Stream stream, ReportInfo reportInfo) {
            // Disposing the writer flushes it, and by default it leaves the caller's stream open.
            using (var writer = XmlWriter.Create(stream, WriterSettings)) {
                Serializer.WriteStartObject(writer, reportInfo);
                // The arrays prefix is declared once on the root, so nested collection entries in
                // that namespace can reuse it.
                writer.WriteAttributeString("xmlns", "arrays",null, "http://schemas.microsoft.com/2003/10/Serialization/Arrays");
                Serializer.WriteObjectContent(writer, reportInfo);
                Serializer.WriteEndObject(writer);
            }
        }
    }
}
