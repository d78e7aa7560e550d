/*
 * Builds a Syncfusion DocIO Word document from a report's template, with page setup, an optional
 * header and footer, and body blocks. Both public builders follow the same order. They store
 * image-index and width-ratio state in static fields and clone the report. They set the header or
 * footer distance to zero when nothing there is visible, then set the background and font
 * substitution and add one section. They fill header, body and footer through AddBlock, set up
 * page numbering and finish every section. AddBlock sends each block to ParagraphGenerater or
 * TableGenerater and reads the static fields, so a builder must set them first. The adapt variant
 * uses the supplied page size and padding and a derived width ratio.
 */
using System;
using System.Linq;
using Syncfusion.DocIO.DLS;
using Syncfusion.Drawing;
using Alsaren.IUS.Common.Log;
using Alsaren.vCloud.Report.Interfaces;
using Alsaren.vCloud.Report.Models;
using Alsaren.vCloud.ReportGenerator;

namespace ReportService
{
    /// <summary>
    /// ReportWordDocumentManager
    /// </summary>
    public class ReportWordDocumentManager
    {
        #region Private Method

        #region Build state

        /// <summary>
        /// Set by each builder from whether the report's ElementValues contain
        /// ElementTag.AIIndexFlag; AddBlock passes it to GenerateInputImageList.
        /// </summary>
        private static bool _showImageIndex;
        /// <summary>
        /// Scale factor for table widths that AddBlock passes to TableGenerater.Generate. The plain
        /// builder sets it to 1, and the adapt builder sets it to the new content width over the
        /// template content width.
        /// </summary>
        private static float _widthZoomRatio;

        #endregion

        #region Fonts
        /// <summary>
        /// The single fallback font name used for every font substitution.
        /// </summary>
        private static string GetFontName()
        {
            return "Noto Sans SC";
        }

        #endregion

        #region Public Method

