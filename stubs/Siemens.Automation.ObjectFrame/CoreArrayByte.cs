// Stands in for the host framework's Siemens.Automation.ObjectFrame class CoreArrayByte, as the PLC languages name it:
// a byte array kept as an attribute value (a hash, a fingerprint), equal to another of the same bytes.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Automation.ObjectFrame
{
    public class CoreArrayByte : IEnumerable<byte>
    {
        private readonly byte[] m_Bytes;

        public CoreArrayByte()
            : this(new byte[0])
        {
        }

        public CoreArrayByte(byte[] bytes)
        {
            m_Bytes = (byte[])bytes.Clone();
        }

        public IEnumerator<byte> GetEnumerator() => ((IEnumerable<byte>)m_Bytes).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public override bool Equals(object obj) => obj is CoreArrayByte other && m_Bytes.SequenceEqual(other.m_Bytes);

        public override int GetHashCode() => m_Bytes.Aggregate(17, (hash, b) => hash * 31 + b);
    }
}
