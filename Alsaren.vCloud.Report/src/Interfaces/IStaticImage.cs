/*
 * Image element whose source is held as a raw byte array.
 */
namespace Alsaren.vCloud.Report.Interfaces
{
    public interface IStaticImage : IImage
    {
        byte[] Source { get; set; }
    }
}
