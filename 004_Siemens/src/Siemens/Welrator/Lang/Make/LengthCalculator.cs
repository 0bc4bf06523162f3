using System;
using System.IO;

namespace Siemens.Welrator.Lang.Make
{
    /// <summary>
    /// A write-only stream that passes what is written on to its inner stream and counts the bytes.
    /// </summary>
    internal class LengthCalculator : Stream
    {
        private readonly Stream m_Inner;

        public LengthCalculator(Stream inner)
        {
            m_Inner = inner ?? throw new ArgumentNullException(nameof(inner));
        }

        /// <summary>
        /// The number of bytes written so far.
        /// </summary>
        public ulong CountOfWrittenBytes { get; private set; }

        public override bool CanRead => false;

        public override bool CanSeek => false;

        public override bool CanWrite => true;

        public override long Length => (long)CountOfWrittenBytes;

        public override long Position
        {
            get { return (long)CountOfWrittenBytes; }
            set { throw new NotSupportedException(); }
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            m_Inner.Write(buffer, offset, count);
            CountOfWrittenBytes += (ulong)count;
        }

        public override void Flush() => m_Inner.Flush();

        public override int Read(byte[] buffer, int offset, int count) => throw new NotSupportedException();

        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();

        public override void SetLength(long value) => throw new NotSupportedException();
    }
}
