/*
 * Models a line shape with a width and a border style that starts as solid. Clone copies the shape
 * state and then these two values. Update copies them through SetShapeProperty from another Line
 * only, and any other element type is ignored.
 */
using System;
using Newtonsoft.Json;
using Alsaren.vCloud.Report.Interfaces;
using System.Runtime.Serialization;

namespace Alsaren.vCloud.Report.Models
{
    [Serializable]
    [JsonObject]
    [DataContract(IsReference = true, Namespace = "")]
	
	public class Line : Shape, ILine
    {
        [DataMember]
        public double Width { get; set; }

        [DataMember]
        public RTBorderStyle BorderStyle { get; set; }

		public Line(IElement parent)
            : base(parent)
		{
            ElementType = ElementType.Line;
            BorderStyle = RTBorderStyle.Solid;
		}

	    public override IElement Clone()
	    {
            var cloned = new Line(null);
            InitializeCloneShape(cloned);
            cloned.Width = Width;
            cloned.BorderStyle = BorderStyle;

	        return cloned;
	    }

        public override void UpdateElementProperty(IElement element)
        {
            var line = element as Line;
            if (line != null)
            {
                Width = line.Width;
                BorderStyle = line.BorderStyle;
                SetShapeProperty(line);
            }
        }
	}
}
