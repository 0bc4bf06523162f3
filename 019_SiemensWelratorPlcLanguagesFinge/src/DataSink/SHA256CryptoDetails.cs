/*
 * Computes a SHA-256 hash of everything written to its stream: writes pass through a CryptoStream
 * into Stream.Null, so only the hash state is kept. Reading the hash finalizes and disposes the
 * instance, so it can be read once.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Security.Cryptography;

namespace Siemens.Welrator.PlcLanguages.FingerprintService.DataSink
{
    internal sealed class SHA256CryptoDetails : IFingerprintAlgorithm
    {
        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "The IDisposable will be executed as part of the Hash property")]
        internal SHA256CryptoDetails()
        {
            m_HashAlg = new SHA256CryptoServiceProvider();
            m_CryptoStream = new CryptoStream(Stream.Null, m_HashAlg, CryptoStreamMode.Write);
        }

        #region IFingerprintAlgorithm Members

        Stream IFingerprintAlgorithm.Stream => Stream;

        Byte[] IFingerprintAlgorithm.ComputeHash()
        {
            return Hash;
        }

        #endregion

        internal Stream Stream => m_CryptoStream;

        internal Byte[] Hash
        {
            get
            {
                // FlushFinalBlock finishes the transform; HashAlgorithm.Hash is only available
                // after that.
                m_CryptoStream.Flush();
                m_CryptoStream.FlushFinalBlock();
                try
                {
                    return m_HashAlg.Hash;
                }
                finally
                {
                    // Disposal runs after the value is read; the fields are then null, so a second
                    // read or further writes fail.
                    Dispose();
                }
            }
        }

        void IDisposable.Dispose()
        {
            Dispose();
        }

        private void Dispose()
        {
            // The null checks let this run again after Hash or an earlier Dispose without touching
            // released objects.
            if (m_CryptoStream != null)
            {
                m_CryptoStream.Dispose();
                m_CryptoStream = null;
            }
            if (m_HashAlg != null)
            {
                m_HashAlg.Dispose();
                m_HashAlg = null;
            }
        }

        private CryptoStream m_CryptoStream;
        private HashAlgorithm m_HashAlg;
    }
}
