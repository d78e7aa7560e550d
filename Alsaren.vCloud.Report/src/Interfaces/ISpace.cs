/*
 * Inline spacing element described by a unit count and a width.
 */
namespace Alsaren.vCloud.Report.Interfaces
{
    public interface ISpace : IInLineElemnt
    {
        int SpaceUnitCount { get; set; }
        double SpaceWidth { get; set; }
    }
}
