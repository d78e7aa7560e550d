/*
 * Holds one grid column's width, which is its only serialized value. Reference preservation is on
 * for the data-contract serializer.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Alsaren.vCloud.Report.Interfaces
{
    [JsonObject]
    [DataContract(IsReference = true, Namespace = "")]
    [Serializable]
    public class RTColumnDefinition
    {
        [DataMember]
        public double Width { get; set; }

        public RTColumnDefinition()
        {
        }
    }
}
