/*
 * An image value stored as a raw byte array.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Alsaren.vCloud.Report.Models
{
    [DataContract(IsReference = true, Namespace = "")]
    [JsonObject]
    public class BufferImageValue : ImageElementValue<byte[]>
    {
        public BufferImageValue(byte[] value)
            : base(value)
        {
            this.ValueType = ValueType.BufferImage;
        }

        public override IElementValue Clone()
        {
            // The clone holds the same array instance, so writing into the bytes of one changes
            // the other.
            return new BufferImageValue(this.Value);
        }

        protected override bool ValueEquals(byte[] value)
        {
            // Compares references, not contents: two different arrays with identical bytes count
            // as different, so assigning one raises ValueChanged.
            return value == this.Value;
        }

        protected override byte[] ConvertValue(object value)
        {
            // A null input gives null; any other type that is not byte[] throws
            // InvalidCastException.
            return (byte[])value;
        }
    }
}
