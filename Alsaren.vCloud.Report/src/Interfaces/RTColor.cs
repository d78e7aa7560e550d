/*
 * Immutable ARGB color value with named presets, serialized by data contract, binary serialization
 * or JSON as the four byte members A, R, G and B. Each preset is built through the constructor in
 * alpha, red, green, blue order. Equality compares all four channels, so presets with identical
 * channels are interchangeable. GetHashCode mixes the channels in the same order that Equals
 * checks them, so equal colors get equal hashes when used as dictionary or set keys.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Alsaren.vCloud.Report.Interfaces
{
    /// <summary>
    /// A struct is copied on every assignment; it defines no == operator, so compare colors through
    /// Equals or IEquatable&lt;RTColor&gt;.
    /// </summary>
    [DataContract(Namespace = "")]
    [Serializable]
    [JsonObject]
    public struct RTColor : IEquatable<RTColor>
    {
        /// <summary>
        /// Presets run in alphabetical order. Every one except Transparent has alpha 255, which is
        /// fully opaque, and the other three arguments are red, green and blue. Because the setters
        /// are private, a preset cannot be changed through these static fields; reading one yields
        /// a copy.
        /// </summary>
        public static readonly RTColor AliceBlue = new RTColor(255, 240, 248, 255);
        public static readonly RTColor AntiqueWhite = new RTColor(255, 250, 235, 215);
        /// <summary>
        /// Aqua and Cyan use identical channels (255, 0, 255, 255), so Equals treats them as the
        /// same color and they hash alike.
        /// </summary>
        public static readonly RTColor Aqua = new RTColor(255, 0, 255, 255);
        public static readonly RTColor Aquamarine = new RTColor(255, 127, 255, 212);
        public static readonly RTColor Azure = new RTColor(255, 240, 255, 255);
        public static readonly RTColor Beige = new RTColor(255, 245, 245, 220);
        public static readonly RTColor Bisque = new RTColor(255, 255, 228, 196);
        public static readonly RTColor Black = new RTColor(255, 0, 0, 0);
        public static readonly RTColor BlanchedAlmond = new RTColor(255, 255, 235, 205);
        public static readonly RTColor Blue = new RTColor(255, 0, 0, 255);
        public static readonly RTColor BlueViolet = new RTColor(255, 138, 43, 226);
        public static readonly RTColor Brown = new RTColor(255, 165, 42, 42);
        public static readonly RTColor BurlyWood = new RTColor(255, 222, 184, 135);
        public static readonly RTColor CadetBlue = new RTColor(255, 95, 158, 160);
        public static readonly RTColor Chartreuse = new RTColor(255, 127, 255, 0);
        public static readonly RTColor Chocolate = new RTColor(255, 210, 105, 30);
        public static readonly RTColor Coral = new RTColor(255, 255, 127, 80);
        public static readonly RTColor CornflowerBlue = new RTColor(255, 100, 149, 237);
        public static readonly RTColor Cornsilk = new RTColor(255, 255, 248, 220);
        public static readonly RTColor Crimson = new RTColor(255, 220, 20, 60);
        /// <summary>
        /// Same channels as Aqua, so Cyan.Equals(Aqua) is true.
        /// </summary>
        public static readonly RTColor Cyan = new RTColor(255, 0, 255, 255);
        public static readonly RTColor DarkBlue = new RTColor(255, 0, 0, 139);
        public static readonly RTColor DarkCyan = new RTColor(255, 0, 139, 139);
        public static readonly RTColor DarkGoldenrod = new RTColor(255, 184, 134, 11);
        /// <summary>
        /// DarkGray uses 169 in each channel, higher than Gray's 128 further down, so DarkGray
        /// comes out lighter than Gray despite its name.
        /// </summary>
        public static readonly RTColor DarkGray = new RTColor(255, 169, 169, 169);
        public static readonly RTColor DarkGreen = new RTColor(255, 0, 100, 0);
        public static readonly RTColor DarkKhaki = new RTColor(255, 189, 183, 107);
        public static readonly RTColor DarkMagenta = new RTColor(255, 139, 0, 139);
        public static readonly RTColor DarkOliveGreen = new RTColor(255, 85, 107, 47);
        public static readonly RTColor DarkOrange = new RTColor(255, 255, 140, 0);
        public static readonly RTColor DarkOrchid = new RTColor(255, 153, 50, 204);
        public static readonly RTColor DarkRed = new RTColor(255, 139, 0, 0);
        public static readonly RTColor DarkSalmon = new RTColor(255, 233, 150, 122);
        public static readonly RTColor DarkSeaGreen = new RTColor(255, 143, 188, 143);
        public static readonly RTColor DarkSlateBlue = new RTColor(255, 72, 61, 139);
        public static readonly RTColor DarkSlateGray = new RTColor(255, 47, 79, 79);
        public static readonly RTColor DarkTurquoise = new RTColor(255, 0, 206, 209);
        public static readonly RTColor DarkViolet = new RTColor(255, 148, 0, 211);
        public static readonly RTColor DeepPink = new RTColor(255, 255, 20, 147);
        public static readonly RTColor DeepSkyBlue = new RTColor(255, 0, 191, 255);
        public static readonly RTColor DimGray = new RTColor(255, 105, 105, 105);
        public static readonly RTColor DodgerBlue = new RTColor(255, 30, 144, 255);
        public static readonly RTColor Firebrick = new RTColor(255, 178, 34, 34);
        public static readonly RTColor FloralWhite = new RTColor(255, 255, 250, 240);
        public static readonly RTColor ForestGreen = new RTColor(255, 34, 139, 34);
        /// <summary>
        /// Fuchsia shares its channels (255, 0, 255) with Magenta, so the two compare equal.
        /// </summary>
        public static readonly RTColor Fuchsia = new RTColor(255, 255, 0, 255);
        public static readonly RTColor Gainsboro = new RTColor(255, 220, 220, 220);
        public static readonly RTColor GhostWhite = new RTColor(255, 248, 248, 255);
        public static readonly RTColor Gold = new RTColor(255, 255, 215, 0);
        public static readonly RTColor Goldenrod = new RTColor(255, 218, 165, 32);
        public static readonly RTColor Gray = new RTColor(255, 128, 128, 128);
        /// <summary>
        /// Green uses 128 in the green channel; the full-intensity green at 255 is Lime.
        /// </summary>
        public static readonly RTColor Green = new RTColor(255, 0, 128, 0);
        public static readonly RTColor GreenYellow = new RTColor(255, 173, 255, 47);
        public static readonly RTColor Honeydew = new RTColor(255, 240, 255, 240);
        public static readonly RTColor HotPink = new RTColor(255, 255, 105, 180);
        public static readonly RTColor IndianRed = new RTColor(255, 205, 92, 92);
        public static readonly RTColor Indigo = new RTColor(255, 75, 0, 130);
        public static readonly RTColor Ivory = new RTColor(255, 255, 255, 240);
        public static readonly RTColor Khaki = new RTColor(255, 240, 230, 140);
        public static readonly RTColor Lavender = new RTColor(255, 230, 230, 250);
        public static readonly RTColor LavenderBlush = new RTColor(255, 255, 240, 245);
        public static readonly RTColor LawnGreen = new RTColor(255, 124, 252, 0);
        public static readonly RTColor LemonChiffon = new RTColor(255, 255, 250, 205);
        public static readonly RTColor LightBlue = new RTColor(255, 173, 216, 230);
        public static readonly RTColor LightCoral = new RTColor(255, 240, 128, 128);
        public static readonly RTColor LightCyan = new RTColor(255, 224, 255, 255);
        public static readonly RTColor LightGoldenrodYellow = new RTColor(255, 250, 250, 210);
        public static readonly RTColor LightGray = new RTColor(255, 211, 211, 211);
        public static readonly RTColor LightGreen = new RTColor(255, 144, 238, 144);
        public static readonly RTColor LightPink = new RTColor(255, 255, 182, 193);
        public static readonly RTColor LightSalmon = new RTColor(255, 255, 160, 122);
        public static readonly RTColor LightSeaGreen = new RTColor(255, 32, 178, 170);
        public static readonly RTColor LightSkyBlue = new RTColor(255, 135, 206, 250);
        public static readonly RTColor LightSlateGray = new RTColor(255, 119, 136, 153);
        public static readonly RTColor LightSteelBlue = new RTColor(255, 176, 196, 222);
        public static readonly RTColor LightYellow = new RTColor(255, 255, 255, 224);
        /// <summary>
        /// Lime is full-intensity green (0, 255, 0), unlike Green at 128.
        /// </summary>
        public static readonly RTColor Lime = new RTColor(255, 0, 255, 0);
        public static readonly RTColor LimeGreen = new RTColor(255, 50, 205, 50);
        public static readonly RTColor Linen = new RTColor(255, 250, 240, 230);
        /// <summary>
        /// Same channels as Fuchsia, so Magenta.Equals(Fuchsia) returns true.
        /// </summary>
        public static readonly RTColor Magenta = new RTColor(255, 255, 0, 255);
        public static readonly RTColor Maroon = new RTColor(255, 128, 0, 0);
        public static readonly RTColor MediumAquamarine = new RTColor(255, 102, 205, 170);
        public static readonly RTColor MediumBlue = new RTColor(255, 0, 0, 205);
        public static readonly RTColor MediumOrchid = new RTColor(255, 186, 85, 211);
        public static readonly RTColor MediumPurple = new RTColor(255, 147, 112, 219);
        public static readonly RTColor MediumSeaGreen = new RTColor(255, 60, 179, 113);
        public static readonly RTColor MediumSlateBlue = new RTColor(255, 123, 104, 238);
        public static readonly RTColor MediumSpringGreen = new RTColor(255, 0, 250, 154);
        public static readonly RTColor MediumTurquoise = new RTColor(255, 72, 209, 204);
        public static readonly RTColor MediumVioletRed = new RTColor(255, 199, 21, 133);
        public static readonly RTColor MidnightBlue = new RTColor(255, 25, 25, 112);
        public static readonly RTColor MintCream = new RTColor(255, 245, 255, 250);
        public static readonly RTColor MistyRose = new RTColor(255, 255, 228, 225);
        public static readonly RTColor Moccasin = new RTColor(255, 255, 228, 181);
        public static readonly RTColor NavajoWhite = new RTColor(255, 255, 222, 173);
        public static readonly RTColor Navy = new RTColor(255, 0, 0, 128);
        public static readonly RTColor OldLace = new RTColor(255, 253, 245, 230);
        public static readonly RTColor Olive = new RTColor(255, 128, 128, 0);
        public static readonly RTColor OliveDrab = new RTColor(255, 107, 142, 35);
        public static readonly RTColor Orange = new RTColor(255, 255, 165, 0);
        public static readonly RTColor OrangeRed = new RTColor(255, 255, 69, 0);
        public static readonly RTColor Orchid = new RTColor(255, 218, 112, 214);
        public static readonly RTColor PaleGoldenrod = new RTColor(255, 238, 232, 170);
        public static readonly RTColor PaleGreen = new RTColor(255, 152, 251, 152);
        public static readonly RTColor PaleTurquoise = new RTColor(255, 175, 238, 238);
        public static readonly RTColor PaleVioletRed = new RTColor(255, 219, 112, 147);
        public static readonly RTColor PapayaWhip = new RTColor(255, 255, 239, 213);
        public static readonly RTColor PeachPuff = new RTColor(255, 255, 218, 185);
        public static readonly RTColor Peru = new RTColor(255, 205, 133, 63);
        public static readonly RTColor Pink = new RTColor(255, 255, 192, 203);
        public static readonly RTColor Plum = new RTColor(255, 221, 160, 221);
        public static readonly RTColor PowderBlue = new RTColor(255, 176, 224, 230);
        public static readonly RTColor Purple = new RTColor(255, 128, 0, 128);
        public static readonly RTColor Red = new RTColor(255, 255, 0, 0);
        public static readonly RTColor RosyBrown = new RTColor(255, 188, 143, 143);
        public static readonly RTColor RoyalBlue = new RTColor(255, 65, 105, 225);
        public static readonly RTColor SaddleBrown = new RTColor(255, 139, 69, 19);
        public static readonly RTColor Salmon = new RTColor(255, 250, 128, 114);
        public static readonly RTColor SandyBrown = new RTColor(255, 244, 164, 96);
        public static readonly RTColor SeaGreen = new RTColor(255, 46, 139, 87);
        public static readonly RTColor SeaShell = new RTColor(255, 255, 245, 238);
        public static readonly RTColor Sienna = new RTColor(255, 160, 82, 45);
        public static readonly RTColor Silver = new RTColor(255, 192, 192, 192);
        public static readonly RTColor SkyBlue = new RTColor(255, 135, 206, 235);
        public static readonly RTColor SlateBlue = new RTColor(255, 106, 90, 205);
        public static readonly RTColor SlateGray = new RTColor(255, 112, 128, 144);
        public static readonly RTColor Snow = new RTColor(255, 255, 250, 250);
        public static readonly RTColor SpringGreen = new RTColor(255, 0, 255, 127);
        public static readonly RTColor SteelBlue = new RTColor(255, 70, 130, 180);
        public static readonly RTColor Tan = new RTColor(255, 210, 180, 140);
        public static readonly RTColor Teal = new RTColor(255, 0, 128, 128);
        public static readonly RTColor Thistle = new RTColor(255, 216, 191, 216);
        public static readonly RTColor Tomato = new RTColor(255, 255, 99, 71);
        /// <summary>
        /// Transparent is the only preset with alpha 0. Its color channels are 255, so it does not
        /// equal default(RTColor), whose four channels are all 0.
        /// </summary>
        public static readonly RTColor Transparent = new RTColor(0, 255, 255, 255);
        public static readonly RTColor Turquoise = new RTColor(255, 64, 224, 208);
        public static readonly RTColor Violet = new RTColor(255, 238, 130, 238);
        public static readonly RTColor Wheat = new RTColor(255, 245, 222, 179);
        /// <summary>
        /// White and Transparent share red, green and blue of 255 and differ only in alpha, so A
        /// alone tells them apart in Equals.
        /// </summary>
        public static readonly RTColor White = new RTColor(255, 255, 255, 255);
        public static readonly RTColor WhiteSmoke = new RTColor(255, 245, 245, 245);
        public static readonly RTColor Yellow = new RTColor(255, 255, 255, 0);
        public static readonly RTColor YellowGreen = new RTColor(255, 154, 205, 50);

        /// <summary>
        /// A is alpha: 255 for the opaque presets and 0 for Transparent. The setters are private,
        /// so code outside the struct sets channels only through the constructor, while the
        /// data-contract serializer can still assign them when reading.
        /// </summary>
        [DataMember]
        public byte A { get; private set; }

        /// <summary>
        /// R, G and B are bytes like A, so every channel lies in 0 to 255 and no range check is
        /// needed.
        /// </summary>
        [DataMember]
        public byte R { get; private set; }

        [DataMember]
        public byte G { get; private set; }

        [DataMember]
        public byte B { get; private set; }

        /// <summary>
        /// Takes channels in alpha-first order: new RTColor(255, 255, 0, 0) equals the Red preset,
        /// and a first argument of 0 instead gives a fully transparent red.
        /// </summary>
        public RTColor(byte a, byte r, byte g, byte b)
        {
            A = a;
            R = r;
            G = g;
            B = b;
        }

        /// <summary>
        /// Compares all four channels exactly; this typed overload avoids boxing when
        /// EqualityComparer&lt;RTColor&gt;.Default calls it for dictionaries and sets.
        /// </summary>
        public bool Equals(RTColor other)
        {
            return A == other.A && R == other.R && G == other.G && B == other.B;
        }

        /// <summary>
        /// Returns false for null or for anything that is not a boxed RTColor; otherwise it unboxes
        /// and defers to the typed Equals.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            return obj is RTColor && Equals((RTColor) obj);
        }

        /// <summary>
        /// Folds the channels as hash = hash × 397 XOR next, starting from A, and unchecked lets
        /// the multiply wrap instead of throwing. For Black (255, 0, 0, 0) the steps give 255, then
        /// 101235, then 40190295, then 15955547115, which wraps to -1224322069.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                // Byte.GetHashCode returns the byte value itself, so the seed is simply A.
                var hashCode = A.GetHashCode();
                hashCode = (hashCode * 397) ^ R.GetHashCode();
                hashCode = (hashCode * 397) ^ G.GetHashCode();
                hashCode = (hashCode * 397) ^ B.GetHashCode();
                return hashCode;
            }
        }
    }
}
