// Stand-in for Syncfusion's DocIO renderer, a paid package that is not served here. It is a plain
// renderer, not Word's layout: it walks the document tree and draws, with SkiaSharp's PDF document,
// each section's header at the top and footer at the bottom of every page, and the body's
// paragraphs (text wrapped at spaces, fields, pictures, check boxes) and table rows (cells side by
// side, with their widths, merges, backgrounds and borders) top to bottom, starting a new page
// when one is full. Page fields show the page number and the page count.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SkiaSharp;
using Syncfusion.DocIO;
using Syncfusion.DocIO.DLS;
using Syncfusion.Pdf;

namespace Syncfusion.DocIORenderer
{
    /// <summary>
    /// Syncfusion's DocIORenderer is disposable and carries renderer settings; this stub has
    /// neither, so each call builds its own two layouts and keeps nothing between calls.
    /// </summary>
    public class DocIORenderer
    {
        public PdfDocument ConvertToPDF(WordDocument document)
        {
            // The first pass only counts the pages, so that page count fields can be drawn.
            var pageCount = new Layout(document, null, 0).Run();
            using (var stream = new MemoryStream())
            {
                using (var pdf = SKDocument.CreatePdf(stream))
                {
                    new Layout(document, pdf, pageCount).Run();
                    pdf.Close();
                }
                return new PdfDocument(stream.ToArray());
            }
        }
    }

    /// <summary>
    /// A piece of a text body that is placed as a whole: a line of a paragraph or a table row.
    /// </summary>
    internal abstract class Item
    {
        public float Height { get; protected set; }

        public abstract void Draw(SKCanvas canvas, float x, float y);
    }

    internal class Layout
    {
        private readonly WordDocument _document;
        private readonly SKDocument _pdf;
        private readonly HashSet<string> _families = new HashSet<string>(SKFontManager.Default.GetFontFamilies());
        private readonly Dictionary<string, string> _substitutes = new Dictionary<string, string>();
        private SKCanvas _canvas;
        private WSection _section;
        private float _y;
        private float _bottom;

        public Layout(WordDocument document, SKDocument pdf, int pageCount)
        {
            _document = document;
            _pdf = pdf;
            PageCount = pageCount;
        }

        public int PageCount { get; }
        public int PageNumber { get; private set; }
        public int Pages { get; private set; }

        /// <summary>
        /// Lays the document out, drawing it when there is a PDF to draw on; returns the number of
        /// pages.
        /// </summary>
        public int Run()
        {
            foreach (var section in _document.Sections)
            {
                _section = section;
                if (section.PageSetup.RestartPageNumbering)
                {
                    PageNumber = section.PageSetup.PageStartingNumber - 1;
                }
                NewPage();
                var setup = section.PageSetup;
                foreach (var item in Items(section.Body, setup.ClientWidth))
                {
                    // A line or row that does not fit moves whole to a new page, unless it is the
                    // first thing on the page. The stub reads no keep-with-next, keep-together or
                    // break-across-pages setting, so a table row is never split. Syncfusion's
                    // renderer follows those settings as Word does.
                    if (_y + item.Height > _bottom && _y > BodyTop)
                    {
                        NewPage();
                    }
                    item.Draw(_canvas, setup.Margins.Left, _y);
                    _y += item.Height;
                }
                EndPage();
            }
            return Pages;
        }

        private float BodyTop { get; set; }

        private void NewPage()
        {
            EndPage();
            Pages++;
            PageNumber++;
            var setup = _section.PageSetup;
            _canvas = _pdf?.BeginPage(setup.PageSize.Width, setup.PageSize.Height);
            if (_document.Background.Type == BackgroundType.Color)
            {
                _canvas?.Clear(ToSkColor(_document.Background.Color));
            }

            var header = Items(_section.HeadersFooters.Header, setup.ClientWidth);
            var footer = Items(_section.HeadersFooters.Footer, setup.ClientWidth);
            var footerHeight = Height(footer);
            Draw(_canvas, header, setup.Margins.Left, setup.HeaderDistance);
            Draw(_canvas, footer, setup.Margins.Left, setup.PageSize.Height - setup.FooterDistance - footerHeight);

            BodyTop = _y = System.Math.Max(setup.Margins.Top, setup.HeaderDistance + Height(header));
            _bottom = System.Math.Min(setup.PageSize.Height - setup.Margins.Bottom, setup.PageSize.Height - setup.FooterDistance - footerHeight);
        }

