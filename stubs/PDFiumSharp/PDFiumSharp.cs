// Stand-in for PDFiumSharp, which is not served here: the members ReportService calls, handing on
// to the served package PDFtoImage (PDFium with SkiaSharp) for the page count, the page sizes and
// the rendering. AsBmpStream writes a real 32-bit BMP of the bitmap's pixels.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PDFtoImage;
using SkiaSharp;

namespace PDFiumSharp
{
    public class PdfDocument : IDisposable
    {
        public PdfDocument(byte[] data)
        {
            var sizes = Conversion.GetPageSizes(data);
            Pages = new PdfPageCollection(sizes.Select((size, index) => new PdfPage(data, index, size.Width, size.Height)).ToList());
        }

        public PdfDocument(string path) : this(File.ReadAllBytes(path))
        {
        }

        public PdfPageCollection Pages { get; }

        public void Dispose()
        {
        }
    }

    public class PdfPageCollection : IEnumerable<PdfPage>
    {
        private readonly List<PdfPage> _pages;

        internal PdfPageCollection(List<PdfPage> pages)
        {
            _pages = pages;
        }

        public int Count => _pages.Count;

        public PdfPage this[int index] => _pages[index];

        public IEnumerator<PdfPage> GetEnumerator()
        {
            return _pages.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class PdfPage
    {
        private readonly byte[] _document;
        private readonly int _index;

        internal PdfPage(byte[] document, int index, double width, double height)
        {
            _document = document;
            _index = index;
            Size = (width, height);
        }

        /// <summary>
        /// The page size in points.
        /// </summary>
        public (double Width, double Height) Size { get; }

        /// <summary>
        /// Draws the page into the bitmap, scaled to fill the given rectangle.
        /// </summary>
        public void Render(PDFiumBitmap bitmap, (int left, int top, int width, int height) rectangle)
        {
            var options = new RenderOptions(Width: rectangle.width, Height: rectangle.height, BackgroundColor: SKColors.Transparent);
            using (var page = Conversion.ToImage(_document, _index, options: options))
            using (var canvas = new SKCanvas(bitmap.Bitmap))
            {
                canvas.DrawBitmap(page, SKRect.Create(rectangle.left, rectangle.top, rectangle.width, rectangle.height), new SKSamplingOptions(SKFilterMode.Linear));
            }
        }
    }

    public class PDFiumBitmap : IDisposable
    {
        public PDFiumBitmap(int width, int height, bool hasAlpha)
        {
            Bitmap = new SKBitmap(width, height, SKColorType.Bgra8888, hasAlpha ? SKAlphaType.Premul : SKAlphaType.Opaque);
            Bitmap.Erase(hasAlpha ? SKColors.Transparent : SKColors.White);
        }

        internal SKBitmap Bitmap { get; }

        /// <summary>
        /// A bottom-up 32-bit BMP (BITMAPV4HEADER with an alpha mask) of the pixels, with the
        /// resolution given in dots per inch.
        /// </summary>
        public Stream AsBmpStream(double dpiX, double dpiY)
        {
            const int headerSize = 14 + 108;
            var width = Bitmap.Width;
            var height = Bitmap.Height;
            var stream = new MemoryStream(headerSize + width * height * 4);
            var writer = new BinaryWriter(stream);
            writer.Write((byte)'B');
            writer.Write((byte)'M');
            writer.Write(headerSize + width * height * 4);
            writer.Write(0);
            writer.Write(headerSize);
            writer.Write(108);
            writer.Write(width);
            writer.Write(height);
            writer.Write((short)1);
            writer.Write((short)32);
            writer.Write(3); // BI_BITFIELDS
            writer.Write(width * height * 4);
            writer.Write((int)Math.Round(dpiX / 0.0254));
            writer.Write((int)Math.Round(dpiY / 0.0254));
            writer.Write(0);
            writer.Write(0);
            writer.Write(0x00FF0000); // red, green, blue and alpha masks
            writer.Write(0x0000FF00);
            writer.Write(0x000000FF);
            writer.Write(unchecked((int)0xFF000000));
            writer.Write(0x73524742); // 'sRGB'
            writer.Write(new byte[48]);
            // BMP keeps colours apart from their alpha, so the pixels are read back unpremultiplied.
            var pixels = new byte[width * height * 4];
            var handle = System.Runtime.InteropServices.GCHandle.Alloc(pixels, System.Runtime.InteropServices.GCHandleType.Pinned);
            try
            {
                Bitmap.PeekPixels().ReadPixels(new SKImageInfo(width, height, SKColorType.Bgra8888, SKAlphaType.Unpremul), handle.AddrOfPinnedObject(), width * 4);
            }
            finally
            {
                handle.Free();
            }
            for (var y = height - 1; y >= 0; y--)
            {
                writer.Write(pixels, y * width * 4, width * 4);
            }
            writer.Flush();
            stream.Position = 0;
            return stream;
        }

        public void Dispose()
        {
            Bitmap.Dispose();
        }
    }
}
