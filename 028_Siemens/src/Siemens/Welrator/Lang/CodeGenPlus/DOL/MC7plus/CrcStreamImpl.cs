namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.MC7plus
{
    using System;
    using System.IO;
    using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;
    using Siemens.Welrator.Lang.MC7plus.Utilities;

    /// <summary>
    /// Passes what is written on to its output and keeps the CRC-32 of it, continued from the start
    /// value. Like the CSI stream it is write-only.
    /// </summary>
    internal class CrcStreamImpl : CrcStream
    {
        private readonly Stream m_Output;
        private uint m_Crc;

        public CrcStreamImpl(Stream output, uint startValue)
        {
            m_Output = output;
            m_Crc = startValue;
        }

        public override uint Crc
        {
            get { return m_Crc; }
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            m_Output.Write(buffer, offset, count);
            m_Crc = Crc32.Update(m_Crc, buffer, offset, count);
        }

        public override void Flush()
        {
            m_Output.Flush();
        }

        public override bool CanWrite
        {
            get { return true; }
        }

        public override bool CanRead
        {
            get { return false; }
        }

        public override bool CanSeek
        {
            get { return false; }
        }

        public override long Length
        {
            get { throw new NotSupportedException("Write only stream"); }
        }

        public override long Position
        {
            get { throw new NotSupportedException("Write only stream"); }
            set { throw new NotSupportedException("Write only stream"); }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            throw new NotSupportedException("Write only stream");
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotSupportedException("Write only stream");
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException("Write only stream");
        }
    }
}
