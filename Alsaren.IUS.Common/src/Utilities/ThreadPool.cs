using Alsaren.IUS.Common.Interfaces;

namespace Alsaren.IUS.Common.Utilities
{
    /// <summary>
    /// The default pool created by ThreadPoolHelper.
    /// </summary>
    public class ThreadPool : IThreadPool
    {
    }
}
