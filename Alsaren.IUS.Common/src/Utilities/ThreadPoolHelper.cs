/*
 * Instance lazily creates a shared helper on first access and then keeps returning it; the helper
 * holds an IThreadPool that defaults to a new ThreadPool.
 */
using Alsaren.IUS.Common.Interfaces;

namespace Alsaren.IUS.Common.Utilities
{
    public class ThreadPoolHelper
    {
        static ThreadPoolHelper _instance;
        public static ThreadPoolHelper Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ThreadPoolHelper();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Settable, so a different IThreadPool can replace the default, and every later caller of
        /// Instance sees the replacement.
        /// </summary>
        public IThreadPool ThreadPool { get; set; }

        public ThreadPoolHelper()
        {
            ThreadPool = new ThreadPool();
        }
    }
}
