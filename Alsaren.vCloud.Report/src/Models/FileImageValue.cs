/*
 * An image value that holds a string together with an ExamDataId. It also carries an IBuffer cache
 * that is kept out of JSON.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Alsaren.IUS.Common.IO;

namespace Alsaren.vCloud.Report.Models
{
    [DataContract(IsReference = true, Namespace = "")]
    [JsonObject]
    public class FileImageValue : ImageElementValue<string>
    {
        /// <summary>
        /// 快取
        /// </summary>
        [JsonIgnore]
        public IBuffer ImageBuffer { get; set; }

        /// <summary>
        /// 影像ID
        /// </summary>
        [DataMember]
        public string ExamDataId { get; set; }

        public FileImageValue(string value)
            : base(value)
        {
            this.ValueType = ValueType.FileImage;
        }

        public override IElementValue Clone()
        {
            // ExamDataId is copied, and the clone holds the same ImageBuffer instance as the
            // source.
            return new FileImageValue(this.Value) { ExamDataId = this.ExamDataId, ImageBuffer = this.ImageBuffer };
        }

        protected override bool ValueEquals(string value)
        {
            // Ordinal string comparison; null equals null.
            return value == this.Value;
        }

        protected override string ConvertValue(object value)
        {
            if (value == null)
            {
                return null;
            }

            return value.ToString();
        }
    }
}
