/*
 * Models element values that hold a list of other element values, plus a formatted comment text
 * value. The generic base wraps a NotificationList whose change callback re-raises each collection
 * change as ListValueChanged with the element value as sender. Subclasses only fix the item type
 * and the ValueType, and clone by passing the current Value to a new instance. AddValue and
 * RemoveValue match items by the result of their GetValue rather than by reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Alsaren.IUS.Common;
using Alsaren.IUS.Common.Args;
using Alsaren.IUS.Common.Log;
using Alsaren.IUS.Common.Utilities;
using Alsaren.vCloud.Report.Interfaces;

namespace Alsaren.vCloud.Report.Models
{
    [JsonObject]
    [DataContract(IsReference = true, Namespace = "")]
    public abstract class ListElementValue<T> : IElementValue where T : IElementValue
    {
        /// <summary>
        /// Every list stored here is built with CollectionChangedCallback attached, both in the
        /// constructor and in the Value setter.
        /// </summary>
        private NotificationList<T> _listElementValues;

        public event EventHandler<CollectionChangedArgs<T>> ListValueChanged;

        #pragma warning disable 67
        public event EventHandler ValueChanged;
        #pragma warning restore 67

        [DataMember]
        public IEnumerable<T> Value
        {
            // Returns a new List built by ToList, so adding to or removing from the returned list
            // neither changes this element nor raises ListValueChanged.
            get { return _listElementValues.ToList(); }
            // The replacement list keeps the callback, so later edits still raise ListValueChanged.
            set { _listElementValues = new NotificationList<T>(value, CollectionChangedCallback); }
        }

        /// <summary>
        /// Set by each subclass constructor, for example ImageList, StringList or
        /// CommentStringList.
        /// </summary>
        [DataMember]
        public ValueType ValueType { get; protected set; }

        protected ListElementValue(IEnumerable<T> value)
        {
            _listElementValues = new NotificationList<T>(value, CollectionChangedCallback);
        }

        /// <summary>
        /// Forwards the change with this element value as sender, not the inner list; with no
        /// subscribers nothing happens.
        /// </summary>
        private void CollectionChangedCallback(object sender, CollectionChangedArgs<T> collectionChangedArgs)
        {
            if (ListValueChanged != null)
            {
                ListValueChanged(this, collectionChangedArgs);
            }
        }

        public object GetValue()
        {
            return _listElementValues.ToList();
        }

        /// <summary>
        /// Replaces the contents in place through Clear and Add on the notifying list, keeping the
        /// same list and callback. Unlike AddValue it neither skips nulls nor removes duplicates.
        /// If value is null or not an IEnumerable of T, for example a list of strings passed to an
        /// image list, the list is left empty.
        /// </summary>
        public void SetValue(object value)
        {
            _listElementValues.Clear();
            var imageFiles = value as IEnumerable<T>;
            if (imageFiles != null)
            {
                foreach (var item in imageFiles)
                {
                    _listElementValues.Add(item);
                }
            }
        }

        public void AddValue(T value)
        {
            if (value == null)
            {
                Logger.WriteLineError("Trying to add a null value in element value collection");
                return;
            }

            // Duplicates are found with object.Equals on the wrapped values, so two distinct value
            // objects holding equal values count as the same and the second is dropped.
            if (_listElementValues.Any(v => Equals(v.GetValue(), value.GetValue())))
            {
                return;
            }

            _listElementValues.Add(value);
        }

        public void RemoveValue(T value)
        {
            if (value == null)
            {
                Logger.WriteLineError("Trying to get a null value in element value collection");
                return;
            }

            if (_listElementValues == null)
            {
                Logger.WriteLineError("Empty colletion appeared while get a value from current colletion");
                return;
            }
            
            // Only the first item whose wrapped value equals the given one is removed; when none
            // matches the list is unchanged.
            T item = _listElementValues.FirstOrDefault(v => Equals(v.GetValue(), value.GetValue()));
            if (item != null)
            {
                _listElementValues.Remove(item);
            }
        }

        public void SetValueWithValueChanged(string value)
        {
            
        }

        /// <summary>
        /// Subclasses pass Value, which is a new list holding the same item objects, so the clone
        /// has its own list but shares its items with this element.
        /// </summary>
        public abstract IElementValue Clone();
    }


    /* 
	 * This element is an InputImageList
	 */

    [JsonObject]
    [DataContract(IsReference = true, Namespace = "")]
    public class ImageListElementValue : ListElementValue<IImageElementValue>
    {
        public override IElementValue Clone()
        {
            return new ImageListElementValue(Value);
        }

        public ImageListElementValue(IEnumerable<IImageElementValue> imageElementValues) 
            : base (imageElementValues)
        {
            ValueType = ValueType.ImageList;
        }
    }


    [JsonObject]
    [DataContract(IsReference = true, Namespace = "")]
    public class StringListElementValue : ListElementValue<TextElementValue>
    {
        public override IElementValue Clone()
        {
            return new StringListElementValue(Value);
        }

        public StringListElementValue(IEnumerable<TextElementValue> textElementValues)
            : base(textElementValues)
        {
            ValueType = ValueType.StringList;
        }
    }


    /// <summary>
    /// A single comment line: text plus title, bold, italic, underline and no-wrap flags, with
    /// ValueType CommentString.
    /// </summary>
    [JsonObject]
    [DataContract(IsReference = true, Namespace = "")]
    public class CommentTextElementValue : TextElementValue
    {
        [DataMember]
        public bool IsTitie { get; set; }
        [DataMember]
        public bool IsBold { get; set; }
        [DataMember]
        public bool IsItalic { get; set; }
        [DataMember]
        public bool IsUnderline { get; set; }
        [DataMember]
        public bool IsNoWrap { get; set; }

        /// <summary>
        /// Copies the text and all five flags through the six-argument constructor.
        /// </summary>
        public override IElementValue Clone()
        {
            return new CommentTextElementValue(Value,IsTitie,IsBold,IsItalic,IsUnderline,IsNoWrap);
        }

        /// <summary>
        /// Sets only the title flag; bold, italic, underline and no-wrap stay false.
        /// </summary>
        public CommentTextElementValue(string value,bool isTitile) : base(value)
        {
            ValueType = ValueType.CommentString;
            IsTitie = isTitile;
        }

        /// <summary>
        /// The constructor Json.NET reads with; the title flag comes from its property.
        /// </summary>
        [JsonConstructor]
        public CommentTextElementValue(string value, bool isTitile, bool isBold, bool isItalic, bool isUnderline, bool isNoWrap) : base(value)
        {
            ValueType = ValueType.CommentString;
            IsTitie = isTitile;
            IsBold = isBold;
            IsItalic = isItalic;
            IsUnderline = isUnderline;
            IsNoWrap = isNoWrap;
        }
    }

    /// <summary>
    /// A list of formatted comment lines, with ValueType CommentStringList.
    /// </summary>
    [JsonObject]
    [DataContract(IsReference = true, Namespace = "")]
    public class ReportCommentsElementValue : ListElementValue<CommentTextElementValue>
    {
        public override IElementValue Clone()
        {
            return new ReportCommentsElementValue(Value);
        }

        public ReportCommentsElementValue(IEnumerable<CommentTextElementValue> textElementValues)
            : base(textElementValues)
        {
            ValueType = ValueType.CommentStringList;
        }
    }
}
