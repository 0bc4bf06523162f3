/*
 * Describes one index entry for an SDB as a 16-byte record: number, content, offset, length and a
 * reserved word that stays zero. Callers set the values through write-only properties, of which
 * only SdbLength can also be read back. Serialize or DumpData then packs them in declaration
 * order, and SizeOf fixes the buffer length.
 */
using System;
using System.Text;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SystemData.Xdb
{
    /// <summary>
    /// Contains the indexing info for the SDB found in the XDB
    /// </summary>
    internal class SdbIndexEntries : RawDataBase
    {
        //member variables
        ushort m_SdbNumber;
        ushort m_SdbContent;
        UInt32 m_SdbOffset;
        UInt32 m_SdbLength;
        UInt32 m_Reserved;
        int m_Size;

        //properties
        internal UInt32 SdbOffset
        {
            set
            {
                m_SdbOffset = value;
            }
        }

        internal ushort SdbNumber
        {
            set
            {
                m_SdbNumber = value;
            }
        }

        internal ushort SdbContent
        {
            set
            {
                m_SdbContent = value;
            }
        }

        internal UInt32 SdbLength
        {
            get
            {
                return m_SdbLength;
            }
            set
            {
                m_SdbLength = value;
            }
        }

        internal int SizeOf
        {
            get
            {
                // Zero marks the size as not yet computed; Size returns 16, so it is computed only
                // once.
                if (m_Size == 0)
                {
                    m_Size = Size();
                }
                return m_Size;
            }
        }

        //ctor
        public SdbIndexEntries()
        {
            m_Reserved = 0;
        }

        /// <summary>
        /// Provides the serialized data
        /// </summary>
        /// <returns>byte[] - Serialized data</returns>
        public override byte[] Serialize()
        {
            // Offsets in the 16-byte record: number 0–1, content 2–3, offset 4–7, length 8–11,
            // reserved 12–15.
            byte[] serializedData = new byte[SizeOf];
            byte[] byteArr = null;
            int i = 0;

            //SdbNumber
            byteArr = BitConverter.GetBytes(m_SdbNumber);
            Array.Copy(byteArr, 0, serializedData, i, byteArr.Length);
            i += byteArr.Length;
            //SdbContent
            serializedData[i++] = (byte)(m_SdbContent & 0xFF);
            serializedData[i++] = (byte)(m_SdbContent >> 8);
            //SdbOffset
            byteArr = BitConverter.GetBytes(m_SdbOffset);
            Array.Copy(byteArr, 0, serializedData, i, byteArr.Length);
            i += byteArr.Length;
            //SdbLength
            byteArr = BitConverter.GetBytes(m_SdbLength);
            Array.Copy(byteArr, 0, serializedData, i, byteArr.Length);
            i += byteArr.Length;
            //Reserved
            byteArr = BitConverter.GetBytes(m_Reserved);
            Array.Copy(byteArr, 0, serializedData, i, byteArr.Length);

            return serializedData;
        }

        /// <summary>
        /// Return the size of the class in bytes
        /// </summary>
        /// <returns>int - size of the member variables in bytes</returns>
        private int Size()
        {
            // Total of 16 bytes; if a field's type or order changes, this sum and Serialize must
            // change together.
            int size = (2 + //SdbNumber
                2 + //SdbContent
                4 + //SdbOffset
                4 + //SdbLength
                4 );//Reserved
            return size;
        }
    }
}
