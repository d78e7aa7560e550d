// Stand-in for Syncfusion.Drawing, a paid package that is not served here: the colour, size,
// underline and image members that ReportService calls. Image.FromStream reads a picture's pixel
// size through SkiaSharp.
using System;
using System.IO;
using SkiaSharp;

namespace Syncfusion.Drawing
{
    public struct Color
    {
        public byte A { get; }
        public byte R { get; }
        public byte G { get; }
        public byte B { get; }

        private Color(int a, int r, int g, int b)
        {
            A = (byte)a;
            R = (byte)r;
            G = (byte)g;
            B = (byte)b;
        }

        public static Color Black => FromArgb(0, 0, 0);

        public static Color FromArgb(int red, int green, int blue)
        {
            return new Color(255, red, green, blue);
        }

        public static Color FromArgb(int alpha, int red, int green, int blue)
        {
            return new Color(alpha, red, green, blue);
        }
    }

    public struct SizeF
    {
        public float Width { get; set; }
        public float Height { get; set; }

        public SizeF(float width, float height)
        {
            Width = width;
            Height = height;
        }
    }

    public enum UnderlineStyle
    {
        None,
        Single,
        Words
    }

    public class Image
    {
        public int Width { get; }
        public int Height { get; }

        private Image(int width, int height)
        {
            Width = width;
            Height = height;
        }

        /// <summary>
        /// Reads the picture's pixel size; data that is no picture throws.
        /// </summary>
        public static Image FromStream(Stream stream)
        {
            using (var codec = SKCodec.Create(stream))
            {
                if (codec == null)
                {
                    throw new ArgumentException("The stream holds no picture that can be read.");
                }
                return new Image(codec.Info.Width, codec.Info.Height);
            }
        }
    }
}
