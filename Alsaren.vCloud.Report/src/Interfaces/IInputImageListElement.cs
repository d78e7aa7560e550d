namespace Alsaren.vCloud.Report.Interfaces
{
    // ReSharper disable once InconsistentNaming
    public interface IInputImageListElement : IElement, IReportElement
    {
        /// <summary>
        /// 当图片不足一行时需填充的列数
        /// </summary>
        int Column { get; set; }

        /// <summary>
        /// 相邻图片之间间隔
        /// </summary>
        bool HasGap { get; set; }

        /// <summary>
        /// 图片是否有边框
        /// </summary>
        bool HasImageBorder { get; set; }

        /// <summary>
        /// 当为true时未加载的图片与边框一样透明
        /// </summary>
        bool TransparentBackground { get; set; }
    }
}
