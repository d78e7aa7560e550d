/*
 * Appends a byte block to a shared CacheStream and later reads it back by seeking to the offset
 * recorded at construction. Creating a buffer writes and flushes the data and adds one reference
 * to the stream. Dispose or the finalizer releases that reference once. HashCode is computed
 * eagerly, and MD5HashCode lazily from the in-memory array.
 */
using Alsaren.IUS.Common.Utilities;
using System.IO;

namespace Alsaren.IUS.Common.IO
{
    /// <summary>
    /// 从缓存池分配的资源
    /// </summary>
    public class CacheBuffer : IBuffer
    {
        /// <summary>
        /// Makes RemoveReference run at most once, whether from Dispose or the finalizer.
        /// </summary>
        private bool _disposed = false;
        private byte[] _md5HashCode;
        private readonly long _start;
        private readonly int _size;
        private readonly byte[] _data;
        private readonly CacheStream _stream;
        internal Stream Stream { get { return _stream; } }
        public int Size { get { return _size; } }
        public byte[] HashCode { get; }
        public byte[] MD5HashCode 
        {
            get 
            {
                // Computed on first access from the in-memory copy rather than the stream, then
                // reused; there is no locking.
                if(_md5HashCode == null)
                {
                    _md5HashCode = MD5.GetHash(_data);
                }
                return _md5HashCode;
            }
        }

        public CacheBuffer(CacheStream stream, byte[] data)
        {
            _data = data;

            _stream = stream;
            // Blocks are appended at the end of the pool, whatever a read left the position at;
            // the offset is taken before writing, so GetBytes can seek back to it later.
            _start = _stream.Seek(0, SeekOrigin.End);

            _size = data.Length;

            _stream.Write(data, 0, _size);
            _stream.Flush();
            _stream.AddReference();
            HashCode = HashEngine.Hash(data);
        }

        ~CacheBuffer()
        {
            Dispose(false);
        }

        public byte[] GetBytes()
        {
            var bytes = new byte[_size];
            // Other buffers move the shared stream's position, so each read seeks first; with
            // start 100 and size 20 it reads bytes 100 to 119.
            _stream.Position = _start;
            var bytesRead = _stream.Read(bytes, 0, _size);
            // A single Read call returning fewer bytes throws instead of handing back a partly
            // filled array.
            if (bytesRead != _size)
            {
                throw new IOException(string.Format("Get data from stream error, size:{0}, read:{1}", _size, bytesRead));
            }
            return bytes;
        }

        protected void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                _stream.RemoveReference();
            }

            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        public override string ToString()
        {
            return string.Format("CacheBuffer, Size:{0}", Size);
        }
    }
}
