/*
 * Holds one process-wide data folder path in a settable static property.
 */
namespace Alsaren.IUS.Common
{
    public class CommonParameters
    {
        public static string DataFolder { get; set; }
    }
}
