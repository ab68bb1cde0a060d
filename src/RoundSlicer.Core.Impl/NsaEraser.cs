/*
 * Overwrites a file in place in 1 MiB blocks, pass after pass, and then deletes it; progress
 * counts the bytes written over all passes, and cancellation is checked before each block.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace RoundSlicer.Core.Impl {
    /// <summary>
    /// Erases a file by overwriting it with two passes of random data and one of zeros, then deleting it.
    /// </summary>
    public class NsaEraser : Eraser {
        private const int BlockSize = 1 << 20;
        private const int PassCount = 3;

        public NsaEraser()
            : base("nsa") {
        }

        public override void Erase(string path) {
            Reset();
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Write))
            using (var random = RandomNumberGenerator.Create()) {
                long length = stream.Length;
                // The progress total spans all three passes, so a 5000-byte file gives 15000.
                DataSize = length * PassCount;
                var block = new byte[BlockSize];
                for (int pass = 0; pass < PassCount; pass++) {
                    stream.Position = 0;
                    for (long position = 0; position < length; position += BlockSize) {
                        if (Cancelled)
                            throw new CancelledException();
                        // The last block of a pass is cut short so the file keeps its length: for
                        // 1 MiB plus 100 bytes, the second write of each pass is 100 bytes.
                        int count = (int)Math.Min(BlockSize, length - position);
                        if (pass < PassCount - 1)
                            random.GetBytes(block);
                        else
                            Array.Clear(block, 0, BlockSize);
                        stream.Write(block, 0, count);
                        IncreaseCountAndFireErasingEvent(count);
                    }
                    // Flush(true) pushes the pass through to the disk before the next pass
                    // overwrites the same bytes.
                    stream.Flush(true);
                }
            }
            // Reached only after every pass has finished; a cancelled erase throws first and
            // leaves the file in place.
            File.Delete(path);
            if (DataSize > 0)
                FireErasingEvent();
        }
    }
}
