using System.IO;

namespace Alsaren.IUS.Common.Utilities
{
    /// <summary>
    /// MD5 digests of byte arrays and whole streams.
    /// </summary>
    public static class MD5
    {
        public static byte[] GetHash(byte[] data)
        {
            return System.Security.Cryptography.MD5.HashData(data);
        }

        /// <summary>
        /// Hashes the whole stream from its start and leaves it positioned at the end.
        /// </summary>
        public static byte[] GetHash(Stream stream)
        {
            stream.Position = 0;
            return System.Security.Cryptography.MD5.HashData(stream);
        }
    }
}
