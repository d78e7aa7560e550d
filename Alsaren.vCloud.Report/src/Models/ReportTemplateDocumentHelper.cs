/*
 * Collects every element of a given type from a report template. It walks the header, the body
 * blocks and the footer, then recurses into grid cells and block contents. At each level the
 * direct matches are listed before the matches found deeper down, and grid cells are visited in
 * key order. GetTemplateMeasureElements uses this walk to gather the InputText elements that carry
 * a measure tag.
 */
using System.Collections.Generic;
using System.Linq;
using Alsaren.vCloud.Report.Interfaces;

namespace Alsaren.vCloud.Report.Models
{
    public static class ReportTemplateDocumentHelper
    {
        public static IEnumerable<T> GetLogicalDescendants<T>(this IReportTemplateDocument template)
        {
            // Header, body and footer are joined in that order, so the results follow the same
            // order.
            var elements = template.Header
                .Concat(template.Blocks)
                .Concat(template.Footer)
                .ToArray();

            return elements.GetLogicalDescendants<T>();
        }

        public static IEnumerable<T> GetLogicalDescendants<T>(this IReportTemplateBody body)
        {
            var elements = body.Blocks.ToArray();
            return elements.GetLogicalDescendants<T>();
        }

        public static IEnumerable<T> GetLogicalDescendants<T>(
            this IReadOnlyCollection<IBlockElement> blocks)
        {
            var results = blocks.OfType<T>();

            // Deferred LINQ, so nothing is walked until the result is enumerated. Direct matches
            // come first: blocks [G, P] that both match T yield G and P, then G's descendants,
            // then P's.
            var innerResults = blocks.SelectMany(x => x.GetLogicalDescendants<T>());

            return results.Concat(innerResults);
        }

        public static IEnumerable<T> GetLogicalDescendants<T>(this IBlockElement element)
        {

            if (element is IGrid grid)
            {
                // Sorting by key gives a cell order that does not depend on the collection's own
                // ordering.
                var orderedCell = (from node in grid.Cells
                                   orderby node.Key
                                   select node).ToList();

                var cellInnerResults = orderedCell.SelectMany(x => x.Value.GetLogicalDescendants<T>());

                return orderedCell.Select(x => x.Value)
                                  .OfType<T>()
                                  .Concat(cellInnerResults);
            }

            // Image lists are treated as leaves, so their contents are not searched.
            if (element is InputImageList)
            {
                return Enumerable.Empty<T>();
            }

            var results = element.Elements.OfType<T>();

            var innerResults = element.Elements.OfType<IBlockElement>().SelectMany(x => x.GetLogicalDescendants<T>());

            return results.Concat(innerResults);
        }
        public static List<InputText> GetTemplateMeasureElements(this IReportTemplateDocument template)
        {
            return template.GetLogicalDescendants<InputText>().Where(x => x.MeasureTag != null).ToList();
        }
    }
}
