/*
 * Base for every report template element. It gives each one a new GUID Id, tags, alignment, a
 * margin and a Parent link. Upward navigation follows Parent: GetLogicalAncestry yields the
 * IElement parents, GetReportTemplateDocument finds the owning document, and GetFetusTag reads the
 * nearest fetus tag on an enclosing table for measurement lookups. Delete takes the element out of
 * its paragraph, cell or document body, header or footer. UnDelete puts it back using the stored
 * Index or a given index. Both then raise the document's change notification.
 * UpdateElementProperty copies shared properties from another element, then fires
 * OnElementPropertyChanged and the document notifications.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Alsaren.vCloud.Report.Interfaces;
using Log = Alsaren.IUS.Common.Log.Logger;

namespace Alsaren.vCloud.Report.Models
{
    [Serializable]
    [DataContract(IsReference = true, Namespace = "")]
    [JsonObject]
    public abstract class Element : IElement
    {
        private ElementTag _tag;
        private MeasureTag _measureTag;

        public event EventHandler OnElementPropertyChanged;

        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public int Index { get; set; }

        /// <summary>
        /// Left out of JSON, which would otherwise walk back up the tree for ever; the readers set
        /// it again when they rebuild the tree.
        /// </summary>
        [DataMember]
        [JsonIgnore]
        public IReportElement Parent { get; set; }

        [DataMember]
        public ElementTag Tag 
        { 
            get { return this._tag; } 
            set 
            {
                if (this._tag != value)
                {
                    this._tag = value;
                }
            } 
        }

        [DataMember]
        public MeasureTag MeasureTag
        {
            get { return this._measureTag; }
            set
            {
                if (this._measureTag != value)
                {
                    this._measureTag = value;
                }
            }
        }

        [DataMember]
        public HorizontalLayout HorizontalAlignment { get; set; }

        [DataMember]
        public VerticalLayout VerticalAlignment { get; set; }

        [DataMember]
        public RTThickness Margin { get; set; }

        [DataMember]
        public ElementType ElementType { get; protected set;}
        
        protected Element(IReportElement parent)
        {
            // Each new element gets a fresh GUID; InitializeCloneElement and UpdateElementProperty
            // later overwrite it with the source's Id, and Delete finds body blocks by this Id.
            this.Id = Guid.NewGuid().ToString();
            this.Margin = new RTThickness(0);
            this.Parent = parent;
            this.HorizontalAlignment = HorizontalLayout.Stretch;
            this.VerticalAlignment = VerticalLayout.Stretch;
        }

        /// <summary>
        /// 取得Element的文件
        /// </summary>
        public ReportTemplateDocument GetReportTemplateDocument()
        {
            return GetReportTemplateDocument(this);
        }

        /// <summary>
        /// 取得胎數
        /// </summary>
        /// <returns>胎數</returns>
        public ElementTag GetFetusTag()
        {            
            // Goes through the ancestors from nearest to farthest and takes the Tag of the first
            // RTTable whose tag is in FetusTags. For example, a cell inside a table tagged FetusB
            // inside a table tagged FetusA gives FetusB. With no such table it falls back to
            // FetusA.
            var fetusTag = this.GetLogicalAncestry().OfType<RTTable>().Select(x => x.Tag).FirstOrDefault(ElementTag.FetusTags.Contains);
            return fetusTag ?? ElementTag.FetusA;
        }

        /// <summary>
        /// 取得測量值的配置資訊
        /// </summary>
        /// <returns>測量值的配置資訊</returns>
        public MeasureTagMatchInfo GetMeasrueMatchInfo()
        {
            // The fetus is resolved before the null check, so it happens even when the method then
            // throws.
            var fetusTag = this.GetFetusTag();
            var fetusIndex = ElementTag.FetusTags.IndexOf(fetusTag);
            if (this.MeasureTag == null)
            {
                throw new NullReferenceException("MeasureTag");
            }

            // The fetus position in FetusTags chooses which match info MeasureTag returns.
            return this.MeasureTag.GetMeasrueMatchInfo(fetusIndex);
        }
        
        /// <summary>
        /// 取得Element的邏輯父元素階層
        /// </summary>
        /// <returns></returns>
        public IEnumerable<IElement> GetLogicalAncestry()
        {
            // Starts at the parent, so this element is not included. The walk stops at the first
            // parent that is not an IElement, such as the document, and that parent is not
            // yielded. The walk is lazy and runs again on every enumeration.
            IElement element = this.Parent as IElement;
            while (element != null)
            {
                yield return element;
                element = element.Parent as IElement;
            }
        }

        /// <summary>
        /// 初始化Clone資訊
        /// </summary>
        /// <param name="element">element</param>
        protected void InitializeCloneElement(IElement element)
        {
            // The clone gets the same Id, and the same Tag and MeasureTag instances, but a new
            // Margin, so changing the clone's margin leaves the source as it is. Parent is not
            // copied.
            element.Id = this.Id;
            element.Tag = this.Tag;
            element.MeasureTag = this.MeasureTag;
            element.Index = this.Index;
            element.HorizontalAlignment = this.HorizontalAlignment;
            element.VerticalAlignment = this.VerticalAlignment;
            element.Margin = new RTThickness(this.Margin.Left, this.Margin.Top, this.Margin.Right, this.Margin.Bottom);
        }

        /// <summary>
        /// 取得Element的文件
        /// </summary>
        /// <param name="element">element</param>
        /// <returns>Element的文件</returns>
        private ReportTemplateDocument GetReportTemplateDocument(IElement element)
        {
            // Recursive climb: returns the first ancestor's Parent that is a
            // ReportTemplateDocument. For an element whose Parent is a paragraph in the document,
            // the first check fails, the paragraph is checked next, and its Parent is returned.
            // Gives null when the chain ends before a document.
            if (element == null)
            {
                return null;
            }

            if (element.Parent is ReportTemplateDocument document)
            {
                return document;
            }

            return GetReportTemplateDocument(element.Parent as IElement);
        }

        public abstract IElement Clone();

        /// <summary>
        /// 判斷是否有設定與reportInfo匹配標籤
        /// </summary>
        /// <param name="reportInfo">報告資訊</param>
        /// <returns>是否匹配</returns>
        public virtual bool HasTagIn(ReportInfo reportInfo)
        {
            // A plain Tag found in ElementValues is enough. Otherwise the MeasureTag is looked up
            // in the measure values of the fetus resolved from enclosing tables.
            if (this.Tag != null)
            {
                if (reportInfo.ElementValues.ContainsKey(this.Tag))
                {
                    return true;
                }
            }

            if (this.MeasureTag != null)
            {
                var fetusTag = this.GetFetusTag();
                return reportInfo.MeasureElementValues[fetusTag].ContainsKey(this.MeasureTag);
            }

            return false;
        }

        /// <summary>
        /// 判斷是否符合顯示規則
        /// </summary>
        /// <param name="reportInfo">報告資訊</param>
        /// <returns>是否符合顯示規則</returns>
        public virtual bool IsVisibleIn(ReportInfo reportInfo)
        {
            // Visible by default; subclasses override this to apply display rules.
            return true;
        }

        /// <summary>
        /// 刪除，修改至高模組
        /// </summary>
        public virtual void Delete()
        {
            // Does nothing when there is no parent. The document is looked up once, before any
            // removal, so it can still be reached after the element is detached.
            if (this.Parent != null)
            {
                var document = this.GetReportTemplateDocument();
                //Paragraph
                var paragraph = this.Parent as Paragraph;
                if (paragraph != null)
                {
                    // If this is the paragraph's only element, the whole paragraph is deleted
                    // instead of being left empty.
                    if (paragraph.Elements.Count == 1)
                    {
                        paragraph.Delete();
                    }
                    else
                    {
                        paragraph.RemoveElement(this);
                    }

                    document.RaiseCurrentElementChanged();
                }

                //Block Cell
                var blockCell = this.Parent as RTCell;
                if (blockCell != null)
                {
                    // A block inside a table cell is removed from that cell's blocks.
                    blockCell.RemoveBlock(this as IBlockElement);
                    document.RaiseCurrentElementChanged();
                }

                //Block in Body
                if (this.Parent is IReportTemplateDocument)
                {
                    // A block directly under the document is looked for by Id in the body, then
                    // the footer, then the header, and removed from the first list that has it.
                    if (document.Blocks.Any(b => b.Id == this.Id))
                    {
                        document.RemoveBlock(this as IBlockElement);
                        document.RaiseCurrentElementChanged();
                    }
                    else if (document.Footer.Any(b => b.Id == this.Id))
                    {
                        document.RemoveFooterBlock(this as IBlockElement);
                        document.RaiseCurrentElementChanged();
                    }
                    else if (document.Header.Any(b => b.Id == this.Id))
                    {
                        document.RemoveHeaderBlock(this as IBlockElement);
                        document.RaiseCurrentElementChanged();
                    }
                }
            }
        }

        /// <summary>
        /// 反刪除，高模組用來做撤銷
        /// </summary>
        public virtual void UnDelete(bool? isHeader, int originalIndex)
        {
            // isHeader is null for the body, true for the header and false for the footer.
            // originalIndex is used only when the parent is the document; cells and paragraphs use
            // the element's own Index. Any exception is logged and not rethrown, so the caller
            // cannot tell that the restore failed.
            try
            {
                if (this.Parent != null)
                {
                    var document = this.GetReportTemplateDocument();

                    var paragraph = this.Parent as Paragraph;
                    if (paragraph != null)
                    {
                        // When the paragraph's cell has no blocks left, the paragraph itself goes
                        // back in as the cell's first block.
                        if (paragraph.Parent is RTCell parentCell && parentCell.Blocks.Count == 0)
                        {
                            parentCell.InsertBlock(paragraph, 0);
                        }
                        else
                        {
                            // A paragraph flagged IsEmptyFirst gets the element back at its stored
                            // Index.
                            if (paragraph.IsEmptyFirst)
                            {
                                paragraph.InsertElement(this as IInLineElemnt, this.Index);
                            }
                            else
                            {
                                //並列狀態，<p>elements</p><p>undeleteElement</p>
                                //undelete element中的插入時，如果回去時只有自己，則表示原本並列違反規則，單行則要插入，
                                if (paragraph.Elements.Count == 1 && paragraph.Elements[0].Id == this.Id)
                                {
                                    // The paragraph contains only this element, so the whole
                                    // paragraph is re-inserted at its own Index, into its cell or
                                    // the document.
                                    if (paragraph.Parent is ICell paragraphCell)
                                    {
                                        paragraphCell.InsertBlock(paragraph, paragraph.Index);
                                    }
                                    else
                                    {
                                        document.InsertBlock(paragraph, paragraph.Index);
                                    }
                                }  //正常單行狀態，直接插入
                                else
                                {
                                    // The paragraph still has other elements, so only this element
                                    // is reinserted at its stored Index.
                                    paragraph.InsertElement(this as IInLineElemnt, this.Index);
                                }
                            }
                        }
                    }

                    //Block
                    var cell = this.Parent as ICell;
                    if (cell != null)
                    {
                        // A block whose parent is a cell is reinserted into that cell at its
                        // stored Index.
                        cell.InsertBlock(this as IBlockElement, this.Index);
                    }
                    
                    //Body
                    if (this.Parent is IReportTemplateDocument)
                    {
                        if (isHeader == null)
                        {
                            var element = this as Paragraph;
                            if (element != null && element.IsEmptyFirst)
                            {
                                // An IsEmptyFirst paragraph is cleared of its elements before
                                // going back into the body at originalIndex.
                                element.ClearElement();
                                document.InsertBlock(element, originalIndex);
                            }
                            else
                            {
                                document.InsertBlock(this as IBlockElement, originalIndex);
                            }
                        }
                        else if (isHeader.Value)
                        {
                            document.InsertHeaderBlock(this as IBlockElement, originalIndex);
                        }
                        else
                        {
                            document.InsertFooterBlock(this as IBlockElement, originalIndex);
                        }
                    }

                    // Raised with this element after whichever reinsertion took place.
                    document.RaiseCurrentElementChanged(this);
                }
            }
            catch (Exception e)
            {
                // The whole exception text, including its stack trace, goes to the error log.
                Log.WriteLineError(string.Format("UnDelete element error {0}", e));
            }
        }

        public virtual void UpdateElementProperty(IElement element)
        {
            var document = this.GetReportTemplateDocument();

            // The Id is copied as well, so this element takes on the source's identity.
            this.Id = element.Id;
            this.Tag = element.Tag;
            this.MeasureTag = element.MeasureTag;
            this.Index = element.Index;
            this.HorizontalAlignment = element.HorizontalAlignment;
            this.VerticalAlignment = element.VerticalAlignment;
            // Margin values are written into the existing Margin object rather than replacing it.
            // A source without a margin leaves the current one unchanged.
            if (element.Margin != null)
            {
                this.Margin.Left = element.Margin.Left;
                this.Margin.Top = element.Margin.Top;
                this.Margin.Right = element.Margin.Right;
                this.Margin.Bottom = element.Margin.Bottom;
            }

            // Raised only after every property is copied, so handlers see the final state. Then
            // the document is notified twice: once with no argument and once with this element.
            if (OnElementPropertyChanged != null)
            {
                OnElementPropertyChanged(this, EventArgs.Empty);
            }

            document.RaiseCurrentElementChanged();
            document.RaiseCurrentElementChanged(this);
        }
    }
}
