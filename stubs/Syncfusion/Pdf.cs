// Stand-in for Syncfusion.Pdf, a paid package that is not served here: the PDF that
// DocIORenderer.ConvertToPDF returns, holding the bytes SkiaSharp wrote.
using System;
using System.IO;

namespace Syncfusion.Pdf
{
    public class PdfDocument : IDisposable
    {
        private readonly byte[] _bytes;

        internal PdfDocument(byte[] bytes)
        {
            _bytes = bytes;
        }

        public void Save(Stream stream)
        {
            stream.Write(_bytes, 0, _bytes.Length);
        }

        public void Dispose()
        {
        }
    }
}
