/*
 * Walks a Syncfusion DocIO entity's Owner chain upward to tell whether the entity sits inside a
 * document header or footer.
 */
using Syncfusion.DocIO.DLS;

namespace Alsaren.vCloud.ReportGenerator
{
    public static class EntityHelper
    {
        public static bool IsInHeader(this IEntity entity)
        {
            while (true)
            {
                var owner = entity.Owner;

                if (owner != null)
                {
                    // Footer content also counts, since it is owned by a HeaderFooter too.
                    if (owner is HeaderFooter)
                    {
                        return true;
                    }
                    else
                    {
                        entity = owner;
                        continue;
                    }
                }
                else
                {
                    // Reached the top of the tree without meeting a HeaderFooter.
                    return false;
                }
            }
        }
    }
}
