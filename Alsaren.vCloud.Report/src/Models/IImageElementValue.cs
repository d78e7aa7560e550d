namespace Alsaren.vCloud.Report.Models
{
    /// <summary>
    /// An element value that holds one image, as a file or as bytes.
    /// </summary>
    public interface IImageElementValue : IElementValue
    {
    }
}
