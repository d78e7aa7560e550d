/*
 * Turns a report into page images or PDF bytes. GenerateReportPreviewImages and ConvertReportToPdf
 * both build a Word document through ReportWordDocumentManager.GetGenerateWordDocument and convert
 * it to PDF with the Syncfusion DocIO renderer. ConvertReportToPdf returns those PDF bytes, while
 * the preview path loads them into PDFium. The preview path and ConvertPDFReportToImage, which
 * starts from a PDF file, then share the same steps for each page: render at four times the page
 * size, read the bitmap as a BMP stream, decode it with SkiaSharp, draw it over white and encode
 * it as JPEG.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PDFiumSharp;
using Alsaren.IUS.Common.IO;
using Alsaren.vCloud.Report.Interfaces;
using Alsaren.vCloud.Report.Models;
using Syncfusion.DocIO.DLS;
using Syncfusion.DocIORenderer;
using SkiaSharp;

namespace ReportService
{
    /// <summary>
    /// Holds no fields; every document, bitmap and stream lives only inside the using blocks of one
    /// call.
    /// </summary>
    public class ReportPreviewImagesGenerater : IReportPreviewImagesGenerater
    {
        #region Public Method

        /// <summary>
        /// GenerateReportPreviewImages
        /// </summary>
        public IEnumerable<ImageInfo> GenerateReportPreviewImages(ReportInfo reportInfo)
        {
            // Stays empty when no Word document can be built, so callers get an empty sequence,
            // not null, in that case.
            List<ImageInfo> imageInfos = new List<ImageInfo>();

            using (IReportWordDocument reportWordDocument = ReportWordDocumentManager.GetGenerateWordDocument(reportInfo))
            {
                // GetGenerateWordDocument returns null for a null report or a failed build, and
                // nothing is rendered then.
                if (reportWordDocument != null)
                {
                    DocIORenderer renderer = new DocIORenderer();

                    // The cast is needed because ReportWordDocument is the concrete Syncfusion
                    // WordDocument that the renderer converts.
                    using (Syncfusion.Pdf.PdfDocument pdfDocument = renderer.ConvertToPDF((ReportWordDocument)reportWordDocument))
                    {
                        using (MemoryStream pdfStream = new MemoryStream())
                        {
                            // The Syncfusion PDF is written to memory so that PDFium can load it
                            // from a byte array.
                            pdfDocument.Save(pdfStream);
                            // ToArray gives exactly the saved PDF, without the stream's unused capacity.
                            using (PdfDocument document = new PdfDocument(pdfStream.ToArray()))
                            {
                                // Pages are visited in order, so the images follow page order,
                                // though a skipped page leaves no entry.
                                foreach (PdfPage item in document.Pages)
                                {
                                    // Page sizes are in PDF points (1/72 inch), so the factor 4
                                    // renders at 288 dpi. An A4 page of 595.28 x 841.89 points
                                    // becomes 2381 x 3367 pixels, because the int cast truncates.
                                    int width = (int)(item.Size.Width * 4);
                                    int height = (int)(item.Size.Height * 4);

                                    // The last argument asks for a bitmap with an alpha channel,
                                    // so areas the page does not paint can stay transparent until
                                    // they are flattened below.
                                    using (PDFiumBitmap image = new PDFiumBitmap(width, height, true))
                                    {
                                        // The render rectangle covers the whole bitmap, so the
                                        // page is scaled to fill it exactly.
                                        item.Render(image, (0, 0, width, height));

                                        // The 72 x 72 arguments only set the resolution recorded
                                        // in the BMP header; the pixel size stays width x height.
                                        using (var stream = image.AsBmpStream(72, 72))
                                        {
                                            // A null or empty stream skips the page, so that page
                                            // adds no image.
                                            if (stream != null && stream.Length > 0)
                                            {
                                                using (SKBitmap bitmap = SKBitmap.Decode(stream))
                                                {
                                                    // The target has the same pixel size as the render,
                                                    // so drawing into it flattens the image rather than
                                                    // resizing it.
                                                    using (var resizedImage = new SKBitmap(width, height, SKColorType.Rgba8888, SKAlphaType.Premul))
                                                    {
                                                        using (var canvas = new SKCanvas(resizedImage))
                                                        {
                                                            // White is cleared first because JPEG has no alpha
                                                            // channel; without it, transparent pixels would not
                                                            // come out white.
                                                            canvas.Clear(SKColors.White);

                                                            canvas.DrawBitmap(bitmap, SKRect.Create(width, height));
                                                        }

                                                        using (var outputStream = new MemoryStream())
                                                        {
                                                            // Quality 100 is the highest JPEG setting, which
                                                            // gives larger output.
                                                            resizedImage.Encode(outputStream, SKEncodedImageFormat.Jpeg, 100);

                                                            // ToArray gives exactly the encoded JPEG, without the
                                                            // stream's unused capacity.
                                                            ImageInfo imageInfo = new ImageInfo()
                                                            {
                                                                ImageBuffer = new ByteBuffer(outputStream.ToArray())
                                                            };

                                                            imageInfos.Add(imageInfo);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return imageInfos;
        }

        /// <summary>
        /// ConvertReportToPdf
        /// </summary>
        public byte[] ConvertReportToPdf(ReportInfo reportInfo)
        {
            // This is the same Word build as the preview path, and a null result goes straight to
            // returning null.
            using (IReportWordDocument reportWordDocument = ReportWordDocumentManager.GetGenerateWordDocument(reportInfo))
            {
                if (reportWordDocument != null)
                {
                    // The finally block below closes the document whether the conversion returns
                    // or throws.
                    try
                    {
                        DocIORenderer renderer = new DocIORenderer();

                        using (Syncfusion.Pdf.PdfDocument pdfDocument = renderer.ConvertToPDF((ReportWordDocument)reportWordDocument))
                        {
                            using (MemoryStream pdfStream = new MemoryStream())
                            {
                                pdfDocument.Save(pdfStream);


                                // Exactly the saved PDF bytes.
                                return pdfStream.ToArray();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A conversion error is written to the console and swallowed, and the
                        // method falls through to return null.
                        Console.WriteLine($"ConvertReportToPdf Error: {ex}");
                    }
                    finally
                    {
                        ((ReportWordDocument)reportWordDocument).Close();
                    }
                }

                // Reached when no document was built or when the conversion threw.
                return null;
            }
        }

        /// <summary>
        /// ConvertPDFReportToImage
        /// </summary>
        public IEnumerable<ImageInfo> ConvertPDFReportToImage(string pdfPath)
        {
            // Starts from a PDF file on disk instead of a report; the steps for each page match
            // GenerateReportPreviewImages.
            List<ImageInfo> imageInfos = new List<ImageInfo>();

            using (PdfDocument document = new PdfDocument(pdfPath))
            {
                foreach (PdfPage item in document.Pages)
                {
                    // This uses the same four-times scaling: a 612 x 792 point page renders at
                    // 2448 x 3168 pixels.
                    int width = (int)(item.Size.Width * 4);
                    int height = (int)(item.Size.Height * 4);

                    using (PDFiumBitmap image = new PDFiumBitmap(width, height, true))
                    {
                        item.Render(image, (0, 0, width, height));

                        using (var stream = image.AsBmpStream(72, 72))
                        {
                            // Pages whose BMP stream is null or empty are skipped, so the result
                            // can hold fewer images than the PDF has pages.
                            if (stream != null && stream.Length > 0)
                            {
                                using (SKBitmap bitmap = SKBitmap.Decode(stream))
                                {
                                    using (var resizedImage = new SKBitmap(width, height, SKColorType.Rgba8888, SKAlphaType.Premul))
                                    {
                                        using (var canvas = new SKCanvas(resizedImage))
                                        {
                                            canvas.Clear(SKColors.White);

                                            canvas.DrawBitmap(bitmap, SKRect.Create(width, height));
                                        }

                                        using (var outputStream = new MemoryStream())
                                        {
                                            resizedImage.Encode(outputStream, SKEncodedImageFormat.Jpeg, 100);

                                            ImageInfo imageInfo = new ImageInfo()
                                            {
                                                ImageBuffer = new ByteBuffer(outputStream.ToArray())
                                            };

                                            imageInfos.Add(imageInfo);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return imageInfos;
        }
        #endregion
    }
}
