using System;
using System.Collections.Generic;
using System.IO;

namespace Siemens.Welrator.Lang.Make
{
    /// <summary>
    /// A write-only stream that hands every write on to all of its streams, in their order
    /// (one write fans out to the core, simulator and virtual controller code).
    /// </summary>
    internal class CompositeStream : Stream
    {
        private readonly IList<Stream> m_Streams;
        private long m_Length;

        public CompositeStream(IList<Stream> streams)
        {
            m_Streams = streams ?? throw new ArgumentNullException(nameof(streams));
        }

        public override bool CanRead => false;

        public override bool CanSeek => false;

        public override bool CanWrite => true;

        public override long Length => m_Length;

        public override long Position
        {
            get { return m_Length; }
            set { throw new NotSupportedException(); }
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            foreach (Stream stream in m_Streams)
            {
                stream.Write(buffer, offset, count);
            }
            m_Length += count;
        }

        public override void Flush()
        {
            foreach (Stream stream in m_Streams)
            {
                stream.Flush();
            }
        }

        public override int Read(byte[] buffer, int offset, int count) => throw new NotSupportedException();

        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();

        public override void SetLength(long value) => throw new NotSupportedException();
    }
}
