// Stand-in for Syncfusion DocIO, a paid package that is not served here: a small in-memory Word
// document tree (document, sections, header, footer and body, paragraphs with text, fields,
// pictures and check boxes, tables of rows of cells that are text bodies) with the members that
// ReportService calls. It stores what is set; DocIORenderer draws it. It reads and writes no .docx.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Syncfusion.Drawing;

namespace Syncfusion.DocIO.DLS
{
    public interface IEntity
    {
        Entity Owner { get; }
    }

    public abstract class Entity : IEntity
    {
        public Entity Owner { get; internal set; }

        internal EntityCollection Collection { get; set; }
    }

    /// <summary>
    /// The children of an entity, in order. An entity has one owner: adding it here takes it out
    /// of the collection it was in.
    /// </summary>
    public class EntityCollection : IEnumerable
    {
        private readonly Entity _owner;
        private readonly List<Entity> _items = new List<Entity>();

        internal EntityCollection(Entity owner)
        {
            _owner = owner;
        }

        public int Count => _items.Count;

        public Entity FirstItem => _items.Count > 0 ? _items[0] : null;

        public int Add(IEntity entity)
        {
            var item = (Entity)entity;
            item.Collection?.Remove(item);
            item.Owner = _owner;
            item.Collection = this;
            _items.Add(item);
            return _items.Count - 1;
        }

        public void Remove(IEntity entity)
        {
            var item = (Entity)entity;
            if (_items.Remove(item))
            {
                item.Owner = null;
                item.Collection = null;
            }
        }

        public void Clear()
        {
            foreach (var item in _items)
            {
                item.Owner = null;
                item.Collection = null;
            }
            _items.Clear();
        }

        public IEnumerator GetEnumerator()
        {
            return _items.GetEnumerator();
        }
    }

    /// <summary>
    /// A run of paragraphs and tables: a section's body, a header or footer, or a table cell.
    /// </summary>
    public class WTextBody : Entity
    {
        public WTextBody()
        {
            ChildEntities = new EntityCollection(this);
        }

        public EntityCollection ChildEntities { get; }

        public IWParagraph AddParagraph()
        {
            var paragraph = new WParagraph();
            ChildEntities.Add(paragraph);
            return paragraph;
        }

        public IWTable AddTable()
        {
            var table = new WTable();
            ChildEntities.Add(table);
            return table;
        }
    }

    public class HeaderFooter : WTextBody
    {
    }

    public class WHeadersFooters
    {
        public HeaderFooter Header { get; } = new HeaderFooter();
        public HeaderFooter Footer { get; } = new HeaderFooter();
    }

    public interface IWSection : IEntity
    {
        WPageSetup PageSetup { get; }
        WHeadersFooters HeadersFooters { get; }
        WTextBody Body { get; }
        IWParagraph AddParagraph();
    }

    public class WSection : Entity, IWSection
    {
        public WSection()
        {
            Body.Owner = this;
            HeadersFooters.Header.Owner = this;
            HeadersFooters.Footer.Owner = this;
        }

        public WPageSetup PageSetup { get; } = new WPageSetup();
        public WHeadersFooters HeadersFooters { get; } = new WHeadersFooters();
        public WTextBody Body { get; } = new WTextBody();

        public IWParagraph AddParagraph()
        {
            return Body.AddParagraph();
        }
    }

    public class WordDocument : IDisposable
    {
        private readonly List<WSection> _sections = new List<WSection>();

        public Background Background { get; } = new Background();
        public FontSettings FontSettings { get; } = new FontSettings();
        public IReadOnlyList<WSection> Sections => _sections;

        public IWSection AddSection()
        {
            var section = new WSection();
            _sections.Add(section);
            return section;
        }

        /// <summary>
        /// Drops the content; the document is empty afterwards.
        /// </summary>
        public void Close()
        {
            _sections.Clear();
        }

        public void Dispose()
        {
            Close();
        }
    }

    public interface IWParagraph : IEntity
    {
        WParagraphFormat ParagraphFormat { get; }
        WCharacterFormat BreakCharacterFormat { get; }
        IWTextRange AppendText(string text);
        IWField AppendField(string fieldName, FieldType fieldType);
        IWPicture AppendPicture(byte[] imageBytes);
        InlineContentControl AppendInlineContentControl(ContentControlType controlType);
    }

    public class WParagraph : Entity, IWParagraph
    {
        public WParagraph()
        {
            ChildEntities = new EntityCollection(this);
        }

        /// <summary>
        /// The paragraph's items: text ranges, fields, pictures and content controls.
        /// </summary>
        public EntityCollection ChildEntities { get; }
        public WParagraphFormat ParagraphFormat { get; } = new WParagraphFormat();
        public WCharacterFormat BreakCharacterFormat { get; } = new WCharacterFormat();

        public IWTextRange AppendText(string text)
        {
            return Append(new WTextRange { Text = text });
        }

        public IWField AppendField(string fieldName, FieldType fieldType)
        {
            return Append(new WField(fieldName, fieldType));
        }

        public IWPicture AppendPicture(byte[] imageBytes)
        {
            return Append(new WPicture(imageBytes));
        }

        public InlineContentControl AppendInlineContentControl(ContentControlType controlType)
        {
            return Append(new InlineContentControl(controlType));
        }

        private T Append<T>(T item) where T : Entity
        {
            ChildEntities.Add(item);
            return item;
        }
    }

    public interface IWTextRange : IEntity
    {
        string Text { get; set; }
        WCharacterFormat CharacterFormat { get; }
    }

    public class WTextRange : Entity, IWTextRange
    {
        public string Text { get; set; }
        public WCharacterFormat CharacterFormat { get; } = new WCharacterFormat();
    }

    public interface IWField : IWTextRange
    {
    }

    /// <summary>
    /// A field whose text is worked out when the document is laid out, such as a page number.
    /// </summary>
    public class WField : WTextRange, IWField
    {
        public WField(string fieldName, FieldType fieldType)
        {
            FieldName = fieldName;
            FieldType = fieldType;
        }

        public string FieldName { get; }
        public FieldType FieldType { get; }
    }

    public interface IWPicture : IEntity
    {
        float Width { get; set; }
        float Height { get; set; }
        ShapeHorizontalAlignment HorizontalAlignment { get; set; }
        ShapeVerticalAlignment VerticalAlignment { get; set; }
    }

    /// <summary>
    /// An inline picture, at first as many points wide and high as the image has pixels.
    /// </summary>
    public class WPicture : Entity, IWPicture
    {
        public WPicture(byte[] imageBytes)
        {
            using (var stream = new MemoryStream(imageBytes))
            {
                var image = Image.FromStream(stream);
                Width = image.Width;
                Height = image.Height;
            }
            ImageBytes = imageBytes;
        }

        public byte[] ImageBytes { get; }
        public float Width { get; set; }
        public float Height { get; set; }
        public ShapeHorizontalAlignment HorizontalAlignment { get; set; }
        public ShapeVerticalAlignment VerticalAlignment { get; set; }
    }

    public class InlineContentControl : Entity
    {
        public InlineContentControl(ContentControlType controlType)
        {
            ControlType = controlType;
            ParagraphItems = new EntityCollection(this);
        }

        public ContentControlType ControlType { get; }
        public EntityCollection ParagraphItems { get; }
        public ContentControlProperties ContentControlProperties { get; } = new ContentControlProperties();
    }

    public class Shape : Entity
    {
        public LineFormat LineFormat { get; } = new LineFormat();
    }
}
