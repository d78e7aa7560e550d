/*
 * Inline element drawn with a stroke colour and a line thickness.
 */
namespace Alsaren.vCloud.Report.Interfaces
{
    public interface IShape : IInLineElemnt
    {
        RTColor Stroke { get; set; }
        double Thickness { get; set; }
    }
}