        /// <summary>
        /// GetGenerateWordDocument
        /// </summary>
        public static IReportWordDocument GetGenerateWordDocument(ReportInfo reportInfo)
        {
            // Reset first so that a ratio left by an earlier adapt build does not scale this
            // document's tables.
            _widthZoomRatio = 1;
            // No document is built, and null is returned, when there is no report.
            if (reportInfo == null) return null;
            // Created outside the try so that the catch can close it.
            var wordDocument = new ReportWordDocument();
            try
            {
                // Read from the report before cloning; only the presence of the key matters, not
                // its value.
                _showImageIndex = reportInfo.ElementValues != null && reportInfo.ElementValues
                                     .ContainsKey(ElementTag.AIIndexFlag);
                // Later steps change Template values such as HeaderDistance and HeaderHeight, and
                // they change them on the object returned by Clone.
                reportInfo = reportInfo.Clone();

                var reportTemplate = reportInfo.Template;
                // Determine whether header and footer exist, the default height needs to be reduced in the absence
                var headerExist = reportTemplate.Header.Any(x => x.IsVisibleIn(reportInfo));
                // Visibility is judged for each block with IsVisibleIn, so a header or footer
                // whose blocks are all hidden counts as absent. Its distance is then 0, and the
                // final loop clears its content.
                if (!headerExist) reportInfo.Template.HeaderDistance = 0;
                var footerExist = reportTemplate.Footer.Any(x => x.IsVisibleIn(reportInfo));
                if (!footerExist) reportInfo.Template.FooterDistance = 0;
            

                // InvertColor gives the document a solid black background colour.
                if (reportTemplate.InvertColor)
                {
                    wordDocument.Background.Type = BackgroundType.Color;
                    wordDocument.Background.Color = Syncfusion.Drawing.Color.Black;
                }

                // default FontFamily Noto Sans SC
                wordDocument.FontSettings.SubstituteFont += OnSubstituteFont;

                // This is the section that receives the page setup, header, body and footer.
                var section = wordDocument.AddSection();
                SetPageSetting(reportTemplate.PageSize, reportTemplate.PagePadding, section);

                // Without a HeaderHeight, header blocks go straight into the header and take their
                // natural height. With one, they go into a one-cell table whose row height is
                // fixed.
                if (reportTemplate.Header.Count > 0)
                {
                    if (reportTemplate.HeaderHeight == null)
                    {
                        foreach (var headerElement in reportTemplate.Header)
                        {
                            AddBlock(reportInfo, headerElement, section.HeadersFooters.Header, wordDocument);
                        }
                    }
                    else
                    {
                        var table = section.HeadersFooters.Header.AddTable();
                        InitTable(table);
                        var cell = table.Rows[0].Cells[0];
                        // The row height is set after this loop because AddBlock subtracts the row
                        // heights of skipped header tables from HeaderHeight. With HeaderHeight
                        // 100 and a skipped table with rows of 20 and 10, the row becomes 100 - 30
                        // - 5 = 65.
                        foreach (var headerElement in reportTemplate.Header)
                        {
                            AddBlock(reportInfo, headerElement, cell, wordDocument);
                        }
                        // fix header adaption height
                        table.Rows[0].Height = (float) reportTemplate.HeaderHeight.Value - 5; 
                    }
                }

                // Body blocks are added in template order into the section body.
                foreach (var block in reportTemplate.Blocks)
                {
                    AddBlock(reportInfo, block, section.Body, wordDocument);
                }

                if (reportTemplate.Footer.Count > 0)
                {
                    if (reportTemplate.FooterHeight == null)
                    {
                        foreach (var footerElement in reportTemplate.Footer)
                        {
                            AddBlock(reportInfo, footerElement, section.HeadersFooters.Footer, wordDocument);
                        }
                    }
                    else
                    {
                        // Here the row height is set before the blocks are added. AddBlock only
                        // ever changes HeaderHeight, so this order does not change the footer
                        // height.
                        var footerTable = section.HeadersFooters.Footer.AddTable();
                        InitTable(footerTable);
                        footerTable.Rows[0].Height = (float) reportTemplate.FooterHeight.Value - 5; // Reduce 5 unit the spacing caused by singlelinereport or seperatelinereport
                        var footerCell = footerTable.Rows[0].Cells[0];
                        foreach (var footerElement in reportTemplate.Footer)
                        {
                            AddBlock(reportInfo, footerElement, footerCell, wordDocument);
                        }
                    }
                }

                // Only footer blocks are searched, so a PageNumberElement in the header or body
                // does not turn on the numbering setup below.
                var pageNumberElement =
                    reportTemplate.Footer.SelectMany(f => f.Elements)
                        .OfType<PageNumberElement>().FirstOrDefault();

                if (pageNumberElement != null)
                {
                    // For this section, numbering restarts at 1 in Arabic digits.
                    section.PageSetup.RestartPageNumbering = true;
                    section.PageSetup.PageStartingNumber = 1;
                    section.PageSetup.PageNumberStyle = Syncfusion.DocIO.DLS.PageNumberStyle.Arabic;
                }

                // Runs after all content is added, so the distances use the values set to zero
                // above, and clearing removes anything added to an invisible header or footer.
                foreach (WSection wordDocumentSection in wordDocument.Sections)
                {
                    wordDocumentSection.PageSetup.HeaderDistance = (float) reportInfo.Template.HeaderDistance;
                    if (!headerExist)
                    {
                        // Remove the header content issue when headerdistance is 0
                        wordDocumentSection.HeadersFooters.Header.ChildEntities.Clear();
                    }

                    wordDocumentSection.PageSetup.FooterDistance = (float) reportInfo.Template.FooterDistance;
                    if (!footerExist)
                    {
                        // Remove the display of page numbers in the header when there is no footer content
                        wordDocumentSection.HeadersFooters.Footer.ChildEntities.Clear();
                    }

                    // An empty paragraph is appended to each section, and its mark gets font size
                    // 0 so that the line stays as small as the font allows.
                    IWParagraph paragraph = wordDocumentSection.AddParagraph();

                    paragraph.BreakCharacterFormat.FontSize = 0;
                }
            }
            catch (Exception e)
            {
                // On failure the partly built document is closed and null returned, as for no report.
                Logger.WriteLineError($"Generate word document error {e}");
                wordDocument.Close();
                return null;
            }

            // The caller owns the returned document; ReportPreviewImagesGenerater disposes it
            // through using.
            return wordDocument;
        }

