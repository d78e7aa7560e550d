/*
 * A nullable float value whose equality uses a small tolerance, so tiny changes do not raise
 * ValueChanged.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Alsaren.vCloud.Report.Models
{
    [DataContract(IsReference = true, Namespace = "")]
    [JsonObject]
    public class FloatElementValue : ElementValue<float?>
    {
        /// <summary>
        /// Values closer than this count as equal: setting 1.00001 over 1.0 (a difference of
        /// 0.00001) raises no event.
        /// </summary>
        private const double Tolerance = 0.0001;

        public FloatElementValue(float? value)
            : base(value)
        {
            this.ValueType = ValueType.Float;
        }

        public override IElementValue Clone()
        {
            return new FloatElementValue(this.Value);
        }

        protected override bool ValueEquals(float? value)
        {
            // Exactly one side empty means the values differ; both empty means they are equal.
            if ((!value.HasValue && this.Value.HasValue) || (value.HasValue && !this.Value.HasValue))
            {
                return false;
            }

            if(!value.HasValue && !this.Value.HasValue)
            {
                return true;
            }

            if (value.HasValue)
            {
                return Math.Abs(value.Value - this.Value.Value) < Tolerance;
            }

            return false;
        }

        protected override float? ConvertValue(object value)
        {
            if (value == null)
            {
                return null;
            }

            float result;
            // Parses the value's text with the current culture; text such as "abc" gives null.
            if (float.TryParse(value.ToString(), out result))
            {
                return result;
            }

            return null;
        }
    }
}
