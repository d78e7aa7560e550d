/*
 * Exercises the shared utility library through its public members: DesBuilder's string and byte
 * encryption, the ICache expiry rules, the IBuffer kinds (CacheBuffer blocks in a shared
 * CacheStream, FileBuffer, ByteBuffer, CompositBuffer) with their hashes and saving, and
 * NotificationList's change events and batching. Each test builds its own objects, and any
 * temporary files are deleted in finally blocks, so no state is shared between tests. The
 * assertions pin down the edge behaviour: what comes back on null, short or undecryptable input,
 * after expiry and after disposal. A change to any of those outcomes fails a test here.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Alsaren.IUS.Common;
using Alsaren.IUS.Common.IO;
using Alsaren.IUS.Common.Utilities;
using Xunit;

namespace Tests
{
    public class CommonTests
    {
        [Fact]
        public void DesBuilder_EncryptsAndDecryptsStringsAndBytes()
        {
            // Encrypt frames its output in braces. The next three asserts check that framing and
            // that the body is not the plain text, and Decrypt must restore the string with its
            // non-ASCII characters intact.
            var cipher = DesBuilder.Encrypt("Report 报告");
            Assert.StartsWith("{", cipher);
            Assert.EndsWith("}", cipher);
            Assert.NotEqual("{Report 报告}", cipher);
            Assert.Equal("Report 报告", DesBuilder.Decrypt(cipher));

            // The bytes are 0..99. Byte encryption with the default key must change them and must
            // decrypt back to exactly the same 100 bytes.
            var bytes = Enumerable.Range(0, 100).Select(x => (byte)x).ToArray();
            var encrypted = DesBuilder.BytesEncrypt(bytes);
            Assert.NotEqual(bytes, encrypted);
            Assert.Equal(bytes, DesBuilder.BytesDecrypt(encrypted));
            // The same round trip, with a key passed explicitly to both calls instead of the
            // default one.
            Assert.Equal(bytes, DesBuilder.BytesDecrypt(DesBuilder.BytesEncrypt(bytes, "OTHERKEY"), "OTHERKEY"));
        }

        [Fact]
        public void DesBuilder_InvalidInputComesBackAsTheCodeSays()
        {
            // Decrypt hands back unchanged any input that does not come back as decrypted text,
            // while null or empty input gives an empty string rather than an exception.
            Assert.Equal("plain text", DesBuilder.Decrypt("plain text"));
            Assert.Equal(string.Empty, DesBuilder.Encrypt(null));
            Assert.Equal(string.Empty, DesBuilder.Decrypt(""));
            // Three bytes that cannot be decrypted give an empty array, and so does null input to
            // BytesEncrypt: callers get an empty result, not an exception.
            Assert.Empty(DesBuilder.BytesDecrypt(new byte[] { 1, 2, 3 }));
            Assert.Empty(DesBuilder.BytesEncrypt(null));
            // A key that is not 8 bytes fails inside the provider: nothing comes back, not the plain bytes.
            Assert.Empty(DesBuilder.BytesEncrypt(new byte[] { 5 }, "SHORT"));
        }

        [Fact]
        public void Cache_KeepsValuesUntilTheyExpire()
        {
            // The cache is used only through ICache. It is IDisposable, so the using block
            // releases it at the end.
            using (var cache = new Cache())
            {
                ICache icache = cache;
                // The four entries cover each expiry form: none, a 100 ms span, an absolute time
                // an hour ahead, and default(DateTime). The asserts below show default(DateTime)
                // behaves as no expiry.
                icache.Set("forever", 42);
                icache.Set("span", "soon", TimeSpan.FromMilliseconds(100));
                icache.Set("at", "later", DateTime.Now.AddHours(1));
                icache.Set("unset", "kept", default(DateTime));

                Assert.Equal(42, icache.Get<int>("forever"));
                Assert.Equal("soon", icache.Get<string>("span"));
                // Before anything expires, Size counts all four entries and returns a long.
                Assert.Equal(4L, icache.Size());
                Assert.True(icache.Contain("at"));

                // Waiting 250 ms, well past the 100 ms span, expires "span": Get then returns
                // null, Contain returns false, and Keys no longer lists it.
                Thread.Sleep(250);
                Assert.Null(icache.Get<string>("span"));
                Assert.False(icache.Contain("span"));
                Assert.Equal("later", icache.Get<string>("at"));
                Assert.Equal("kept", icache.Get<string>("unset"));
                // Keys promises no order, so it is sorted before comparing.
                Assert.Equal(new[] { "at", "forever", "unset" }, icache.Keys().OrderBy(x => x));

                // Remove reports whether the key was present: true the first time, false once it
                // is gone.
                Assert.True(icache.Remove("at"));
                Assert.False(icache.Remove("at"));
                Assert.Null(icache.Get<string>("missing"));
                // Clear empties the whole cache, so Size drops to 0.
                icache.Clear();
                Assert.Equal(0L, icache.Size());
            }
        }

        [Fact]
        public void Buffers_ReadBackTheirBytesAndHashByContent()
        {
            // The temporary file holds 16 single-byte characters, so sizes, offsets and hashes can
            // be worked out by hand.
            var path = Path.GetTempFileName();
            try
            {
                var content = Encoding.UTF8.GetBytes("0123456789abcdef");
                File.WriteAllBytes(path, content);
                // The pool and the file buffer are both disposed by these using blocks, after the
                // explicit Dispose calls further down.
                using (var cacheStream = new CacheStream())
                using (var fileBuffer = new FileBuffer(path))
                {
                    // All three CacheBuffers write their blocks into the one CacheStream pool they
                    // are given.
                    var first = new CacheBuffer(cacheStream, content);
                    var second = new CacheBuffer(cacheStream, Encoding.UTF8.GetBytes("xyz"));
                    Assert.Equal(content, first.GetBytes());
                    // A block written after a read of an earlier one does not overwrite a later one.
                    var third = new CacheBuffer(cacheStream, Encoding.UTF8.GetBytes("third"));
                    Assert.Equal("xyz", Encoding.UTF8.GetString(second.GetBytes()));
                    Assert.Equal("third", Encoding.UTF8.GetString(third.GetBytes()));
                    // Size is the byte count: 16 for the 16-character content.
                    Assert.Equal(16, first.Size);

                    // FileBuffer reads from the file on disk. ReadBytes(10, 3) takes 3 bytes
                    // starting at offset 10, which in "0123456789abcdef" are "abc".
                    Assert.Equal(16, fileBuffer.Size);
                    Assert.Equal(Encoding.UTF8.GetBytes("abc"), fileBuffer.ReadBytes(10, 3));
                    // Hashes depend only on content. The file buffer and the cache buffer holding
                    // the same 16 bytes agree on HashCode and MD5HashCode, and MD5HashCode equals
                    // the plain MD5 digest of those bytes.
                    Assert.Equal(fileBuffer.HashCode, first.HashCode);
                    Assert.Equal(fileBuffer.MD5HashCode, first.MD5HashCode);
                    Assert.Equal(System.Security.Cryptography.MD5.HashData(content), first.MD5HashCode);
                    Assert.NotEqual(first.HashCode, second.HashCode);
                    // FileBuffer refuses GetBytes. Reading at offset 16, one past the last byte,
                    // throws IndexOutOfRangeException, but offset 10 with length 10 (ending at 20,
                    // past 16) throws InvalidOperationException: the two overruns raise different
                    // exception types.
                    Assert.Throws<InvalidOperationException>(() => fileBuffer.GetBytes());
                    Assert.Throws<IndexOutOfRangeException>(() => fileBuffer.ReadBytes(16, 1));
                    Assert.Throws<InvalidOperationException>(() => fileBuffer.ReadBytes(10, 10));

                    // A ByteBuffer over the same array hashes the same way as the cached copy.
                    var byteBuffer = new ByteBuffer(content);
                    Assert.Equal(first.HashCode, byteBuffer.HashCode);
                    Assert.Equal(first.MD5HashCode, byteBuffer.MD5HashCode);
                    // CompositBuffer joins its parts in order: "xyz" (3 bytes) plus "!" (1 byte)
                    // gives Size 4. Its hash equals that of a single ByteBuffer holding "xyz!".
                    var composit = new CompositBuffer(new IBuffer[] { second, new ByteBuffer(Encoding.UTF8.GetBytes("!")) });
                    Assert.Equal(4, composit.Size);
                    Assert.Equal("xyz!", Encoding.UTF8.GetString(composit.GetBytes()));
                    Assert.Equal(new ByteBuffer(Encoding.UTF8.GetBytes("xyz!")).HashCode, composit.HashCode);

                    // The pool's storage is released once the last buffer lets go of it.
                    first.Dispose();
                    // Disposing the same buffer a second time must not throw.
                    first.Dispose();
                    third.Dispose();
                    // With first and third gone, second still holds its block, so the pool stays
                    // readable. Only when composit's disposal lets go of second does the pool
                    // close, after which second throws ObjectDisposedException.
                    Assert.True(cacheStream.CanRead);
                    composit.Dispose();
                    Assert.False(cacheStream.CanRead);
                    Assert.Throws<ObjectDisposedException>(() => second.GetBytes());
                }
                // A FileBuffer over a path that does not exist throws FileNotFoundException on
                // construction, not on its first read.
                Assert.Throws<FileNotFoundException>(() => new FileBuffer(path + ".missing"));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void BufferSaver_WritesExactlyTheBufferBytes()
        {
            // All output files go into one temporary folder, which the finally block deletes
            // recursively.
            var folder = Directory.CreateTempSubdirectory().FullName;
            try
            {
                // 2 × 1,048,576 + 12,345 = 2,109,497 bytes, a size that is not a whole number of
                // mebibytes, so saving must write the odd tail exactly. The fixed seed 7 makes the
                // content repeatable.
                var big = new byte[2 * 1024 * 1024 + 12345];
                new Random(7).NextBytes(big);
                var bigPath = Path.Combine(folder, "big.bin");
                File.WriteAllBytes(bigPath, big);

                using (var fileBuffer = new FileBuffer(bigPath))
                {
                    fileBuffer.SaveAs(Path.Combine(folder, "copy.bin"));
                    using (var stream = new MemoryStream())
                    {
                        // A byte written first checks that Save appends at the stream's current
                        // position and leaves what was already there: the expected output is 9
                        // followed by all of big.
                        stream.WriteByte(9);
                        fileBuffer.Save(stream);
                        Assert.Equal(new byte[] { 9 }.Concat(big), stream.ToArray());
                    }
                }
                // SaveAs wrote a separate file, which must match the source byte for byte.
                Assert.Equal(big, File.ReadAllBytes(Path.Combine(folder, "copy.bin")));

                // ByteBuffer, CompositBuffer and CacheBuffer are saved the same way, so each of
                // the four buffer kinds is checked to write just its own bytes.
                var small = new ByteBuffer(Encoding.UTF8.GetBytes("small"));
                small.SaveAs(Path.Combine(folder, "small.bin"));
                Assert.Equal("small", File.ReadAllText(Path.Combine(folder, "small.bin")));

                var composit = new CompositBuffer(new IBuffer[] { small, new ByteBuffer(Encoding.UTF8.GetBytes("+more")) });
                composit.SaveAs(Path.Combine(folder, "composit.bin"));
                Assert.Equal("small+more", File.ReadAllText(Path.Combine(folder, "composit.bin")));

                using (var pool = new CacheStream())
                using (var cached = new CacheBuffer(pool, Encoding.UTF8.GetBytes("cached")))
                {
                    // SaveAs runs while the pool is open, and the file is checked after both are
                    // disposed, so the saved content must not depend on the pool.
                    cached.SaveAs(Path.Combine(folder, "cached.bin"));
                }
                Assert.Equal("cached", File.ReadAllText(Path.Combine(folder, "cached.bin")));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void NotificationList_ReportsChangesAndBatchesThemUnderALock()
        {
            // Each change event is recorded as its removed and added lists. The handler is passed
            // in through the constructor.
            var calls = new List<(IList<int> removed, IList<int> added)>();
            var list = new NotificationList<int>((sender, e) => calls.Add((e.RemovedItems, e.AddedItems)));

            // Four operations raise four events. Add gives added [1] with removed null, not an
            // empty list. AddRange gives one event for both items. The indexer gives removed [1]
            // with added [10]. Remove gives removed [2].
            list.Add(1);
            list.AddRange(new[] { 2, 3 });
            list[0] = 10;
            list.Remove(2);
            Assert.Equal(new[] { 10, 3 }, list.ToArray());
            Assert.Equal(4, calls.Count);
            Assert.Null(calls[0].removed);
            Assert.Equal(new[] { 1 }, calls[0].added);
            Assert.Equal(new[] { 2, 3 }, calls[1].added);
            Assert.Equal(new[] { 1 }, calls[2].removed);
            Assert.Equal(new[] { 10 }, calls[2].added);
            Assert.Equal(new[] { 2 }, calls[3].removed);

            calls.Clear();
            // Nested LockOnCollectionChanged scopes hold back every event until the outermost
            // scope is disposed, so nothing is recorded during the four changes inside.
            using (list.LockOnCollectionChanged())
            {
                list.Add(4);
                using (list.LockOnCollectionChanged())
                {
                    list.Add(5);
                    list.Remove(10);
                }
                list.Remove(4);
                Assert.Empty(calls);
            }
            // Added then removed inside the batch cancels out: only the net change arrives.
            Assert.Single(calls);
            // Of the batched changes, 10 was removed and 5 added, while 4 was both added and
            // removed and so appears in neither list.
            Assert.Equal(new[] { 10 }, calls[0].removed);
            Assert.Equal(new[] { 5 }, calls[0].added);

            // The INotificationList view gives read access to the same items, now [3, 5].
            INotificationList<int> view = list;
            Assert.Equal(3, view[0]);
            Assert.False(view.IsEmpty);
            Assert.Equal(2, view.Count);
            // RemoveAt past the end throws ArgumentOutOfRangeException, and so does the
            // constructor when its second argument is -1.
            Assert.Throws<ArgumentOutOfRangeException>(() => list.RemoveAt(5));
            Assert.Throws<ArgumentOutOfRangeException>(() => new NotificationList<int>(null, -1));
        }
    }
}
