/*
 * Models a block element that lays out input images in a grid, holding its child elements, the
 * image size, the column count and flags for borders, gaps, read-only state and a transparent
 * background. Elements is read-only to callers and is exposed to data contract serialization
 * through a private list property that Json.NET ignores. Changing Column raises ColumnChanged, and
 * Clone and UpdateElementProperty copy the same set of this class's own properties, leaving base
 * element state to the base helpers.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Alsaren.vCloud.Report.Interfaces;
using System.Runtime.Serialization;
using Alsaren.IUS.Common.Utilities;

namespace Alsaren.vCloud.Report.Models
{
    [Serializable]
    [JsonObject]
    [DataContract(IsReference = true, Namespace = "")]
    public class InputImageList : Element, IBlockElement, IInputImageListElement
    {
        public IReadOnlyList<IElement> Elements { get; private set; }

        [JsonIgnore]
        [DataMember]
        private List<IElement> DataContractElements
        {
            get
            {
                return new List<IElement>(Elements);
            }
            set
            {
                Elements = value;
            }
        }

        [DataMember]
        public double ImageWidth { get; set; }

        [DataMember]
        public double ImageHeight { get; set; }

        [DataMember]
        public bool HasImageBorder { get; set; }

        
        public const float ImageListCellSpacing = 1.5f;
        private int _column;
        [DataMember]
        public int Column
        {
            get { return _column; }
            // The event fires only when the value actually changes, so setting the same column
            // twice raises it once.
            set
            {
                if (_column != value)
                {
                    _column = value;
                    if (ColumnChanged != null)
                    {
                        // The sender is the new column number boxed as an int, not this element,
                        // so handlers read the column from sender.
                        ColumnChanged(_column, EventArgs.Empty);
                    }
                }
            }
        }

        [DataMember]
        public bool IsReadOnly { get; set; }

        [DataMember]
        public bool TransparentBackground { get; set; }

        public event EventHandler ColumnChanged;

        [DataMember]
        public bool HasGap { get; set; }

        public InputImageList(IReportElement parent) : base(parent)
        {
            Elements = new List<IElement>();
            ElementType = ElementType.ImageList;
            // The new element starts at 2 columns, left aligned, with gaps; no handler can be
            // attached yet, so no ColumnChanged is raised here.
            Column = 2;
            HorizontalAlignment = HorizontalLayout.Left;
            HasGap = true;
        }

        public IElementValue GetDefaultValue()
        {
            // The default value is an empty image list.
            return new ImageListElementValue(new List<IImageElementValue>());
        }

        public override IElement Clone()
        {
            var cloned = new InputImageList(null);
            InitializeCloneElement(cloned);
            cloned.ImageHeight = ImageHeight;
            cloned.ImageWidth = ImageWidth;
            cloned.HasImageBorder = HasImageBorder;
            cloned.Column = Column;
            cloned.IsReadOnly = IsReadOnly;
            cloned.TransparentBackground = TransparentBackground;
            cloned.HasGap = HasGap;
            return cloned;
        }

        public override void UpdateElementProperty(IElement element)
        {
            var inputImageList = element as InputImageList;
            // An element of another type is ignored entirely, including its base properties.
            if (inputImageList != null)
            {
                ImageHeight = inputImageList.ImageHeight;
                ImageWidth = inputImageList.ImageWidth;
                HasImageBorder = inputImageList.HasImageBorder;
                // This goes through the Column setter, so it raises ColumnChanged on this element
                // when the column differs.
                Column = inputImageList.Column;
                IsReadOnly = inputImageList.IsReadOnly;
                TransparentBackground = inputImageList.TransparentBackground;
                HasGap = inputImageList.HasGap;
                base.UpdateElementProperty(inputImageList);
            }
        }
    }
}
