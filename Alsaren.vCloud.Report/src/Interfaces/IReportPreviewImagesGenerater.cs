/*
 * Contract for turning a ReportInfo into a sequence of ImageInfo preview images.
 */
using System.Collections.Generic;
using Alsaren.vCloud.Report.Models;

namespace Alsaren.vCloud.Report.Interfaces
{
    public interface IReportPreviewImagesGenerater
    {
        /// <summary>
        /// 生成报告预览图
        /// </summary>
        IEnumerable<ImageInfo> GenerateReportPreviewImages(ReportInfo reportInfo);
    }
}
