/*
 * Describes one grid row: a height, a type, and a minimum height that starts at 18.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Alsaren.vCloud.Report.Interfaces
{
    [JsonObject]
    [DataContract(IsReference = true, Namespace = "")]
    [Serializable]
    public class RTRowDefinition
    {
        /// <summary>
        /// The data-contract serializer creates objects without running constructors or field
        /// initializers. A row it reads with no MinHeight in the data therefore ends up with 0
        /// instead of 18, while Json.NET calls the constructor and keeps 18.
        /// </summary>
        private double _minHeight = 18;
        [DataMember]
        public double Height { get; set; }

        [DataMember]
        public WidthTypeEnum Type { get; set; }

        [DataMember]
        public double MinHeight
        {
            get
            {
                return _minHeight;
            }

            set
            {
                if (_minHeight != value)
                {
                    _minHeight = value;
                }
            }
        }

        public RTRowDefinition()
        {
        }
    }
}
