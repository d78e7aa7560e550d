/*
 * A string value that uses ordinal equality and stores any input's ToString, with null kept as
 * null.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Alsaren.vCloud.Report.Models
{
    [DataContract(IsReference = true, Namespace = "")]
    [JsonObject]
    public class TextElementValue : ElementValue<string>
    {
        public TextElementValue(string value)
            : base(value)
        {
            this.ValueType = ValueType.String;
        }

        public override IElementValue Clone()
        {
            return new TextElementValue(this.Value);
        }

        protected override bool ValueEquals(string value)
        {
            return value == this.Value;
        }

        protected override string ConvertValue(object value)
        {
            if (value == null)
            {
                return null;
            }

            return value.ToString();
        }
    }
}
