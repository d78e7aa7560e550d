/*
 * Builds a static catalogue of measurement entries from XML resources embedded in the entry
 * assembly: base types, units, English "Measure." strings, custom calculations and the
 * measure-mode item tree. The static constructor loads the lookup tables first, because the
 * walkers read them. It then walks mode, item, method, output, calculation and unit in turn. Each
 * step copies its template with the copy constructor and fills more fields, so each finished entry
 * is one combination of output, calculation and unit. Results are exposed as XmlDatas and
 * CalculationDatasById.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml.Linq;
using Alsaren.IUS.Common.Utilities;

namespace Alsaren.vCloud.Report.Models
{
	[DataContract]
	public class MeasureXmlData
	{
		/// <summary>
		/// Maps "Category*Name" keys of items referenced by calculation formulas to the ids of the
		/// calculations that reference them; FromOutPut looks up its match id here, so both key
		/// shapes must stay in step.
		/// </summary>
		private static readonly ILookup<string, string> CalculationIdsByRef;
		private static readonly Dictionary<string, CustomizeCalculation> CalculationsById;
		/// <summary>
		/// Entries built with complex false, i.e. from items whose subtree carries the
		/// ContainSimpleMeasureItem flag.
		/// </summary>
		private static readonly List<MeasureXmlData> SimpleDatas;
		private static readonly Dictionary<string, string> Translator;
		private static readonly Dictionary<string, XElement> Types;

		static MeasureXmlData()
		{
			// Keyed by the Id attribute, so a duplicate Id throws; a missing BaseTypes element
			// yields an empty table, and FromItem's indexer would then throw for every item.
			Types = GetDocument("MeasureBaseTypes.xml").Element("BaseTypes")?.Elements("Item").ToDictionary(x => x.GetAttributeValue("Id")) ?? new Dictionary<string, XElement>();
			// Keyed by the Unit element; FromDefaultUnit indexes this directly, so every unit id
			// used anywhere, including the "None" fallback, must exist here.
			UnitExs = GetDocument("MeasureUnits.xml").Elements("MeasureUnits").Elements("UnitExtension.UnitEx").ToDictionary(x => x.GetElementValue("Unit"));
			var noUnit = TranslateHelper.Translate("NoUnit");
			UnitExs["None"].SetElementValue("Description", noUnit);
			UnitExs["fraction"].SetElementValue("Description", noUnit);
			// Groups units by their BaseUnit so FromDefaultUnit can list every unit sharing the
			// default unit's base.
			UnitExGroups = UnitExs.Values.ToLookup(x => x.GetElementValue("BaseUnit"));
			// Only keys starting with "Measure." are kept, and for a repeated key the first value
			// wins; TryTranslate adds that prefix back when looking up.
			Translator = GetDocument("English.xml").Descendants("LocaleItem")
				.GroupBy(x => x.GetAttributeValue("key"), x => x.Value)
				.Where(x => x.Key.StartsWith("Measure."))
				.ToDictionary(x => x.Key, x => x.First());
			var calculationDocument = GetDocument("MeasureCalculations.xml");
			// Used only as a set of ids named in any Group's Calculations list; an id listed in
			// two groups makes ToDictionary throw.
			var validCalculationIds = calculationDocument.Descendants("Group")
				.SelectMany(x => x.GetAttributeValue("Calculations").SplitSemicolon())
				.ToDictionary(x => x);
			var calculations = calculationDocument.Descendants("Calculation")
				.Select(x => FromCalculation(x))
				.Where(x => validCalculationIds.ContainsKey(x.Id))
				.ToList();
			calculations.ForEach(x => x.ParseFormula());
			// CalculationIdsByRef and CalculationsById are filled here, before FromMode runs
			// below, because FromOutPut and FromCalculation(string, ...) read them.
			CalculationIdsByRef = calculations.SelectMany(x => x.ReferencedItems).ToLookup(x => x.Category + "*" + x.Name, x => x.Calculation.Id);
			CalculationsById = calculations.ToDictionary(x => x.Id);
			// Calls the CustomizeCalculation overload, which yields one standalone entry per unit
			// of each calculation.
			var calculationDatas = calculations.SelectMany(x => FromCalculation(x)).ToList();
			CalculationDatasById = calculationDatas.ToLookup(x => x.CalculationId);
			var modes = GetDocument("Items_VReport.xml").Elements("Application").Elements("MeasureMode")
				.Where(x => x.GetAttributeValue("Id") != "Undefined")
				.ToList();
			// Each mode is walked twice; IsValidItem splits items so that flagged ones land here
			// and unflagged ones in the complex pass, making XmlDatas list complex entries, then
			// simple, then calculation entries.
			SimpleDatas = modes.SelectMany(x => FromMode(x, false)).ToList();
			XmlDatas = modes.SelectMany(x => FromMode(x, true))
				.Concat(SimpleDatas)
				.Concat(calculationDatas)
				.ToArray();
		}

		public MeasureXmlData()
		{
		}

		/// <summary>
		/// Copies every instance property, so each stage can branch a template without changing the
		/// caller's; a property added to the class but not here is lost at the next stage.
		/// </summary>
		public MeasureXmlData(MeasureXmlData source)
		{
			CalculationDescription = source.CalculationDescription;
			CalculationId = source.CalculationId;
			CategoryDescription = source.CategoryDescription;
			CategoryId = source.CategoryId;
			DefaultMethodDescription = source.DefaultMethodDescription;
			DefaultMethodId = source.DefaultMethodId;
			DefaultOutputDescriptionValue = source.DefaultOutputDescriptionValue;
			DefaultUnitDescription = source.DefaultUnitDescription;
			DefaultUnitId = source.DefaultUnitId;
			ItemDescription = source.ItemDescription;
			ItemId = source.ItemId;
			MatchId = source.MatchId;
			MethodDescription = source.MethodDescription;
			MethodId = source.MethodId;
			ModeDescription = source.ModeDescription;
			ModeId = source.ModeId;
			OutputDescriptionKey = source.OutputDescriptionKey;
			OutputDescriptionValue = source.OutputDescriptionValue;
			OutputId = source.OutputId;
			OutputIdForCc = source.OutputIdForCc;
			TypeDescription = source.TypeDescription;
			TypeId = source.TypeId;
			UnitDescription = source.UnitDescription;
			UnitId = source.UnitId;
			Obsolete = source.Obsolete;
			VisibleDefaultOutputDescriptionValue = source.VisibleDefaultOutputDescriptionValue;
		}

		public static ILookup<string, MeasureXmlData> CalculationDatasById { get; }

		[DataMember]
		public string CalculationDescription { get; set; }

		[DataMember]
		public string CalculationId { get; set; }

		[DataMember]
		public string CategoryDescription { get; set; }

		[DataMember]
		public string CategoryId { get; set; }

		[DataMember]
		public string DefaultMethodDescription { get; set; }

		[DataMember]
		public string DefaultMethodId { get; set; }

		[DataMember]
		public string DefaultOutputDescriptionValue { get; set; }

		[DataMember]
		public string DefaultUnitDescription { get; set; }

		[DataMember]
		public string DefaultUnitId { get; set; }

		[DataMember]
		public string ItemDescription { get; set; }

		[DataMember]
		public string ItemId { get; set; }

		[DataMember]
		public string MatchId { get; set; }

		[DataMember]
		public string MethodDescription { get; set; }

		[DataMember]
		public string MethodId { get; set; }

		[DataMember]
		public string ModeDescription { get; set; }

		[DataMember]
		public string ModeId { get; set; }

		[DataMember]
		public bool Obsolete { get; set; }

		[DataMember]
		public string OutputDescriptionKey { get; set; }

		[DataMember]
		public string OutputDescriptionValue { get; set; }

		[DataMember]
		public string OutputId { get; set; }

		[DataMember]
		public string OutputIdForCc { get; set; }

		[DataMember]
		public string TypeDescription { get; set; }

		[DataMember]
		public string TypeId { get; set; }

		[DataMember]
		public string UnitDescription { get; set; }

		public static ILookup<string, XElement> UnitExGroups { get; }

		public static Dictionary<string, XElement> UnitExs { get; }

		[DataMember]
		public string UnitId { get; set; }

		[DataMember]
		public string VisibleDefaultOutputDescriptionValue { get; set; }

		public static MeasureXmlData[] XmlDatas { get; }

		/// <summary>
		/// Appends to the loaded XML itself, so the added outputs are then found by the
		/// Descendants("OutPut") queries in FromItem and FromMethod.
		/// </summary>
		private static void AddOutput(XElement item, string id, string unit)
		{
			var idAttr = new XAttribute("Id", id);
			var unitAttr = new XAttribute("Unit", unit);
			var output = new XElement("OutPut", idAttr, unitAttr);
			item.Add(output);
		}

		/// <summary>
		/// A missing Unit falls back to "None" so the later UnitExs lookup still finds an entry.
		/// </summary>
		private static CustomizeCalculation FromCalculation(XElement calculation)
		{
			return new CustomizeCalculation {
				Description = TryTranslateDescription(calculation),
				Formula = calculation.GetAttributeValue("Formula"),
				Id = calculation.GetAttributeValue("Id"),
				Unit = calculation.GetAttributeValue("Unit") ?? "None",
			};
		}

		/// <summary>
		/// Every id and description field is set to the calculation id, giving an entry that stands
		/// for the calculation alone, then expanded per unit.
		/// </summary>
		private static IEnumerable<MeasureXmlData> FromCalculation(CustomizeCalculation calculation)
		{
			var calId = calculation.Id;
			var template = new MeasureXmlData {
				DefaultUnitId = calculation.Unit,
				ItemDescription = calculation.Description,
				CategoryId = "Calculation",
				ModeId = "Calculation",
				CategoryDescription = TranslateHelper.Translate("Measure.Calculation"),
				ModeDescription = TranslateHelper.Translate("Measure.Calculation"),
				MethodId = "",
				DefaultMethodId = "",
				MethodDescription = "",
				DefaultMethodDescription = "",
				MatchId = "",
			};
			template.OutputId = calId;
			template.VisibleDefaultOutputDescriptionValue = calId;
			template.OutputDescriptionValue = calId;
			template.CalculationId = calId;
			template.CalculationDescription = calId;
			template.ItemId = calId;
			template.TypeId = calId;
			template.TypeDescription = calId;
			return FromDefaultUnit(template);
		}

		/// <summary>
		/// An empty or unknown calId keeps the template's unit and MatchId with a blank
		/// description; a known id clears MatchId and switches DefaultUnitId to the calculation's
		/// unit, so the unit list follows the calculation.
		/// </summary>
		private static List<MeasureXmlData> FromCalculation(string calId, MeasureXmlData template)
		{
			template = new MeasureXmlData(template) {
				CalculationId = calId,
				CalculationDescription = "",
			};
			CalculationsById.TryGetValue(calId, out var cal);
			if (cal != null)
			{
				template.MatchId = "";
				template.CalculationDescription = cal.Description;
				template.DefaultUnitId = cal.Unit;
			}
			return FromDefaultUnit(template);
		}

		/// <summary>
		/// Writes DefaultUnitDescription onto the passed template, so callers pass a fresh copy;
		/// then makes one copy per unit in the default unit's base group. OrderByDescending is
		/// stable, so with three units where the default is second, the result is default, first,
		/// third.
		/// </summary>
		public static List<MeasureXmlData> FromDefaultUnit(MeasureXmlData template)
		{
			var e = UnitExs[template.DefaultUnitId];
			template.DefaultUnitDescription = e.GetElementValue("Description");
			var baseUnit = e.GetElementValue("BaseUnit");
			return UnitExGroups[baseUnit]
				.Select(x => new MeasureXmlData(template) {
					UnitId = x.GetElementValue("Unit"),
					UnitDescription = x.GetElementValue("Description"),
				})
				.OrderByDescending(x => x.UnitId == x.DefaultUnitId)
				.ToList();
		}

		/// <summary>
		/// The category description joins translated parts with "/", e.g. Categories "A;B" gives
		/// "tr(A)/tr(B)". Outputs outside any method child become base outputs shared by every
		/// method; with no method children the item itself is treated as the method.
		/// </summary>
		private static List<MeasureXmlData> FromItem(XElement item, MeasureXmlData template)
		{
			template = new MeasureXmlData(template) {
				CategoryId = item.GetAttributeValue("Categories"),
				ItemId = item.GetAttributeValue("Id"),
				TypeId = item.GetAttributeValue("BaseType"),
			};
			var categories = template.CategoryId.SplitSemicolon()
				.Select(TryTranslate);
			template.CategoryDescription = string.Join("/", categories);
			template.ItemDescription = TryTranslateDescription(item);
			// Throws when the item's BaseType has no entry in Types.
			var t = Types[template.TypeId];
			var name = TryTranslateDescription(t);
			template.TypeDescription = TryTranslate(name);
			// Items or base types with a GAEDD processor gain GA and EDD outputs before outputs
			// are collected below.
			if (HasGaEdd(item) || HasGaEdd(t))
			{
				AddOutput(item, "GA", "week_day");
				AddOutput(item, "EDD", "Tick");
			}
			// Without AvailableMethods the single key "" stands in, so DefaultMethodId resolves to
			// "" and method-less items still work.
			var methodIds = item.GetAttributeValue("AvailableMethods")?.SplitSemicolon().ToDictionary(x => x) ?? new Dictionary<string, string> { { "", "" } };
			template.DefaultMethodId = item.GetAttributeValue("WorkingMethod");
			// A missing WorkingMethod, or one not among the available methods, falls back to the
			// first key of methodIds.
			if (template.DefaultMethodId == null || !methodIds.ContainsKey(template.DefaultMethodId))
				template.DefaultMethodId = methodIds.Keys.First();
			template.DefaultMethodDescription = TryTranslate(template.DefaultMethodId);
			var methods = item.Elements("Item").Where(x => methodIds.ContainsKey(x.GetAttributeValue("Id"))).ToList();
			var itemBaseOutputs = item.Descendants("OutPut").Except(methods.Descendants("OutPut")).ToList();
			if (methods.Count != 0)
				return methods.SelectMany(x => FromMethod(x, itemBaseOutputs, template)).OrderByDescending(x => x.MethodId == x.DefaultMethodId).ToList();
			return FromMethod(item, itemBaseOutputs, template);
		}

		/// <summary>
		/// Chooses the surviving outputs, the default output and the visible default output, then
		/// expands each output; when the item itself is passed, its id matches ItemId and MethodId
		/// becomes "".
		/// </summary>
		private static List<MeasureXmlData> FromMethod(XElement method, List<XElement> itemBaseOutputs, MeasureXmlData template)
		{
			var methodId = method.GetAttributeValue("Id");
			if (methodId == template.ItemId)
			{
				methodId = "";
			}
			template = new MeasureXmlData(template) {
				MethodId = methodId,
				MethodDescription = TryTranslate(methodId),
			};
			// Take the blacklist
			var outputs = method.Descendants("OutPut").ToArray();
			// An id is blacklisted only when every OutPut sharing that "_" id is invalid, so a
			// disabled method output also hides a base output with the same id.
			var blackList = outputs.GroupBy(output => GetOutputId(output, "_"))
								   .Where(x => !x.Any(OutputIsValid))
								   .Select(x => x.Key)
								   .ToDictionary(x => x);
			if (template.CategoryId == "Common")
			{
				// For Common items, outputs under calculators other than the one with Id
				// "Calculator" are dropped.
				var commonBarOutputs = method.Descendants("Calculator").Where(x => x.GetAttributeValue("Id") != "Calculator").Descendants("OutPut").ToArray();
				outputs = outputs.Except(commonBarOutputs).ToArray();
			}
			// Base outputs come first and method outputs last, so within each id group Last() lets
			// a method's output override the base output with the same id.
			outputs = itemBaseOutputs.Concat(outputs).Where(OutputIsValid).GroupBy(output => GetOutputId(output, "_")).Where(x => !blackList.ContainsKey(x.Key)).Select(x => x.Last()).ToArray();
			var calculator = method.Element("Calculator");
			// PrimaryOutput wins, else the first id in Outputs; if neither matches, the first
			// output is the default.
			var defaultOutputId = calculator?.GetAttributeValue("PrimaryOutput") ?? calculator?.GetAttributeValue("Outputs")?.SplitSemicolon()[0];
			var defaultOutput = outputs.FirstOrDefault(x => x.GetAttributeValue("Id") == defaultOutputId) ?? outputs.FirstOrDefault();
			template.DefaultOutputDescriptionValue = defaultOutput == null ? null : GetOutputDescription(defaultOutput);
			// Outputs carrying CalculationIDs are marked obsolete in FromOutPut, so the visible
			// default is chosen only from the rest.
			var visibleOutputs = outputs.Where(x => x.GetAttributeValue("CalculationIDs") == null).ToList();
			defaultOutput = visibleOutputs.FirstOrDefault(x => x.GetAttributeValue("Id") == defaultOutputId) ?? visibleOutputs.FirstOrDefault();
			template.VisibleDefaultOutputDescriptionValue = defaultOutput == null ? null : GetOutputDescription(defaultOutput);
			return outputs.SelectMany(x => FromOutPut(x, template))
						  .OrderByDescending(x => x.OutputDescriptionValue == x.DefaultOutputDescriptionValue)
						  .ToList();
		}

		private static List<MeasureXmlData> FromMode(XElement mode, bool complex)
		{
			var modeId = mode.GetAttributeValue("Id");
			var template = new MeasureXmlData {
				ModeId = modeId,
				ModeDescription = TryTranslate(modeId),
			};
			// Only items directly inside a Folder of the mode are read; nested items are reached
			// through FromItem.
			return mode.Elements("Folder")
					   .Elements("Item")
					   .Where(x => IsValidItem(x, complex))
					   .SelectMany(x => FromItem(x, template))
					   .ToList();
		}

		/// <summary>
		/// One call yields one entry per calculation id per unit for this output.
		/// </summary>
		private static List<MeasureXmlData> FromOutPut(XElement output, MeasureXmlData template)
		{
			template = new MeasureXmlData(template) {
				MatchId = "",
				OutputId = GetOutputId(output, "_"),
				OutputIdForCc = GetOutputId(output, "|"),
				OutputDescriptionValue = GetOutputDescription(output),
				DefaultUnitId = output.GetAttributeValue("Unit") ?? "None",
			};

			// Find MatchId
			var (parent, reference) = output.AncestorsAndSelf()
											.Select(x => (
												node: x,
												refers: x.GetAttributeValue("ReferenceMeasureTerm")
											))
											.FirstOrDefault(x => x.refers != null);
			if (parent != null)
			{
				var measureTerm = parent.GetAttributeValue("ReferenceMeasureTermMode") ?? template.ModeDescription;
				var outputId = template.OutputIdForCc.Split('|').Last();
				template.MatchId = $"{measureTerm}*{reference}|{outputId}";
			}

			// Find OutputDescriptionKey
			var node = output;
			var calculator = output.Parent;
			// The key comes from the enclosing Item instead when the output is the first OutPut of
			// a calculator that is that item's first node, and the item is not a direct Folder
			// child nor named in its parent's AvailableMethods.
			if (calculator?.Name == "Calculator" && calculator.Elements("OutPut").First() == output && calculator.PreviousNode == null)
			{
				var item = calculator.Parent;
				if (item?.Name == "Item")
				{
					var method = item.Parent;
					if (method != null && method.Name != "Folder")
					{
						var methods = method.GetAttributeValue("AvailableMethods")?.SplitSemicolon();
						var methodId = item.GetAttributeValue("Id");
						if (methods?.Contains(methodId) != true)
							node = item;
					}
				}
			}
			template.OutputDescriptionKey = node.GetAttributeValue("Id");
			// The plain Id is kept only for the default output that has no previous sibling node;
			// otherwise the translated description is used.
			if (template.OutputDescriptionValue != template.DefaultOutputDescriptionValue || output.PreviousNode != null)
			{
				template.OutputDescriptionKey = TryTranslateDescription(node) ?? template.OutputDescriptionKey;
			}

			// Find Calculations
			var calculationIds = output.GetAttributeValue("CalculationIDs")?.SplitSemicolon().ToList();
			// Outputs listing CalculationIDs are obsolete and expand only to those ids, without
			// the plain "" entry.
			var obsolete = calculationIds != null;
			template.Obsolete = obsolete;
			if (!obsolete)
			{
				var matchId = template.MatchId == ""
					? $"{template.ModeDescription}*{template.ItemId}|{template.OutputIdForCc}"
					: template.MatchId;
				// Replace acts anywhere in the string, so "Flow*" and "EI*" both look up as "2D*".
				matchId = matchId.Replace("Flow*", "2D*").Replace("EI*", "2D*");
				calculationIds = CalculationIdsByRef[matchId].ToList();
				// The leading "" produces the plain entry first; two referencing calculations give
				// three entries per unit.
				calculationIds.Insert(0, "");
			}
			return calculationIds.SelectMany(x => FromCalculation(x, template)).ToList();
		}

		private static XDocument GetDocument(string path)
		{
			// Resources are read from the entry assembly, not from this one; the stream is
			// disposed once the document is parsed.
			using (var stream = Assembly.GetEntryAssembly()?.GetManifestResourceStream($"ReportTemplateDesigner.Resources.{path}"))
			{
				return XDocument.Load(stream);
			}
		}

		/// <summary>
		/// Translates each path element and joins with "|"; when the path has several elements and
		/// the output is its parent's only OutPut, the output's own part is dropped.
		/// </summary>
		private static string GetOutputDescription(XElement output)
		{
			var descendants = GetOutputElements(output);

			// remove last 'Signal', like 2DSignal
			if (descendants.Count > 1)
			{
				if (output.Parent.Elements("OutPut").Count() == 1)
				{
					descendants.RemoveAt(descendants.Count - 1);
				}
			}

			var strs = descendants.Select(TryTranslateDescription);
			return string.Join("|", strs);
		}

		private static List<XElement> GetOutputElements(XElement output)
		{
			// Builds the root-first path of Item ancestors plus the output, then drops any Item
			// named in the previous element's AvailableMethods. For Item X(AvailableMethods "M") >
			// Item M > Item Y > OutPut O, [X,M,Y,O] becomes [X,Y,O].
			var descendants = output.AncestorsAndSelf().Where(x => x == output || x.Name == "Item").Reverse().ToList();

			for (var i = 0; i < descendants.Count - 1; i++)
			{
				var subMethodIds = descendants[i].GetAttributeValue("AvailableMethods")?.SplitSemicolon();
				var subItemId = descendants[i + 1].GetAttributeValue("Id");
				if (subMethodIds?.Contains(subItemId) == true)
				{
					descendants.RemoveAt(i + 1);
					// Steps back so the same element is compared with its new successor.
					i--;
				}
			}

			// Drops the outermost Item, so the example yields [Y,O] and id "Y_O".
			descendants.RemoveAt(0);// get rid of 'root'
			return descendants;
		}

		private static string GetOutputId(XElement output, string separator)
		{
			// "_" gives OutputId and the grouping key in FromMethod; "|" gives OutputIdForCc,
			// whose last part feeds MatchId.
			var descendants = GetOutputElements(output);
			var strs = descendants.Select(x => x.GetAttributeValue("Id"));
			return string.Join(separator, strs);
		}

		private static bool HasGaEdd(XElement element)
		{
			// Only direct Calculator children are checked, not nested items.
			return element.Elements("Calculator").Elements("Processor").Select(x => x.GetAttributeValue("Id")).Any(x => x == "GAEDD");
		}

		private static bool IsValidItem(XElement item, bool complex)
		{
			// Returns the unflagged items when complex is true; otherwise returns the items whose
			// subtree is flagged ContainSimpleMeasureItem.
			return complex != item.DescendantsAndSelf().Any(x => x.GetAttributeValue("ContainSimpleMeasureItem") == bool.TrueString);
		}

		/// <summary>
		/// Placeholder must equal "True" exactly; IsEnabled is compared with "False" ignoring case,
		/// and outputs with CalculationIDs stay valid even when disabled.
		/// </summary>
		private static bool OutputIsValid(XElement output) => output.GetAttributeValue("Placeholder") != bool.TrueString &&
															  (output.GetAttributeValue("CalculationIDs") != null ||
															   !string.Equals(output.GetAttributeValue("IsEnabled"), bool.FalseString, StringComparison.CurrentCultureIgnoreCase));

		public static string TryTranslate(string key)
		{
			// Unknown keys come back unchanged, so callers always get readable text.
			if (!Translator.TryGetValue("Measure." + key, out var value))
			{
				return key;
			}

			return value;
		}

		public static string TryTranslateDescription(XElement element)
		{
			// Description wins over Id. Direct Folder children get no prefix; otherwise Prefix and
			// a space come first, and TrimStart removes that space when Prefix is absent, e.g.
			// Prefix "P" and name "N" give "P N".
			var id = element?.GetAttributeValue("Description") ?? element?.GetAttributeValue("Id");
			var name = TryTranslate(id);
			if (element?.Parent?.Name == "Folder")
			{
				return name;
			}
			return $"{element?.GetAttributeValue("Prefix")} ".TrimStart() + name;
		}
	}
}