        private void EndPage()
        {
            if (_canvas != null)
            {
                _pdf.EndPage();
                _canvas = null;
            }
        }

        /// <summary>
        /// The lines of the body's paragraphs and the rows of its tables, in order, for the given
        /// width.
        /// </summary>
        public List<Item> Items(WTextBody body, float width)
        {
            var items = new List<Item>();
            foreach (var child in body.ChildEntities)
            {
                if (child is WParagraph paragraph)
                {
                    items.AddRange(LineItem.Lines(this, paragraph, width));
                }
                else if (child is WTable table)
                {
                    items.AddRange(table.Rows.Select((row, i) => new RowItem(this, table, i, width)));
                }
            }
            return items;
        }

        public float Height(IEnumerable<Item> items)
        {
            return items.Sum(x => x.Height);
        }

        public void Draw(SKCanvas canvas, IEnumerable<Item> items, float x, float y)
        {
            foreach (var item in items)
            {
                item.Draw(canvas, x, y);
                y += item.Height;
            }
        }

        public SKFont Font(WCharacterFormat format)
        {
            var family = format.FontName;
            if (family != null && !_families.Contains(family))
            {
                if (!_substitutes.TryGetValue(family, out var substitute))
                {
                    substitute = _substitutes[family] = _document.FontSettings.Substitute(_document, family);
                }
                family = substitute;
            }
            var style = new SKFontStyle(format.Bold ? SKFontStyleWeight.Bold : SKFontStyleWeight.Normal, SKFontStyleWidth.Normal,
                format.Italic ? SKFontStyleSlant.Italic : SKFontStyleSlant.Upright);
            return new SKFont(SKTypeface.FromFamilyName(family, style), format.FontSize);
        }

        public static SKColor ToSkColor(Syncfusion.Drawing.Color color)
        {
            return new SKColor(color.R, color.G, color.B, color.A);
        }
    }

    /// <summary>
    /// One line of a paragraph: text runs, fields, pictures and check boxes placed side by side.
    /// </summary>
    internal class LineItem : Item
    {
        private readonly Layout _layout;
        private readonly List<Run> _runs = new List<Run>();
        private float _ascent;
        private float _top;

        private LineItem(Layout layout)
        {
            _layout = layout;
        }

        private class Run
        {
            public float X;
            public float Width;
            public string Text;
            public SKFont Font;
            public WCharacterFormat Format;
            public WField Field;
            public WPicture Picture;
            public InlineContentControl CheckBox;
        }

