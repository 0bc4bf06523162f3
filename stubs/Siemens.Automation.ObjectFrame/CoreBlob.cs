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

        /// <summary>The blob's data as a stream to read (the stand-in offers reading only, whatever the mode).</summary>
        public System.IO.Stream GetStream(BlobMode mode, System.IO.FileAccess access)
        {
            if (access != System.IO.FileAccess.Read)
                throw new System.NotSupportedException("The blob is offered for reading only.");
            return GetStream();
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

        public object Clone()
        {
            var copy = (CoreBlob)MemberwiseClone();
            copy.m_Data = ReadToArray();
            return copy;
        }
    }
}
