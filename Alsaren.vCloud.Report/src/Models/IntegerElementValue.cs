/*
 * A nullable integer value. Its equality uses lifted ==, so two empty values are equal and an
 * empty value never equals a number.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Alsaren.vCloud.Report.Models
{
    [DataContract(IsReference = true, Namespace = "")]
    [JsonObject]
    public class IntegerElementValue : ElementValue<int?>
    {
        public IntegerElementValue(int? value)
            : base(value)
        {
            this.ValueType = ValueType.Integer;
        }

        protected override bool ValueEquals(int? value)
        {
            return value == this.Value;
        }

        public override IElementValue Clone()
        {
            return new IntegerElementValue(this.Value);
        }

        protected override int? ConvertValue(object value)
        {
            if (value == null)
            {
                return null;
            }

            int result;
            // The text form must be a whole number in int range: "42" gives 42, while "3.5" or
            // "3000000000" give null.
            if (int.TryParse(value.ToString(), out result))
            {
                return result;
            }

            return null;
        }
    }
}