        public static List<LineItem> Lines(Layout layout, WParagraph paragraph, float width)
        {
            var format = paragraph.ParagraphFormat;
            width -= format.LeftIndent;
            var lines = new List<LineItem> { new LineItem(layout) };
            var x = 0f;

            void Place(Run run)
            {
                if (x + run.Width > width && x > 0)
                {
                    lines.Add(new LineItem(layout));
                    x = 0;
                }
                run.X = x;
                x += run.Width;
                lines.Last()._runs.Add(run);
            }

            void PlaceText(string text, WCharacterFormat characterFormat, WField field)
            {
                var font = layout.Font(characterFormat);
                var parts = (text ?? "").Split('\n');
                for (var i = 0; i < parts.Length; i++)
                {
                    if (i > 0)
                    {
                        lines.Add(new LineItem(layout));
                        x = 0;
                    }
                    foreach (var word in Words(parts[i].TrimEnd('\r')))
                    {
                        Place(new Run { Text = word, Font = font, Format = characterFormat, Field = field, Width = font.MeasureText(word) });
                    }
                }
            }

            void PlaceItems(System.Collections.IEnumerable items)
            {
                foreach (var item in items)
                {
                    switch (item)
                    {
                        case WField field:
                            PlaceText(field.FieldType == FieldType.FieldNumPages ? layout.PageCount.ToString() : layout.PageNumber.ToString(), field.CharacterFormat, field);
                            break;
                        case WTextRange text:
                            PlaceText(text.Text, text.CharacterFormat, null);
                            break;
                        case WPicture picture:
                            Place(new Run { Picture = picture, Width = picture.Width });
                            break;
                        case InlineContentControl checkBox:
                            var font = layout.Font(checkBox.ParagraphItems.OfType<WTextRange>().FirstOrDefault()?.CharacterFormat ?? paragraph.BreakCharacterFormat);
                            Place(new Run { CheckBox = checkBox, Font = font, Width = font.Size * 1.2f });
                            PlaceItems(checkBox.ParagraphItems);
                            break;
                    }
                }
            }

            PlaceItems(paragraph.ChildEntities);

            var breakFont = layout.Font(paragraph.BreakCharacterFormat);
            foreach (var line in lines)
            {
                var offset = format.LeftIndent;
                var used = line._runs.Count > 0 ? line._runs.Max(r => r.X + r.Width) : 0;
                // Justify is laid out like Left here, because only Center and Right shift a line.
                // Syncfusion's renderer stretches justified lines to the full width.
                if (format.HorizontalAlignment == HorizontalAlignment.Center)
                {
                    offset += (width - used) / 2;
                }
                else if (format.HorizontalAlignment == HorizontalAlignment.Right)
                {
                    offset += width - used;
                }
                line._runs.ForEach(r => r.X += offset);

                var fonts = line._runs.Where(r => r.Font != null).Select(r => r.Font).DefaultIfEmpty(breakFont).ToList();
                line._ascent = System.Math.Max(fonts.Max(f => -f.Metrics.Ascent), line._runs.Select(r => r.Picture?.Height ?? 0).DefaultIfEmpty(0).Max());
                line.Height = line._ascent + fonts.Max(f => f.Metrics.Descent + f.Metrics.Leading);
            }
            lines.First()._top = format.BeforeSpacing;
            lines.First().Height += format.BeforeSpacing;
            lines.Last().Height += format.AfterSpacing;
            return lines;
        }

        /// <summary>
        /// Splits text after its spaces; a word wider than a line is broken where it must be by the
        /// caller placing it on a line of its own.
        /// </summary>
        private static IEnumerable<string> Words(string text)
        {
            var start = 0;
            for (var i = 0; i < text.Length; i++)
            {
                // Text without spaces, such as Chinese, may break after any character.
                if (text[i] == ' ' && (i + 1 == text.Length || text[i + 1] != ' ') || text[i] > 0x2E80)
                {
                    yield return text.Substring(start, i + 1 - start);
                    start = i + 1;
                }
            }
            if (start < text.Length)
            {
                yield return text.Substring(start);
            }
        }

