/*
 * Holds a report template as three ordered lists of block elements (header, body and footer),
 * along with page geometry, tags and per-template customisation data. The add, insert and remove
 * methods keep each block's Index equal to its position in its list. Each list is a
 * NotificationList, and its change callback is forwarded through BlocksCollectionChanged,
 * HeadersCollectionChanged or FootersCollectionChanged with this document as the sender. Loading
 * and saving go through a serializer object or a helper, and deserialization refills the lists
 * through private data-contract properties that reattach the callbacks. Every constructor resets a
 * static font name from the current language, and CreateElement applies it to text-like elements.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Alsaren.IUS.Common;
using Alsaren.IUS.Common.Args;
using Alsaren.IUS.Common.Interfaces;
using Alsaren.IUS.Common.Log;
using Alsaren.IUS.Common.Utilities;
using Alsaren.vCloud.Report.Interfaces;

namespace Alsaren.vCloud.Report.Models
{
    /// <summary>
    /// IsReference = true makes the data contract serializer keep shared object references, so an
    /// object reached from several places is written once and restored as a single instance.
    /// </summary>
    [Serializable]
    [JsonObject]
    [DataContract(IsReference = true, Namespace = "")]
    public class ReportTemplateDocument : IReportTemplateDocument, IFileStorage
    {
        #region Private fields
        /// <summary>
        /// Body blocks, whose Index values AddBlock, InsertBlock and RemoveBlock keep equal to
        /// their positions; public readers get a copy through Blocks.
        /// </summary>
        private NotificationList<IBlockElement> _blocks;
        /// <summary>
        /// Header and footer blocks follow the same index rule through their own Add, Insert and
        /// Remove methods.
        /// </summary>
        private NotificationList<IBlockElement> _headers;
        private NotificationList<IBlockElement> _footers;
        /// <summary>
        /// Created lazily by the CustomizeTranslation getter; it stays null until first read or
        /// until the setter assigns it.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> _customizeTranslation;
        private HashSet<string> _customizeComments;
        private HashSet<string> _customizeReportComments;
        #endregion
        /// <summary>
        /// Static, so every document shares it: each constructor overwrites it, and CreateElement
        /// uses the value from the latest construction.
        /// </summary>
        private static string _fontName;

        #region Extra Event
        /// <summary>
        /// CurrentElementChanged fires only when a caller invokes RaiseCurrentElementChanged; the
        /// other three events also fire from UpdateElementProperty.
        /// </summary>
        public event EventHandler<IElement> CurrentElementChanged;
        public event EventHandler PageSizeChanged;
        public event EventHandler HeightChanged;
        public event EventHandler InvertColorChanged;
        #endregion

        #region Property for serialization

        /// <summary>
        /// The constructor assigns a fresh GUID string; Clone copies the source Id, while
        /// CloneForUndoRedo keeps its own new one.
        /// </summary>
        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public DateTime UpdateTime { get; set; }

        [DataMember]
        public bool IsCustom { get; set; }

        [DataMember]
        public string Author { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public RTThickness PagePadding
        {
            get; set;
        }

        [DataMember]
        public RTPageSize PageSize
        {
            get; set;
        }

        /// <summary>
        /// Null means no header height; GetPageClientHeight then counts it as 0, so only
        /// HeaderDistance competes with the top padding.
        /// </summary>
        [DataMember]
        public double? HeaderHeight
        {
            get; set;
        }

        [DataMember]
        public double? FooterHeight
        {
            get; set;
        }

        /// <summary>
        /// Defaults to 34.0. UpdateElementProperty and CloneForUndoRedo do not copy this value.
        /// </summary>
        [DataMember]
        public double HeaderDistance
        {
            get; set;
        }

        [DataMember]
        public double FooterDistance
        {
            get; set;
        }

        /// <summary>
        /// Keyed by ElementTag.Id. The private setter lets deserialization replace the whole
        /// dictionary, while AddTag and RemoveTag edit it in place.
        /// </summary>
        [DataMember]
        public Dictionary<string, ElementTag> Tags
        {
            get;
            private set;
        }

        [DataMember]
        public Dictionary<string, Dictionary<string, string>> CustomizeTranslation
        {
            get
            {
                // The first read builds one empty translation map for each of the 20 listed
                // language names. A value assigned through the setter replaces this default
                // entirely.
                return _customizeTranslation ?? (_customizeTranslation = new[]
                {
                    "Chinese",
                    "English",
                    "German",
                    "Greek",
                    "Malay",
                    "Portuguese",
                    "Romanian",
                    "Spanish",
                    "Swedish",
                    "Norwegian",
                    "Danish",
                    "Finnish",
                    "French",
                    "Polish",
                    "Russian",
                    "Uighur",
                    "Italian",
                    "Czech",
                    "Khmer",
                    "Hungarian"

                }.ToDictionary(x => x, x => new Dictionary<string, string>()));
            }
            set
            {
                _customizeTranslation = value;
            }
        }

        [DataMember]
        public HashSet<string> CustomizeComments
        {
            get
            {
                // Created on first read, so the getter never returns null even when nothing has
                // assigned the field.
                return _customizeComments ?? (_customizeComments = new HashSet<string>());
            }
            set
            {
                _customizeComments = value;
            }
        }

        [DataMember]
        public HashSet<string> CustomizeReportComments
        {
            get
            {
                return _customizeReportComments ?? (_customizeReportComments = new HashSet<string>());
            }
            set
            {
                _customizeReportComments = value;
            }
        }

        private HashSet<CustomizeCalculation> _customizeCalculations;

        [DataMember]
        public HashSet<CustomizeCalculation> CustomizeCalculations
        {
            get
            {
                return _customizeCalculations ?? (_customizeCalculations = new HashSet<CustomizeCalculation>());
            }
            set
            {
                _customizeCalculations = value;
            }
        }

        /// <summary>
        /// Each read copies the list with ToList, so callers can iterate while blocks change but
        /// must read again to see updates; changes must go through AddBlock and the related
        /// methods.
        /// </summary>
        public IReadOnlyList<IBlockElement> Blocks => _blocks.ToList();

        /// <summary>
        /// Serializer-only view of the body list: JsonIgnore keeps Json.NET from writing it, and
        /// DataMember lets the data contract serializer read and fill it even though it is private.
        /// </summary>
        [JsonIgnore]
        [DataMember]
        private IEnumerable<IBlockElement> DataContractBlocks
        {
            get { return _blocks; }
            set
            {
                // The data contract serializer skips constructors, so this setter is where the
                // list comes from after deserialization; it binds OnBlocksCollectionChanged so
                // later changes still reach BlocksCollectionChanged. Stored Index values are kept
                // as they are.
                _blocks = new NotificationList<IBlockElement>(value, OnBlocksCollectionChanged);
            }
        }
        public IReadOnlyList<IBlockElement> Header => _headers.ToList();

        [JsonIgnore]
        [DataMember]
        private IEnumerable<IBlockElement> DataContractHeader
        {
            get { return _headers; }
            set
            {
                // Same rebuild as the body setter, bound to the header handler.
                _headers = new NotificationList<IBlockElement>(value, OnHeadersCollectionChanged);
            }
        }
        public IReadOnlyList<IBlockElement> Footer => _footers.ToList();

        [JsonIgnore]
        [DataMember]
        private IEnumerable<IBlockElement> DataContractFooter
        {
            get { return _footers; }
            set
            {
                // Same rebuild as the body setter, bound to the footer handler.
                _footers = new NotificationList<IBlockElement>(value, OnFootersCollectionChanged);
            }
        }
        /// <summary>
        /// Defaults to 9.0, and Clone, CloneForUndoRedo and UpdateElementProperty all copy it.
        /// </summary>
        [DataMember]
        public double BaseFontSize { get; set; }

        [DataMember]
        public bool InvertColor { get; set; }

        [DataMember]
        public string Version { get; set; }
        #endregion

        #region Consractor
        public ReportTemplateDocument()
        {
            // Overwrites the shared static font for every document: a Chinese UI language selects
            // the Chinese font name, and any other language selects Arial.
            _fontName = TranslateHelper.CurrentLanguage == "Chinese" ? "宋体" : "Arial";
            Id = Guid.NewGuid().ToString();
            PageSize = RTPageSize.A4;
            PagePadding = new RTThickness(56.83);
            // Both heights start null, so GetPageClientHeight counts them as 0 until they are set.
            FooterHeight = HeaderHeight = null;
            Tags = new Dictionary<string, ElementTag>();

            // Each list gets its forwarding handler here; the deserialization setters rebuild the
            // same bindings.
            _blocks = new NotificationList<IBlockElement>(OnBlocksCollectionChanged, 4);
            _headers = new NotificationList<IBlockElement>(OnHeadersCollectionChanged, 4);
            _footers = new NotificationList<IBlockElement>(OnFootersCollectionChanged, 4);
            BaseFontSize = 9.0;
            HeaderDistance = FooterDistance = 34.0;
        }
        #endregion

        #region Public Methods
        public IEnumerable<ElementTag> GetAllTags()
        {
            // Tags come from the flattened element list, so they follow header, body, footer order
            // and skip elements without a tag; entries in Tags that no element carries are not
            // returned.
            return GetAllElements().Select(e => e.Tag).Where(t => t != null);
        }

        public IEnumerable<IElement> GetAllElements()
        {
            // Flattens header, then body, then footer into one new list, reading each section
            // through its copying property.
            var result = GetElementsFromBlocks(Header).ToList();
            result.AddRange(GetElementsFromBlocks(Blocks));
            result.AddRange(GetElementsFromBlocks(Footer));
            return result;
        }

        public static IReportTemplateDocument Load(Stream stream, IReportTemplateSerializer reportTemplateSerializer)
        {
            // Delegates entirely to the supplied serializer; the stream is not disposed here.
            return reportTemplateSerializer.DeSerialize(stream);
        }

        public static IReportTemplateDocument Load(byte[] jsonData)
        {
            // The MemoryStream is disposed as soon as the helper returns.
            using (var ms = new MemoryStream(jsonData))
            {
                return RepportDeserializeHelper.DeserializeTemplate(ms);
            }
        }

        public static string Load(IReportTemplateDocument reportTemplateDocument)
        {
            // Works in the opposite direction from the other overloads: it serializes the given
            // document and returns the helper's string output.
            return RepportDeserializeHelper.SerializeTemplate(reportTemplateDocument);
        }

        public static IReportTemplateDocument Load(string filePath)
        {
            // Opens the file read-only and closes it once the helper returns; a missing file makes
            // File.OpenRead throw.
            using (var fs = File.OpenRead(filePath))
            {
                return RepportDeserializeHelper.DeserializeTemplate(fs);
            }
        }

        public void Save(string filePath, IReportTemplateSerializer reportTemplateSerializer)
        {
            // Both Save overloads hand this document to the serializer, which decides the format
            // and how the target is written.
            reportTemplateSerializer.Serialize(filePath, this);
        }

        public void Save(Stream stream, IReportTemplateSerializer reportTemplateSerializer)
        {
            reportTemplateSerializer.Serialize(stream, this);
        }

        public void AddBlock(IBlockElement block)
        {
            // Appends with Index equal to the current count; for example, blocks indexed 0 to 2
            // give the new block Index 3.
            var index = _blocks.Count;
            block.Index = index;
            _blocks.Add(block);
        }

        public void RemoveBlock(IBlockElement block)
        {
            // Removing first means the shift below only touches the remaining blocks.
            if (_blocks.Contains(block))
            {
                _blocks.Remove(block);
            }
            // Closes the gap: with indices 0, 1 and 2, removing the block at 1 turns the old 2
            // into 1.
            foreach (var item in _blocks.Where(b => b.Index >= block.Index))
            {
                item.Index -= 1;
            }

        }

        public void InsertBlock(IBlockElement block, int index)
        {
            try
            {
                // Shifts first to open a gap: inserting at 1 into 0, 1, 2 turns the old 1 and 2
                // into 2 and 3, and then the new block takes 1.
                foreach (var item in _blocks.Where(b => b.Index >= index))
                {
                    item.Index += 1;
                }
                block.Index = index;
                this._blocks.Insert(index, block);
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown, so the caller gets no signal of failure.
                Alsaren.IUS.Common.Log.Logger.WriteLineError($"Insert block error {ex}");
            }
        }
        public void AddFooterBlock(IBlockElement block)
        {
            // Footer counterpart of AddBlock: the new block is indexed by the current footer
            // count.
            var index = _footers.Count;
            block.Index = index;
            _footers.Add(block);
        }

        public void RemoveFooterBlock(IBlockElement block)
        {
            if (_footers.Contains(block))
            {
                _footers.Remove(block);
            }
            foreach (var item in _footers.Where(b => b.Index >= block.Index))
            {
                item.Index -= 1;
            }

        }

        public void InsertFooterBlock(IBlockElement block, int index)
        {
            try
            {
                foreach (var item in _footers.Where(b => b.Index >= index))
                {
                    item.Index += 1;
                }
                block.Index = index;
                this._footers.Insert(index, block);
            }
            catch (Exception ex)
            {
                Alsaren.IUS.Common.Log.Logger.WriteLineError($"Insert footer block error {ex}");
            }
        }

        public double GetPageClientWidth()
        {
            // Example: a page 595 wide with 56.83 padding on each side gives 595 - 56.83 - 56.83 =
            // 481.34.
            return PageSize.Width - PagePadding.Left - PagePadding.Right;
        }

        public double GetPageClientHeight()
        {
            // The body starts below whichever is larger, the top padding or the header height plus
            // its distance; padding 56.83, header 30 and distance 34 give max(56.83, 64) = 64.
            var headerClientTop = Math.Max(PagePadding.Top, (HeaderHeight ?? 0) + HeaderDistance);
            // Same rule at the bottom: a null footer height with distance 34 gives max(56.83, 34)
            // = 56.83, so the padding wins.
            var footerClientBottom = Math.Max(PagePadding.Bottom, (FooterHeight ?? 0) + FooterDistance);

            // For a page 842 high, the two examples above leave 842 - 64 - 56.83 = 721.17.
            return PageSize.Height - headerClientTop - footerClientBottom;
        }

        public void AddHeaderBlock(IBlockElement block)
        {
            // Header counterpart of AddBlock.
            var index = _headers.Count;
            block.Index = index;
            _headers.Add(block);
        }

        public void RemoveHeaderBlock(IBlockElement block)
        {
            if (_headers.Contains(block))
            {
                _headers.Remove(block);
            }
            foreach (var item in _headers.Where(b => b.Index >= block.Index))
            {
                item.Index -= 1;
            }
        }

        public void InsertHeaderBlock(IBlockElement block, int index)
        {
            try
            {
                foreach (var item in _headers.Where(b => b.Index >= index))
                {
                    item.Index += 1;
                }
                block.Index = index;
                this._headers.Insert(index, block);
            }
            catch (Exception ex)
            {
                Alsaren.IUS.Common.Log.Logger.WriteLineError($"Insert header block error {ex}");
            }
        }

        public void AddTag(ElementTag tag)
        {
            // Duplicate ids are ignored, so the first tag stored under an id stays; a null tag
            // throws when tag.Id is read.
            if (!Tags.ContainsKey(tag.Id))
            {
                Tags.Add(tag.Id, tag);
            }
        }

        public void RemoveTag(ElementTag tag)
        {
            // Removes by id, so any tag stored under the same id goes, not only this instance.
            if (Tags.ContainsKey(tag.Id))
            {
                Tags.Remove(tag.Id);
            }
        }

        public static T CreateElement<T>(IReportElement parent) where T : Element
        {
            // Matches T by exact type, so an unlisted type or a subclass of a listed one returns
            // null. RTCell needs the parent as IGrid; InputImageList, AtlasElement, Paragraph,
            // RTGrid and RTTable take it unchanged; the rest cast it to IElement, which throws
            // InvalidCastException if the parent lacks that interface.
            if (typeof(T) == typeof(Space))
            {
                return new Space((IElement)parent) as T;
            }
            else if (typeof(T) == typeof(Line))
            {
                return new Line((IElement)parent) as T;
            }
            else if (typeof(T) == typeof(StaticImage))
            {
                return new StaticImage((IElement)parent) as T;
            }
            else if (typeof(T) == typeof(InputImage))
            {
                return new InputImage((IElement)parent) as T;
            }
            else if (typeof(T) == typeof(InputImageList))
            {
                return new InputImageList(parent) as T;
            }
            else if (typeof(T) == typeof(AtlasElement))
            {
                return new AtlasElement(parent) as T;
            }
            else if (typeof(T) == typeof(StaticText))
            {
                // Text-bearing elements get the shared static font from the most recent document
                // construction.
                return new StaticText((IElement)parent) { FontName = _fontName } as T;
            }
            else if (typeof(T) == typeof(InputText))
            {
                return new InputText((IElement)parent) { FontName = _fontName } as T;
            }
            else if (typeof(T) == typeof(SingleSelected))
            {
                return new SingleSelected((IElement)parent) { FontName = _fontName } as T;
            }
            else if (typeof(T) == typeof(SingleSelectedVertical))
            {
                return new SingleSelectedVertical((IElement)parent) { FontName = _fontName } as T;
            }
            else if (typeof(T) == typeof(MultiSelected))
            {
                return new MultiSelected((IElement)parent) { FontName = _fontName } as T;
            }
            else if (typeof(T) == typeof(MultiSelectedVertical))
            {
                return new MultiSelectedVertical((IElement)parent) { FontName = _fontName } as T;
            }
            else if (typeof(T) == typeof(Paragraph))
            {
                return new Paragraph(parent) as T;
            }
            else if (typeof(T) == typeof(RTGrid))
            {
                return new RTGrid(parent) as T;
            }
            else if (typeof(T) == typeof(RTCell))
            {
                return new RTCell((IGrid)parent) as T;
            }
            else if (typeof(T) == typeof(RTTable))
            {
                return new RTTable(parent) as T;
            }
            else if (typeof(T) == typeof(DateTimeElement))
            {
                return new DateTimeElement((IElement)parent) { FontName = _fontName } as T;
            }
            else if (typeof(T) == typeof(PageNumberElement))
            {
                return new PageNumberElement((IElement)parent) { FontName = _fontName } as T;
            }

            return null;
        }

        public void RaiseCurrentElementChanged(IElement element = null)
        {
            // A null element is passed through to subscribers unchanged; with no subscribers,
            // nothing happens.
            CurrentElementChanged?.Invoke(this, element);
        }
        public void RaisePageSizeChanged()
        {
            PageSizeChanged?.Invoke(this, EventArgs.Empty);
        }
        public void RaiseHeightChanged()
        {
            HeightChanged?.Invoke(this, EventArgs.Empty);
        }
        public void RaiseInvertColorChanged()
        {
            InvertColorChanged?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region elements undo/redo operaters
        /// <summary>
        /// Clone itself with its settings and all header, body and footer blocks.
        /// </summary>
        /// <returns></returns>
        public ReportTemplateDocument Clone()
        {
            // The new document starts with default settings and a new GUID, which the assignments
            // below then overwrite.
            var result = new ReportTemplateDocument();
            result.Id = Id;
            result.Author = Author;
            result.Name = Name;
            result.IsCustom = IsCustom;
            result.UpdateTime = UpdateTime;
            // A new RTThickness, because UpdateElementProperty edits padding in place and would
            // otherwise change both documents.
            result.PagePadding = new RTThickness(PagePadding.Left, PagePadding.Top, PagePadding.Right, PagePadding.Bottom);
            result.PageSize = this.PageSize;
            result.BaseFontSize = this.BaseFontSize;
            result.HeaderHeight = this.HeaderHeight;
            result.FooterHeight = this.FooterHeight;
            result.InvertColor = this.InvertColor;
            result.HeaderDistance = this.HeaderDistance;
            result.FooterDistance = this.FooterDistance;
            foreach (var pair in this.Tags)
            {
                // Tag objects are shared, not cloned: both documents hold the same ElementTag
                // instances.
                result.Tags.Add(pair.Key, pair.Value);
            }

            foreach (var pair in this.CustomizeTranslation)
            {
                // Reading result.CustomizeTranslation builds the 20 default languages first; each
                // source language then gets a fresh copy, so defaults missing from the source keep
                // empty maps.
                var dictionary = result.CustomizeTranslation[pair.Key] = new Dictionary<string, string>();

                foreach (var translation in pair.Value)
                {
                    dictionary[translation.Key] = translation.Value;
                }
            }

            result.CustomizeComments = new HashSet<string>(this.CustomizeComments);
            result.CustomizeReportComments = new HashSet<string>(this.CustomizeReportComments);
            // Calculations are rebuilt field by field, so the clone owns separate objects with the
            // same Formula, Id and Unit.
            var copiedCustomizeCalculations = this.CustomizeCalculations.Select(x => new CustomizeCalculation()
            {
                Formula = x.Formula,
                Id = x.Id,
                Unit = x.Unit
            });
            result.CustomizeCalculations = new HashSet<CustomizeCalculation>(copiedCustomizeCalculations);

            foreach (var item in this.Blocks)
            {
                // Clones that are not block elements are dropped; the rest are reparented to the
                // new document and renumbered from 0 by AddBlock, in source order.
                var blockClone = item.Clone() as IBlockElement;
                if (blockClone != null)
                {
                    blockClone.Parent = result;
                    result.AddBlock(blockClone);
                }
            }

            foreach (var item in this.Header)
            {
                // Header and footer blocks get the same filtering, reparenting and renumbering as
                // the body.
                var blockClone = item.Clone() as IBlockElement;
                if (blockClone != null)
                {
                    blockClone.Parent = result;
                    result.AddHeaderBlock(blockClone);
                }
            }

            foreach (var item in this.Footer)
            {
                var blockClone = item.Clone() as IBlockElement;
                if (blockClone != null)
                {
                    blockClone.Parent = result;
                    result.AddFooterBlock(blockClone);
                }
            }

            return result;
        }

        public ReportTemplateDocument CloneForUndoRedo()
        {
            // Copies only padding, page size, font size, heights and InvertColor. The result has a
            // new Id, no blocks or tags, and the default 34.0 header and footer distances.
            var result = new ReportTemplateDocument()
            {
                PagePadding = new RTThickness(PagePadding.Left, PagePadding.Top, PagePadding.Right, PagePadding.Bottom),
                PageSize = this.PageSize,
                BaseFontSize = this.BaseFontSize,
                HeaderHeight = this.HeaderHeight,
                FooterHeight = this.FooterHeight,
                InvertColor = this.InvertColor
            };

            return result;
        }
        #endregion

        #region Private methods

        private void OnFootersCollectionChanged(object sender, CollectionChangedArgs<IBlockElement> e)
        {
            // Each handler re-raises the list's change with this document as sender, in a new args
            // object carrying the same removed and added items.
            FootersCollectionChanged?.Invoke(this, new CollectionChangedArgs<IBlockElement>(e.RemovedItems, e.AddedItems));
        }

        private void OnHeadersCollectionChanged(object sender, CollectionChangedArgs<IBlockElement> e)
        {
            HeadersCollectionChanged?.Invoke(this, new CollectionChangedArgs<IBlockElement>(e.RemovedItems, e.AddedItems));
        }

        private void OnBlocksCollectionChanged(object sender, CollectionChangedArgs<IBlockElement> e)
        {
            BlocksCollectionChanged?.Invoke(this, new CollectionChangedArgs<IBlockElement>(e.RemovedItems, e.AddedItems));
        }


        private IEnumerable<IElement> GetElementsFromBlocks(IEnumerable<IBlockElement> blockElements)
        {
            // Paragraphs and grids contribute their Elements, InputImageList and AtlasElement
            // blocks contribute themselves, and any other block type adds nothing.
            var result = new List<IElement>();
            foreach (var block in blockElements)
            {
                var paragraph = block as Paragraph;
                if (paragraph != null)
                {
                    result.AddRange(paragraph.Elements);
                }

                var grid = block as RTGrid;
                if (grid != null)
                {
                    result.AddRange(grid.Elements);
                }

                if (block is InputImageList || block is AtlasElement)
                {
                    result.Add(block);
                }
            }

            return result;
        }
        #endregion
        public void UpdateElementProperty(IReportTemplateDocument reportTemplateDocument)
        {
            // Padding is edited in place on the existing RTThickness, so every holder of this
            // instance sees the new values. HeaderDistance and FooterDistance are not copied.
            this.PagePadding.Left = reportTemplateDocument.PagePadding.Left;
            this.PagePadding.Right = reportTemplateDocument.PagePadding.Right;
            this.PagePadding.Bottom = reportTemplateDocument.PagePadding.Bottom;
            this.PagePadding.Top = reportTemplateDocument.PagePadding.Top;
            this.PageSize = reportTemplateDocument.PageSize;
            this.BaseFontSize = reportTemplateDocument.BaseFontSize;
            this.HeaderHeight = reportTemplateDocument.HeaderHeight;
            this.FooterHeight = reportTemplateDocument.FooterHeight;
            this.InvertColor = reportTemplateDocument.InvertColor;

            // The events fire only after every value is assigned, so handlers see the finished
            // layout.
            RaisePageSizeChanged();
            RaiseHeightChanged();
            RaiseInvertColorChanged();
        }

        #region Body collection changed
        /// <summary>
        /// Raised by the private handlers above whenever the matching NotificationList invokes its
        /// change callback.
        /// </summary>
        public event EventHandler<CollectionChangedArgs<IBlockElement>> BlocksCollectionChanged;
        public event EventHandler<CollectionChangedArgs<IBlockElement>> HeadersCollectionChanged;
        public event EventHandler<CollectionChangedArgs<IBlockElement>> FootersCollectionChanged;
        #endregion
    }
}
