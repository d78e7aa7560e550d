/*
 * Shares one memory stream among holders by counting references: each holder calls AddReference,
 * and RemoveReference releases the storage once the count drops to zero or below. The storage
 * exists from construction, so it can be written before any reference is added. After release the
 * Can properties report false, while Length, Position, Read, Write, Seek and SetLength throw
 * ObjectDisposedException through Storage.
 */
using System;
using System.IO;

namespace Alsaren.IUS.Common.Utilities
{
    /// <summary>
    /// An in-memory pool that several cache buffers write their blocks into. Each buffer holds one
    /// reference; when the last reference is removed the storage is released and the stream can
    /// no longer be used.
    /// </summary>
    public class CacheStream : Stream
    {
        private readonly object _locker = new object();
        private MemoryStream _storage = new MemoryStream();
        private int _references;

        public override bool CanRead => _storage != null;

        public override bool CanSeek => _storage != null;

        public override bool CanWrite => _storage != null;

        public override long Length => Storage.Length;

        public override long Position
        {
            get => Storage.Position;
            set => Storage.Position = value;
        }

        private MemoryStream Storage => _storage ?? throw new ObjectDisposedException(nameof(CacheStream));

        public void AddReference()
        {
            lock (_locker)
            {
                _references++;
            }
        }

        public void RemoveReference()
        {
            lock (_locker)
            {
                // Example: two holders raise the count to 2; the first removal leaves 1 and keeps
                // the data, and the second reaches 0 and disposes it. A removal with no earlier
                // AddReference goes to -1 and releases at once.
                _references--;
                if (_references <= 0 && _storage != null)
                {
                    _storage.Dispose();
                    _storage = null;
                }
            }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            return Storage.Read(buffer, offset, count);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            Storage.Write(buffer, offset, count);
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            return Storage.Seek(offset, origin);
        }

        public override void SetLength(long value)
        {
            Storage.SetLength(value);
        }

        public override void Flush()
        {
        }
    }
}
