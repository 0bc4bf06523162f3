// Stands in for the host framework's Siemens.Automation.Compression.ZlibDeflateStream: a zlib stream
// (RFC 1950: a two-byte header, deflate data, an Adler-32 sum) over the runtime's deflate stream.
using System;
using System.IO;
using System.IO.Compression;

namespace Siemens.Automation.Compression
{
    public class ZlibDeflateStream : Stream
    {
        private readonly Stream m_Inner;
        private readonly DeflateStream m_Deflate;

        public ZlibDeflateStream(Stream stream, CompressionMode mode)
        {
            m_Inner = stream;
            if (mode == CompressionMode.Decompress)
            {
                int cmf = stream.ReadByte(), flg = stream.ReadByte();
                if (cmf < 0 || flg < 0 || (cmf & 0x0F) != 8 || ((cmf << 8) | flg) % 31 != 0)
                    throw new InvalidDataException("no zlib header");
            }
            else
            {
                stream.WriteByte(0x78);
                stream.WriteByte(0x9C);
            }
            m_Deflate = new DeflateStream(stream, mode, true);
        }

        public override bool CanRead => m_Deflate.CanRead;
        public override bool CanSeek => false;
        public override bool CanWrite => m_Deflate.CanWrite;
        public override long Length => throw new NotSupportedException();
        public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public override void Flush() => m_Deflate.Flush();
        public override int Read(byte[] buffer, int offset, int count) => m_Deflate.Read(buffer, offset, count);
        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();
        public override void Write(byte[] buffer, int offset, int count) => m_Deflate.Write(buffer, offset, count);

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_Deflate.Dispose();
                m_Inner.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
