/*
 * Gives the ten numeric reads of the online value reader. Each is a one-line call that passes the
 * matching method of the wrapped endian buffer reader, together with the value's width in bits, to
 * the shared Read helper.
 */
using System;

namespace Siemens.Welrator.Lang.BlockInterface.Online
{
    // The numeric reads of IValueReader: each checks, through Read<T>, that the value's bits lie in this reader's
    // range before the endian buffer reader reads them.
    internal sealed partial class ValueReader
    {
        public byte ReadByte()
        {
            // The width passed is the type's size: 8 for the byte types and up to 64 for Int64,
            // UInt64 and double, while signed and unsigned reads of one size pass the same width.
            return Read(m_ValueReader.ReadByte, 8);
        }

        public sbyte ReadSByte()
        {
            return Read(m_ValueReader.ReadSByte, 8);
        }

        public Int16 ReadInt16()
        {
            return Read(m_ValueReader.ReadInt16, 16);
        }

        public UInt16 ReadUInt16()
        {
            return Read(m_ValueReader.ReadUInt16, 16);
        }

        public Int32 ReadInt32()
        {
            return Read(m_ValueReader.ReadInt32, 32);
        }

        public UInt32 ReadUInt32()
        {
            return Read(m_ValueReader.ReadUInt32, 32);
        }

        public Int64 ReadInt64()
        {
            return Read(m_ValueReader.ReadInt64, 64);
        }

        public UInt64 ReadUInt64()
        {
            return Read(m_ValueReader.ReadUInt64, 64);
        }

        public float ReadFloat()
        {
            return Read(m_ValueReader.ReadFloat, 32);
        }

        public double ReadDouble()
        {
            return Read(m_ValueReader.ReadDouble, 64);
        }
    }
}
