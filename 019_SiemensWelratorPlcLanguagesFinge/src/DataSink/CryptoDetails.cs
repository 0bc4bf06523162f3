using System;
using System.IO;
using System.Security.Cryptography;

namespace Siemens.Welrator.PlcLanguages.FingerprintService.DataSink
{
    /// <summary>
    /// The default fingerprint algorithm: data written to Stream is hashed (SHA-256) and not stored. The init callback
    /// runs once, just before the first data is written, so a sink can put its own leading data into the stream;
    /// HasContent tells whether anything was written.
    /// </summary>
    internal sealed class CryptoDetails : IFingerprintAlgorithm
    {
        internal CryptoDetails(Action initStream)
        {
            m_InitStream = initStream;
            // Guess: the same hash as the 8-byte data sink's SHA256CryptoDetails.
            m_HashAlg = new SHA256CryptoServiceProvider();
            m_CryptoStream = new CryptoStream(Stream.Null, m_HashAlg, CryptoStreamMode.Write);
            m_Stream = new WriteThroughStream(this);
        }

        Stream IFingerprintAlgorithm.Stream => Stream;

        Byte[] IFingerprintAlgorithm.ComputeHash()
        {
            return Hash;
        }

        internal Stream Stream => m_Stream;

        internal bool HasContent { get; private set; }

        /// <summary>
        /// One-shot, as with SHA256CryptoDetails: reading Hash finalizes the stream and disposes the algorithm.
        /// </summary>
        internal Byte[] Hash
        {
            get
            {
                m_CryptoStream.FlushFinalBlock();
                try
                {
                    return m_HashAlg.Hash;
                }
                finally
                {
                    Dispose();
                }
            }
        }

        public void Dispose()
        {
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

        private void Write(byte[] buffer, int offset, int count)
        {
            if (!m_Initialized)
            {
                // Set first: the callback writes through this same stream.
                m_Initialized = true;
                m_InitStream?.Invoke();
            }
            if (count > 0)
            {
                HasContent = true;
            }
            m_CryptoStream.Write(buffer, offset, count);
        }

        /// <summary>
        /// The writable stream handed out as Stream; it runs the init callback before the first write.
        /// </summary>
        private sealed class WriteThroughStream : Stream
        {
            internal WriteThroughStream(CryptoDetails owner)
            {
                m_Owner = owner;
            }

            public override bool CanRead => false;
            public override bool CanSeek => false;
            public override bool CanWrite => true;
            public override long Length => throw new NotSupportedException();
            public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }

            public override void Flush()
            {
                m_Owner.m_CryptoStream?.Flush();
            }

            public override void Write(byte[] buffer, int offset, int count)
            {
                m_Owner.Write(buffer, offset, count);
            }

            public override int Read(byte[] buffer, int offset, int count) => throw new NotSupportedException();
            public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
            public override void SetLength(long value) => throw new NotSupportedException();

            private readonly CryptoDetails m_Owner;
        }

        private readonly Action m_InitStream;
        private readonly Stream m_Stream;
        private bool m_Initialized;
        private CryptoStream m_CryptoStream;
        private HashAlgorithm m_HashAlg;
    }
}
