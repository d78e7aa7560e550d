/*
 * Four-sided thickness (left, top, right, bottom), used as an element's margin. It can be built
 * from four values, from one uniform value or with all sides at zero, and it supports value
 * equality and hashing.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Alsaren.vCloud.Report.Interfaces
{
    [DataContract(Namespace = "", IsReference = true)]
    [Serializable]
    [JsonObject]
    public class RTThickness : IEquatable<RTThickness>
    {
        public RTThickness(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        /// <summary>
        /// new RTThickness(5) sets all four sides to 5, the same as new RTThickness(5, 5, 5, 5).
        /// </summary>
        public RTThickness(double uniformLength)
        {
            Left = uniformLength;
            Top = uniformLength;
            Right = uniformLength;
            Bottom = uniformLength;
        }

        /// <summary>
        /// All sides start at 0; because the setters are public, callers and serializers fill in
        /// sides afterwards.
        /// </summary>
        public RTThickness()
        {
        }

        /// <summary>
        /// The setters are public and GetHashCode reads these values, so changing a side while the
        /// instance is in a hash set or dictionary leaves it stored under its old hash.
        /// </summary>
        [DataMember]
        public double Left { get; set; }

        [DataMember]
        public double Top { get; set; }

        [DataMember]
        public double Right { get; set; }

        [DataMember]
        public double Bottom { get; set; }

        /// <summary>
        /// Compares each side with double.Equals. As a class with no == operator, two thicknesses
        /// that are equal here still give false under ==, which compares references.
        /// </summary>
        public bool Equals(RTThickness other)
        {
            return Left.Equals(other.Left) && Top.Equals(other.Top) && Right.Equals(other.Right) &&
                   Bottom.Equals(other.Bottom);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            return obj is RTThickness && Equals((RTThickness)obj);
        }

        /// <summary>
        /// Uses the same hash × 397 XOR fold as RTColor, over the sides' double hashes in Left,
        /// Top, Right, Bottom order, so equal thicknesses hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = Left.GetHashCode();
                hashCode = (hashCode * 397) ^ Top.GetHashCode();
                hashCode = (hashCode * 397) ^ Right.GetHashCode();
                hashCode = (hashCode * 397) ^ Bottom.GetHashCode();
                return hashCode;
            }
        }
    }
}
