using System;
using System.IO;
using Alsaren.IUS.Common.Utilities;

namespace Alsaren.IUS.Common.IO {
    /// <summary>
    /// 檔案緩衝區
    /// </summary>
    public class FileBuffer : IBuffer, IDisposable {
        private readonly Stream _stream;
        private readonly string _filePath;
        private bool _disposed;
        /// <summary>
        /// Null until MD5HashCode is first read, then cached.
        /// </summary>
        private byte[] _md5HashCode;

        /// <summary>
        /// 檔案緩衝區大小
        /// </summary>
        public int Size => (int)_stream.Length;

        /// <summary>
        /// 取得屬於這檔案緩衝區的雜湊碼
        /// </summary>
        public byte[] HashCode { get; }

        /// <summary>
        /// 取得這檔案緩衝區的 MD5 雜湊碼
        /// </summary>
        public byte[] MD5HashCode =>
            _md5HashCode ?? (_md5HashCode = Utilities.MD5.GetHash(_stream));

        /// <summary>
        /// 開啟一個檔案緩衝區
        /// </summary>
        public FileBuffer(string filePath) {
            if (!File.Exists(filePath)) {
                throw new FileNotFoundException(filePath);
            }

            _filePath = filePath;
            _stream = File.Open(filePath, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);
            // Computed once when opened, so later writes through other handles are not reflected.
            HashCode = HashEngine.Hash(_stream);
        }

        /// <summary>
        /// Dispose 的 Destructor
        /// </summary>
        ~FileBuffer() {
            Dispose(false);
        }

        /// <summary>
        /// 由於緩衝區可能相當大，所以禁止執行這個方法，否則極有可能造成記憶體不足
        /// </summary>
        public byte[] GetBytes() {
            throw new InvalidOperationException("Do not call this API because the file size may be very large.");
        }

        /// <summary>
        /// 讀取檔案緩衝區指定位置、大小的位元組陣列
        /// </summary>
        /// <param name="offset">起始位置</param>
        /// <param name="size">位元組大小</param>
        public byte[] ReadBytes(int offset, int size) {
            // An offset equal to the length is rejected, so an empty file refuses every read.
            if (offset < 0 || offset >= _stream.Length) {
                throw new IndexOutOfRangeException($"Offset {offset} out of range.");
            }

            // Each read seeks first, so whatever position hashing or an earlier read left behind
            // does not matter.
            _stream.Position = offset;
            var result = new byte[size];
            // A short read, such as a range running past the end of the file, throws rather than
            // returning a partial array.
            if (_stream.Read(result, 0, size) != size) {
                throw new InvalidOperationException($"Can not read {size} bytes.");
            }

            return result;
        }

        /// <summary>
        /// 刪除檔案緩衝區
        /// </summary>
        public void DeleteFile() {
            // The stream is closed first so this buffer's own open handle does not block the
            // delete.
            Dispose(false);

            if (File.Exists(_filePath)) {
                File.Delete(_filePath);
            }
        }

        /// <summary>
        /// Dispose 釋放管理和非管理的資源
        /// </summary>
        /// <param name="disposing">是否要釋放管理資源</param>
        protected void Dispose(bool disposing) {
            // Repeated calls close the stream only once. The finalizer also runs for a buffer whose
            // constructor threw before the stream was opened, so there may be none to close.
            if (!_disposed) {
                _stream?.Dispose();
            }

            _disposed = true;
        }

        /// <summary>
        /// Dispose 釋放管理和非管理的資源
        /// </summary>
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <inheritdoc />
        public override string ToString() {
            return $"FileBuffer, Size:{Size}";
        }
    }
}
