/*
 * Checks the measurement catalogue read through MeasureXmlData and the code built on it. That code
 * covers matching MeasureTags against catalogue rows, turning tags into MeasureTagMatchInfo keys,
 * simulating values in a report template, round-tripping MeasureDataSerializer through JSON and a
 * file, and parsing CustomizeCalculation formulas. The catalogue is the shared input: its rows,
 * their order and their descriptions are asserted exactly, and the later matching expectations
 * rely on that order. MeasureTagMatchInfo is the key that ties a template slot to stored values,
 * and MeasureDataInfo maps such keys to arrays of value strings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Alsaren.vCloud.Report.Interfaces;
using Alsaren.vCloud.Report.Models;
using Xunit;

namespace Tests
{
    public class MeasureTests
    {
        [Fact]
        public void Catalogue_HasARowPerItemMethodOutputCalculationAndUnit()
        {
            // Each row is flattened to Mode/Item/Method/Output/Calculation/Unit, with an empty
            // part leaving a double slash. Every unit of an item's group gets its own row, so each
            // combination appears twice, and the order within each unit pair is pinned as it
            // stands.
            var rows = MeasureXmlData.XmlDatas
                .Select(x => $"{x.ModeId}/{x.ItemId}/{x.MethodId}/{x.OutputId}/{x.CalculationId}/{x.UnitId}")
                .ToArray();
            // Complex items come first, then the simple ones (LVd is flagged ContainSimpleMeasureItem).
            Assert.Equal(new[]
            {
                "Tissue/EF//FS//fraction", "Tissue/EF//FS//percent",
                "Tissue/EF//EF//fraction", "Tissue/EF//EF//percent",
                "Tissue/Kidney/Trace/Length//mm", "Tissue/Kidney/Trace/Length//cm",
                "Tissue/Kidney/Caliper/Length//mm", "Tissue/Kidney/Caliper/Length//cm",
                "Tissue/LVd//Distance//cm", "Tissue/LVd//Distance//mm",
                "Tissue/LVd//Distance/HalfLVd/cm", "Tissue/LVd//Distance/HalfLVd/mm",
                "Calculation/HalfLVd//HalfLVd/HalfLVd/cm", "Calculation/HalfLVd//HalfLVd/HalfLVd/mm",
            }, rows);

            // Row 2 is the first EF/EF row. Its DefaultOutputDescriptionValue differs from its own
            // output description, and a row without a real unit is described as "No unit".
            var ef = MeasureXmlData.XmlDatas[2];
            Assert.Equal("2D", ef.ModeDescription);
            Assert.Equal("Ejection fraction", ef.OutputDescriptionValue);
            Assert.Equal("Fractional shortening", ef.DefaultOutputDescriptionValue);
            Assert.Equal("No unit", ef.UnitDescription);
            Assert.Equal("Half LV diameter", MeasureXmlData.XmlDatas[10].CalculationDescription);
            Assert.Equal("Trace", MeasureXmlData.XmlDatas[6].DefaultMethodId);
            // UnitExGroups is keyed by unit and lists the group's Unit elements in catalogue
            // order.
            Assert.Equal(new[] { "mm", "cm" }, MeasureXmlData.UnitExGroups["cm"].Select(x => x.Element("Unit").Value));
            // TryTranslate returns the catalogue description when one exists, and the input
            // unchanged otherwise.
            Assert.Equal("LV diameter", MeasureXmlData.TryTranslate("LVd"));
            Assert.Equal("Unknown", MeasureXmlData.TryTranslate("Unknown"));

            // FromDefaultUnit expands a row into one row per unit of its default unit's group. A
            // unit that is in no group throws KeyNotFoundException rather than yielding nothing.
            var units = MeasureXmlData.FromDefaultUnit(new MeasureXmlData { DefaultUnitId = "mm" });
            Assert.Equal(new[] { "mm", "cm" }, units.Select(x => x.UnitId));
            Assert.Throws<KeyNotFoundException>(() => MeasureXmlData.FromDefaultUnit(new MeasureXmlData { DefaultUnitId = "inch" }));
        }

        [Fact]
        public void MeasureTags_MatchCatalogueRowsAndMeasuredResults()
        {
            // Matching by mode, base type, OutputV2 and user id: the tag's unit mm does not narrow
            // the result, so both the mm and cm rows come back, and only rows without a
            // calculation.
            var tag = new MeasureTag { Mode = "Tissue", BaseType = "Distance", OutputV2 = "Distance", Unit = "mm", UserId = "LVd" };
            var matched = tag.Match(MeasureXmlData.XmlDatas).ToList();
            Assert.Equal(new[] { "mm", "cm" }, matched.Select(x => x.UnitId));
            Assert.All(matched, x => Assert.Equal("", x.CalculationId));

            // Setting CalculationId switches the match to the HalfLVd calculation rows. Adding a
            // Method the LVd rows do not have then rules out every row.
            tag.CalculationId = "HalfLVd";
            Assert.Equal("HalfLVd", tag.Match(MeasureXmlData.XmlDatas).First().CalculationId);
            tag.Method = "Trace";
            Assert.Empty(tag.Match(MeasureXmlData.XmlDatas));
            // A tag with no output at all matches nothing.
            Assert.Empty(new MeasureTag { Mode = "Tissue", BaseType = "Distance" }.Match(MeasureXmlData.XmlDatas));

            // A tag from before OutputV2 matches by its output name, the method deciding the order.
            var legacy = new MeasureTag { Mode = "Tissue", BaseType = "Distance", Method = "Caliper", Unit = "mm" };
#pragma warning disable CS0612
            legacy.Output = "Length";
#pragma warning restore CS0612
            // Within each unit the Caliper row comes before the Trace row, because the tag's
            // method is Caliper. The units stay in catalogue order, mm then cm.
            Assert.Equal(new[] { "Caliper/mm", "Trace/mm", "Caliper/cm", "Trace/cm" },
                legacy.Match(MeasureXmlData.XmlDatas).Select(x => $"{x.MethodId}/{x.UnitId}"));

            // The key takes FetusIndex from the argument, the mode description as WorkshetModeName
            // (Tissue is described as 2D), ValueId as user id, underscore, output, and UnitId from
            // the tag's unit.
            var info = new MeasureTag { Mode = "Tissue", UserId = "LVd", OutputV2 = "Distance", Unit = "cm" }.GetMeasrueMatchInfo(2);
            Assert.Equal(new MeasureTagMatchInfo { FetusIndex = 2, WorkshetModeName = "2D", ValueId = "LVd_Distance", UnitId = "cm" }, info);
            // A user id beginning "ReportTemplate." gives the mode name "CustomizeCalculation".
            // The expected ValueId is the whole calculation id followed by "_Sum".
            info = new MeasureTag { Mode = "Doppler", UserId = "ReportTemplate.Mine", CalculationId = "ReportTemplate.Mine|Sum" }.GetMeasrueMatchInfo(0);
            Assert.Equal("CustomizeCalculation", info.WorkshetModeName);
            Assert.Equal("ReportTemplate.Mine|Sum_Sum", info.ValueId);
            // MatchId takes over: the part before * becomes the mode name, and in the rest |
            // becomes _, so "M*A|B" gives M and A_B.
            info = new MeasureTag { Mode = "Flow", MatchId = "M*A|B" }.GetMeasrueMatchInfo(0);
            Assert.Equal("M", info.WorkshetModeName);
            Assert.Equal("A_B", info.ValueId);
            // NoUnitComparer ignores UnitId, so a key with cm equals the same key without a unit.
            Assert.True(MeasureTagMatchInfo.NoUnitComparer.Equals(info, new MeasureTagMatchInfo { WorkshetModeName = "M", ValueId = "A_B", UnitId = "cm" }));
        }

        [Fact]
        public void SimulatedValues_FillEveryMeasureSlotWithItsDescription()
        {
            // The template supplies a paragraph at block 0 and a table at block 1, and one
            // InputText is placed in each.
            var document = Samples.Template();
            var paragraph = (Paragraph)document.Blocks[0];
            var first = Samples.Add<InputText>(paragraph);
            first.MeasureTag = new MeasureTag { Mode = "Tissue", UserId = "LVd", OutputV2 = "Distance" };
            var table = (RTTable)document.Blocks[1];
            var second = Samples.Add<InputText>((Paragraph)table.GetCell(1, 1).Blocks[0]);
            second.MeasureTag = new MeasureTag { UserId = "ReportTemplate.Mine", CalculationId = "ReportTemplate.Mine|Sum" };

            var report = new ReportInfo { Template = document };
            // Simulation fills MeasureElementValues for every fetus tag with a description built
            // from the translated user id and output. For the custom calculation the
            // "ReportTemplate." prefix is dropped, giving "Mine_Sum".
            report.SimuMeasureTagValues(MeasureXmlData.TryTranslate);
            foreach (var fetus in ElementTag.FetusTags)
            {
                Assert.Equal("LV diameter_Distance", report.MeasureElementValues[fetus][first.MeasureTag].Value);
                Assert.Equal("Mine_Sum", report.MeasureElementValues[fetus][second.MeasureTag].Value);
            }
            // The simulated custom-calculation element is also restyled: grey (alpha 255, RGB 128
            // each) and italic.
            Assert.Equal(new RTColor(255, 128, 128, 128), second.FontColor);
            Assert.Equal(new[] { RTFontStyle.Italic }, second.FontStyles);
        }

        [Fact]
        public void MeasureData_RoundTripsThroughJsonAndAFile()
        {
            // Two keys, one with a unit and one without, at different fetus indexes, holding two
            // values and one value.
            var data = new MeasureDataInfo
            {
                ReportTemplateId = "template",
                MeasureResultsId = "results",
                MeasureElementValues = new Dictionary<MeasureTagMatchInfo, string[]>
                {
                    [new MeasureTagMatchInfo { FetusIndex = 0, WorkshetModeName = "2D", ValueId = "LVd_Distance", UnitId = "cm" }] = new[] { "4.2", "4.4" },
                    [new MeasureTagMatchInfo { FetusIndex = 1, WorkshetModeName = "Calculation", ValueId = "HalfLVd_HalfLVd" }] = new[] { "2.1" },
                }
            };
            // The round trip keeps both ids, and the dictionary compares equal, so the
            // MeasureTagMatchInfo keys must come back equal by value.
            var copy = MeasureDataSerializer.Deserialize(MeasureDataSerializer.Serialize(data, false));
            Assert.Equal("template", copy.ReportTemplateId);
            Assert.Equal("results", copy.MeasureResultsId);
            Assert.Equal(data.MeasureElementValues, copy.MeasureElementValues);

            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
            try
            {
                // The file overloads round-trip the same way. Unparseable file content gives null
                // rather than an exception.
                MeasureDataSerializer.Serialize(path, data);
                Assert.Equal(data.MeasureElementValues, MeasureDataSerializer.DeserializeFromFile(path).MeasureElementValues);
                File.WriteAllText(path, "{ broken");
                Assert.Null(MeasureDataSerializer.DeserializeFromFile(path));
            }
            finally
            {
                File.Delete(path);
            }
            // A malformed JSON string gives null, and a MeasureDataInfo with no values comes back
            // with a null dictionary, not an empty one.
            Assert.Null(MeasureDataSerializer.Deserialize("[1, 2"));
            Assert.Null(MeasureDataSerializer.Deserialize(MeasureDataSerializer.Serialize(new MeasureDataInfo { ReportTemplateId = "t" })).MeasureElementValues);
            // The finally block has already deleted the file, so this checks that a missing file
            // also gives null.
            Assert.Null(MeasureDataSerializer.DeserializeFromFile(path));
        }

        /// <summary>
        /// A reference is written [name"unit;category"] and becomes {n} in order of appearance.
        /// Empty brackets, an unknown unit, an unclosed bracket, a missing category and a formula
        /// with no references all leave an empty ParsedFormula and no references.
        /// </summary>
        [Theory]
        [InlineData("[a\"mm;LVd\"]/2", "{0}/2", "a:mm:LVd")]
        [InlineData("([A|B\"cm;2D\"]+[C\";2D\"])*3", "({0}+{1})*3", "A|B:cm:2D C::2D")]
        [InlineData("[]/2", "", "")]
        [InlineData("[a\"inch;LVd\"]/2", "", "")]
        [InlineData("[a\"mm;LVd\"/2", "", "")]
        [InlineData("[a\"mm\"]/2", "", "")]
        [InlineData("4/2", "", "")]
        public void Formulas_ParseIntoPlaceholdersAndReferences(string formula, string parsed, string references)
        {
            var calculation = new CustomizeCalculation { Formula = formula };
            calculation.ParseFormula();
            Assert.Equal(parsed, calculation.ParsedFormula);
            Assert.Equal(references, string.Join(" ", calculation.ReferencedItems.Select(x => $"{x.Name}:{x.Unit}:{x.Category}")));
            // Every parsed reference points back to the very calculation that owns it.
            Assert.All(calculation.ReferencedItems, x => Assert.Same(calculation, x.Calculation));
        }
    }
}
