/*
 * Describes how a report element binds to a measurement: its mode, base type, method, output ids,
 * calculation id, match id, unit and user id, all serialized as data members. Match scores an
 * array of MeasureXmlData candidates through GetMatchScore, drops the rejected ones and returns
 * the rest best first. GetMeasrueMatchInfo turns the same fields into a worksheet mode name and a
 * value id, and GetDescrption turns them into a display label. Equality and hashing compare
 * values, and the available methods are held as a sorted set, so their order and duplicates do not
 * matter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Alsaren.vCloud.Report.Models;

namespace Alsaren.vCloud.Report.Interfaces
{
    /// <summary>
    /// IsReference = true makes the data-contract serializer write a shared instance once and
    /// restore it as a single shared object, whereas Equals compares field values.
    /// </summary>
    [DataContract(Namespace = "", IsReference = true)]
    [Serializable]
    [JsonObject]
    public class MeasureTag
    {
        /// <summary>
        /// Prefix whose presence at the start of UserId makes IsCustomize true;
        /// UserIdWithoutPrefix, GetDescrption and Match-related ids strip or test it.
        /// </summary>
        public const string ReportTemplatePrefix = "ReportTemplate.";

        /// <summary>
        /// May be null; every read goes through InternalAvailableMethods, which substitutes an
        /// empty set.
        /// </summary>
        private SortedSet<string> _internalAvailableMethods;

        /// <summary>
        /// Read back sorted and without duplicates: setting ["b", "a", "b"] reads as ["a", "b"],
        /// and setting null reads as an empty array. Each get builds a new array, so editing that
        /// array does not change the tag.
        /// </summary>
        [DataMember]
        public string[] AvailableMethods
        {
            get { return InternalAvailableMethods.ToArray(); }

            set { InternalAvailableMethods = value == null ? null : new SortedSet<string>(value); }
        }

        [DataMember]
        public string BaseType { get; set; }

        [DataMember]
        public string CalculationId { get; set; }

        private SortedSet<string> InternalAvailableMethods
        {
            // The empty set is created on each read and never stored, so anything added to it
            // would be lost; the class only reads it.
            get { return _internalAvailableMethods ?? new SortedSet<string>(); }
            set { _internalAvailableMethods = value; }
        }

        /// <summary>
        /// False when UserId is null, and true only if UserId begins with the prefix, as in
        /// "ReportTemplate.X".
        /// </summary>
        [JsonIgnore]
        public bool IsCustomize => UserId?.StartsWith(ReportTemplatePrefix) ?? false;

        [DataMember]
        public string MatchId { get; set; }

        [DataMember]
        public string Method { get; set; }

        [DataMember]
        public string Mode { get; set; }

        /// <summary>
        /// Older output id that is still compared in Equals, hashed, tried by the lower
        /// GetMatchScore tiers, and used as the fallback in GetDescrption and GetMeasrueMatchInfo.
        /// </summary>
        [DataMember]
        [Obsolete]
        public string Output { get; set; }

        [DataMember]
        public string OutputV2 { get; set; }

        [DataMember]
        public string Unit { get; set; }

        [DataMember]
        public string UserId { get; set; }

        /// <summary>
        /// Replace removes every occurrence of the prefix, not just a leading one:
        /// "ReportTemplate.X" becomes "X", and a null UserId gives null.
        /// </summary>
        [JsonIgnore]
        public string UserIdWithoutPrefix => UserId?.Replace(ReportTemplatePrefix, "");

        [DataMember]
        public string MeasureResultType { get; set; }

        /// <summary>
        /// Compares every data member, including MeasureResultType, which GetHashCode leaves out;
        /// equal tags still get equal hashes. Methods are compared as sets. other must not be null,
        /// and Equals(object) ensures that before calling here.
        /// </summary>
        protected bool Equals(MeasureTag other)
        {
            return InternalAvailableMethods.SetEquals(other.InternalAvailableMethods) &&
                   string.Equals(BaseType, other.BaseType) && string.Equals(CalculationId, other.CalculationId) &&
                   string.Equals(MatchId, other.MatchId) && string.Equals(Method, other.Method) &&
                   string.Equals(Mode, other.Mode) && string.Equals(Output, other.Output) &&
                   string.Equals(OutputV2, other.OutputV2) && string.Equals(Unit, other.Unit) &&
                   string.Equals(UserId, other.UserId) && string.Equals(MeasureResultType, other.MeasureResultType);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Requires the exact same runtime type, so a derived instance never equals a base
            // MeasureTag even when every field matches.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((MeasureTag) obj);
        }

        /// <summary>
        /// Builds the label as template name, underscore, output. Example: UserId
        /// "ReportTemplate.T" with CalculationId "ReportTemplate.C|V" gives "T" without calling the
        /// translator, and output "V" after the prefix is removed and the last '|' segment is
        /// taken, so the result is "T_V". For other UserIds the translator receives the stripped
        /// id.
        /// </summary>
        public string GetDescrption(Func<string, string> factoryIdTranslator)
        {
            var templateName = IsCustomize ? UserIdWithoutPrefix : factoryIdTranslator(UserIdWithoutPrefix);
            // A non-empty CalculationId wins, otherwise OutputV2 is used; if that result is null,
            // Output fills the label instead.
            var outputValue = string.IsNullOrEmpty(CalculationId) ? OutputV2 : CalculationId;
            outputValue = outputValue?.Replace(ReportTemplatePrefix, "")?
                .Split('|').Last();
            return $"{templateName}_{outputValue ?? Output}";
        }

        /// <summary>
        /// Starts from a set-comparer hash, so methods in any order hash the same, then folds each
        /// string field in as hash × 397 XOR the field's hash, using 0 for null; unchecked lets the
        /// product wrap.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = SortedSet<string>.CreateSetComparer().GetHashCode(InternalAvailableMethods);
                hashCode = (hashCode * 397) ^ (BaseType != null ? BaseType.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (CalculationId != null ? CalculationId.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (MatchId != null ? MatchId.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (Method != null ? Method.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (Mode != null ? Mode.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (Output != null ? Output.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (OutputV2 != null ? OutputV2.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (Unit != null ? Unit.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (UserId != null ? UserId.GetHashCode() : 0);
                return hashCode;
            }
        }

        /// <summary>
        /// Returns int.MinValue to reject a candidate; otherwise it returns a negative score where
        /// a larger value means a better match.
        /// </summary>
        private int GetMatchScore(MeasureXmlData data)
        {
            // Mode and BaseType must match exactly in every case.
            if (Mode != data.ModeId || BaseType != data.TypeId)
            {
                return int.MinValue;
            }

            // When OutputV2 is set, the candidate must match the Method (if one is set), the
            // OutputId and the CalculationId, where a null CalculationId counts as "".
            if (OutputV2 != null)
            {
                // new format

                if (Method != null)
                {
                    if (Method != data.MethodId)
                    {
                        return int.MinValue;
                    }
                }

                if (OutputV2 != data.OutputId)
                {
                    return int.MinValue;
                }

                if ((CalculationId ?? "") != data.CalculationId)
                {
                    return int.MinValue;
                }
            }

            // Soft penalties start from -1 and take one more off for each mismatch in MatchId
            // (null counts as ""), Unit and Method, so the score here is -1 to -4. When OutputV2
            // is set, Method has already matched, so only the first two can apply.
            int matched = -1;

            if ((MatchId ?? "") != data.MatchId)
            {
                matched--;
            }

            if (Unit != data.UnitId)
            {
                matched--;
            }

            if (Method != null && Method != data.MethodId)
            {
                matched--;
            }


            // Output tiers follow, each one 4 below the last. The soft penalties total at most 3,
            // so any hit in a higher tier outranks every hit in a lower tier. Both sides being
            // null also counts as equal here, so a null OutputV2 matches a null OutputId at this
            // top tier.
            if (data.OutputId == OutputV2)
            {
                return matched;
            }

            matched -= 4;

            // The remaining tiers test Output against CalculationId (-5 to -8),
            // OutputDescriptionKey (-9 to -12), containment in OutputDescriptionValue (-13 to
            // -16), OutputId equality (-17 to -20) and containment in OutputId (-21 to -24).
            var match = Output;
            if (data.CalculationId == match)
            {
                return matched;
            }

            matched -= 4;
            if (data.OutputDescriptionKey == match)
            {
                return matched;
            }

            matched -= 4;
            // The null test comes before Contains, so a null Output skips this tier.
            if (match != null && data.OutputDescriptionValue.Contains(match))
            {
                return matched;
            }

            // Example: Output "HR" with only a Unit mismatch gives -2 after the penalties; with no
            // earlier tier hit, the score is -18 here, and an OutputId of "HR" returns -18.
            matched -= 4;
            if (data.OutputId == match)
            {
                return matched;
            }

            matched -= 4;
            // A substring of OutputId is the last accepted tier; anything else, or no output at all,
            // is rejected.
            if (match == null || !data.OutputId.Contains(match))
            {
                return int.MinValue;
            }

            return matched;
        }

        /// <summary>
        /// Builds worksheet lookup info in three layers: Mode maps to a worksheet mode name, a
        /// non-empty CalculationId then replaces the mode and ids, and a non-empty MatchId replaces
        /// the mode and value id last.
        /// </summary>
        public MeasureTagMatchInfo GetMeasrueMatchInfo(int fetusIndex)
        {
            string worksheetMode;
            string worsheetName;
            string worsheetValueId;
            string calcId;
            string matchId;
            string measureIdStr;
            // Tissue, Flow and EI all become "2D"; unlisted modes, including null, pass through
            // unchanged.
            switch (Mode)
            {
                case "Tissue":
                case "Flow":
                case "EI":
                    worksheetMode = "2D";
                    break;
                case "Tissue3D":
                    worksheetMode = "3D/4D";
                    break;
                case "TissueTM":
                    worksheetMode = "M";
                    break;
                case "Doppler":
                    worksheetMode = "Doppler";
                    break;
                case "PWVTM":
                    worksheetMode = "PWV";
                    break;
                case "STRAINRATETM":
                    worksheetMode = "Strain TM";
                    break;
                default:
                    worksheetMode = Mode;
                    break;
            }

            worsheetName = UserId;
            // OutputV2 is preferred, with Output as the fallback.
            worsheetValueId = OutputV2 ?? Output;
            calcId = CalculationId;
            // Example: CalculationId "A|B" with a UserId that lacks the prefix gives mode
            // "Calculation", name "A|B" and value id "B", so ValueId is "A|B_B"; calcId keeps any
            // prefix here.
            if (!string.IsNullOrEmpty(calcId))
            {
                worksheetMode = IsCustomize ? "CustomizeCalculation" : "Calculation";
                worsheetName = calcId;
                var split = calcId.Split('|');
                worsheetValueId = split.Last();
            }

            matchId = MatchId;
            measureIdStr = $"{worsheetName}_{worsheetValueId}";
            // MatchId takes the form mode*rest: "2D*X|Y" gives mode "2D" and ValueId "X_Y".
            // Without a '*', as in "2D", the start index 3 exceeds the length 2, so ValueId is
            // null, while "2D*" gives an empty ValueId.
            if (!string.IsNullOrEmpty(matchId))
            {
                worksheetMode = matchId.Split('*').First();
                var indexOfValueId = worksheetMode.Length + 1;
                measureIdStr = indexOfValueId > matchId.Length ? null : matchId.Substring(indexOfValueId).Replace('|', '_');
            }

            // fetusIndex is copied through unchanged, and UnitId is always the tag's Unit,
            // whichever branch ran.
            return new MeasureTagMatchInfo
            {
                FetusIndex = fetusIndex,
                WorkshetModeName = worksheetMode,
                ValueId = measureIdStr,
                UnitId = Unit
            };
        }

        /// <summary>
        /// Runs lazily: scoring happens on enumeration and again on each re-enumeration.
        /// OrderByDescending is stable, so equal scores keep their array order, and an empty array
        /// yields nothing.
        /// </summary>
        public IEnumerable<MeasureXmlData> Match(MeasureXmlData[] datas)
        {
            return datas.Select(x => (data: x, score: GetMatchScore(x))).Where(x => x.score > int.MinValue)
                .OrderByDescending(x => x.score)
                .Select(x => x.data);
        }
    }
}
