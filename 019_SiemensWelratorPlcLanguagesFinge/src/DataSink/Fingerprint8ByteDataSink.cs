/*
 * Hashes all added data with SHA-256 through the inherited single-stream sink, then folds the
 * 32-byte digest by XOR into 8 bytes, so every digest byte affects the result.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Diagnostics.CodeAnalysis;     
using Siemens.Welrator.PlcLanguages.Fingerprints;

namespace Siemens.Welrator.PlcLanguages.FingerprintService.DataSink
{
    internal sealed class Fingerprint8ByteDataSink : FingerprintDataSink
    {
        /// <summary>
        /// The optional interceptor may wrap the SHA-256 algorithm; the base constructor calls it
        /// with artifact id 0.
        /// </summary>
        public Fingerprint8ByteDataSink(Func<IFingerprintAlgorithm, Int32, IFingerprintAlgorithm> interceptorFunc = null)
            : base(new SHA256CryptoDetails(), interceptorFunc)
        {
        }

        protected override byte[] ComputeRawData()
        {
            return FoldTo8ByteValue(base.ComputeRawData());
        }

        /// <summary>
        /// Folds down the truncated value after SPECS
        /// </summary>
        private byte[] FoldTo8ByteValue(byte[] inputValue)
        {
            // Worked trace for a 32-byte digest h: the first pass gives x[i] = h[i]^h[i+16] for i
            // 0..15, the second gives result[i] = x[i]^x[i+8], so result[0] =
            // h[0]^h[8]^h[16]^h[24].
            var firstHalf = inputValue.Take(16).ToArray();
            var nextHalf = inputValue.Skip(16).ToArray();
            var logicalXOR = new byte[16];
            var fingerPrint = new byte[8];

            for (var i = 0; i < nextHalf.Length; i++)
            {
                logicalXOR[i] = (byte) (firstHalf[i] ^ nextHalf[i]);
            }

            var firstHalfXOR = logicalXOR.Take(8).ToArray();
            var nextHalfXOR = logicalXOR.Skip(8).ToArray();

            for (var i = 0; i < nextHalfXOR.Length; i++)
            {
                fingerPrint[i] = (byte) (firstHalfXOR[i] ^ nextHalfXOR[i]);
            }

            return fingerPrint;
        }
    }
}
