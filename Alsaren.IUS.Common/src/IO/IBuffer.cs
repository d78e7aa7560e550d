using System;

namespace Alsaren.IUS.Common.IO
{
    /// <summary>
    /// A block of bytes with its size and content hashes.
    /// </summary>
    public interface IBuffer : IDisposable
    {
        int Size { get; }

        byte[] HashCode { get; }

        byte[] MD5HashCode { get; }

        byte[] GetBytes();
    }
}