        /// <summary>
        /// GetGenerateWordDocumentAdaptPageSetting.
        /// </summary>
        public static IReportWordDocument GetGenerateWordDocumentAdaptPageSetting(ReportInfo reportInfo, RTPageSize pageSize, RTThickness pagePadding)
        {
           
            // A null report returns null before any static state is assigned.
            if (reportInfo == null) return null;
            var wordDocument = new ReportWordDocument();
            try
            {
                // This is the same image-index flag as in the plain builder, read before cloning.
                _showImageIndex = reportInfo.ElementValues != null && reportInfo.ElementValues
                                     .ContainsKey(ElementTag.AIIndexFlag);
                reportInfo = reportInfo.Clone();

                // The ratio below compares content widths, which are page width minus left and
                // right padding. A target 600 wide with 50 and 50 padding, over a template 800
                // wide with 100 and 100, gives 500 / 600 = 0.8333, rounded to 0.833.
                var reportTemplate = reportInfo.Template;
                // 计算适配的宽度与表格宽度的比例
                _widthZoomRatio = (float)Math.Round((pageSize.Width - pagePadding.Left - pagePadding.Right) / (reportTemplate.PageSize.Width - reportTemplate.PagePadding.Left - reportTemplate.PagePadding.Right), 3);

                // Determine whether header and footer exist, the default height needs to be reduced in the absence
                var headerExist = reportTemplate.Header.Any(x => x.IsVisibleIn(reportInfo));
                if (!headerExist) reportInfo.Template.HeaderDistance = 0;
                var footerExist = reportTemplate.Footer.Any(x => x.IsVisibleIn(reportInfo));
                if (!footerExist) reportInfo.Template.FooterDistance = 0;

                if (reportTemplate.InvertColor)
                {
                    wordDocument.Background.Type = BackgroundType.Color;
                    wordDocument.Background.Color = Syncfusion.Drawing.Color.Black;
                }

                // default FontFamily Noto Sans SC
                wordDocument.FontSettings.SubstituteFont += OnSubstituteFont;

                var section = wordDocument.AddSection();
                // Page setup uses the supplied size and padding, not the template's, while the
                // header, footer and body content still come from the template.
                SetPageSetting(pageSize, pagePadding, section);

                if (reportTemplate.Header.Count > 0)
                {
                    if (reportTemplate.HeaderHeight == null)
                    {
                        foreach (var headerElement in reportTemplate.Header)
                        {
                            AddBlock(reportInfo, headerElement, section.HeadersFooters.Header, wordDocument);
                        }
                    }
                    else
                    {
                        // This is the same fixed-height header container; its height is set after
                        // the blocks so that AddBlock's HeaderHeight reductions count.
                        var table = section.HeadersFooters.Header.AddTable();
                        InitTable(table);
                        var cell = table.Rows[0].Cells[0];
                        foreach (var headerElement in reportTemplate.Header)
                        {
                            AddBlock(reportInfo, headerElement, cell, wordDocument);
                        }

                        table.Rows[0].Height = (float)reportTemplate.HeaderHeight.Value - 5; // Reduce 5 unit the spacing caused by singlelinereport or seperatelinereport
                    }
                }

                foreach (var block in reportTemplate.Blocks)
                {
                    AddBlock(reportInfo, block, section.Body, wordDocument);
                }

                if (reportTemplate.Footer.Count > 0)
                {
                    if (reportTemplate.FooterHeight == null)
                    {
                        foreach (var footerElement in reportTemplate.Footer)
                        {
                            AddBlock(reportInfo, footerElement, section.HeadersFooters.Footer, wordDocument);
                        }
                    }
                    else
                    {
                        var footerTable = section.HeadersFooters.Footer.AddTable();
                        InitTable(footerTable);

                        footerTable.Rows[0].Height = (float)reportTemplate.FooterHeight.Value - 5; // Reduce 5 unit the spacing caused by singlelinereport or seperatelinereport
                        var footerCell = footerTable.Rows[0].Cells[0];
                        foreach (var footerElement in reportTemplate.Footer)
                        {
                            AddBlock(reportInfo, footerElement, footerCell, wordDocument);
                        }
                    }
                }

                var pageNumberElement =
                    reportTemplate.Footer.SelectMany(f => f.Elements)
                        .OfType<PageNumberElement>().FirstOrDefault();

                if (pageNumberElement != null)
                {
                    section.PageSetup.RestartPageNumbering = true;
                    section.PageSetup.PageStartingNumber = 1;
                    section.PageSetup.PageNumberStyle = Syncfusion.DocIO.DLS.PageNumberStyle.Arabic;
                }

                foreach (WSection wordDocumentSection in wordDocument.Sections)
                {
                    wordDocumentSection.PageSetup.HeaderDistance = (float)reportInfo.Template.HeaderDistance;
                    if (!headerExist)
                    {
                        // Remove the header content issue when headerdistance is 0
                        wordDocumentSection.HeadersFooters.Header.ChildEntities.Clear();
                    }

                    wordDocumentSection.PageSetup.FooterDistance = (float)reportInfo.Template.FooterDistance;
                    if (!footerExist)
                    {
                        // Remove the display of page numbers in the header when there is no footer content
                        wordDocumentSection.HeadersFooters.Footer.ChildEntities.Clear();
                    }

                    IWParagraph paragraph = wordDocumentSection.AddParagraph();

                    paragraph.BreakCharacterFormat.FontSize = 0;
                }
            }
            catch (Exception e)
            {
                Logger.WriteLineError($"Generate word document error {e}");
                wordDocument.Close();
                return null;
            }

            return wordDocument;
        }
        #endregion
        #region Utils which are for tables

