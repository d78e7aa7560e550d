/*
 * Holds four border sides, one RTBorder each, which are created together so that no side is ever
 * null after construction. Clone gives the copy its own four RTBorder objects.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Alsaren.vCloud.Report.Models
{
    /// <summary>
    /// 框線
    /// </summary>
    [Serializable]
    [DataContract(IsReference = true, Namespace = "")]
    [JsonObject]
    public class Borders
    {
        [DataMember]
        public RTBorder Left { get; private set; }

        [DataMember]
        public RTBorder Top { get; private set; }

        [DataMember]
        public RTBorder Right { get; private set; }

        [DataMember]
        public RTBorder Bottom { get; private set; }
        
        public Borders()
        {
            this.Left = new RTBorder();
            this.Top = new RTBorder();
            this.Right = new RTBorder();
            this.Bottom = new RTBorder();
        }

        public Borders Clone()
        {
            // Each side of the copy is a new RTBorder filled from the matching source side through
            // Update, so the copy holds no RTBorder instance of the source.
            var newBorder = new Borders();
            newBorder.Left.Update(this.Left);
            newBorder.Top.Update(this.Top);
            newBorder.Right.Update(this.Right);
            newBorder.Bottom.Update(this.Bottom);
            return newBorder;
        }
    }
}
