namespace Alsaren.IUS.Common
{
    /// <summary>
    /// Read side of a list that reports its changes.
    /// </summary>
    public interface INotificationList<T>
    {
        T this[int index] { get; }

        bool IsEmpty { get; }

        int Count { get; }
    }
}