        /// <summary>
        /// Handler for DocIO's SubstituteFont event, which fires when a font used by the document
        /// is unavailable; each missing font is replaced by GetFontName.
        /// </summary>
        private static void OnSubstituteFont(object sender, SubstituteFontEventArgs args)
        {
            args.AlternateFontName = GetFontName();
        }

        /// <summary>
        /// Makes a table with one row and one cell, exact row height, no borders and zero cell
        /// padding, so the cell acts as a fixed-height container. Callers read Rows[0].Cells[0]
        /// right after this.
        /// </summary>
        private static void InitTable(IWTable table)
        {
            table.ResetCells(1, 1);
            table.Rows[0].HeightType = TableRowHeightType.Exactly;
            table.TableFormat.Borders.BorderType = BorderStyle.None;
            table.TableFormat.Paddings.All = 0;
        }

        #endregion
        public static void AddBlock(ReportInfo reportInfo, IBlockElement blockElement, WTextBody textBody,
            ReportWordDocument wordDocument)
        {
            // For Paragraph
            if (blockElement is Paragraph paragraph)
            {
                // Paragraphs go to ParagraphGenerater with no visibility check here.
                ParagraphGenerater.Generate(reportInfo, paragraph, textBody);
            }
            else
            {
                // For Table 
                if (blockElement is RTTable table)
                {
                    // A table is generated only when both IsVisibleIn and IsFoldVisibleIn hold,
                    // using the width ratio of the current build, and the method then returns.
                    if (table.IsVisibleIn(reportInfo))
                    {
                        if (table.IsFoldVisibleIn(reportInfo))
                        {
                            TableGenerater.Generate(reportInfo, table, textBody, _widthZoomRatio, true);
                            return;
                        }
                    }
                    // A table that is not generated still frees its space in a fixed-height
                    // header: the sum of its row heights is subtracted from HeaderHeight, which
                    // the builder reads after the loop when it sizes the header row.
                    if(reportInfo.Template.HeaderHeight != null && textBody.IsInHeader())
                    {
                        reportInfo.Template.HeaderHeight -= table.RowDefinitions.Sum(x => x.Height);
                    }
                }
                // For ImageList
                if (blockElement is InputImageList inputImageList)
                {
                    // Image lists receive _showImageIndex, so showing the index follows the flag
                    // set by the builder.
                    TableGenerater.GenerateInputImageList(reportInfo,inputImageList , textBody,_showImageIndex);
                }
                // For AtlasImages
                if (blockElement is AtlasElement atlasElement)
                {
                    // Atlas elements are the only blocks that also receive the document itself.
                    TableGenerater.GenerateAtlasElement(reportInfo,atlasElement , textBody,wordDocument);
                }
            }
        }

        private static void SetPageSetting(RTPageSize pageSize, RTThickness pagePadding, IWSection section)
        {
            // Each dimension is capped at 3000, so a 4000 x 2000 page becomes 3000 x 2000 and is
            // then marked landscape.
            var pageWidth = (float) pageSize.Width;
            if (pageWidth > 3000) pageWidth = 3000;

            var pageHeight = (float) pageSize.Height;
            if (pageHeight > 3000) pageHeight = 3000;

            section.PageSetup.PageSize = new SizeF(pageWidth, pageHeight);

            // Orientation comes from the capped size; an equal or taller size leaves Orientation
            // as it is.
            if (pageWidth > pageHeight)
            {
                section.PageSetup.Orientation = PageOrientation.Landscape;
            }

            // MarginsF takes left, top, right and bottom in that order, so each padding side maps
            // to the margin of the same side.
            section.PageSetup.Margins = new MarginsF((float) pagePadding.Left,
                (float) pagePadding.Top,
                (float) pagePadding.Right,
                (float) pagePadding.Bottom
            );
        }

        #endregion
    }
}
