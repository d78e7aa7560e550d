using System.IO;

namespace Alsaren.IUS.Common.Utilities
{
    public static class FileHelper
    {
        /// <summary>
        /// Writes the content to the file, replacing it, and creates the folder if it is missing.
        /// </summary>
        public static void SaveFile(string filePath, byte[] content)
        {
            var folder = Path.GetDirectoryName(Path.GetFullPath(filePath));
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(filePath, content);
        }
    }
}
