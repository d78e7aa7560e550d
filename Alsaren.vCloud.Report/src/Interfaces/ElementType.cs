/*
 * Names a kind of report element by wrapping a string, with predefined values for text, image,
 * selection, date, page number and grid elements. It is a struct compared only by Name, so a value
 * read back from JSON or a data contract equals the static field with the same name. Name is its
 * only serialized member.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Alsaren.vCloud.Report.Interfaces
{
    [JsonObject]
    [DataContract(Namespace = "")]
    [Serializable]
    public struct ElementType : IEquatable<ElementType>
    {
        public static readonly ElementType Space = new ElementType("Space");
        public static readonly ElementType Line = new ElementType("Line");
        public static readonly ElementType StaticImage = new ElementType("StaticImage");
        public static readonly ElementType InputImage = new ElementType("InputImage");
        public static readonly ElementType ImageList = new ElementType("ImageList");
        //查图谱
        public static readonly ElementType AtlasElement = new ElementType("AtlasElement");
        public static readonly ElementType StaticText = new ElementType("StaticText");
        public static readonly ElementType InputText = new ElementType("InputText");
        public static readonly ElementType SingleSelected = new ElementType("SingleSelected");
        public static readonly ElementType SingleSelectedVertical = new ElementType("SingleSelectedVertical");
        public static readonly ElementType MultiSelected = new ElementType("MultiSelected");
        public static readonly ElementType MultiSelectedVertical = new ElementType("MultiSelectedVertical");
        public static readonly ElementType DateTime = new ElementType("DateTime");
        public static readonly ElementType PageNumber = new ElementType("PageNumber");
        public static readonly ElementType Paragraph = new ElementType("Paragraph");
        public static readonly ElementType RTGrid = new ElementType("RTGrid");
        public static readonly ElementType RTCell = new ElementType("RTCell");
        public static readonly ElementType RTTable = new ElementType("RTTable");

        /// <summary>
        /// default(ElementType) has a null Name. Two such defaults compare equal and hash to 0.
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        public ElementType(string name)
        {
            Name = name;
        }
        /// <summary>
        /// Ordinal and case-sensitive, so a value named "line" does not equal Line.
        /// </summary>
        public bool Equals(ElementType other)
        {
            return string.Equals(Name, other.Name);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            // Only a boxed ElementType can match; a string holding the same name gives false.
            return obj is ElementType && Equals((ElementType)obj);
        }

        public override int GetHashCode()
        {
            if (Name == null)
            {
                return 0;
            }
            return Name.GetHashCode();
        }
    }
}
