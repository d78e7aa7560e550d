/*
 * A text element that shows a date. It adds read-only, format, real-time and show flags, stored in
 * backing fields and saved via DataContract. New instances use the "yyyy-MM-dd" format with
 * showing enabled. GetDefaultValue gives the current time only in real-time mode. Clone and
 * UpdateElementProperty copy the four date options on top of what the text base class copies.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Alsaren.vCloud.Report.Interfaces;

namespace Alsaren.vCloud.Report.Models
{
    [Serializable]
    [DataContract(IsReference = true, Namespace = "")]
    [JsonObject]
    public class DateTimeElement : TextElement, IDateTimeElement
    {
        private bool _isReadOnly;
        private string _dateTimeFormat;
        private bool _isRealTime;
        private bool _showEnabled;


        /// <summary>
        /// 是否為唯獨
        /// </summary>
        [DataMember]
        public bool IsReadOnly
        {
            get { return this._isReadOnly; }
            set { this._isReadOnly = value; }
        }

        /// <summary>
        /// 時間顯示格式
        /// </summary>
        [DataMember]
        public string DateTimeFormat
        {
            get { return this._dateTimeFormat; }
            set { this._dateTimeFormat = value; }
        }

        /// <summary>
        /// 是否即時間
        /// </summary>
        [DataMember]
        public bool IsRealTime
        {
            get { return this._isRealTime; }
            set { this._isRealTime = value; }
        }

        /// <summary>
        /// 顯示開關
        /// </summary>
        [DataMember]
        public bool ShowEnabled
        {
            get { return _showEnabled; }
            set { _showEnabled = value; }
        }


        public DateTimeElement(IElement parent)
            : base(parent)
        {
            this.ElementType = ElementType.DateTime;
            // Custom .NET format string; for example 5 March 2024 would display as 2024-03-05.
            this.DateTimeFormat = "yyyy-MM-dd";
            this.ShowEnabled = true;
        }

        /// <summary>
        /// 取得預設的Element值
        /// </summary>
        public IElementValue GetDefaultValue()
        {
            // DateTime.Now is read on each call, so in real-time mode every default value holds
            // local time at that moment; otherwise the value is empty.
            if (IsRealTime)
            {
                return new DateTimeElementValue(DateTime.Now);
            }
            else
            {
                return new DateTimeElementValue(null);
            }
        }
        
        //產生Clone(複製專用)
        public override IElement Clone()
        {
            // Built without a parent; the text base class copies its own properties before the
            // date options are set.
            var element = new DateTimeElement(null);
            this.InitializeCloneTextElement(element);
            element.IsReadOnly = this.IsReadOnly;
            element.DateTimeFormat = this.DateTimeFormat;
            element.IsRealTime = this.IsRealTime;
            element.ShowEnabled = this.ShowEnabled;
            return element;
        }

        public override void UpdateElementProperty(IElement element)
        {
            // A source of any other type is ignored completely, including the base properties.
            var dateTimeElement = element as DateTimeElement;
            if (dateTimeElement != null)
            {
                this.IsReadOnly = dateTimeElement.IsReadOnly;
                this.DateTimeFormat = dateTimeElement.DateTimeFormat;
                this.IsRealTime = dateTimeElement.IsRealTime;
                this.ShowEnabled = dateTimeElement.ShowEnabled;
                // Runs after the date options are set, so the base step that raises change
                // notifications sees the new values.
                base.UpdateElementProperty(dateTimeElement);
            }
        }
    }
}
