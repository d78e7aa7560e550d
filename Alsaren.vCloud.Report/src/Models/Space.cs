/*
 * Inline gap element whose width comes from SpaceWidth. SpaceUnitCount is stored, cloned and
 * copied alongside it, but nothing here computes the width from it.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Alsaren.vCloud.Report.Interfaces;

namespace Alsaren.vCloud.Report.Models
{
    [Serializable]
    [JsonObject]
    [DataContract(IsReference = true, Namespace = "")]
    public class Space :
        InlineElement,
        ISpace
    {
        private const double SpaceUnit = 10.5;

        [DataMember]
        public int SpaceUnitCount { get; set; }

        [DataMember]
        public double SpaceWidth { get; set; }

        /// <summary>
        /// Read-only alias, so anything reading Width sees whatever SpaceWidth currently holds.
        /// </summary>
        public double Width => SpaceWidth;

        public Space(IElement parent) :
            base(parent)
        {
            ElementType = ElementType.Space;
            // A new space has no units counted but still a non-zero default width.
            SpaceUnitCount = 0;
            SpaceWidth = 28.41; //2.7em
        }

        public override IElement Clone()
        {
            var space = new Space(null);
            InitializeCloneElement(space);
            space.SpaceUnitCount = SpaceUnitCount;
            space.SpaceWidth = SpaceWidth;
            return space;
        }

        public override void UpdateElementProperty(IElement element)
        {
            // Other element types are ignored, base fields included.
            if (element is Space space)
            {
                SpaceUnitCount = space.SpaceUnitCount;
                SpaceWidth = space.SpaceWidth;
                base.UpdateElementProperty(space);
            }
        }
    }
}
