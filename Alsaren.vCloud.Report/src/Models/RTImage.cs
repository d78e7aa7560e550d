/*
 * Abstract base for image elements that holds the stretch mode and display size shared by concrete
 * images. Subclasses call InitilizeCloneImageElement from their Clone, and UpdateElementProperty
 * copies these three values before the inline element update.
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
    public abstract class RTImage :
        InlineElement,
        IImage
    {
        protected RTImage(IElement parent) : base(parent)
        {
            // A new image starts at 200 by 200 with uniform stretch.
            Stretch = ImageStretch.Uniform;
            Width = 200;
            Height = 200;
        }

        [DataMember]
        public ImageStretch Stretch { get; set; }

        [DataMember]
        public double Width { get; set; }

        [DataMember]
        public double Height { get; set; }

        protected void InitilizeCloneImageElement(IImage image)
        {
            InitializeCloneElement(image);
            image.Stretch = Stretch;
            image.Width = Width;
            image.Height = Height;
        }

        public override void UpdateElementProperty(IElement element)
        {
            // A source that is not an RTImage is ignored entirely, base element fields included.
            if (element is RTImage rtImage)
            {
                Stretch = rtImage.Stretch;
                Width = rtImage.Width;
                Height = rtImage.Height;
                base.UpdateElementProperty(rtImage);
            }
        }
    }
}
