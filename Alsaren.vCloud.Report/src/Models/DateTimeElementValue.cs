/*
 * A nullable date value that treats two empty values as equal. It accepts DateTime objects as they
 * are and parses any other input from its text form.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Alsaren.vCloud.Report.Models
{
    [DataContract(IsReference = true, Namespace = "")]
    [JsonObject]
    public class DateTimeElementValue : ElementValue<DateTime?>
    {
        public DateTimeElementValue(DateTime? dateTime)
            : base(dateTime)
        {
            this.ValueType = ValueType.Datetime;
        }

        public override IElementValue Clone()
        {
            return new DateTimeElementValue(this.Value);
        }

        /// <summary>
        /// Equal when both are empty; unequal when only one is empty; otherwise compared by date.
        /// </summary>
        protected override bool ValueEquals(DateTime? value)
        {
            var input = value;
            var current = this.Value;
            if (input.HasValue != current.HasValue)
            {
               return false;
            }

            if(!input.HasValue)
            {
                return true;
            }

            // DateTime equality compares ticks only and ignores Kind, so the same ticks marked
            // Local and Utc count as equal.
            return input.GetValueOrDefault() == current.GetValueOrDefault();
        }

        protected override DateTime? ConvertValue(object value)
        {
            if (value == null)
            {
                return null;
            }

            // A date is kept as it is, to the tick and with its kind.
            if (value is DateTime dateTime)
            {
                return dateTime;
            }

            DateTime result;
            // Other values are parsed as text, using the current culture. Unparseable text becomes
            // null.
            if (DateTime.TryParse(value.ToString(), out result))
            {
                return result;
            }

            return null;
        }
    }
}
