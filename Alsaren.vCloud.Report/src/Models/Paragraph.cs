/*
 * Holds the inline elements of one paragraph in order and keeps each element's Index equal to its
 * position as elements are added, inserted or removed. Changes to the underlying notification list
 * are raised again as ElementsCollectionChanged, with the paragraph as sender.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Alsaren.IUS.Common.Args;
using Alsaren.IUS.Common;
using Alsaren.vCloud.Report.Interfaces;
using Newtonsoft.Json;
namespace Alsaren.vCloud.Report.Models
{
    [Serializable]
    [DataContract(IsReference = true , Namespace = "")]
    [JsonObject]
    public class Paragraph : Element, IParagraph
    {
        [DataMember]
        public float LineSpace { get; set; }

        /// <summary>
        /// Not a DataMember and ignored by JSON, so neither serializer persists it.
        /// </summary>
        [JsonIgnore]
        public bool IsEmptyFirst { get; set; }

        private NotificationList<IElement> _elements;

        [JsonIgnore]
        [DataMember]
        private IEnumerable<IElement> DataContractElements
        {
            get { return _elements; }
            // DataContract deserialization skips the constructor, so this setter is where the list
            // is created and the change handler attached.
            set { _elements = new NotificationList<IElement>(value, OnElementsCollectionChanged); }
        }

        /// <summary>
        /// Returns a fresh snapshot; changes to the paragraph go through the methods below.
        /// </summary>
        public IReadOnlyList<IElement> Elements => _elements.ToList();

        public event EventHandler<CollectionChangedArgs<IElement>> ElementsCollectionChanged;

        public Paragraph(IReportElement parent) : base(parent)
        {
            ElementType = ElementType.Paragraph;
            _elements = new NotificationList<IElement>(OnElementsCollectionChanged, 4);
        }

        public void AddElement(IInLineElemnt element)
        {
            // Appending at Count keeps the indices contiguous: with elements 0 to 2, the new one
            // gets 3.
            var index = _elements.Count;
            element.Index = index;
            _elements.Add(element);
        }
        /// <summary>
        /// Insert element 
        /// </summary>
        /// <param name="element"></param>
        /// <param name="index">Insert Position</param>
        public void InsertElement(IInLineElemnt element, int index)
        {
            // Indices shift first: inserting at 1 into 0,1,2 turns the old 1 and 2 into 2 and 3,
            // then the new element takes 1.
            foreach (var e in _elements.Where(b => b.Index >= index))
            {
                e.Index += 1;
            }
            element.Index = index;
            _elements.Insert(index, element);
        }
        public void RemoveElement(IElement element)
        {
            _elements.Remove(element);
            // After removal the later elements move down, so removing index 1 from 0,1,2,3 leaves
            // 0,1,2.
            foreach (var e in _elements.Where(e => e.Index >= element.Index))
            {
                e.Index -= 1;
            }
        }
        /// <summary>
        /// Clear all elments
        /// </summary>
        public void ClearElement()
        {
            _elements.Clear();
        }
        public void RemoveElement(int elementIndex)
        {
            // The position is looked up in a snapshot, so an out-of-range index throws before
            // anything changes.
            var element = Elements[elementIndex];
            _elements.Remove(element);
            foreach (var e in _elements.Where(e => e.Index >= elementIndex))
            {
                e.Index -= 1;
            }
        }
        public override IElement Clone()
        {
            var element = new Paragraph(null);
            InitializeCloneElement(element);
            element.LineSpace = LineSpace;
            // Only inline elements are copied; each clone is reparented to the new paragraph and
            // renumbered from 0 by AddElement.
            foreach (var e in Elements)
            {
                if (e is IInLineElemnt elemnt)
                {
                    var newElement = elemnt.Clone() as IInLineElemnt;
                    if (newElement == null) continue;
                    newElement.Parent = element;
                    element.AddElement(newElement);
                }
            }
            return element;
        }

        private void OnElementsCollectionChanged(object sender, CollectionChangedArgs<IElement> e)
        {
            ElementsCollectionChanged?.Invoke(this, new CollectionChangedArgs<IElement>(e.RemovedItems, e.AddedItems));
        }

        public override void UpdateElementProperty(IElement element)
        {
            if (element is Paragraph e)
            {
                LineSpace = e.LineSpace;
                base.UpdateElementProperty(e);
            }
        }
    }
}
