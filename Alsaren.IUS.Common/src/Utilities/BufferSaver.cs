/*
 * Extension methods that write an IBuffer's bytes either appended to an existing stream or into a
 * newly created file. A FileBuffer is copied in 1 MiB blocks through ReadBytes. ByteBuffer and
 * CacheBuffer are written from one GetBytes call. A CompositBuffer writes each child's GetBytes in
 * order. Any other buffer type writes nothing.
 */
using System.IO;
using Alsaren.IUS.Common.IO;

namespace Alsaren.IUS.Common.Utilities
{
    public static class BufferSaver
    {
        public static void Save(this IBuffer buffer, Stream stream)
        {
            // Seeking to the end makes Save append rather than overwrite, which needs a stream
            // that supports Length and Position.
            stream.Position = stream.Length;
            if (buffer is FileBuffer fileBuffer)
            {
                var size = fileBuffer.Size;
                int blockSize = 1024 * 1024;
                // For a 2.5 MiB buffer, blockCount is 2: blocks at offsets 0 and 1 MiB are copied
                // in the loop, leaving size at 0.5 MiB for the tail read at 2 MiB.
                var blockCount = size / blockSize;
                for (var index = 0; index < blockCount; index++)
                {
                    var bytes = fileBuffer.ReadBytes(blockSize * index, blockSize);
                    stream.Write(bytes, 0, bytes.Length);
                    size -= blockSize;
                }

                if (size > 0)
                {
                    var lastBytes = fileBuffer.ReadBytes(blockSize * blockCount, size);
                    stream.Write(lastBytes, 0, lastBytes.Length);
                }
            }
            else if (buffer is ByteBuffer || buffer is CacheBuffer)
            {
                stream.Write(buffer.GetBytes(), 0, buffer.Size);
            }
            else if (buffer is CompositBuffer compositBuffer)
            {
                foreach (var childBuffer in compositBuffer.Buffers)
                {
                    // Children are written through GetBytes whatever their own type, Size bytes
                    // each, in list order.
                    stream.Write(childBuffer.GetBytes(), 0, childBuffer.Size);
                }
            }
        }

        public static void SaveAs(this IBuffer buffer, string filePath)
        {
            // File.Create truncates any existing file and starts at position 0, so no seek is
            // needed here.
            using (var stream = File.Create(filePath))
            {
                if (buffer is FileBuffer fileBuffer)
                {
                    var size = fileBuffer.Size;
                    int blockSize = 1024 * 1024;
                    var blockCount = size / blockSize;
                    for (var index = 0; index < blockCount; index++)
                    {
                        var bytes = fileBuffer.ReadBytes(blockSize * index, blockSize);
                        stream.Write(bytes, 0, bytes.Length);
                        size -= blockSize;
                    }

                    if (size > 0)
                    {
                        var lastBytes = fileBuffer.ReadBytes(blockSize * blockCount, size);
                        stream.Write(lastBytes, 0, lastBytes.Length);
                    }
                }
                else if (buffer is ByteBuffer || buffer is CacheBuffer)
                {
                    stream.Write(buffer.GetBytes(), 0, buffer.Size);
                }
                else if (buffer is CompositBuffer compositBuffer)
                {
                    foreach (var childBuffer in compositBuffer.Buffers)
                    {
                        stream.Write(childBuffer.GetBytes(), 0, childBuffer.Size);
                    }
                }
            }
        }
    }
}
