using System.IO;
using System.Security.Cryptography;

namespace Alsaren.IUS.Common.Utilities
{
    /// <summary>
    /// The SHA-256 content hash that buffers expose as HashCode.
    /// </summary>
    public static class HashEngine
    {
        public static byte[] Hash(byte[] data)
        {
            return SHA256.HashData(data);
        }

        /// <summary>
        /// Hashes the whole stream from its start and leaves it positioned at the end.
        /// </summary>
        public static byte[] Hash(Stream stream)
        {
            stream.Position = 0;
            return SHA256.HashData(stream);
        }
    }
}
