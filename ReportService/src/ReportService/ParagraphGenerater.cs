/*
 * Renders one report-template paragraph into a Syncfusion DocIO text body. Generate appends a Word
 * paragraph, sets its alignment and left indent, then passes each template element in order to
 * AddElement. AddElement dispatches on the element's runtime type and writes text ranges, padding,
 * fields, pictures, check boxes or tables. Values come from ReportInfo: ElementValues is keyed by
 * the element's Tag, and MeasureElementValues is keyed by a fetus tag and matched with
 * IsMeasureTagEquals. Some element kinds take the Word paragraph out of the body and append a
 * table instead. QueryElement resolves the same values without writing, reports whether an element
 * would show anything, and records group fields.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Syncfusion.Drawing;
using Syncfusion.DocIO;
using Syncfusion.DocIO.DLS;
using Alsaren.IUS.Common.Utilities;
using Alsaren.vCloud.Report.Interfaces;
using Alsaren.vCloud.Report.Models;

namespace ReportService
{
    /// <summary>
    /// Holds no state of its own; besides its arguments, date formatting also reads the global
    /// TranslateHelper.CurrentLanguage.
    /// </summary>
    public static class ParagraphGenerater
    {
        /// <summary>
        /// Supplies the font name used by SetCharacterFormat, by space runs and by padding runs, so
        /// changing it here changes the font of most ranges this class formats.
        /// </summary>
        private static string GetFontName()
        {
            return "Noto Sans SC";
        }
        /// <summary>
        /// Appends one Word paragraph for the template paragraph and fills it element by element.
        /// The paragraph is added before any element is examined, so a template paragraph with no
        /// elements still leaves an empty, indented paragraph in the body.
        /// </summary>
        public static void Generate(ReportInfo reportInfo, Paragraph paragraph, WTextBody wordTextBody)
        {
            IWParagraph wordParagraph = wordTextBody.AddParagraph();
            // Alignment and indent are set once on this paragraph; extra paragraphs added later
            // for comment fragments do not receive them.
            SetParagraphFormat(paragraph, wordParagraph);
            SetParagraphSpacing(wordParagraph);

            // Each element gets the same Word paragraph and body in template order; elements that
            // swap the paragraph for a table do so inside AddElement.
            foreach (var element in paragraph.Elements)
            {
                AddElement(element, wordParagraph, reportInfo, wordTextBody);
            }
        }

        /// <summary>
        /// Maps the template alignment onto the Word paragraph. Stretch has no Word counterpart
        /// here and falls back to Left, and any unlisted value leaves the paragraph's existing
        /// alignment untouched.
        /// </summary>
        private static void SetParagraphFormat(Paragraph paragraph, IWParagraph wordParagraph)
        {
            switch (paragraph.HorizontalAlignment)
            {
                case HorizontalLayout.Left:
                    wordParagraph.ParagraphFormat.HorizontalAlignment = HorizontalAlignment.Left;
                    break;
                case HorizontalLayout.Right:
                    wordParagraph.ParagraphFormat.HorizontalAlignment = HorizontalAlignment.Right;
                    break;
                case HorizontalLayout.Center:
                    wordParagraph.ParagraphFormat.HorizontalAlignment = HorizontalAlignment.Center;
                    break;
                case HorizontalLayout.Stretch:
                    wordParagraph.ParagraphFormat.HorizontalAlignment = HorizontalAlignment.Left;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Extension used for static text pieces: it appends a range and tags it with the far-east
        /// locale id before returning it, so callers can go on to format that same range.
        /// </summary>
        public static IWTextRange AppendTextEx(this IWParagraph paragraph, string text)
        {
            IWTextRange iWTextRange = paragraph.AppendText(text);
            iWTextRange.CharacterFormat.LocaleIdFarEast = 2052; //使用中文编码
            return iWTextRange;
        }

        /// <summary>
        /// Breaks static text at spaces into word tokens and single-space tokens, and AddStaticText
        /// writes each token as its own range. Traced: "a b" gives a, " ", b; "a  b" with two
        /// spaces also gives a, " ", b; "a   b" gives a, " ", " ", b; " a" gives " ", a; an empty
        /// string gives a single " ".
        /// </summary>
        private static IEnumerable<string> Split(string staticText)
        {
            var splits = staticText.Split(' ');
            string last = " ";
            foreach (var split in splits)
            {
                // An empty piece comes from a space next to another space or at either end; it
                // resets last, so the next word is not preceded by an extra separator.
                if (split == string.Empty)
                    last = " ";
                else
                {
                    // Two words separated by exactly one space get that space back here, because
                    // String.Split consumed it.
                    if (last != " ")
                        yield return " ";
                    last = split;
                }
                yield return last;
            }
        }

        /// <summary>
        /// Writes one token from Split as its own formatted range. The template element is cloned
        /// so that the length overrides below never leak back into the shared template.
        /// </summary>
        private static void AddStaticText(IWParagraph wordparagraph, StaticText staticText, string text)
        {
            StaticText staticTextTemp = (StaticText)staticText.Clone();
            // With LineLength equal to the token length and LineWidth at zero, SetTextElementValue
            // computes a target that is never longer than the text, so no padding range follows a
            // token.
            staticTextTemp.LineLength = text.Length;
            staticTextTemp.LineWidth = 0;

            // The range starts empty; formatting is applied first, and SetTextElementValue writes
            // the text afterwards.
            IWTextRange wtext = wordparagraph.AppendTextEx(string.Empty);
            // The invert flag is read from the original element's template document and passed as
            // forceInvertColor, so the clone's own document lookup is not used.
            SetCharacterFormat(wtext, staticTextTemp, staticText.GetReportTemplateDocument().InvertColor);    //此处静态变量影响带单位的正负号和度有颜色问题
            SetTextElementValue(staticTextTemp, wtext, text);
        }

        /// <summary>
        /// Resolves the display text of a text element the same way AddInputTextRange picks its
        /// value, but only returns it, so QueryElement can test for content without touching the
        /// document. It starts from an empty string, which is returned when no branch finds
        /// anything.
        /// </summary>
        private static string QueryInputTextRange(ReportInfo reportInfo, ITextElement textElement)
        {
            string inputText = string.Empty;
            // A tag present in ElementValues takes precedence even if its value yields nothing;
            // the measure branch is then not tried.
            if (textElement.Tag != null && reportInfo.ElementValues.ContainsKey((textElement.Tag)))
            {
                if (reportInfo.ElementValues[textElement.Tag] is ReportCommentsElementValue reportCommentsElementValue)
                {
                    // Comment fragments are joined with no separator, so "Normal" and " heart"
                    // give "Normal heart"; their formatting flags are ignored here.
                    List<CommentTextElementValue> commentTextElementValues = reportCommentsElementValue.Value.ToList();
                    for (int i = 0; i < commentTextElementValues.Count; i++)
                    {
                        var commentTextElementValue = commentTextElementValues[i];
                        inputText += commentTextElementValue.Value;
                    }

                    return inputText;
                }
                else if (reportInfo.ElementValues[textElement.Tag] is StringListElementValue stringListElementValue)
                {
                    // List values are joined with semicolons, so A, B, C becomes "A;B;C"; an empty
                    // list yields an empty string.
                    inputText = string.Join(";", stringListElementValue.Value.Select(v => v.Value));
                }
                else if (reportInfo.ElementValues[textElement.Tag].GetValue() != null)
                {
                    // For a ResultPrompt tag with a parent name, the stored value is JSON text
                    // with one property per parent. Only the property named by ParentName is
                    // shown, and a missing property leaves the text empty. JObject.Parse throws on
                    // text that is not a JSON object.
                    if (textElement.Tag.Name == "ResultPrompt" && !string.IsNullOrEmpty(textElement.Tag.ParentName))
                    {
                        var str = reportInfo.ElementValues[textElement.Tag]?.GetValue()?.ToString();
                        if (!string.IsNullOrEmpty(str))
                        {
                            var jObject = JObject.Parse(str);
                            if (jObject?.ContainsKey(textElement.Tag.ParentName) == true)
                            {
                                inputText = jObject[textElement.Tag.ParentName].ToString();
                            }
                        }
                    }
                    else
                    {
                        // Any other value is shown through its ToString; a null ToString result is
                        // returned as null rather than an empty string.
                        inputText = reportInfo.ElementValues[textElement.Tag]?.GetValue()?.ToString();
                    }
                }
            }
            else if (textElement.MeasureTag != null && reportInfo.MeasureElementValues != null && reportInfo.MeasureElementValues.Count > 0)
            {
                // Measure values are grouped per fetus: GetFetusTag selects the group, then the
                // first key that matches the element's MeasureTag under IsMeasureTagEquals is
                // used.
                var tag = textElement.GetFetusTag();
                var measureElementValues = reportInfo.MeasureElementValues[tag];
                var targetKey = measureElementValues.Keys.FirstOrDefault(k => IsMeasureTagEquals(k, textElement.MeasureTag));
                if (targetKey != null)
                {
                    // A null value becomes an empty string, so the split below always runs on a
                    // string.
                    var measureElementValue = measureElementValues[targetKey]?.GetValue()?.ToString() ?? "";

                    var index = measureElementValue.IndexOf('[');

                    // Compute results show only the tail from the first '[' on, and other result
                    // types show only the head before it. Traced with "12.5 mm[4.2]": Compute
                    // gives "[4.2]", otherwise "12.5 mm". A '[' at position 0 counts as no split,
                    // so "[4.2]" gives empty for Compute and the whole string otherwise; a value
                    // with no '[' also gives empty for Compute.
                    if (textElement.MeasureTag.MeasureResultType == MeasureResultType.Compute.ToString())
                    {
                        if (index > 0)
                        {
                            inputText = measureElementValue.Substring(index);
                        }
                        else
                        {
                            inputText = string.Empty;
                        }
                    }
                    else
                    {
                        if (index > 0)
                        {
                            measureElementValue = measureElementValue.Substring(0, index);
                        }

                        inputText = measureElementValue;
                    }
                }
            }
            return inputText;
        }

        /// <summary>
        /// Reports whether an element would render a value. It records the lower-cased group field
        /// once, in staticTextGroupFieldList for static text or in inputGroupFieldList for the
        /// input kinds. The lists are updated before the value check, so a field is recorded even
        /// when its element turns out empty. tempGroupField must not be null because it is
        /// lower-cased on every listed branch.
        /// </summary>
        public static bool QueryElement(IElement element, ReportInfo reportInfo, List<string> staticTextGroupFieldList, List<string> inputGroupFieldList, string tempGroupField)
        {
            //staticText
            if (element is StaticText staticText)
            {
                // Static text never counts as content, whatever its text.
                if (!staticTextGroupFieldList.Contains(tempGroupField.ToLower())) staticTextGroupFieldList.Add(tempGroupField.ToLower());
                return false;
            }
            //inputText
            else if (element is InputText inputText)
            {
                if (!inputGroupFieldList.Contains(tempGroupField.ToLower())) inputGroupFieldList.Add(tempGroupField.ToLower());
                // Content means a resolved value that is not null, empty or whitespace.
                string text = QueryInputTextRange(reportInfo, inputText);
                if (!string.IsNullOrWhiteSpace(text))
                {
                    return true;
                }
                return false;
            }
            //SingleSelected
            else if (element is SingleSelected singleSelected)
            {
                if (!inputGroupFieldList.Contains(tempGroupField.ToLower())) inputGroupFieldList.Add(tempGroupField.ToLower());
                // Selectors in the OnlyShowSelectedItem style print as plain text, so they are
                // tested through the same text lookup.
                if (singleSelected.DisplayStyle == SelectorDisplayStyle.OnlyShowSelectedItem)
                {
                    string text = QueryInputTextRange(reportInfo, singleSelected);
                    if (!string.IsNullOrWhiteSpace(text))
                    {
                        return true;
                    }
                    return false;
                }
                else
                {
                    // Other display styles count as filled only when the stored value is a
                    // TextElementValue with a non-empty string; a missing key or any other value
                    // type gives false.
                    List<string> selectedItems = new List<string>();
                    if (singleSelected.Tag == null) return false;

                    if (reportInfo.ElementValues.ContainsKey(singleSelected.Tag) && reportInfo.ElementValues[singleSelected.Tag] is TextElementValue selectedTextElements && selectedTextElements != null)
                    {
                        if (!string.IsNullOrEmpty(selectedTextElements.Value))
                        {
                            selectedItems.Add(selectedTextElements.Value);
                        }
                    }

                    if (selectedItems?.Count > 0)
                    {
                        return true;
                    }
                    return false;
                }
            }
            //MultiSelected
            else if (element is MultiSelected multiSelected)
            {
                if (!inputGroupFieldList.Contains(tempGroupField.ToLower())) inputGroupFieldList.Add(tempGroupField.ToLower());
                if (multiSelected.DisplayStyle == SelectorDisplayStyle.OnlyShowSelectedItem)
                {
                    string text = QueryInputTextRange(reportInfo, multiSelected);
                    if (!string.IsNullOrWhiteSpace(text))
                    {
                        return true;
                    }
                    return false;
                }
                else
                {
                    List<string> selectedItems = new List<string>();
                    if (multiSelected.Tag == null) return false;

                    if (reportInfo.ElementValues.ContainsKey(multiSelected.Tag) && reportInfo.ElementValues[multiSelected.Tag] is StringListElementValue selectedStringElements && selectedStringElements != null)
                    {
                        // Empty entries are dropped before counting, so a list holding only empty
                        // strings counts as no selection, and a null list is treated as empty.
                        List<string> stringTextElementValues = selectedStringElements.Value?.Where(d => !string.IsNullOrEmpty(d.Value)).Select(v => v.Value).ToList();
                        if (stringTextElementValues == null)
                        {
                            stringTextElementValues = new List<string>();
                        }

                        if (stringTextElementValues?.Count > 0)
                        {
                            selectedItems.AddRange(stringTextElementValues);
                        }
                    }

                    if (selectedItems?.Count > 0)
                    {
                        return true;
                    }
                    return false;
                }
            }
            //MultiSelectedVertical
            else if (element is MultiSelectedVertical multiSelectedVertical)
            {
                if (!inputGroupFieldList.Contains(tempGroupField.ToLower())) inputGroupFieldList.Add(tempGroupField.ToLower());
                List<string> selectedItems = new List<string>();
                if (multiSelectedVertical.Tag == null) return false;

                if (reportInfo.ElementValues.ContainsKey(multiSelectedVertical.Tag) && reportInfo.ElementValues[multiSelectedVertical.Tag] is StringListElementValue selectedStringElements && selectedStringElements != null)
                {
                    List<string> stringTextElementValues = selectedStringElements.Value?.Where(d => !string.IsNullOrEmpty(d.Value)).Select(v => v.Value).ToList();
                    if (stringTextElementValues == null)
                    {
                        stringTextElementValues = new List<string>();
                    }

                    if (stringTextElementValues?.Count > 0)
                    {
                        selectedItems.AddRange(stringTextElementValues);
                    }
                }

                if (selectedItems?.Count > 0)
                {
                    return true;
                }

                return false;
            }
            //SingleSelectedVertical
            else if (element is SingleSelectedVertical singleSelectedVertical)
            {
                if (!inputGroupFieldList.Contains(tempGroupField.ToLower())) inputGroupFieldList.Add(tempGroupField.ToLower());
                if (singleSelectedVertical.Tag == null) return false;

                // The same rule as a single selector in a non-text style: the element is filled
                // only when the stored value is a non-empty TextElementValue.
                return reportInfo.ElementValues.ContainsKey(singleSelectedVertical.Tag) && reportInfo.ElementValues[singleSelectedVertical.Tag] is TextElementValue selectedTextElements && !string.IsNullOrEmpty(selectedTextElements.Value);
            }
            //DateTimeElement
            else if (element is DateTimeElement dateTimeElement)
            {
                if (!inputGroupFieldList.Contains(tempGroupField.ToLower())) inputGroupFieldList.Add(tempGroupField.ToLower());
                string dateTimeToStr = string.Empty;
                // Only a DateTimeElementValue that holds a date is considered here; a text value
                // stored for the tag is not parsed on this path.
                if (dateTimeElement.Tag != null && reportInfo.ElementValues.ContainsKey(dateTimeElement.Tag))
                {
                    DateTimeElementValue dateTimeElementValue = reportInfo.ElementValues[dateTimeElement.Tag] as DateTimeElementValue;
                    if (dateTimeElementValue != null && dateTimeElementValue.Value != null)
                    {
                        // For Chinese, the format string is applied with the current thread
                        // culture; any other language formats with en-GB, so culture-dependent
                        // parts such as month names follow British English.
                        if (TranslateHelper.CurrentLanguage == "Chinese")
                        {
                            dateTimeToStr = dateTimeElementValue.Value.Value.ToString(dateTimeElement.DateTimeFormat);
                        }
                        else
                        {
                            dateTimeToStr = dateTimeElementValue.Value.Value.ToString(dateTimeElement.DateTimeFormat, CultureInfo.CreateSpecificCulture("en-GB"));
                        }
                    }
                }

                if (!string.IsNullOrWhiteSpace(dateTimeToStr))
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Writes one element into the Word paragraph, dispatching on its runtime type. The first
        /// matching type test wins, and unlisted types add nothing. Values come from
        /// reportInfo.ElementValues by Tag, and input text can also come from measure values.
        /// Vertical selectors, CheckBoxV selectors, input images and lines may remove wordparagraph
        /// from its body.
        /// </summary>
        private static void AddElement(IElement element, IWParagraph wordparagraph, ReportInfo reportInfo, WTextBody textBody)
        {
            //StaticText
            if (element is StaticText staticText)
            {
                // Each word and space token from Split becomes its own range, with the element's
                // format on every range.
                Split(staticText.Text).ToList().ForEach(x => AddStaticText(wordparagraph, staticText, x));
            }
            //InputText
            else if (element is InputText inputText)
            {
                // A physician's signature stored as a base64 image is printed as the picture.
                if (!AddReportPhysician(element, wordparagraph, reportInfo, textBody))
                {
                    // AddReportPhysician returns false for a non-physician tag, a blank value, or
                    // base64 text stored in a non-text value; in those cases the value is written
                    // as ordinary text.
                    AddInputTextRange(wordparagraph, reportInfo, inputText, textBody);
                }
            }
            //SingleSelected
            else if (element is SingleSelected singleSelected)
            {
                // The selected-item-only style prints the chosen value as plain text, with padding
                // like any input text.
                if (singleSelected.DisplayStyle == SelectorDisplayStyle.OnlyShowSelectedItem)
                {
                    AddInputTextRange(wordparagraph, reportInfo, singleSelected, textBody);
                }
                else
                {
                    List<string> selectedItems = new List<string>();
                    // Without a tag nothing is written, not even unticked boxes.
                    if (singleSelected.Tag == null) return;

                    if (reportInfo.ElementValues.ContainsKey(singleSelected.Tag) && reportInfo.ElementValues[singleSelected.Tag] is TextElementValue selectedTextElements && selectedTextElements != null)
                    {
                        // The stored string is used as it is and compared with the item texts by
                        // exact string equality in AddCheckBox.
                        selectedItems.Add(selectedTextElements.Value);
                    }

                    // Only ShowAllItems draws check boxes for a single selector; any other style
                    // writes nothing here.
                    if (singleSelected.DisplayStyle == SelectorDisplayStyle.ShowAllItems)
                    {
                        AddCheckBox(wordparagraph, singleSelected, singleSelected.Items, selectedItems);
                    }
                }
            }
            //MultiSelected
            else if (element is MultiSelected multiSelected)
            {
                if (multiSelected.DisplayStyle == SelectorDisplayStyle.OnlyShowSelectedItem)
                {
                    AddInputTextRange(wordparagraph, reportInfo, multiSelected, textBody);
                }
                else
                {
                    List<string> selectedItems = new List<string>();
                    if (multiSelected.Tag == null) return;

                    if (reportInfo.ElementValues.ContainsKey(multiSelected.Tag) && reportInfo.ElementValues[multiSelected.Tag] is StringListElementValue selectedStringElements && selectedStringElements != null)
                    {
                        // Unlike QueryElement, empty entries are kept here; they only matter if an
                        // item has the same text.
                        selectedItems.AddRange(selectedStringElements.Value.Select(v => v.Value));
                    }

                    // ShowAllItems puts every item inline in this paragraph, while CheckBoxV below
                    // lays the items out one per table row.
                    if (multiSelected.DisplayStyle == SelectorDisplayStyle.ShowAllItems)
                    {
                        AddCheckBox(wordparagraph, multiSelected, multiSelected.Items, selectedItems);
                    }

                    if (multiSelected.DisplayStyle == SelectorDisplayStyle.CheckBoxV)
                    {
                        WTextBody wTextBody = wordparagraph.Owner as WTextBody;
                        // Without a text-body owner there is nowhere to put the table, so the
                        // element is skipped.
                        if (wTextBody == null) return;

                        // The Word paragraph is detached first and the table is appended at the
                        // end of the body, so the table lands where the paragraph was only when
                        // that paragraph was the body's last child.
                        wTextBody.ChildEntities.Remove(wordparagraph);
                        IWTable wTable = wTextBody.AddTable();
                        AddCheckBoxV(wTable, multiSelected, multiSelected.Items, selectedItems);
                    }
                }
            }
            //MultiSelectedVertical
            else if (element is MultiSelectedVertical multiSelectedVertical)
            {
                // Vertical selectors always render as a one-column table, whatever their display
                // style.
                List<string> selectedItems = new List<string>();
                if (multiSelectedVertical.Tag == null) return;

                if (reportInfo.ElementValues.ContainsKey(multiSelectedVertical.Tag) && reportInfo.ElementValues[multiSelectedVertical.Tag] is StringListElementValue selectedStringElements && selectedStringElements != null)
                {
                    selectedItems.AddRange(selectedStringElements.Value.Select(v => v.Value));
                }

                WTextBody wTextBody = wordparagraph.Owner as WTextBody;
                if (wTextBody == null) return;

                // As with CheckBoxV, the paragraph is detached and a table is appended at the end
                // of the body.
                wTextBody.ChildEntities.Remove(wordparagraph);
                IWTable wTable = wTextBody.AddTable();
                AddCheckBoxVertical(wTable, multiSelectedVertical, multiSelectedVertical.Items, selectedItems);
            }
            //SingleSelectedVertical
            else if (element is SingleSelectedVertical singleSelectedVertical)
            {
                List<string> selectedItems = new List<string>();
                if (singleSelectedVertical.Tag == null) return;

                if (reportInfo.ElementValues.ContainsKey(singleSelectedVertical.Tag) && reportInfo.ElementValues[singleSelectedVertical.Tag] is TextElementValue selectedTextElements && selectedTextElements != null)
                {
                    selectedItems.Add(selectedTextElements.Value);
                }

                WTextBody wTextBody = wordparagraph.Owner as WTextBody;
                if (wTextBody == null) return;

                // The same detach-and-append step as for MultiSelectedVertical, using the single
                // stored value as the only selection.
                wTextBody.ChildEntities.Remove(wordparagraph);
                IWTable wTable = wTextBody.AddTable();
                AddCheckBoxVertical(wTable, singleSelectedVertical, singleSelectedVertical.Items, selectedItems);
            }
            //DateTimeElement
            else if (element is DateTimeElement dateTimeElement)
            {
                // The range is appended before the value is resolved, so the element keeps its
                // place; when no date is found the range stays empty.
                IWTextRange iwtext = wordparagraph.AppendText(string.Empty);
                string dateTimeToStr = string.Empty;
                // The tag's value may be a DateTimeElementValue or a TextElementValue holding date
                // text. Whichever cast succeeds supplies the date, and the text branch runs
                // second, so it would win if both applied.
                if (dateTimeElement.Tag != null && reportInfo.ElementValues.ContainsKey(dateTimeElement.Tag))
                {
                    DateTimeElementValue dateTimeElementValue = reportInfo.ElementValues[dateTimeElement.Tag] as DateTimeElementValue;
                    if (dateTimeElementValue != null && dateTimeElementValue.Value != null)
                    {
                        if (TranslateHelper.CurrentLanguage == "Chinese")
                        {
                            dateTimeToStr = dateTimeElementValue.Value.Value.ToString(dateTimeElement.DateTimeFormat);
                        }
                        else
                        {
                            dateTimeToStr = dateTimeElementValue.Value.Value.ToString(dateTimeElement.DateTimeFormat, CultureInfo.CreateSpecificCulture("en-GB"));
                        }
                    }

                    TextElementValue textElementValue = reportInfo.ElementValues[dateTimeElement.Tag] as TextElementValue;
                    if (textElementValue != null && !string.IsNullOrWhiteSpace(textElementValue.Value))
                    {
                        // Date text is parsed with the current culture; text that does not parse
                        // leaves the result empty instead of printing the raw text.
                        if (DateTime.TryParse(textElementValue.Value, out var dateTime))
                        {
                            if (TranslateHelper.CurrentLanguage == "Chinese")
                            {
                                dateTimeToStr = dateTime.ToString(dateTimeElement.DateTimeFormat);
                            }
                            else
                            {
                                dateTimeToStr = dateTime.ToString(dateTimeElement.DateTimeFormat, CultureInfo.CreateSpecificCulture("en-GB"));
                            }
                        }
                    }
                }

                // Formatting is applied before the text is set; unlike input text, a date gets no
                // padding.
                SetCharacterFormat(iwtext, dateTimeElement);
                iwtext.Text = dateTimeToStr;
            }
            //Space
            else if (element is Space space)
            {
                IWTextRange iwtext = wordparagraph.AppendText(string.Empty);
                int spaceCount = 0;
                if (space.SpaceWidth > 0)
                {
                    // Spaces are counted from the configured width at 5.2 per space, rounded down.
                    // A SpaceWidth of 26 gives 5 spaces, 30 also gives 5, and anything under 5.2
                    // gives none but still leaves an empty range.
                    spaceCount = (int)Math.Floor(space.SpaceWidth / 5.2);
                }

                for (int i = 0; i < spaceCount; i++)
                {
                    iwtext.Text += " ";
                }

                // Space runs ignore the element's font settings and use the fixed font at 10.5
                // points, the same as the padding written by SetTextElementValue.
                iwtext.CharacterFormat.FontName = GetFontName();
                iwtext.CharacterFormat.FontSize = 10.5f;
            }
            //主要是添加一条直线
            else if (element is Line line)
            {

                // TableGenerater draws the line into the text body itself, not into this
                // paragraph.
                TableGenerater.GenerateTableLine(textBody, line);

                Paragraph paragraph = line.Parent as Paragraph;
                // When the parent template paragraph holds only lines, the otherwise empty Word
                // paragraph is removed so it adds no blank line.
                if (paragraph.Elements.All(a => a is Line))
                {
                    textBody.ChildEntities.Remove(wordparagraph);
                }
            }
            //PageNumberElement
            else if (element is PageNumberElement pageNumberElement)
            {
                // Adds a PAGE field. With NumberAndTotalNumber, a slash and a NUMPAGES field
                // follow, so page 3 of 7 reads "3/7". Each piece is formatted separately with the
                // element's font settings.
                IWField partialPageNumberField = wordparagraph.AppendField("PG", FieldType.FieldPage);
                SetCharacterFormat(partialPageNumberField, pageNumberElement);
                if (pageNumberElement.PageNumberStyle == Alsaren.vCloud.Report.Interfaces.PageNumberStyle.NumberAndTotalNumber)
                {
                    IWTextRange symbolText = wordparagraph.AppendText("/");
                    SetCharacterFormat(symbolText, pageNumberElement);

                    IWField pageCountField = wordparagraph.AppendField("NP", FieldType.FieldNumPages);
                    SetCharacterFormat(pageCountField, pageNumberElement);
                }

            }
            //StaticImage
            else if (element is StaticImage staticImage)
            {
                // A null source writes nothing.
                if (staticImage.Source != null)
                {
                    // This gap before the picture is set on the whole paragraph, so it also shifts
                    // any text sharing the paragraph.
                    wordparagraph.ParagraphFormat.BeforeSpacing = 2;
                    IWPicture staticPicture = wordparagraph.AppendPicture(staticImage.Source);

                    // Top and bottom border thicknesses are summed over every enclosing template
                    // cell, so each level of nesting lowers the height limit further.
                    var borders = element.GetLogicalAncestry().OfType<RTCell>().Sum(x => x.Borders.Top.Thickness + x.Borders.Bottom.Thickness);  // 底部页眉占一部分高度，表格的边框占高度
                    var document = element.GetReportTemplateDocument();
                    var pageClientWidth = document.GetPageClientWidth();
                    var pageClientHeight = document.GetPageClientHeight() - 10 - borders; //减去10是因为Page节点会占10个高度
                    //图片大小过大不打印
                    staticPicture.Height = (float)Math.Min(staticImage.Height, pageClientHeight);
                    staticPicture.Width = (float)Math.Min(staticImage.Width, pageClientWidth);

                    SetPictureAlignment(staticImage, staticPicture);
                }
            }
            //inputImage
            else if (element is InputImage inputImage)
            {
                // An input image needs a stored value for its tag; otherwise nothing is written
                // and the paragraph stays in place.
                if (inputImage.Tag != null && reportInfo.ElementValues.ContainsKey(inputImage.Tag))
                {
                    // The images go into a table that replaces the Word paragraph; without a
                    // text-body owner the element is skipped.
                    if (!(wordparagraph.Owner is WTextBody wTextBody)) return;
                    wTextBody.ChildEntities.Remove(wordparagraph);

                    // The paragraph's alignment is copied onto the template element before the
                    // table is built, which overwrites the element's own HorizontalAlignment.
                    SetImageTableAlignment(wordparagraph.ParagraphFormat.HorizontalAlignment, inputImage);
                    IWTable wTable = TableGenerater.AddImageListTable(inputImage, wTextBody, 1);
                    wTable.TableFormat.Paddings.Top = 2;

                    double imageWidth = inputImage.Width;
                    double imageHeight = inputImage.Height;
                    // Width and height are passed by reference, so TableGenerater may change them
                    // before the images are placed.
                    TableGenerater.InflateImageListTable(inputImage, wTable, ref imageWidth, ref imageHeight);

                    IElementValue elementValue = reportInfo.ElementValues[inputImage.Tag];
                    List<IImageElementValue> imageElementValues = new List<IImageElementValue>();
                    // A single file image or buffer image becomes a one-entry list; an image list
                    // is added whole.
                    if (elementValue is FileImageValue fileImageValue)
                    {
                        imageElementValues.Add(fileImageValue);
                    }
                    else if (elementValue is BufferImageValue bufferImageValue)
                    {
                        imageElementValues.Add(bufferImageValue);
                    }
                    else if (elementValue is ImageListElementValue imageListElementValue)
                    {
                        imageElementValues.AddRange(imageListElementValue.Value);
                    }
                    else if (elementValue.GetValue() is string imgUrl)
                    {
                        if (!string.IsNullOrWhiteSpace(imgUrl))
                        {
                            Uri uri = new Uri(imgUrl);
                            // File URIs are read from disk using the original string. Other
                            // schemes are downloaded, and .Result blocks the thread until the
                            // bytes arrive; a failed download surfaces as an AggregateException.
                            if (uri.IsFile)
                            {
                                byte[] bytes = File.ReadAllBytes(imgUrl);
                                var fileBytesValue = new BufferImageValue(bytes);
                                imageElementValues.Add(fileBytesValue);
                            }
                            else
                            {
                                using (var httpClient = new HttpClient())
                                {
                                    byte[] bytes = httpClient.GetByteArrayAsync(imgUrl).Result;
                                    var downloadedValue = new BufferImageValue(bytes);
                                    imageElementValues.Add(downloadedValue);
                                }
                            }
                        }
                    }
                    // Images are written without index numbers; the call is made even when the
                    // list is empty.
                    TableGenerater.AddImageListValues(wTable, imageElementValues.ToArray(), imageWidth, imageHeight, inputImage.TransparentBackground, showImageIndex: false, inputImage.Tag);
                }
            }
        }


        /// <summary>
        /// Handles the ReportPhysician tag. A value that looks like base64 is decoded and shown as
        /// a picture 130 wide, and anything else is written as text. It returns true when it has
        /// written the element, so AddElement skips its own text output; false means the caller
        /// must write it.
        /// </summary>
        private static bool AddReportPhysician(IElement element, IWParagraph wordparagraph, ReportInfo reportInfo, WTextBody textBody)
        {
            if (element.Tag?.Name != "ReportPhysician") return false;

            // GetValueOrDefault yields null for a missing tag, and that, like a blank value,
            // returns false.
            var charString = reportInfo.ElementValues.GetValueOrDefault(element.Tag)?.GetValue()?.ToString();
            if (string.IsNullOrWhiteSpace(charString)) return false;

            // The pattern accepts only base64-alphabet text whose length is a multiple of four,
            // with at most two trailing '=' characters. Whitespace or line breaks anywhere make it
            // fail, and the value goes down the text path.
            var filter = "^([A-Za-z0-9+/]{4})*([A-Za-z0-9+/]{4}|[A-Za-z0-9+/]{3}=|[A-Za-z0-9+/]{2}==)$";
            if (!Regex.IsMatch(charString, filter))
            {
                if (element is InputText inputText)
                {
                    AddInputTextRange(wordparagraph, reportInfo, inputText, textBody);
                    return true;
                }
            }
            else
            {
                IElementValue elementValue = reportInfo.ElementValues[element.Tag];

                // Only a TextElementValue is decoded; a matching string stored in any other value
                // type returns false, and AddElement falls back to text.
                if (elementValue is TextElementValue textElementValue)
                {
                    var picture = wordparagraph.AppendPicture(Convert.FromBase64String(textElementValue.Value));
                    // Keeps the picture's proportions at a fixed width of 130: a 260 by 100
                    // picture has ratio 2.6 and becomes 130 by 50. Math.Max guards against a zero
                    // height, and a zero width gives ratio 0, which leaves the size as decoded.
                    var ratio = picture.Width / Math.Max(1, picture.Height);
                    if (ratio != 0)
                    {
                        picture.Width = 130;
                        picture.Height = picture.Width / ratio;
                    }

                    return true;
                }

            }
            return false;
        }

        /// <summary>
        /// Lays the items out as a borderless one-column table with one row per item. Each row
        /// holds a check-box control that wraps the item text and is ticked when the item appears
        /// in selectedItems.
        /// </summary>
        private static void AddCheckBoxVertical(IWTable wordTable, ITextElement textElement, List<string> items, List<string> selectedItems)
        {
            wordTable.TableFormat.Borders.BorderType = Syncfusion.DocIO.DLS.BorderStyle.None;
            wordTable.TableFormat.Paddings.All = 0;
            wordTable.TableFormat.Paddings.Top = 1.5f;

            // Rows are created up front from the item count, and row i receives item i.
            int rowsCount = items.Count;
            int columnsCount = 1;
            wordTable.ResetCells(rowsCount, columnsCount);
            int i = 0;
            foreach (var item in items)
            {
                IWParagraph wordparagraph = wordTable.Rows[i].Cells[0].AddParagraph();
                // If the library does not return an InlineContentControl, the method stops and any
                // remaining rows stay empty.
                InlineContentControl checkBox = wordparagraph.AppendInlineContentControl(ContentControlType.CheckBox) as InlineContentControl;
                if (checkBox == null)
                {
                    return;
                }
                // The item text is appended to the row paragraph, formatted from the element, and
                // then added to the control's own items.
                IWTextRange wtext = wordparagraph.AppendText(item);
                SetCharacterFormat(wtext, textElement);
                checkBox.ParagraphItems.Add(wtext);

                SetCheckBoxFormat(checkBox);
                // The control's first item gets the element's font size. When the template's
                // InvertColor is set, its current colour is inverted channel by channel, so (0, 0,
                // 0) becomes (255, 255, 255); otherwise the same colour is written back.
                WTextRange wTextRange = checkBox.ParagraphItems.FirstItem as WTextRange;
                if (wTextRange != null)
                {
                    wTextRange.CharacterFormat.FontSize = (float)textElement.FontSize;
                    wTextRange.CharacterFormat.TextColor = textElement.GetReportTemplateDocument().InvertColor ?
                        Color.FromArgb(255 - wTextRange.CharacterFormat.TextColor.R, 255 - wTextRange.CharacterFormat.TextColor.G, 255 - wTextRange.CharacterFormat.TextColor.B) :
                        Color.FromArgb(wTextRange.CharacterFormat.TextColor.R, wTextRange.CharacterFormat.TextColor.G, wTextRange.CharacterFormat.TextColor.B);
                }

                // Selection uses exact, case-sensitive string equality between item text and
                // stored value, so items with duplicate texts are ticked together.
                if (selectedItems.Contains(item))
                {
                    checkBox.ContentControlProperties.IsChecked = true;
                }
                i++;
            }
        }

        /// <summary>
        /// Only the left indent is set; spacing before and after keeps the paragraph defaults.
        /// </summary>
        private static void SetParagraphSpacing(IWParagraph wordparagraph)
        {
            wordparagraph.ParagraphFormat.LeftIndent = 2;                // 2磅
        }

        /// <summary>
        /// Builds the same row-per-item table as AddCheckBoxVertical, for MultiSelected in the
        /// CheckBoxV style; the one difference is a trailing space appended after each item.
        /// </summary>
        private static void AddCheckBoxV(IWTable wordTable, ITextElement textElement, List<string> items, List<string> selectedItems)
        {
            wordTable.TableFormat.Borders.BorderType = Syncfusion.DocIO.DLS.BorderStyle.None;
            wordTable.TableFormat.Paddings.All = 0;
            wordTable.TableFormat.Paddings.Top = 1.5f;

            int rowsCount = items.Count;
            int columnsCount = 1;
            wordTable.ResetCells(rowsCount, columnsCount);
            int i = 0;
            foreach (var item in items)
            {
                IWParagraph wordparagraph = wordTable.Rows[i].Cells[0].AddParagraph();
                InlineContentControl checkBox = wordparagraph.AppendInlineContentControl(ContentControlType.CheckBox) as InlineContentControl;
                if (checkBox == null)
                {
                    return;
                }

                IWTextRange wtext = wordparagraph.AppendText(item);
                SetCharacterFormat(wtext, textElement);
                checkBox.ParagraphItems.Add(wtext);

                SetCheckBoxFormat(checkBox);
                WTextRange wTextRange = checkBox.ParagraphItems.FirstItem as WTextRange;
                if (wTextRange != null)
                {
                    wTextRange.CharacterFormat.FontSize = (float)textElement.FontSize;
                    wTextRange.CharacterFormat.TextColor = textElement.GetReportTemplateDocument().InvertColor ?
                        Color.FromArgb(255 - wTextRange.CharacterFormat.TextColor.R, 255 - wTextRange.CharacterFormat.TextColor.G, 255 - wTextRange.CharacterFormat.TextColor.B) :
                        Color.FromArgb(wTextRange.CharacterFormat.TextColor.R, wTextRange.CharacterFormat.TextColor.G, wTextRange.CharacterFormat.TextColor.B);
                }

                if (selectedItems.Contains(item))
                {
                    checkBox.ContentControlProperties.IsChecked = true;
                }
                // This trailing space is not formatted, so it keeps the paragraph's default font.
                wordparagraph.AppendText(@" ");
                i++;
            }
        }

        /// <summary>
        /// Writes the items inline in one paragraph, each as a check box wrapping its text followed
        /// by a space, and ticks the items found in selectedItems. It stops at the first item for
        /// which no InlineContentControl is returned and keeps the boxes already written.
        /// </summary>
        private static void AddCheckBox(IWParagraph wordparagraph, ITextElement textElement, List<string> items, List<string> selectedItems)
        {
            foreach (var item in items)
            {
                InlineContentControl checkBox = wordparagraph.AppendInlineContentControl(ContentControlType.CheckBox) as InlineContentControl;
                if (checkBox == null)
                {
                    return;
                }

                IWTextRange wtext = wordparagraph.AppendText(item);
                SetCharacterFormat(wtext, textElement);
                checkBox.ParagraphItems.Add(wtext);

                SetCheckBoxFormat(checkBox);
                WTextRange wTextRange = checkBox.ParagraphItems.FirstItem as WTextRange;
                if (wTextRange != null)
                {
                    wTextRange.CharacterFormat.FontSize = (float)textElement.FontSize;
                    wTextRange.CharacterFormat.TextColor = textElement.GetReportTemplateDocument().InvertColor ?
                        Color.FromArgb(255 - wTextRange.CharacterFormat.TextColor.R, 255 - wTextRange.CharacterFormat.TextColor.G, 255 - wTextRange.CharacterFormat.TextColor.B) :
                        Color.FromArgb(wTextRange.CharacterFormat.TextColor.R, wTextRange.CharacterFormat.TextColor.G, wTextRange.CharacterFormat.TextColor.B);
                }


                if (selectedItems.Contains(item))
                {
                    checkBox.ContentControlProperties.IsChecked = true;
                }
                wordparagraph.AppendText(@" ");
            }
        }

        /// <summary>
        /// Sets the glyph shown for a ticked box to a Wingdings character; the unticked glyph is
        /// left at the library default.
        /// </summary>
        private static void SetCheckBoxFormat(InlineContentControl checkBox)
        {
            CheckBoxState checkedState = new CheckBoxState();

            checkedState.Font = "Wingdings";
            checkedState.Value = "þ";

            checkBox.ContentControlProperties.CheckedState = checkedState;
        }

        /// <summary>
        /// Copies the image's horizontal and vertical layout onto the picture; unlisted values,
        /// such as a Stretch horizontal layout, leave the picture's current alignment.
        /// </summary>
        private static void SetPictureAlignment(IImage image, IWPicture staticPicture)
        {
            switch (image.HorizontalAlignment)
            {
                case HorizontalLayout.Left:
                    staticPicture.HorizontalAlignment = ShapeHorizontalAlignment.Left;
                    break;
                case HorizontalLayout.Right:
                    staticPicture.HorizontalAlignment = ShapeHorizontalAlignment.Right;
                    break;
                case HorizontalLayout.Center:
                    staticPicture.HorizontalAlignment = ShapeHorizontalAlignment.Center;
                    break;
                default:
                    break;
            }

            switch (image.VerticalAlignment)
            {
                case VerticalLayout.Top:
                    staticPicture.VerticalAlignment = ShapeVerticalAlignment.Top;
                    break;
                case VerticalLayout.Bottom:
                    staticPicture.VerticalAlignment = ShapeVerticalAlignment.Bottom;
                    break;
                case VerticalLayout.Center:
                    staticPicture.VerticalAlignment = ShapeVerticalAlignment.Center;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Maps a Word paragraph alignment back to a template layout and writes it onto the
        /// element. Justify maps to Left, and other unlisted alignments leave the element
        /// unchanged.
        /// </summary>
        private static void SetImageTableAlignment(HorizontalAlignment horizontalAlignment, IElement element)
        {
            switch (horizontalAlignment)
            {
                case HorizontalAlignment.Left:
                case HorizontalAlignment.Justify:
                    element.HorizontalAlignment = HorizontalLayout.Left;
                    break;
                case HorizontalAlignment.Center:
                    element.HorizontalAlignment = HorizontalLayout.Center;
                    break;
                case HorizontalAlignment.Right:
                    element.HorizontalAlignment = HorizontalLayout.Right;
                    break;
                default:
                    break;
            }
        }


        private static void SetLineDashStyle(Line line, Syncfusion.DocIO.DLS.Shape lineShape)
        {
            switch (line.BorderStyle)
            {
                case RTBorderStyle.Solid:
                    lineShape.LineFormat.DashStyle = Syncfusion.DocIO.LineDashing.Solid;
                    break;
                case RTBorderStyle.Dash:
                    lineShape.LineFormat.DashStyle = Syncfusion.DocIO.LineDashing.Dash;
                    break;
                case RTBorderStyle.DashDot:
                    lineShape.LineFormat.DashStyle = Syncfusion.DocIO.LineDashing.DashDot;
                    break;
                case RTBorderStyle.DashDotDot:
                    lineShape.LineFormat.DashStyle = Syncfusion.DocIO.LineDashing.DashDotDot;
                    break;
                case RTBorderStyle.Dot:
                    lineShape.LineFormat.DashStyle = Syncfusion.DocIO.LineDashing.Dot;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Writes an input element's value into the paragraph. Comment values are written fragment
        /// by fragment, each with its own styling, and the method then returns early. Any other
        /// value ends up in one range, which SetTextElementValue pads unless the element is the
        /// hospital name.
        /// </summary>
        private static void AddInputTextRange(IWParagraph wordparagraph, ReportInfo reportInfo, ITextElement textElement, WTextBody textBody)
        {
            // This first range is reused for the first comment fragment or for the single
            // non-comment value.
            IWTextRange iwtext = wordparagraph.AppendText(string.Empty);
            string textValue = string.Empty;
            if (textElement.Tag != null && reportInfo.ElementValues.ContainsKey((textElement.Tag)))
            {
                if (reportInfo.ElementValues[textElement.Tag] is ReportCommentsElementValue reportCommentsElementValue)
                {
                    List<CommentTextElementValue> commentTextElementValues = reportCommentsElementValue.Value.ToList();
                    for (int i = 0; i < commentTextElementValues.Count; i++)
                    {
                        var commentTextElementValue = commentTextElementValues[i];
                        // Each fragment replaces textValue. The first fragment reuses the range
                        // created above, and later ones append a new range to whatever paragraph
                        // is current.
                        textValue = commentTextElementValue.Value;
                        if (i != 0)
                        {
                            iwtext = wordparagraph.AppendText(string.Empty);
                        }
                        // A title fragment is always bold and single-underlined, whatever its own
                        // bold and underline flags; italic is applied to titles too.
                        if (commentTextElementValue.IsTitie)
                        {
                            iwtext.CharacterFormat.Bold = true;
                            iwtext.CharacterFormat.UnderlineStyle = Syncfusion.Drawing.UnderlineStyle.Single;
                        }
                        else
                        {
                            if (commentTextElementValue.IsBold)
                            {
                                iwtext.CharacterFormat.Bold = true;
                            }
                            if (commentTextElementValue.IsUnderline)
                            {
                                iwtext.CharacterFormat.UnderlineStyle = Syncfusion.Drawing.UnderlineStyle.Single;
                            }
                        }

                        if (commentTextElementValue.IsItalic)
                        {
                            iwtext.CharacterFormat.Italic = true;
                        }

                        //这是关掉自动换行的
                        if (!commentTextElementValue.IsNoWrap)
                        {
                            // A wrapping fragment ends its line: the next fragment goes into a new
                            // paragraph appended to textBody, while this fragment's text and
                            // padding stay in the paragraph where its range was created. A last
                            // fragment without IsNoWrap therefore leaves an empty paragraph after
                            // the comments.
                            wordparagraph = textBody.AddParagraph();
                        }
                        // Element formatting runs after the fragment flags and only switches
                        // styles on, so fragment bold, underline and italic survive; an element
                        // Underline style replaces a title's single underline with word underline.
                        SetCharacterFormat(iwtext, textElement);
                        SetTextElementValue(textElement, iwtext, textValue);
                    }

                    // The comments are complete here; returning skips the hospital-name check and
                    // the final formatting below.
                    return;
                }
                else if (reportInfo.ElementValues[textElement.Tag] is StringListElementValue stringListElementValue)
                {
                    textValue = string.Join(";", stringListElementValue.Value.Select(v => v.Value));
                }
                else if (reportInfo.ElementValues[textElement.Tag].GetValue() != null)
                {
                    if (textElement.Tag.Name == "ResultPrompt" && !string.IsNullOrEmpty(textElement.Tag.ParentName))
                    {
                        var str = reportInfo.ElementValues[textElement.Tag]?.GetValue()?.ToString();
                        if (!string.IsNullOrEmpty(str))
                        {
                            var jObject = JObject.Parse(str);
                            if (jObject?.ContainsKey(textElement.Tag.ParentName) == true)
                            {
                                textValue = jObject[textElement.Tag.ParentName].ToString();
                            }
                        }
                    }
                    else
                    {
                        textValue = reportInfo.ElementValues[textElement.Tag]?.GetValue()?.ToString();
                    }
                }
            }
            else if (textElement.MeasureTag != null && reportInfo.MeasureElementValues != null && reportInfo.MeasureElementValues.Count > 0)
            {
                // This is the same measure lookup and '[' split as in QueryInputTextRange; both
                // must change together to keep QueryElement in step with what is printed.
                var tag = textElement.GetFetusTag();
                var measureElementValues = reportInfo.MeasureElementValues[tag];
                var targetKey = measureElementValues.Keys.FirstOrDefault(k => IsMeasureTagEquals(k, textElement.MeasureTag));
                if (targetKey != null)
                {
                    var measureElementValue = measureElementValues[targetKey]?.GetValue()?.ToString() ?? "";

                    var index = measureElementValue.IndexOf('[');

                    if (textElement.MeasureTag.MeasureResultType == MeasureResultType.Compute.ToString())
                    {
                        if (index > 0)
                        {
                            textValue = measureElementValue.Substring(index);
                        }
                        else
                        {
                            textValue = string.Empty;
                        }
                    }
                    else
                    {
                        if (index > 0)
                        {
                            measureElementValue = measureElementValue.Substring(0, index);
                        }

                        textValue = measureElementValue;
                    }
                }
            }

            // The hospital name is written without padding; every other value goes through
            // SetTextElementValue, which may append spaces.
            if (ElementTag.HospitalName.Equals(textElement.Tag))
            {
                iwtext.Text = textValue; //不能使用换行符
            }
            else
            {
                SetTextElementValue(textElement, iwtext, textValue);
            }
            // Here formatting follows the text, the reverse of the comment path; the padding range
            // is unaffected because it is formatted separately.
            SetCharacterFormat(iwtext, textElement);
        }

        /// <summary>
        /// Compares two measure tags field by field. AvailableMethods are compared as sets, so
        /// order and repeats do not matter: [a, b, a] equals [b, a]. Both lists must be non-null,
        /// because SortedSet rejects a null collection. Each string field matches when both values
        /// are null or empty, treating null and empty as the same, or when they are equal by
        /// ordinal, case-sensitive comparison.
        /// </summary>
        private static bool IsMeasureTagEquals(MeasureTag measureTag1, MeasureTag measureTag2)
        {
            return new SortedSet<string>(measureTag1.AvailableMethods).SetEquals(new SortedSet<string>(measureTag2.AvailableMethods))
                        && (string.IsNullOrEmpty(measureTag1.BaseType) && string.IsNullOrEmpty(measureTag2.BaseType) || string.Equals(measureTag1.BaseType, measureTag2.BaseType))
                        && (string.IsNullOrEmpty(measureTag1.CalculationId) && string.IsNullOrEmpty(measureTag2.CalculationId) || string.Equals(measureTag1.CalculationId, measureTag2.CalculationId))
                        && (string.IsNullOrEmpty(measureTag1.MatchId) && string.IsNullOrEmpty(measureTag2.MatchId) || string.Equals(measureTag1.MatchId, measureTag2.MatchId))
                        && (string.IsNullOrEmpty(measureTag1.Method) && string.IsNullOrEmpty(measureTag2.Method) || string.Equals(measureTag1.Method, measureTag2.Method))
                        && (string.IsNullOrEmpty(measureTag1.Mode) && string.IsNullOrEmpty(measureTag2.Mode) || string.Equals(measureTag1.Mode, measureTag2.Mode))
                        && (string.IsNullOrEmpty(measureTag1.Output) && string.IsNullOrEmpty(measureTag2.Output) || string.Equals(measureTag1.Output, measureTag2.Output))
                        && (string.IsNullOrEmpty(measureTag1.OutputV2) && string.IsNullOrEmpty(measureTag2.OutputV2) || string.Equals(measureTag1.OutputV2, measureTag2.OutputV2))
                        && (string.IsNullOrEmpty(measureTag1.Unit) && string.IsNullOrEmpty(measureTag2.Unit) || string.Equals(measureTag1.Unit, measureTag2.Unit))
                        && (string.IsNullOrEmpty(measureTag1.UserId) && string.IsNullOrEmpty(measureTag2.UserId) || string.Equals(measureTag1.UserId, measureTag2.UserId))
                        && (string.IsNullOrEmpty(measureTag1.MeasureResultType) && string.IsNullOrEmpty(measureTag2.MeasureResultType) || string.Equals(measureTag1.MeasureResultType, measureTag2.MeasureResultType));
        }

        /// <summary>
        /// Applies the font name, size, style flags and colour from the element. A given
        /// forceInvertColor replaces the template document's InvertColor flag; with inversion,
        /// (255, 0, 0) becomes (0, 255, 255). The colour is rebuilt from its red, green and blue
        /// channels only.
        /// </summary>
        private static void SetCharacterFormat(IWTextRange wTextRange, ITextElement textElement, bool? forceInvertColor = null)
        {
            wTextRange.CharacterFormat.FontName = GetFontName();
            wTextRange.CharacterFormat.FontSize = (float)textElement.FontSize;
            // Styles only switch formatting on, so formatting set earlier on the range is kept.
            SetFontStyles(wTextRange, textElement);
            // 反向写的话一级*二级等于反向的反向，不能反转两次
            wTextRange.CharacterFormat.TextColor = (forceInvertColor ?? textElement.GetReportTemplateDocument().InvertColor) ?
                    Color.FromArgb(255 - textElement.FontColor.R, 255 - textElement.FontColor.G, 255 - textElement.FontColor.B) :
                    Color.FromArgb(textElement.FontColor.R, textElement.FontColor.G, textElement.FontColor.B);
        }

        private static bool ContainsChinese(string str)
        {
            Regex regex = new Regex(@"[\u4e00-\u9fa5]");
            return regex.IsMatch(str);
        }

        /// <summary>
        /// Sets the range text and pads it with spaces up to a target length in characters. A
        /// LineWidth above zero takes precedence and is converted at 5.2 per character, rounded
        /// half away from zero; otherwise LineLength is used. LineWidth 52 gives a target of 10, so
        /// "abc" gets 7 spaces plus the extra one, 8 in all.
        /// </summary>
        private static void SetTextElementValue(ITextElement textElement, IWTextRange wtext, string textElementValue)
        {
            wtext.Text = textElementValue;

            int lineLength = 0;
            if (textElement.LineWidth > 0)
            {
                lineLength = (int)Math.Round(textElement.LineWidth / 5.2, 0, MidpointRounding.AwayFromZero);  //5.2不是很合理
            }
            else
            {
                lineLength = textElement.LineLength;
            }

            // Text at or beyond the target gets no padding at all, not even the extra space.
            if (lineLength > textElementValue.Length)
            {
                string text = string.Empty;
                for (int i = 0; i < lineLength - wtext.Text.Length; i++)
                {
                    text += " ";
                }
                text += " ";    //多加一个空格，对齐用处不大，减少文本出框的长度

                // The padding is a separate range appended at the end of the text range's
                // paragraph, in the fixed font at 10.5 points, so it takes neither the element's
                // size nor its styles. Without a paragraph owner, no padding is written.
                WParagraph wordParagraph = wtext.Owner as WParagraph;
                if (wordParagraph != null)
                {
                    IWTextRange blankText = wordParagraph.AppendText(text);
                    blankText.CharacterFormat.FontName = GetFontName();
                    blankText.CharacterFormat.FontSize = 10.5f;
                }
            }
        }

        /// <summary>
        /// Switches on the Word formatting for each listed style; the list can only add formatting,
        /// and duplicate entries have no further effect.
        /// </summary>
        private static void SetFontStyles(IWTextRange wTextRange, ITextElement textElement)
        {
            foreach (RTFontStyle fontStyle in textElement.FontStyles)
            {
                switch (fontStyle)
                {
                    case RTFontStyle.Bold:
                        wTextRange.CharacterFormat.Bold = true;
                        break;
                    case RTFontStyle.Italic:
                        wTextRange.CharacterFormat.Italic = true;
                        break;
                    case RTFontStyle.Underline:
                        // Underline uses word-only underlining, so the spaces between words are
                        // not underlined.
                        wTextRange.CharacterFormat.UnderlineStyle = UnderlineStyle.Words;
                        break;
                    case RTFontStyle.Strikeout:
                        wTextRange.CharacterFormat.Strikeout = true;
                        break;
                    default:
                        break;
                }
            }
        }


    }
}
