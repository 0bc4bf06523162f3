/*
 * Presents an array of streams as one forward-only, read-only stream. Bytes come from the current
 * stream until it reports 0; then the next non-null entry is rewound to its start and reading
 * continues. The only state is the index into the array. Seeking, writing, Length and Position all
 * throw.
 */
using System;
using System.IO;

namespace Siemens.Welrator.PlcLanguages.FingerprintService.Support
{
    /// <summary>
    /// This stream combines several stream to be read sequentially.
    /// </summary>
    class CombinedStreamReader : Stream
    {
        /// <summary>
        /// Rewinds the first stream so reading starts at its beginning. A null first entry is
        /// skipped by Read, and an empty array makes Read return 0.
        /// </summary>
        public CombinedStreamReader(Stream[] streamsToCombine)
        {
            if (streamsToCombine == null)
            {
                throw new ArgumentNullException(nameof(streamsToCombine), "The parameter must not be null!");
            }

            m_StreamsToCombine = streamsToCombine;
            m_CurrentIndexOfStream = 0;
            Stream initialStream = m_CurrentIndexOfStream < m_StreamsToCombine.Length ? m_StreamsToCombine[m_CurrentIndexOfStream] : null;
            if (initialStream != null)
            {
                initialStream.Seek(0, SeekOrigin.Begin);
            }
        }

        public override bool CanRead
        {
            get { return true; }
        }

        public override bool CanSeek
        {
            get { return false; }
        }

        public override bool CanWrite
        {
            get { return false; }
        }

        public override void Flush()
        {
            // this class is used solely for Reading!
        }

        public override long Length
        {
            get { throw new NotImplementedException("This is a non-seekable and read-only stream!"); }
        }

        public override long Position
        {
            get { throw new NotImplementedException("This is a non-seekable and read-only stream!"); }
            set { throw new NotImplementedException("This is a non-seekable and read-only stream!"); }
        }

        /// <summary>
        /// One call returns bytes from a single inner stream and never spans a boundary. For
        /// example, with streams of 3 and 5 bytes, Read with count 10 returns 3, then 5, then 0.
        /// </summary>
        public override int Read(byte[] buffer, int offset, int count)
        {
            Stream streamToReadFrom = GetCurrentStreamToReadFrom() ?? SelectNextStreamToReadFrom();
            while (streamToReadFrom != null)
            {
                int numberOfBytesRead = streamToReadFrom.Read(buffer, offset, count);
                if (numberOfBytesRead != 0)
                {
                    return numberOfBytesRead;
                }
                streamToReadFrom = SelectNextStreamToReadFrom();
            }
            return 0;
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            throw new NotImplementedException("This is a non-seekable and read-only stream!");
        }

        public override void SetLength(long value)
        {
            throw new NotImplementedException("This is a non-seekable and read-only stream!");
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            throw new NotImplementedException("This is a non-seekable and read-only stream!");
        }

        private Stream GetCurrentStreamToReadFrom()
        {
            if (m_CurrentIndexOfStream >= m_StreamsToCombine.Length)
            {
                return null;
            }
            return m_StreamsToCombine[m_CurrentIndexOfStream];
        }

        /// <summary>
        /// Advances the index at least once and skips null entries. Once the index reaches the
        /// array length, both helpers return null for good.
        /// </summary>
        private Stream SelectNextStreamToReadFrom()
        {
            if (m_CurrentIndexOfStream >= m_StreamsToCombine.Length)
            {
                return null;
            }
            Stream streamToReadFrom = null;

            while (streamToReadFrom == null)
            {
                if (m_CurrentIndexOfStream >= m_StreamsToCombine.Length)
                {
                    return null;
                }
                ++m_CurrentIndexOfStream;
                streamToReadFrom = m_CurrentIndexOfStream < m_StreamsToCombine.Length ? m_StreamsToCombine[m_CurrentIndexOfStream] : null;
            }
            // Every inner stream must support Seek. A stream already read elsewhere starts again
            // from position 0.
            streamToReadFrom.Seek(0, SeekOrigin.Begin);
            return streamToReadFrom;
        }

        private readonly Stream[] m_StreamsToCombine;

        /// <summary>
        /// Equals the array length once all streams are exhausted.
        /// </summary>
        private int m_CurrentIndexOfStream;
    }
}
