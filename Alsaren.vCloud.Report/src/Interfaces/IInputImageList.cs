namespace Alsaren.vCloud.Report.Interfaces
{
    /// <summary>
    /// Block that lays input images out in a grid of Column columns.
    /// </summary>
    public interface IInputImageList : IBlockElement, IElement, IReportElement
    {
        /// <summary>
        /// 布局列数
        /// </summary>
        int Column { get; set; }

        /// <summary>
        /// 图片宽
        /// </summary>
        double ImageWidth { get; set; }

        /// <summary>
        /// 图片高
        /// </summary>
        double ImageHeight { get; set; }

        /// <summary>
        /// 图片是否具有边框
        /// </summary>
        bool HasImageBorder { get; set; }
    }
}
