/*
 * Models a table cell of a report template as an ordered list of block elements, plus a
 * background, borders, width and height modes and a group field. Each block carries an Index.
 * AddBlock, InsertBlock and RemoveBlock renumber these as blocks come and go. Changes to the list
 * come through the notification list's callback and are re-raised as BlocksCollectionChanged, with
 * the cell as sender. Background and Borders raise their own events only when the assigned value
 * differs. Clone builds a detached deep copy, while UpdateElementProperty overwrites this cell in
 * place from another cell.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Alsaren.IUS.Common;
using Alsaren.IUS.Common.Args;
using Newtonsoft.Json;
using Alsaren.vCloud.Report.Interfaces;

namespace Alsaren.vCloud.Report.Models
{
    [Serializable]
    [JsonObject]
    [DataContract(Namespace = "", IsReference = true)]
    public class RTCell : Element, ICell
    {
        /// <summary>
        /// Backing store for Blocks; changes made through it reach OnBlocksCollectionChanged via
        /// the callback passed at construction.
        /// </summary>
        private NotificationList<IBlockElement> _blocks;
        private RTColor _background;

        private Borders _borders;

        public event EventHandler<CollectionChangedArgs<IBlockElement>> BlocksCollectionChanged;

        /// <summary>
        /// Returns a new list on each read, so callers cannot alter the cell through it, and later
        /// edits to the cell do not show in a list already taken.
        /// </summary>
        public IReadOnlyList<IBlockElement> Blocks => _blocks.ToList();

        /// <summary>
        /// Used only by data contract serialization, since Json.NET ignores it. The setter rebuilds
        /// the notification list around the incoming items so that a deserialized cell still
        /// forwards change events.
        /// </summary>
        [JsonIgnore]
        [DataMember]
        private IEnumerable<IBlockElement> DataContractBlocks
        {
            get { return _blocks; }
            set
            {
                _blocks = new NotificationList<IBlockElement>(value, OnBlocksCollectionChanged);
            }
        }

        [DataMember]
        public RTColor Background
        {
            get => _background;
            set
            {
                // An unchanged color returns early, so assigning the same value again raises no
                // event.
                if (_background.Equals(value))
                {
                    return;
                }

                _background = value;
                OnCellBackGroundChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        [DataMember]
        public WidthTypeEnum WidthType { get; set; }

        [DataMember]
        public WidthTypeEnum HeightType { get; set; }

        /// <summary>
        /// Name of the group of values this cell shows in a folding table; empty for other cells.
        /// </summary>
        [DataMember]
        public string GroupField { get; set; }

        [DataMember]
        public Borders Borders
        {
            get { return _borders; }
            set
            {
                // When the new value compares equal with ==, no event is raised.
                if (_borders == value)
                {
                    return;
                }

                _borders = value;
                OnBordersChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler OnCellBackGroundChanged;

        public event EventHandler OnBordersChanged;

        /// <summary>
        /// Defaults are fixed width, minimum height, a transparent background, new borders and no
        /// blocks. The parent may be null, as Clone passes.
        /// </summary>
        public RTCell(IGrid parent) : base(parent)
        {
            WidthType = WidthTypeEnum.FixedValue;
            HeightType = WidthTypeEnum.MinValue;
            ElementType = ElementType.RTCell;
            _blocks = new NotificationList<IBlockElement>(OnBlocksCollectionChanged);
            _background = RTColor.Transparent;
            _borders = new Borders();
        }


        /// <summary>
        ///Add block
        /// </summary>
        /// <param name="block"></param>
        public void AddBlock(IBlockElement block)
        {
            // The new block goes to the end, so its Index is the current count; for example, a
            // cell with 3 blocks gives the new block Index 3.
            var currentLastBlockIndex = _blocks.Count;
            block.Index = currentLastBlockIndex;
            _blocks.Add(block);
        }

        /// <summary>
        /// Insert block at specific index
        /// </summary>
        /// <param name="block"></param>
        /// <param name="index"></param>
        public void InsertBlock(IBlockElement block, int index)
        {
            // Later blocks shift up by one before the insert. With Indexes 0, 1, 2 and index 1,
            // the old 1 and 2 become 2 and 3, and the new block takes 1.
            foreach (var b in _blocks.Where(b => b.Index >= index))
            {
                b.Index = b.Index + 1;
            }

            block.Index = index;
            _blocks.Insert(index, block);
        }

        /// <summary>
        /// Get all elements contained in Blocks
        /// </summary>
        /// <returns></returns>
        public IEnumerable<IElement> GetAllElements()
        {
            // Flattens one level. A paragraph or grid contributes its Elements, an image list or
            // atlas element contributes itself, and any other block adds nothing.
            var elements = new List<IElement>();

            foreach (var block in Blocks)
            {
                if (block is Paragraph paragraph)
                {
                    elements.AddRange(paragraph.Elements);
                }

                if (block is RTGrid grid)
                {
                    elements.AddRange(grid.Elements);
                }

                if (block is InputImageList || block is AtlasElement)
                {
                    elements.Add(block);
                }
            }

            return elements;
        }

        /// <summary>
        /// Remove block
        /// </summary>
        /// <param name="block"></param>
        public void RemoveBlock(IBlockElement block)
        {
            if (_blocks.Contains(block))
            {
                _blocks.Remove(block);
            }

            // Closes the gap left by the removed block. With Indexes 0, 1, 2, 3 and the block at 1
            // removed, the blocks at 2 and 3 become 1 and 2.
            foreach (var b in _blocks.Where(b => b.Index >= block.Index))
            {
                b.Index = b.Index - 1;
            }
        }

        /// <summary>
        /// Clear blocks
        /// </summary>
        public void ClearBlocks()
        {
            _blocks.Clear();
        }

        private void OnBlocksCollectionChanged(object sender, CollectionChangedArgs<IBlockElement> e)
        {
            // Re-raises the change with this cell as sender, rebuilding the args from the removed
            // and added items.
            BlocksCollectionChanged?.Invoke(this, new CollectionChangedArgs<IBlockElement>(e.RemovedItems, e.AddedItems));
        }

        public override IElement Clone()
        {
            // The copy starts with no parent. Each cloned block is reparented to it and appended
            // through AddBlock, so indices run 0, 1, 2 in the source's order. A block whose Clone
            // is not an IBlockElement is dropped.
            var result = new RTCell(null);
            InitializeCloneElement(result);

            result.Background = Background;
            result.WidthType = WidthType;
            result.HeightType = HeightType;
            result.GroupField = GroupField;
            result.Borders = Borders.Clone();
            foreach (var block in Blocks)
            {
                if (block.Clone() is IBlockElement bl)
                {
                    bl.Parent = result;
                    result.AddBlock(bl);
                }
            }
            return result;
        }

        public override void UpdateElementProperty(IElement element)
        {
            // Any argument that is not an RTCell is ignored, and the base update is skipped too.
            if(element is RTCell cell)
            {
                Background = cell.Background;
                Borders = cell.Borders;
                WidthType = cell.WidthType;
                HeightType = cell.HeightType;
                GroupField = cell.GroupField;
                ClearBlocks();
                // Source blocks are moved rather than copied. They are reparented to this cell and
                // added straight to the list, keeping their existing Index values.
                foreach (var block in cell.Blocks)
                {
                    block.Parent = this;
                    _blocks.Add(block);
                }
                base.UpdateElementProperty(cell);
            }
        }
    }
}
