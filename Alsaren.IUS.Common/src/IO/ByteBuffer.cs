using Alsaren.IUS.Common.Utilities;

namespace Alsaren.IUS.Common.IO
{
    /// <summary>
    /// A buffer over a byte array held in memory; the array is not copied.
    /// </summary>
    public class ByteBuffer : IBuffer
    {
        private readonly byte[] _data;
        private byte[] _md5HashCode;

        public int Size => _data.Length;

        public byte[] HashCode { get; }

        public byte[] MD5HashCode => _md5HashCode ?? (_md5HashCode = MD5.GetHash(_data));

        public ByteBuffer(byte[] data)
        {
            _data = data;
            HashCode = HashEngine.Hash(data);
        }

        public byte[] GetBytes()
        {
            return _data;
        }

        public void Dispose()
        {
        }

        public override string ToString()
        {
            return $"ByteBuffer, Size:{Size}";
        }
    }
}
