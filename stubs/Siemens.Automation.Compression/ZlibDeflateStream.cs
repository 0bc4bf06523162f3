// Stands in for the host framework's Siemens.Automation.Compression.ZlibDeflateStream: a zlib stream
// (RFC 1950: a two-byte header, an optional preset-dictionary id, deflate data, an Adler-32 sum) over the runtime's
// deflate stream.
using System;
using System.IO;
using System.IO.Compression;

namespace Siemens.Automation.Compression
{
    public class ZlibDeflateStream : Stream
    {
        private const uint c_AdlerModulus = 65521;

        private readonly Stream m_Inner;
        private readonly DeflateStream m_Deflate;
        private readonly bool m_Compress;
        private readonly bool m_LeaveOpen;
        private bool m_Disposed;

        // Adler-32 sum of the uncompressed bytes written (compression only), written after the deflate data.
        private uint m_AdlerA = 1;
        private uint m_AdlerB;

        public ZlibDeflateStream(Stream stream, CompressionMode mode)
            : this(stream, mode, null, null, false)
        {
        }

        /// <summary>The stream the compressed data is read from or written to.</summary>
        public Stream BaseStream => m_Inner;

        /// <summary>A zlib stream without dictionary that leaves the underlying stream open where asked.</summary>
        public ZlibDeflateStream(Stream stream, CompressionMode mode, bool leaveOpen)
            : this(stream, mode, null, null, leaveOpen)
        {
        }

        /// <summary>
        /// A zlib stream with a preset dictionary (none where null). Compressing writes the dictionary's id into the
        /// header; the deflate data the runtime writes refers to no dictionary bytes, which any zlib reader given the
        /// dictionary accepts. Decompressing checks the header's dictionary id; data that refers back into the
        /// dictionary itself cannot be read by the runtime's deflate stream and fails with InvalidDataException.
        /// </summary>
        public ZlibDeflateStream(Stream stream, CompressionMode mode, ZlibDeflateDictionary dictionary)
            : this(stream, mode, dictionary, null, false)
        {
        }

        /// <summary>As above, with a compression level (the runtime compresses at its optimal level).</summary>
        public ZlibDeflateStream(Stream stream, CompressionMode mode, ZlibDeflateDictionary dictionary, CompressionLevel level)
            : this(stream, mode, dictionary, level, false)
        {
        }

        private ZlibDeflateStream(Stream stream, CompressionMode mode, ZlibDeflateDictionary dictionary, CompressionLevel level, bool leaveOpen)
        {
            m_Inner = stream ?? throw new ArgumentNullException(nameof(stream));
            m_LeaveOpen = leaveOpen;
            m_Compress = mode == CompressionMode.Compress;
            if (!m_Compress)
            {
                int cmf = stream.ReadByte(), flg = stream.ReadByte();
                if (cmf < 0 || flg < 0 || (cmf & 0x0F) != 8 || ((cmf << 8) | flg) % 31 != 0)
                    throw new InvalidDataException("no zlib header");
                if ((flg & 0x20) != 0)
                {
                    uint dictId = 0;
                    for (int i = 0; i < 4; i++)
                    {
                        int value = stream.ReadByte();
                        if (value < 0)
                            throw new InvalidDataException("the zlib header ends inside the dictionary id");
                        dictId = (dictId << 8) | (uint)value;
                    }
                    if (dictionary == null || dictionary.Adler32 != dictId)
                        throw new InvalidDataException("the zlib data needs a dictionary that was not given");
                }
            }
            else
            {
                // CMF 0x78: deflate with a 32K window. FLG: level 2, FDICT where a dictionary is given, and the check
                // bits that make CMF*256+FLG a multiple of 31 (0x78 0x9C without dictionary).
                const int cmf = 0x78;
                int flg = dictionary == null ? 0x80 : 0xA0;
                flg |= (31 - ((cmf << 8) | flg) % 31) % 31;
                stream.WriteByte(cmf);
                stream.WriteByte((byte)flg);
                if (dictionary != null)
                {
                    WriteBigEndian(stream, dictionary.Adler32);
                }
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

        public override void Write(byte[] buffer, int offset, int count)
        {
            m_Deflate.Write(buffer, offset, count);
            for (int i = offset; i < offset + count; i++)
            {
                m_AdlerA = (m_AdlerA + buffer[i]) % c_AdlerModulus;
                m_AdlerB = (m_AdlerB + m_AdlerA) % c_AdlerModulus;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && !m_Disposed)
            {
                m_Disposed = true;
                // Closing the deflate stream writes its final block; the zlib trailer (Adler-32 of the data) follows.
                m_Deflate.Dispose();
                if (m_Compress)
                {
                    WriteBigEndian(m_Inner, (m_AdlerB << 16) | m_AdlerA);
                }
                if (!m_LeaveOpen)
                {
                    m_Inner.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private static void WriteBigEndian(Stream stream, uint value)
        {
            stream.WriteByte((byte)(value >> 24));
            stream.WriteByte((byte)(value >> 16));
            stream.WriteByte((byte)(value >> 8));
            stream.WriteByte((byte)value);
        }
    }
}
