/*
 * Page size given as width and height, with A4 and B5 presets, a centimetre conversion factor, and
 * value equality over both dimensions.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Alsaren.vCloud.Report.Interfaces
{
    [DataContract(Namespace = "", IsReference = true)]
    [Serializable]
    [JsonObject]
    public class RTPageSize : IEquatable<RTPageSize>
    {
        /// <summary>
        /// Equals 72 / 2.54; multiplying a length in centimetres by it gives the unit that the A4
        /// preset's Width and Height use.
        /// </summary>
        public const double Cm2Px = 28.346456692913385;

        /// <summary>
        /// A4 is 21 × Cm2Px wide and 29.7 × Cm2Px tall, a 21 cm by 29.7 cm sheet.
        /// </summary>
        public static readonly RTPageSize A4 = new RTPageSize(595.275590551181, 841.8897637795275);

        /// <summary>
        /// B5 uses whole numbers rather than values derived from Cm2Px: 517 / Cm2Px is about 18.24
        /// cm and 730 / Cm2Px about 25.75 cm.
        /// </summary>
        public static readonly RTPageSize B5 = new RTPageSize(517, 730);

        [DataMember]
        public double Height { get; private set; }

        [DataMember]
        public double Width { get; private set; }

        /// <summary>
        /// Width comes first and height second; nothing is validated, so zero or negative sizes are
        /// stored as given.
        /// </summary>
        public RTPageSize(double width, double height)
        {
            Height = height;
            Width = width;
        }

        /// <summary>
        /// Uses double.Equals, which is exact, so a size computed from centimetres must match to
        /// the last bit to equal a preset.
        /// </summary>
        public bool Equals(RTPageSize other)
        {
            return Height.Equals(other.Height) && Width.Equals(other.Width);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            return obj is RTPageSize && Equals((RTPageSize)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = Height.GetHashCode();
                hashCode = (hashCode * 397) ^ Width.GetHashCode();
                return hashCode;
            }
        }
    }
}
