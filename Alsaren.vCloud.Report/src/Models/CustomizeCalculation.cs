/*
 * Holds a user-defined calculation, made of a formula, an id and a unit, and turns its formula
 * into a template plus a list of referenced items. The formula, id and unit are what is serialized
 * and what decides equality. ParseFormula fills ParsedFormula and ReferencedItems together, and
 * both stay empty on any invalid input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;

namespace Alsaren.vCloud.Report.Models
{
    [Serializable]
    [DataContract(IsReference = true, Namespace = "")]
    [JsonObject]
    public class CustomizeCalculation
    {
        /// <summary>
        /// Unit starts as "None". ReferencedItems has no setter, so this one list is only cleared
        /// and refilled afterwards.
        /// </summary>
        public CustomizeCalculation()
        {
            Unit = "None";
            ReferencedItems = new List<ReferenceItem>();
        }

        [JsonIgnore]
        public string Description { get; set; }

        [DataMember]
        public string Formula { get; set; }

        [DataMember]
        public string Id { get; set; }

        /// <summary>
        /// Set only by ParseFormula, and empty until it has run successfully.
        /// </summary>
        [JsonIgnore]
        public string ParsedFormula { get; private set; }

        [JsonIgnore]
        public List<ReferenceItem> ReferencedItems { get; }

        [DataMember]
        public string Unit { get; set; }

        /// <summary>
        /// Only Formula, Id and Unit are compared, so objects that differ in Description or in
        /// parse results still count as equal.
        /// </summary>
        protected bool Equals(CustomizeCalculation other)
        {
            return Formula == other.Formula && Id == other.Id && Unit == other.Unit;
        }

        public override bool Equals(object obj)
        {
            if ((obj == null) || (obj.GetType() != GetType())) return false;
            if (ReferenceEquals(this, obj)) return true;
            return Equals((CustomizeCalculation) obj);
        }

        public override int GetHashCode()
        {
            // The hash uses the same three fields as Equals, taking null as 0 and combining them
            // with multiply-by-397 and XOR. Unchecked lets overflow wrap around instead of
            // throwing.
            unchecked
            {
                var hashCode = (Formula != null ? Formula.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (Id != null ? Id.GetHashCode() : 0);
                hashCode = (hashCode*397) ^ (Unit != null ? Unit.GetHashCode() : 0);
                return hashCode;
            }
        }

        public void ParseFormula()
        {
            // Both results are reset first, so every early return leaves them empty instead of
            // stale.
            ReferencedItems.Clear();
            ParsedFormula = string.Empty;
            var f = Formula;
            if (string.IsNullOrEmpty(f) || !f.Contains('['))
            {
                return;
            }
            var tempRefs = new List<ReferenceItem>();
            var lastNum = -1;
            var itemStart = -1;
            var sb = new StringBuilder(70);
            var brackets = new Stack<char>();
            for (var i = 0; i < f.Length; i++)
            {
                switch (f[i])
                {
                    case '[':
                        // Characters from here up to the matching ']' are not copied to the
                        // output.
                        itemStart = i;
                        brackets.Push(f[i]);
                        continue;
                    case ']':
                        // An empty "[]" or a ']' with no open bracket aborts the whole parse.
                        if ((itemStart + 1 == i) || (brackets.Count == 0))
                        {
                            return;
                        }
                        brackets.Pop();
                        lastNum++;
                        // References are numbered in order, so the first becomes {0}, the next
                        // {1}.
                        sb.Append('{').Append(lastNum).Append('}');
                        var s = f.Substring(itemStart + 1, i - itemStart - 1);
                        var pidx = s.IndexOf("\"", System.StringComparison.Ordinal);
                        var lpidx = s.LastIndexOf("\"", System.StringComparison.Ordinal);
                        if ((pidx == -1) || (lpidx == -1) || (lpidx <= pidx))
                        {
                            return;
                        }
                        // The text between the first and last quote splits on ';' into a unit
                        // field and an item field.
                        var inputStr = s.Substring(pidx + 1, lpidx - pidx - 1);
                        var inputStrs = inputStr.Split(';');
                        if (inputStrs.Length < 2)
                        {
                            return;
                        }
                        var Item = inputStrs[1];
                        // The item must be non-empty, and the unit must be either empty or a key
                        // of MeasureXmlData.UnitExs.
                        if (
                            string.IsNullOrEmpty(Item) ||
                            (!string.IsNullOrEmpty(inputStrs[0]) && !MeasureXmlData.UnitExs.ContainsKey(inputStrs[0])))
                        {
                            return;
                        }

                        var Unit = inputStrs[0];
                        // The text before the first quote is passed as the reference's first
                        // argument.
                        s = s.Substring(0, pidx);
                        var r = new ReferenceItem(s, Unit, Item, this);
                        tempRefs.Add(r);
                        itemStart = -1;
                        continue;
                }

                if (itemStart < 0)
                {
                    sb.Append(f[i]);
                }
            }
            // -: 加總計算出的公式合法
            // -: 有使用到Item參數
            if ((brackets.Count == 0) && (tempRefs.Count > 0))
            {
                // For example, 1+[x"kWh;A"]*2 gives "1+{0}*2" and one reference with unit kWh and
                // item A, provided kWh is a key of UnitExs.
                ParsedFormula = sb.ToString();
                ReferencedItems.AddRange(tempRefs);
            }
        }
    }
}
