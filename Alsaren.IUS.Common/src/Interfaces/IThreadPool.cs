namespace Alsaren.IUS.Common.Interfaces
{
    /// <summary>
    /// The pool that ThreadPoolHelper hands out; callers may replace it with their own.
    /// </summary>
    public interface IThreadPool
    {
    }
}
