namespace Alsaren.IUS.Common.Interfaces
{
    /// <summary>
    /// The kind of an image; nothing here sets it yet, so it holds only the default.
    /// </summary>
    public enum ImageType
    {
        None = 0
    }
}