        public override void Draw(SKCanvas canvas, float x, float y)
        {
            if (canvas == null)
            {
                return;
            }
            var baseline = y + _top + _ascent;
            foreach (var run in _runs)
            {
                var left = x + run.X;
                if (run.Picture != null)
                {
                    using (var bitmap = SKBitmap.Decode(run.Picture.ImageBytes))
                    {
                        if (bitmap != null)
                        {
                            canvas.DrawBitmap(bitmap, SKRect.Create(left, baseline - run.Picture.Height, run.Picture.Width, run.Picture.Height), new SKSamplingOptions(SKFilterMode.Linear));
                        }
                    }
                }
                else if (run.CheckBox != null)
                {
                    var size = run.Font.Size * 0.8f;
                    var box = SKRect.Create(left + 1, baseline - size, size, size);
                    using (var paint = new SKPaint { Color = SKColors.Black, IsStroke = true, StrokeWidth = 0.8f, IsAntialias = true })
                    {
                        canvas.DrawRect(box, paint);
                        // The stub draws its own box and tick. It does not read the check box's
                        // CheckedState font and value, which Syncfusion uses to show the checked
                        // symbol.
                        if (run.CheckBox.ContentControlProperties.IsChecked)
                        {
                            canvas.DrawLine(box.Left + size * 0.2f, box.MidY, box.Left + size * 0.45f, box.Bottom - size * 0.2f, paint);
                            canvas.DrawLine(box.Left + size * 0.45f, box.Bottom - size * 0.2f, box.Right - size * 0.15f, box.Top + size * 0.15f, paint);
                        }
                    }
                }
                else
                {
                    var text = run.Field == null ? run.Text : (run.Field.FieldType == FieldType.FieldNumPages ? _layout.PageCount : _layout.PageNumber).ToString();
                    using (var paint = new SKPaint { Color = Layout.ToSkColor(run.Format.TextColor), IsAntialias = true })
                    {
                        canvas.DrawText(text, left, baseline, SKTextAlign.Left, run.Font, paint);
                        var width = run.Font.MeasureText(text.TrimEnd());
                        // Every underline style is drawn here as one thin line under the text,
                        // without its trailing spaces. Syncfusion draws double, dotted and other
                        // underline styles as they are set.
                        if (run.Format.UnderlineStyle != Syncfusion.Drawing.UnderlineStyle.None)
                        {
                            canvas.DrawLine(left, baseline + 1.5f, left + width, baseline + 1.5f, paint);
                        }
                        if (run.Format.Strikeout)
                        {
                            canvas.DrawLine(left, baseline - run.Font.Size / 3, left + width, baseline - run.Font.Size / 3, paint);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// One table row: its cells side by side, each as wide as its width, a horizontally merged cell
    /// as wide as the cells it covers; as high as its highest cell, or exactly its height.
    /// </summary>
    internal class RowItem : Item
    {
        private readonly Layout _layout;
        private readonly WTable _table;
        private readonly WTableRow _row;
        private readonly int _index;
        private readonly float _left;
        private readonly List<(int column, WTableCell cell, float width, List<Item> items)> _cells = new List<(int, WTableCell, float, List<Item>)>();

        public RowItem(Layout layout, WTable table, int index, float width)
        {
            _layout = layout;
            _table = table;
            _row = table.Rows[index];
            _index = index;
            var format = table.TableFormat;
            var cells = _row.Cells;
            for (var i = 0; i < cells.Count; i++)
            {
                if (cells[i].CellFormat.HorizontalMerge == CellMerge.Continue)
                {
                    continue;
                }
                var cellWidth = cells[i].Width;
                for (var j = i + 1; j < cells.Count && cells[j].CellFormat.HorizontalMerge == CellMerge.Continue; j++)
                {
                    cellWidth += cells[j].Width;
                }
                var items = cells[i].CellFormat.VerticalMerge == CellMerge.Continue
                    ? new List<Item>()
                    : layout.Items(cells[i], cellWidth - format.Paddings.Left - format.Paddings.Right);
                _cells.Add((i, cells[i], cellWidth, items));
            }

            var content = _cells.Select(c => layout.Height(c.items) + format.Paddings.Top + format.Paddings.Bottom).DefaultIfEmpty(0).Max();
            Height = _row.HeightType == TableRowHeightType.Exactly ? _row.Height : System.Math.Max(_row.Height, content);

            var tableWidth = _cells.Sum(c => c.width);
            _left = format.LeftIndent;
            if (format.HorizontalAlignment == RowAlignment.Center)
            {
                _left += (width - tableWidth) / 2;
            }
            else if (format.HorizontalAlignment == RowAlignment.Right)
            {
                _left += width - tableWidth;
            }
        }

        public override void Draw(SKCanvas canvas, float x, float y)
        {
            if (canvas == null)
            {
                return;
            }
            var format = _table.TableFormat;
            x += _left;
            foreach (var (column, cell, width, items) in _cells)
            {
                var rect = SKRect.Create(x, y, width, Height);
                if (cell.CellFormat.BackColor.A > 0)
                {
                    using (var paint = new SKPaint { Color = Layout.ToSkColor(cell.CellFormat.BackColor) })
                    {
                        canvas.DrawRect(rect, paint);
                    }
                }

                var content = _layout.Height(items) + format.Paddings.Top + format.Paddings.Bottom;
                var top = y + format.Paddings.Top;
                if (cell.CellFormat.VerticalAlignment == VerticalAlignment.Middle)
                {
                    top += (Height - content) / 2;
                }
                else if (cell.CellFormat.VerticalAlignment == VerticalAlignment.Bottom)
                {
                    top += Height - content;
                }
                canvas.Save();
                canvas.ClipRect(rect);
                _layout.Draw(canvas, items, x + format.Paddings.Left, top);
                canvas.Restore();

                // Inside a vertical merge there is no line between the rows it joins.
                var below = _index + 1 < _table.Rows.Count && column < _table.Rows[_index + 1].Cells.Count
                    ? _table.Rows[_index + 1].Cells[column] : null;
                var merged = below?.CellFormat.VerticalMerge == CellMerge.Continue;
                DrawBorder(canvas, cell.CellFormat.Borders.Left, format.Borders.Left, rect.Left, rect.Top, rect.Left, rect.Bottom);
                DrawBorder(canvas, cell.CellFormat.Borders.Right, format.Borders.Right, rect.Right, rect.Top, rect.Right, rect.Bottom);
                if (cell.CellFormat.VerticalMerge != CellMerge.Continue)
                {
                    DrawBorder(canvas, cell.CellFormat.Borders.Top, format.Borders.Top, rect.Left, rect.Top, rect.Right, rect.Top);
                }
                if (!merged)
                {
                    DrawBorder(canvas, cell.CellFormat.Borders.Bottom, format.Borders.Bottom, rect.Left, rect.Bottom, rect.Right, rect.Bottom);
                }
                x += width;
            }
        }

        /// <summary>
        /// A cell's own border wins; a side it leaves unset takes the table's.
        /// </summary>
        private static void DrawBorder(SKCanvas canvas, Border cell, Border table, float x0, float y0, float x1, float y1)
        {
            var border = cell.BorderType != BorderStyle.None ? cell : table;
            if (border.BorderType == BorderStyle.None || border.LineWidth <= 0)
            {
                return;
            }
            using (var paint = new SKPaint { Color = Layout.ToSkColor(border.Color), StrokeWidth = border.LineWidth, IsStroke = true })
            {
                switch (border.BorderType)
                {
                    case BorderStyle.Dot:
                        paint.PathEffect = SKPathEffect.CreateDash(new[] { 1f, 2f }, 0);
                        break;
                    case BorderStyle.DashSmallGap:
                    // DotDash and DotDotDash get the same plain dash as DashSmallGap in this stub.
                    // Syncfusion draws them with their own dot and dash patterns.
                    case BorderStyle.DotDash:
                    case BorderStyle.DotDotDash:
                        paint.PathEffect = SKPathEffect.CreateDash(new[] { 4f, 2f }, 0);
                        break;
                }
                canvas.DrawLine(x0, y0, x1, y1, paint);
                if (border.BorderType == BorderStyle.Double)
                {
                    var dx = x0 == x1 ? 2 : 0;
                    var dy = y0 == y1 ? 2 : 0;
                    canvas.DrawLine(x0 + dx, y0 + dy, x1 + dx, y1 + dy, paint);
                }
            }
        }
    }
}
