/*
 * Abstract base for drawn shapes that adds a stroke color and line thickness to inline elements,
 * starting at black and 1. Subclasses copy both values into a clone through InitializeCloneShape.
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
    public abstract class Shape:InlineElement, IShape
    {
        [DataMember]
        public RTColor Stroke { get; set; }
        [DataMember]
        public double Thickness { get; set; }

        protected Shape(IElement parent):base(parent)
        {
            Stroke = RTColor.Black;
            Thickness = 1;
        }

        protected void InitializeCloneShape(IShape shape)
        {
            InitializeCloneElement(shape);
            shape.Stroke = Stroke;
            shape.Thickness = Thickness;
        }

        /// <summary>
        /// Copies stroke and thickness from any IShape without a type check, then applies the
        /// inline element update. The UpdateElementProperty overrides elsewhere, by contrast,
        /// ignore a source of another type.
        /// </summary>
        public void SetShapeProperty(IShape shape)
        {
            Stroke = shape.Stroke;
            Thickness = shape.Thickness;
            base.UpdateElementProperty(shape);
        }
    }
}
