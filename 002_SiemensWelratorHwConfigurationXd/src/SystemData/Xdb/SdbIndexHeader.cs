using System;
using System.Text;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SystemData.Xdb
{
    /// <summary>
    /// This the header for the SDB index data present in the XDB
    /// </summary>
    internal class SdbIndexHeader : RawDataBase
    {
        //member variables
        UInt32 m_IndexLength;
        ushort m_IndexVesion;
        /// <summary>
        /// Set-only, like IndexLength; if neither setter was called, the header writes 0 for both.
        /// </summary>
        UInt32 m_NumOfEntries;
        UInt32 m_Reserved;
        int m_Size;

        //properties
        internal UInt32 IndexLength
        {
            set
            {
                m_IndexLength = value;
            }
        }

        internal UInt32 NumOfEntries
        {
            set
            {
                m_NumOfEntries = value;
            }
        }

        internal int SizeOf
        {
            get
            {
                if (m_Size == 0)
                {
                    m_Size = Size();
                }
                return m_Size;
            }
        }

        //ctor
        public SdbIndexHeader()
        {
            // Fixed value with no setter; every index header carries it in bytes 4 and 5.
            m_IndexVesion = 61374;
            // Reserved has no setter, so bytes 10 to 13 are always zero.
            m_Reserved = 0;
        }

        /// <summary>
        /// Provides the serialized data
        /// </summary>
        /// <returns>byte[] - Serialized data</returns>
        public override byte[] Serialize()
        {
            // 14-byte header with no padding: IndexLength at 0-3, version at 4-5, NumEntries at
            // 6-9, reserved at 10-13.
            byte[] serializedData = new byte[SizeOf];
            byte[] byteArr = null;
            int i = 0;

            //IndexLength
            byteArr = BitConverter.GetBytes(m_IndexLength);
            Array.Copy(byteArr, 0, serializedData, i, byteArr.Length);
            i += byteArr.Length;
            //IndexVersion
            byteArr = BitConverter.GetBytes(m_IndexVesion);
            Array.Copy(byteArr, 0, serializedData, i, byteArr.Length);
            i += byteArr.Length;
            //NumEntries
            byteArr = BitConverter.GetBytes(m_NumOfEntries);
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
            int size = (4 + //IndexLength
                2 + //IndexVersion
                4 + //NumEntries
                4); //Reserved
            return size;
        }
    }
}
