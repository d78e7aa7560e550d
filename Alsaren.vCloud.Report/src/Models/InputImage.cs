using System;
using Newtonsoft.Json;
using Alsaren.vCloud.Report.Interfaces;
using System.Runtime.Serialization;

namespace Alsaren.vCloud.Report.Models
{
    [Serializable]
    [JsonObject]
    [DataContract(IsReference = true, Namespace = "")]
	public class InputImage : RTImage, IInputImage, IInputImageListElement
    {
	    /// <summary>
        /// The color of image border
        /// </summary>
        public static readonly RTColor ImageBorderColor = RTColor.DimGray;

        /// <summary>
        /// The width of image border
        /// </summary>
        public const int ImageBorderThickness = 1;

        /// <summary>
        /// An individual image in the ImageElement has a horizontal distance
        /// of 3 pixels to image's border
        /// </summary>
        public const int ImageBorderPadding = 3;

        /// <summary>
        /// The total increasement of the width or height of an individual image.
        /// A individual image border has a thickness of 1
        /// and an individual image has a horizontal padding of 3 pixels to the
        /// its border.
        /// Therefore the total increasement of an individual image is 7 pixels
        /// </summary>
        public const int ImageBorderIncreament = ImageBorderThickness + ImageBorderPadding * 2;

        /// <summary>
        /// Comment, read-only, border and background flags are copied by both Clone and
        /// UpdateElementProperty; a new property must be added to both.
        /// </summary>
        [DataMember]
	    public string Comment { get; set; }

        [DataMember]
        public bool IsReadOnly { get; set; }

        [DataMember]
        public bool HasBorder { get; set; }

        /// <summary>
        /// A single image always reports one column, no gap and a border that follows HasBorder;
        /// setters are ignored so it can be handled through the same interface as an image list.
        /// </summary>
        public int Column
        {
            get { return 1; }
            set{}
        }

        public bool HasGap
        {
            get { return false; }
            set{}
        }

        public bool HasImageBorder
        {
            get { return HasBorder; }
            set{}
        }

        [DataMember]
        public bool TransparentBackground { get; set; }

        public InputImage(IElement parent)
            : base(parent)
		{
            ElementType = ElementType.InputImage;
            HorizontalAlignment = HorizontalLayout.Center;
            VerticalAlignment = VerticalLayout.Center;
		}

        public IElementValue GetDefaultValue()
        {
            // The default value is a file image with an empty path.
            return new FileImageValue(string.Empty);
        }

        public override IElement Clone()
        {
            // The clone has no parent; the caller attaches it where needed.
            var cloned = new InputImage(null);
            InitilizeCloneImageElement(cloned);
            cloned.Comment = Comment;
            cloned.IsReadOnly = IsReadOnly;
            cloned.HasBorder = HasBorder;
            cloned.TransparentBackground = TransparentBackground;
            return cloned;
        }

        public override void UpdateElementProperty(IElement element)
        {
            var inputImage = element as InputImage;
            if (inputImage != null)
            {
                Comment = inputImage.Comment;
                IsReadOnly = inputImage.IsReadOnly;
                HasBorder = inputImage.HasBorder;
                TransparentBackground = inputImage.TransparentBackground;
                // Properties of a different element type are ignored entirely, including the base
                // ones.
                base.UpdateElementProperty(inputImage);
            }
        }
	}
}
