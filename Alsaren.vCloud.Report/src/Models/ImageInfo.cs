/*
 * Describes one image used by a report: its name, exam data id, image type and pixel length are
 * data members, while the image buffer and the download-failure flag are left out of data contract
 * serialization.
 */
using System;
using Newtonsoft.Json;
using Alsaren.IUS.Common.Interfaces;
using System.Runtime.Serialization;
using Alsaren.IUS.Common.IO;

namespace Alsaren.vCloud.Report.Models
{
    [Serializable]
    [JsonObject]
    [DataContract(IsReference = true, Namespace = "")]
    public class ImageInfo
    {
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string ExamDataId { get; set; }
        [DataMember]
        public Alsaren.IUS.Common.Interfaces.ImageType Type { get; set; }
        [IgnoreDataMember]
        public IUS.Common.IO.IBuffer ImageBuffer { get; set; }
        [DataMember]
        public double PixelLength { get; set; }
        [IgnoreDataMember]
        public bool DownLoadFail { get; set; }
    }
}
