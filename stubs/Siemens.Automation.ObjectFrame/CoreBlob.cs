// Stands in for the host framework's object frame: a block of bytes as an attribute value, stored and
// handed out as a copy.
using System;

namespace Siemens.Automation.ObjectFrame
{
    [Serializable]
    public class CoreBlob : ICloneable
    {
        byte[] m_Data;

        public CoreBlob()
            : this(new byte[0])
        {
        }

        public CoreBlob(byte[] data)
        {
            m_Data = (byte[])data.Clone();
        }

        public long Length => m_Data.Length;

        /// <summary>A stream that reads the blob's data.</summary>
        public System.IO.Stream GetStream()
        {
            return new System.IO.MemoryStream(ReadToArray(), false);
        }

        /// <summary>
        /// A stream over the blob's data: to read it (any access but Write), or, with FileAccess.Write, an empty stream whose
        /// bytes replace the blob's data when it is flushed or closed; with FileAccess.ReadWrite a stream holding the data, written
        /// back when it is closed.
        /// </summary>
        public System.IO.Stream GetStream(BlobMode mode, System.IO.FileAccess access)
        {
            if (access == System.IO.FileAccess.ReadWrite)
            {
                var stream = new WriteBackStream(this);
                stream.Write(m_Data, 0, m_Data.Length);
                stream.Position = 0;
                return stream;
            }
            return access == System.IO.FileAccess.Write ? new WriteBackStream(this) : GetStream();
        }

        /// <summary>A stream to read the blob's data, to replace it in <see cref="BlobMode.Write"/> (or WRITE, WriteOnly), or holding it to be written in <see cref="BlobMode.ReadWrite"/>.</summary>
        public System.IO.Stream GetStream(BlobMode mode)
        {
            if (mode == BlobMode.ReadWrite)
                return GetStream(mode, System.IO.FileAccess.ReadWrite);
            bool write = mode == BlobMode.Write || mode == BlobMode.WRITE || mode == BlobMode.WriteOnly;
            return GetStream(mode, write ? System.IO.FileAccess.Write : System.IO.FileAccess.Read);
        }

        /// <summary>Sets the number of bytes: added bytes are zero, a shorter blob loses its last ones.</summary>
        public void SetLength(long length)
        {
            var data = new byte[length];
            Array.Copy(m_Data, data, Math.Min(length, m_Data.Length));
            m_Data = data;
        }

        /// <summary>Replaces the blob's data with the rest of the stream.</summary>
        public void WriteFromStream(System.IO.Stream stream)
        {
            using (var copy = new System.IO.MemoryStream())
            {
                stream.CopyTo(copy);
                SetData(copy.ToArray());
            }
        }

        private sealed class WriteBackStream : System.IO.MemoryStream
        {
            private readonly CoreBlob m_Blob;

            internal WriteBackStream(CoreBlob blob)
            {
                m_Blob = blob;
            }

            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    m_Blob.SetData(ToArray());
                }
                base.Dispose(disposing);
            }

            /// <summary>A writer that leaves its stream open (an XmlWriter's default) hands the bytes on when it flushes.</summary>
            public override void Flush()
            {
                base.Flush();
                m_Blob.SetData(ToArray());
            }
        }

        /// <summary>Replaces the blob's data.</summary>
        protected void SetData(byte[] data)
        {
            m_Data = (byte[])data.Clone();
        }

        /// <summary>Replaces the blob's data with a copy of the bytes.</summary>
        public void WriteFromArray(byte[] data)
        {
            SetData(data);
        }

        public byte[] ReadToArray()
        {
            return (byte[])m_Data.Clone();
        }

        /// <summary>0 when both blobs hold the same bytes; else orders them by length, then by the first differing byte.</summary>
        public int CompareTo(CoreBlob other)
        {
            if (other == null)
                return 1;
            if (m_Data.Length != other.m_Data.Length)
                return m_Data.Length.CompareTo(other.m_Data.Length);
            for (int i = 0; i < m_Data.Length; i++)
            {
                if (m_Data[i] != other.m_Data[i])
                    return m_Data[i].CompareTo(other.m_Data[i]);
            }
            return 0;
        }

        public object Clone()
        {
            var copy = (CoreBlob)MemberwiseClone();
            copy.m_Data = ReadToArray();
            return copy;
        }
    }
}
