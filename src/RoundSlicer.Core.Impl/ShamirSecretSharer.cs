/*
 * Splits a file into parts, any threshold-many of which rebuild it, by evaluating a random
 * polynomial for each byte position whose constant term is the input byte, in GF(2^8) built from
 * the log and exp tables. Split draws fresh coefficients for each 64 KiB block and writes part i's
 * share at x = i + 1. Join keeps distinct x values up to the threshold, computes Lagrange factors
 * at zero and XORs the weighted shares back together. Both check cancellation and report progress
 * once per block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace RoundSlicer.Core.Impl {
    /// <summary>
    /// Shamir's threshold secret sharing over GF(2^8), byte by byte.
    /// Each part holds its x and the threshold, then one byte per input byte.
    /// </summary>
    public class ShamirSecretSharer : SecretSharer {
        private const int BlockSize = 1 << 16;

        /// <summary>
        /// The exp table is doubled to 510 entries, so a sum of two logs (at most 508) or log a +
        /// 255 - log b (at most 509) indexes it without a modulo.
        /// </summary>
        private static readonly byte[] s_exp = new byte[510];
        private static readonly byte[] s_log = new byte[256];

        /// <summary>
        /// Walks the powers of 3, using v ^ (v &lt;&lt; 1) as multiplication by 3 and reducing by
        /// the AES polynomial 0x11B whenever bit 8 is set; this gives exp 1, 3, 5, 15, and so on,
        /// covering all 255 nonzero bytes. s_log[0] stays unset, which is why Multiply tests both
        /// operands for zero and Divide tests its dividend.
        /// </summary>
        static ShamirSecretSharer() {
            int v = 1;
            for (int i = 0; i < 255; i++) {
                s_exp[i] = s_exp[i + 255] = (byte)v;
                s_log[v] = (byte)i;
                v ^= v << 1;
                if ((v & 0x100) != 0)
                    v ^= 0x11B;
            }
        }

        public ShamirSecretSharer()
            : base("default") {
        }

        private static byte Multiply(byte a, byte b) {
            return a == 0 || b == 0 ? (byte)0 : s_exp[s_log[a] + s_log[b]];
        }

        /// <summary>
        /// Computes a / b as exp(log a - log b), adding 255 so the index never goes negative; b
        /// must be nonzero.
        /// </summary>
        private static byte Divide(byte a, byte b) {
            return a == 0 ? (byte)0 : s_exp[s_log[a] + 255 - s_log[b]];
        }

        public override void Split(IList<string> outPaths, string inPath, int threshold) {
            Reset();
            var outStreams = new List<FileStream>();
            try {
                using (var input = new FileStream(inPath, FileMode.Open, FileAccess.Read))
                using (var random = RandomNumberGenerator.Create()) {
                    DataSize = input.Length;
                    for (int i = 0; i < outPaths.Count; i++) {
                        outStreams.Add(new FileStream(outPaths[i], FileMode.Create, FileAccess.Write));
                        // The header starts with x = i + 1, so no part gets x = 0, where the
                        // polynomial equals the secret byte itself; the threshold follows for Join
                        // to read back.
                        outStreams[i].WriteByte((byte)(i + 1));
                        outStreams[i].WriteByte((byte)threshold);
                    }

                    var secret = new byte[BlockSize];
                    // Holds threshold - 1 random coefficients per byte position, laid out as one
                    // BlockSize run per degree; with threshold 1 it is empty and every share
                    // equals the input.
                    var coefficients = new byte[BlockSize * (threshold - 1)];
                    var share = new byte[BlockSize];
                    int read;
                    while ((read = input.Read(secret, 0, BlockSize)) > 0) {
                        if (Cancelled)
                            throw new CancelledException();
                        // Fresh coefficients for each block mean byte positions in different
                        // blocks use independent polynomials.
                        random.GetBytes(coefficients);
                        for (int i = 0; i < outStreams.Count; i++) {
                            var x = (byte)(i + 1);
                            for (int n = 0; n < read; n++) {
                                byte y = 0;
                                // Horner's rule over coefficients[d * BlockSize + n]; with
                                // threshold 3 it gives y = c1·x ^ c0, so the share is c1·x² ^ c0·x
                                // ^ secret, since addition in GF(2^8) is XOR.
                                for (int d = threshold - 2; d >= 0; d--)
                                    y = (byte)(Multiply(y, x) ^ coefficients[d * BlockSize + n]);
                                share[n] = (byte)(Multiply(y, x) ^ secret[n]);
                            }
                            outStreams[i].Write(share, 0, read);
                        }
                        // Progress counts input bytes once per block, whatever the number of
                        // parts.
                        IncreaseCountAndFireSplittingEvent(read);
                    }
                    // Only a non-empty input gets the closing event; an empty file leaves parts
                    // that hold just the two header bytes.
                    if (DataSize > 0)
                        FireSplittingEvent();
                }
            }
            finally {
                // Closes every part opened so far, even when opening a later one or cancellation
                // throws; the part files stay on disk.
                foreach (var stream in outStreams)
                    stream.Dispose();
            }
        }

        public override void Join(string outPath, IList<string> inPaths) {
            Reset();
            var inStreams = new List<FileStream>();
            try {
                var xs = new List<byte>();
                int threshold = 0;
                // Each part's two-byte header is read here; threshold ends up as the value from
                // the last part read.
                foreach (var inPath in inPaths) {
                    var stream = new FileStream(inPath, FileMode.Open, FileAccess.Read);
                    inStreams.Add(stream);
                    var x = (byte)stream.ReadByte();
                    threshold = stream.ReadByte();
                    // A part is kept only while fewer than threshold x values are held and its x
                    // is new: parts with x = 5, 2, 2, 4 from a threshold-3 split keep 5, 2 and 4,
                    // and the repeated 2 is closed.
                    if (xs.Count < threshold && !xs.Contains(x)) {
                        xs.Add(x);
                    }
                    else {
                        inStreams.Remove(stream);
                        stream.Dispose();
                    }
                }
                // Checked before the output file is opened, so too few distinct parts leave no
                // output behind.
                if (xs.Count == 0 || xs.Count < threshold)
                    throw new InvalidDataException(string.Format(Properties.Resources.Message_MorePartsRequired, threshold, xs.Count));

                // Lagrange basis at zero: factor j is the product, over the other kept x values,
                // of xm / (xm ^ xj), and distinct x values keep every divisor nonzero. For xs =
                // {1, 2}, factor 0 is 2/3 and factor 1 is 1/3.
                var factors = xs.Select((xj, j) => xs.Where((xm, m) => m != j)
                    .Aggregate((byte)1, (f, xm) => Multiply(f, Divide(xm, (byte)(xm ^ xj))))).ToArray();

                // The size leaves out the two header bytes and is taken from the first kept part.
                DataSize = inStreams[0].Length - 2;
                using (var output = new FileStream(outPath, FileMode.Create, FileAccess.Write)) {
                    var share = new byte[BlockSize];
                    var secret = new byte[BlockSize];
                    int read;
                    // The first kept part drives the loop; the buffer is reused, and each other
                    // part's block is read into it only after the previous block has been folded
                    // into secret.
                    while ((read = inStreams[0].Read(share, 0, BlockSize)) > 0) {
                        if (Cancelled)
                            throw new CancelledException();
                        // Resets secret to zero, the XOR identity, before summing factor times
                        // share for each part.
                        Array.Clear(secret, 0, read);
                        for (int j = 0; j < inStreams.Count; j++) {
                            if (j > 0)
                                inStreams[j].Read(share, 0, read);
                            for (int n = 0; n < read; n++)
                                secret[n] ^= Multiply(factors[j], share[n]);
                        }
                        output.Write(secret, 0, read);
                        IncreaseCountAndFireJoiningEvent(read);
                    }
                }
                if (DataSize > 0)
                    FireJoiningEvent();
            }
            finally {
                // Closes the kept streams; dropped parts were already closed when they were
                // dropped.
                foreach (var stream in inStreams)
                    stream.Dispose();
            }
        }
    }
}
