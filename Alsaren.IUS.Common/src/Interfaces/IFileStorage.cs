namespace Alsaren.IUS.Common.Interfaces
{
    /// <summary>
    /// Marks a type that is stored as a file, such as a report or a report template.
    /// </summary>
    public interface IFileStorage
    {
    }
}
