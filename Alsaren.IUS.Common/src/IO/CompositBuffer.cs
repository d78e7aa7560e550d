/*
 * Presents several buffers as one, whose bytes come from writing it out through Save into a memory
 * stream. The child list is copied with ToList at construction, so later changes to the passed
 * sequence are not seen, and Dispose walks that copy.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Alsaren.IUS.Common.Utilities;

namespace Alsaren.IUS.Common.IO
{
    /// <summary>
    /// The concatenation of child buffers, in order. Disposing it disposes the children.
    /// </summary>
    public class CompositBuffer : IBuffer
    {
        private byte[] _hashCode;
        private byte[] _md5HashCode;

        public IEnumerable<IBuffer> Buffers { get; }

        public int Size => Buffers.Sum(x => x.Size);

        /// <summary>
        /// Both hashes are computed from GetBytes on first read and then cached, while Size is
        /// summed afresh on each call.
        /// </summary>
        public byte[] HashCode => _hashCode ?? (_hashCode = HashEngine.Hash(GetBytes()));

        public byte[] MD5HashCode => _md5HashCode ?? (_md5HashCode = MD5.GetHash(GetBytes()));

        public CompositBuffer(IEnumerable<IBuffer> buffers)
        {
            Buffers = buffers.ToList();
        }

        public byte[] GetBytes()
        {
            using (var stream = new MemoryStream())
            {
                this.Save(stream);
                return stream.ToArray();
            }
        }

        public void Dispose()
        {
            foreach (var buffer in Buffers)
            {
                buffer.Dispose();
            }
        }

        public override string ToString()
        {
            return $"CompositBuffer, Size:{Size}";
        }
    }
}
