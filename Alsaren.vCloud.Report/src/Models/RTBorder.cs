/*
 * Holds a border's style, color and thickness in a serializable form, and raises change events
 * when the style or color is set to a different value. Update copies another border through the
 * property setters, so only members that actually differ fire their events. Thickness raises no
 * event. Equality and hashing use the same three members, so equal borders hash alike.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Alsaren.vCloud.Report.Interfaces;

namespace Alsaren.vCloud.Report.Models
{
    /// <summary>
    /// IsReference makes the data contract serializer write a border shared by several owners once
    /// and refer to it elsewhere.
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true, Namespace = "")]
    [JsonObject]
    public class RTBorder : IEquatable<RTBorder>
    {
        private RTBorderStyle _borderStyle;
        private RTColor _color;


        public event EventHandler BorderStyleChanged;

        public event EventHandler BorderColorChanged;


        [DataMember]
        public RTBorderStyle BorderStyle
        {
            get => _borderStyle;
            set
            {
                // Assigning the current style again does nothing, so listeners hear only real
                // changes.
                if (_borderStyle != value)
                {
                    _borderStyle = value;
                    BorderStyleChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        [DataMember]
        public RTColor Color
        {
            get => _color;
            set
            {
                if (!_color.Equals(value))
                {
                    _color = value;
                    BorderColorChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        [DataMember]
        public float Thickness { get; set; }


        public RTBorder()
        {
            BorderStyle = RTBorderStyle.Solid;
            Color = RTColor.Black;
            Thickness = 1f;
        }

        /// <summary>
        /// The argument must not be null; reading its first member would throw.
        /// </summary>
        public void Update(RTBorder border)
        {
            BorderStyle = border.BorderStyle;
            Color = border.Color;
            Thickness = border.Thickness;
        }

        public bool Equals(RTBorder other)
        {
            if (other == null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            return BorderStyle == other.BorderStyle &&
                   Color.Equals(other.Color) &&
                   Thickness.Equals(other.Thickness);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (ReferenceEquals(this, obj))
                return true;

            // Runtime types must match exactly, so a subclass instance never equals a base
            // RTBorder here.
            if (obj.GetType() != GetType())
                return false;

            return Equals((RTBorder) obj);
        }

        public override int GetHashCode()
        {
            // unchecked lets the multiplications wrap instead of throwing. For a style whose int
            // value is 2, the running value becomes 794 XOR the color hash, then that times 397
            // XOR the thickness hash.
            unchecked
            {
                var hashCode = (int) BorderStyle;
                hashCode = (hashCode * 397) ^ Color.GetHashCode();
                hashCode = (hashCode * 397) ^ Thickness.GetHashCode();
                return hashCode;
            }
        }
    }
}
