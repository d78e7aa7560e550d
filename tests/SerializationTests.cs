/*
 * Checks that templates and reports come back unchanged after a round trip through the JSON and
 * DataContract serializers, by way of files, streams, strings and byte arrays. Template equality
 * is judged throughout by comparing `GetSerializeJson` output, so any property the JSON form drops
 * goes unchecked. `Template` widens the shared sample so that more property kinds get serialized,
 * and `Report` builds a report holding one value of each kind for `AssertValues` to compare. One
 * test writes an older-format JSON file by hand and checks how loading fills in the missing parts.
 * Each test gets its own temporary folder, which `Dispose` removes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Alsaren.vCloud.Report.Interfaces;
using Alsaren.vCloud.Report.Models;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    public class SerializationTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test writes into its own fresh
        /// folder and file names can repeat across tests.
        /// </summary>
        private readonly string _folder = Directory.CreateTempSubdirectory().FullName;

        public void Dispose()
        {
            // The recursive delete also removes the "sub" folder that the file test creates.
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Appends a vertical selector and a space to the body paragraph, so its elements run
        /// StaticText, InputText, SingleSelected, DateTimeElement, SingleSelectedVertical, Space at
        /// indexes 0 to 5. The tests below address them by those positions.
        /// </summary>
        private static ReportTemplateDocument Template()
        {
            var document = Samples.Template();
            // Header and footer blocks live in their own lists, so `Blocks` holds only the body
            // paragraph at 0 and the table at 1.
            var table = (RTTable)document.Blocks[1];
            // Going by the table tests, the arguments read as first row, last row, first column,
            // last column, so this joins rows 1 and 2 of column 1 into one cell with a row span of
            // 2.
            table.MergeCell(1, 2, 1, 1);
            table.GetCell(0, 0).Background = RTColor.LightGray;
            table.GetCell(0, 0).Borders.Bottom.BorderStyle = RTBorderStyle.Dash;
            table.AutoHide = true;
            var paragraph = (Paragraph)document.Blocks[0];
            var vertical = Samples.Add<SingleSelectedVertical>(paragraph);
            vertical.Items = new List<string> { "Yes", "No" };
            var space = Samples.Add<Space>(paragraph);
            space.SpaceWidth = 12;
            // Text elements read from JSON with no width get one from their length, so these
            // carry theirs already.
            foreach (var element in document.GetLogicalDescendants<TextElement>())
            {
                element.LineWidth = 60;
            }
            return document;
        }

        [Fact]
        public void TemplateJson_RoundTripsThroughFileStreamAndString()
        {
            var serializer = new ReportTemplateJsonSerializer();
            var document = Template();
            var json = serializer.GetSerializeJson(document);
            // The version is checked after serializing, so it is set by that point at the latest.
            Assert.StartsWith("1.1_", document.Version);

            // The "sub" folder does not exist yet, so `Save` has to create missing directories
            // before it writes.
            var path = Path.Combine(_folder, "sub", "template.json");
            document.Save(path, serializer);
            var fromFile = serializer.DeSerialize(path);
            // Re-serializing what was loaded and comparing the text shows that nothing was lost or
            // changed.
            Assert.Equal(json, serializer.GetSerializeJson(fromFile));
            using (var stream = File.OpenRead(path))
            {
                Assert.Equal(json, serializer.GetSerializeJson(serializer.DeSerialize(stream)));
            }
            var fromString = serializer.DeSerializeJson(json);
            Assert.Equal(json, serializer.GetSerializeJson(fromString));

            var table = (RTTable)fromString.Blocks[1];
            Assert.Equal(Samples.Layout((RTTable)document.Blocks[1]), Samples.Layout(table));
            // Parent links are not part of the JSON, so they must be rebuilt when the document is
            // read.
            Assert.Same(table, table.GetCell(0, 0).Parent);
            Assert.Same(fromString, table.Parent);
            Assert.Equal(RTColor.LightGray, table.GetCell(0, 0).Background);
            Assert.True(table.AutoHide);
            // The concrete subtype must survive deserialization, or index 4 would come back as
            // some other element type.
            Assert.IsType<SingleSelectedVertical>(fromString.Blocks[0].Elements[4]);
            Assert.Equal(ElementTag.PatientGender, fromString.Blocks[0].Elements[2].Tag);
            Assert.Equal(new[] { "Male", "Female" }, ((SingleSelected)fromString.Blocks[0].Elements[2]).Items);
            Assert.Equal(document.Tags.Keys, fromString.Tags.Keys);

            // Malformed input, whether a string or a stream, yields null instead of throwing.
            Assert.Null(serializer.DeSerializeJson("not json"));
            Assert.Null(serializer.DeSerializeJson("{ broken"));
            Assert.Null(serializer.DeSerialize(new MemoryStream(Encoding.UTF8.GetBytes("<xml/>"))));
        }

        [Fact]
        public void TemplateDataContract_RoundTripsThroughAFile()
        {
            var json = new ReportTemplateJsonSerializer();
            var serializer = new ReportTemplateDataContractSerializer();
            var document = Template();
            var path = Path.Combine(_folder, "template.xml");
            document.Save(path, serializer);
            // The file starts with the root element name, so this serializer writes XML, not JSON.
            Assert.StartsWith("<ReportTemplateDocument", File.ReadAllText(path));

            var loaded = (ReportTemplateDocument)serializer.DeSerialize(path);
            Assert.Equal(json.GetSerializeJson(document), json.GetSerializeJson(loaded));
            var table = (RTTable)loaded.Blocks[1];
            Assert.Same(table, table.GetCell(2, 2).Parent);
            // The lists are rebuilt with their change callbacks after loading.
            var added = 0;
            loaded.BlocksCollectionChanged += (s, e) => added++;
            loaded.AddBlock(Samples.Paragraph(loaded, "more"));
            Assert.Equal(1, added);
            // The DataContract serializer produces no JSON string and returns an empty one.
            Assert.Equal("", serializer.GetSerializeJson(document));
            // JSON text fed to the XML reader fails and is reported as null.
            Assert.Null(serializer.DeSerialize(new MemoryStream(Encoding.UTF8.GetBytes("{}"))));
        }

        [Fact]
        public void Template_SavesToAndLoadsFromAStreamWithEitherSerializer()
        {
            var json = new ReportTemplateJsonSerializer();
            var document = Template();
            foreach (var serializer in new IReportTemplateSerializer[] { json, new ReportTemplateDataContractSerializer() })
            {
                using (var stream = new MemoryStream())
                {
                    document.Save(stream, serializer);
                    // `Save` leaves the stream positioned at its end, so without rewinding, `Load`
                    // would find nothing to read.
                    stream.Position = 0;
                    var loaded = ReportTemplateDocument.Load(stream, serializer);
                    Assert.Equal(json.GetSerializeJson(document), json.GetSerializeJson(loaded));
                }
                // Unreadable bytes give null for both serializers.
                Assert.Null(ReportTemplateDocument.Load(new MemoryStream(Encoding.UTF8.GetBytes("neither")), serializer));
            }
        }

        [Fact]
        public void StoredTemplates_OpenInEitherFormatAndOlderVersionsAreFixedUp()
        {
            var json = new ReportTemplateJsonSerializer();
            var document = Template();
            var jsonPath = Path.Combine(_folder, "template.json");
            var xmlPath = Path.Combine(_folder, "template.xml");
            document.Save(jsonPath, json);
            document.Save(xmlPath, new ReportTemplateDataContractSerializer());
            var expected = json.GetSerializeJson(document);

            // `Load` with only a path works out the format by itself, so a JSON file and an XML
            // file both load.
            Assert.Equal(expected, json.GetSerializeJson(ReportTemplateDocument.Load(jsonPath)));
            Assert.Equal(expected, json.GetSerializeJson(ReportTemplateDocument.Load(xmlPath)));
            Assert.Equal(expected, json.GetSerializeJson(ReportTemplateDocument.Load(File.ReadAllBytes(xmlPath))));
            Assert.Equal(expected, ReportTemplateDocument.Load(document));

            // An older template: no Version or IsCustom, colours without alpha, tags without a
            // type, spaces counted in units and text widths given as lengths.
            var old = JObject.Parse(expected);
            old.Remove("Version");
            old.Remove("IsCustom");
            var elements = old["Blocks"][0]["Elements"];
            var text = elements[0];
            ((JObject)text["FontColor"]).Remove("A");
            // Removing A and setting R to 10 makes the loaded colour `RTColor(255, 10, 0, 0)`,
            // with 255 in the first place where the alpha went missing.
            text["FontColor"]["R"] = 10;
            var name = elements[1];
            // A zero width next to a `LineLength` of 60 has to be rebuilt from the length; the
            // expected width is 46 × 10.5 = 483.
            name["LineWidth"] = 0;
            name["LineLength"] = 60;
            ((JObject)name["Tag"]).Remove("ElementTagType");
            name["Tag"]["Id"] = ElementTag.ReportSummary.Id;
            name["Tag"]["Name"] = "ReportSummary";
            // Index 5 is the Space, whose JSON still holds `SpaceWidth` 12. The loaded width of 36
            // shows that a unit count, where one is present, takes precedence over the stored
            // width.
            elements[5]["SpaceUnitCount"] = 4;
            var oldPath = Path.Combine(_folder, "old.json");
            File.WriteAllText(oldPath, old.ToString());

            var loaded = ReportTemplateDocument.Load(oldPath);
            // A template with no `Version` is given this fixed older version string, and a missing
            // `IsCustom` reads as false.
            Assert.Equal("1.0_1.5.0.8564", loaded.Version);
            Assert.False(loaded.IsCustom);
            var loadedElements = loaded.Blocks[0].Elements;
            Assert.Equal(new RTColor(255, 10, 0, 0), ((StaticText)loadedElements[0]).FontColor);
            var loadedName = (InputText)loadedElements[1];
            Assert.Equal(46 * 10.5, loadedName.LineWidth);
            Assert.Equal(ElementTagType.DiagnosticEntry, loadedName.Tag.ElementTagType);
            Assert.Equal(36, ((Space)loadedElements[5]).SpaceWidth);

            File.WriteAllText(oldPath, "neither json nor xml");
            // Content that is neither format gives null from the path overload too.
            Assert.Null(ReportTemplateDocument.Load(oldPath));
        }

        [Fact]
        public void Report_RoundTripsThroughJsonAndDataContract()
        {
            var report = Report();
            AssertValues(report, report.Clone());
            // `Clone` copies the template as well, not just the reference to it.
            Assert.NotSame(report.Template, report.Clone().Template);

            var json = ReportJsonSerializer.Serialize(report);
            AssertValues(report, ReportJsonSerializer.Deserialize(json));
            var jsonPath = Path.Combine(_folder, "report.json");
            ReportJsonSerializer.Serialize(jsonPath, report);
            AssertValues(report, ReportJsonSerializer.DeSerialize(jsonPath));
            // The helper reads a report from a path in either format; it is used here on the JSON
            // file and below on the XML file.
            AssertValues(report, RepportDeserializeHelper.DeserializeReport(jsonPath));

            var xml = ReportDataContractSerializer.Serialize(report);
            AssertValues(report, ReportDataContractSerializer.Deserialize(xml));
            var xmlPath = Path.Combine(_folder, "report.xml");
            ReportDataContractSerializer.Serialize(xmlPath, report);
            var loaded = RepportDeserializeHelper.DeserializeReport(xmlPath);
            AssertValues(report, loaded);
            // A list read back still reports its changes.
            var images = (ImageListElementValue)loaded.ElementValues[ElementTag.ReportImages];
            var changes = 0;
            images.ListValueChanged += (s, e) => changes++;
            // The same file is added twice, but the count goes from 2 to 3 with a single change
            // event, so the second, equal value is not added.
            images.AddValue(new FileImageValue("c.jpg"));
            images.AddValue(new FileImageValue("c.jpg"));
            Assert.Equal(1, changes);
            Assert.Equal(3, images.Value.Count());

            Assert.Null(ReportJsonSerializer.Deserialize("{ broken"));
            // A path that does not exist gives null rather than an exception.
            Assert.Null(ReportJsonSerializer.DeSerialize(Path.Combine(_folder, "missing.json")));
            Assert.Null(ReportDataContractSerializer.Deserialize("<broken"));
        }

        /// <summary>
        /// Builds a report holding a value of each kind: text, integer, float, date, string list,
        /// file image, image list with a byte buffer, comments, and one measurement.
        /// </summary>
        internal static ReportInfo Report()
        {
            var report = new ReportInfo { Template = Template(), EnumOrgansMirror = EnumOrgansMirror.Liver };
            report.ElementValues[ElementTag.PatientName] = new TextElementValue("Ann");
            report.ElementValues[ElementTag.PatientAge] = new IntegerElementValue(42);
            report.ElementValues[ElementTag.PatientWeight] = new FloatElementValue(2.5f);
            report.ElementValues[ElementTag.PatientExamDate] = new DateTimeElementValue(new DateTime(2026, 12, 1, 8, 30, 0));
            report.ElementValues[ElementTag.PatientInspectionSite] = new StringListElementValue(new[] { new TextElementValue("Liver"), new TextElementValue("Kidney") });
            report.ElementValues[ElementTag.DigitalSignature] = new FileImageValue("sign.png") { ExamDataId = "exam-1" };
            report.ElementValues[ElementTag.ReportImages] = new ImageListElementValue(new IImageElementValue[] { new FileImageValue("a.jpg"), new BufferImageValue(new byte[] { 1, 2, 3 }) });
            report.ElementValues[ElementTag.ReportSummary] = new ReportCommentsElementValue(new[] { new CommentTextElementValue("Title", true), new CommentTextElementValue("Line", false, true, false, true, false) });
            // The `FetusA` entry is indexed without being added first, and `AssertValues` expects
            // five entries after this single write, so the outer map comes with its entries
            // already present.
            report.MeasureElementValues[ElementTag.FetusA][new MeasureTag { Mode = "Tissue", OutputV2 = "Distance" }] = new TextElementValue("12.5");
            return report;
        }

        private static void AssertValues(ReportInfo expected, ReportInfo actual)
        {
            Assert.NotNull(actual);
            Assert.Equal(expected.Id, actual.Id);
            Assert.Equal(EnumOrgansMirror.Liver, actual.EnumOrgansMirror);
            // Keys are sorted by name because dictionary order after deserialization need not
            // match the order in which they were written.
            Assert.Equal(expected.ElementValues.Keys.OrderBy(x => x.Name), actual.ElementValues.Keys.OrderBy(x => x.Name));
            foreach (var pair in expected.ElementValues)
            {
                var value = actual.ElementValues[pair.Key];
                Assert.Equal(pair.Value.GetType(), value.GetType());
                Assert.Equal(pair.Value.ValueType, value.ValueType);
                // Type, value type and flattened content are all compared, so a list that came
                // back as a different kind of value would fail even if its text matched.
                Assert.Equal(Describe(pair.Value), Describe(value));
            }
            Assert.Equal(2.5f, ((FloatElementValue)actual.ElementValues[ElementTag.PatientWeight]).Value);
            Assert.Equal("12.5", actual.MeasureElementValues[ElementTag.FetusA].Single().Value.Value);
            Assert.Equal("Distance", actual.MeasureElementValues[ElementTag.FetusA].Single().Key.OutputV2);
            Assert.Equal(5, actual.MeasureElementValues.Count);
            var serializer = new ReportTemplateJsonSerializer();
            Assert.Equal(serializer.GetSerializeJson(expected.Template), serializer.GetSerializeJson(actual.Template));
        }

        private static string Describe(IElementValue value)
        {
            // Flattens a value into comparable text. Lists are described recursively and joined
            // with ";", byte buffers become Base64, and file images add their exam id, so
            // "sign.png" with "exam-1" becomes "sign.png@exam-1" and a lost id shows.
            switch (value.GetValue())
            {
                case IEnumerable<IElementValue> list:
                    return string.Join(";", list.Select(Describe));
                case byte[] bytes:
                    return Convert.ToBase64String(bytes);
                default:
                    return value is FileImageValue file ? $"{file.Value}@{file.ExamDataId}" : Convert.ToString(value.GetValue());
            }
        }
    }
}
