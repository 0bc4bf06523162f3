/*
 * Write-only stream that gathers all written bytes into one growing array; reading, seeking,
 * flushing and setting the length throw NotSupportedException, and Position always reports the
 * current length. ReleaseBuffer hands the array out and resets the stream, which lets
 * TypeInfoContainer reuse one instance for several saved objects.
 */
using System;
using System.IO;
using Siemens.Welrator.Lang.PLInterface.DOLExternal;
using Siemens.Welrator.Lang.UmACInterface.DOLExternal;

namespace Siemens.Welrator.Lang.BlockInterface.Compile.OMSp
{
	internal sealed class TypeInfoWriteStream : Stream
	{
		private byte[] m_Buffer;

		public override bool CanRead
		{
			get { return false; }
		}

		public override bool CanSeek
		{
			get { return false; }
		}

		public override bool CanWrite
		{
			get { return true; }
		}

		public override long Length
		{
			get { return m_Buffer != null ? m_Buffer.Length : 0; }
		}

		public override long Position
		{
			get { return Length; }
			set { throw new NotSupportedException(); }
		}

		public override void Flush()
		{
			throw new NotSupportedException();
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			throw new NotSupportedException();
		}

		public override void SetLength(long value)
		{
			throw new NotSupportedException();
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Each call allocates a new array of old length plus count and copies both parts in, e.g.
		/// writes of 4 then 6 bytes give a 10-byte array; a zero-count first write leaves an empty
		/// array rather than null.
		/// </summary>
		public override void Write(byte[] srcBuffer, int srcOffset, int count)
		{
			if (count < 0) { throw new OMSPException("Invalid arguments"); }

			int len = 0;
			if (m_Buffer == null)
			{
				m_Buffer = new byte[count];
			}
			else
			{
				len = m_Buffer.Length;
				byte[] buffer = new byte[len + count];
				m_Buffer.CopyTo(buffer, 0);
				m_Buffer = buffer;
			}
			Buffer.BlockCopy(srcBuffer, srcOffset, m_Buffer, len, count);
		}

		/// <summary>
		/// Returns null when nothing was written since the last release.
		/// </summary>
		public byte[] ReleaseBuffer()
		{
			byte[] result = m_Buffer;
			m_Buffer = null;
			return result;
		}
	}
}
