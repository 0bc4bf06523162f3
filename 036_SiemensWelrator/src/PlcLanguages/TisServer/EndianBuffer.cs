/*
 * Keeps a growable byte array and a position, and converts multi-byte integers to bytes and back
 * in the byte order fixed at creation. Every typed read or write goes through the private Read or
 * Write with a size of 1, 2, 4 or 8 bytes, and each moves Pos on by that size.
 */
using System;

namespace Siemens.Welrator.PlcLanguages.TisServer
{
    /// <summary>
    /// The endian buffer of the PLC languages (named by BISAsSSB): bytes read and written at a
    /// position, multi-byte values in big- or little-endian order.
    /// </summary>
    public class EndianBuffer : ITisEndianBuffer
    {
        private readonly bool m_BigEndian;
        /// <summary>
        /// The array can be longer than the data once Write has grown it, so m_Length counts only
        /// the bytes in use.
        /// </summary>
        private byte[] m_Data = new byte[0];
        private int m_Length;

        private EndianBuffer(bool bigEndian)
        {
            m_BigEndian = bigEndian;
        }

        public static EndianBuffer CreateBuffer(bool bigEndian)
        {
            return new EndianBuffer(bigEndian);
        }

        /// <summary>The bytes written so far, or the bytes to read; setting them starts at position 0.</summary>
        public byte[] Buffer
        {
            get
            {
                // Copies only m_Length bytes, so spare capacity left over from growth is not
                // returned.
                var result = new byte[m_Length];
                Array.Copy(m_Data, result, m_Length);
                return result;
            }
            set
            {
                m_Data = value ?? new byte[0];
                m_Length = m_Data.Length;
                Pos = 0;
            }
        }

        public int Pos { get; set; }

        public int RemainingBytes => m_Length - Pos;

        public byte ReadUInt8()
        {
            return (byte)Read(1);
        }

        public sbyte ReadInt8()
        {
            return (sbyte)Read(1);
        }

        public short ReadInt16()
        {
            return (short)Read(2);
        }

        public ushort ReadUInt16()
        {
            return (ushort)Read(2);
        }

        public uint ReadUInt32()
        {
            return (uint)Read(4);
        }

        public ulong ReadUInt64()
        {
            return Read(8);
        }

        public int ReadInt32()
        {
            // The cast keeps the low 32 bits and reads them as signed, so the bytes FF FF FF FF
            // give -1.
            return (int)Read(4);
        }

        public long ReadInt64()
        {
            return (long)Read(8);
        }

        public float ReadFloat32()
        {
            // GetBytes and ToSingle use the same machine order, so this only reinterprets the 32
            // bits that Read has already put in the buffer's order.
            return BitConverter.ToSingle(BitConverter.GetBytes((uint)Read(4)), 0);
        }

        public double ReadDouble64()
        {
            return BitConverter.Int64BitsToDouble((long)Read(8));
        }

        public byte[] ReadByteArray(int byteCount)
        {
            if (Pos < 0 || Pos + byteCount > m_Length)
            {
                throw new IndexOutOfRangeException("Read past the end of the endian buffer.");
            }
            var result = new byte[byteCount];
            Array.Copy(m_Data, Pos, result, 0, byteCount);
            Pos += byteCount;
            return result;
        }

        public void WriteUInt8(byte value)
        {
            Write(value, 1);
        }

        public void WriteInt8(sbyte value)
        {
            Write((byte)value, 1);
        }

        public void WriteUInt16(ushort value)
        {
            Write(value, 2);
        }

        public void WriteUInt32(uint value)
        {
            Write(value, 4);
        }

        public void WriteUInt64(ulong value)
        {
            Write(value, 8);
        }

        public void WriteByteArray(byte[] value)
        {
            foreach (byte b in value)
            {
                Write(b, 1);
            }
        }

        private ulong Read(int size)
        {
            if (Pos < 0 || Pos + size > m_Length)
            {
                throw new IndexOutOfRangeException("Read past the end of the endian buffer.");
            }
            ulong value = 0;
            for (int i = 0; i < size; i++)
            {
                // Reads bytes from most to least significant: in big-endian order from Pos upward,
                // in little-endian order from Pos+size-1 downward. For the bytes 12 34, big-endian
                // gives 0x1234 and little-endian gives 0x3412.
                int index = m_BigEndian ? Pos + i : Pos + size - 1 - i;
                value = (value << 8) | m_Data[index];
            }
            Pos += size;
            return value;
        }

        private void Write(ulong value, int size)
        {
            if (Pos + size > m_Data.Length)
            {
                // Grows to at least twice the current capacity so that small writes rarely
                // reallocate: on an empty buffer a 4-byte write sizes the array to 4, and a
                // following 1-byte write sizes it to 8.
                Array.Resize(ref m_Data, Math.Max(Pos + size, m_Data.Length * 2));
            }
            for (int i = 0; i < size; i++)
            {
                // Byte i of the value, least significant first, goes to the end of the field in
                // big-endian order and to its start in little-endian order.
                int index = m_BigEndian ? Pos + size - 1 - i : Pos + i;
                m_Data[index] = (byte)(value >> (8 * i));
            }
            Pos += size;
            m_Length = Math.Max(m_Length, Pos);
        }
    }
}
