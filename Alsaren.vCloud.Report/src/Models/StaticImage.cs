/*
 * Image element whose picture is held as raw bytes in Source, with size and stretch handled by the
 * image base. Updating from another static image copies the bytes and size and then raises
 * OnWidthChanged.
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
    public class StaticImage :
        RTImage,
        IStaticImage
    {
        public event EventHandler OnWidthChanged;

        [DataMember]
        public byte[] Source { get; set; }

        public StaticImage(IElement parent)
            : base(parent)
        {
            ElementType = ElementType.StaticImage;
        }

        public override IElement Clone()
        {
            var staticImage = new StaticImage(null);
            InitilizeCloneImageElement(staticImage);
            // The clone shares the same byte array as this image, not a copy.
            staticImage.Source = Source;
            return staticImage;
        }

        public override void UpdateElementProperty(IElement element)
        {
            if (element is StaticImage staticImage)
            {
                Source = staticImage.Source;
                base.UpdateElementProperty(staticImage);
                // Raised after the base copies Width and Height, so handlers see the new size. The
                // sender passed is the source element, not this one.
                OnWidthChanged?.Invoke(staticImage, EventArgs.Empty);
            }
        }
    }
}
