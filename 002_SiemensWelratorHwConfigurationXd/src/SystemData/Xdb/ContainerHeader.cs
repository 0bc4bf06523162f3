/*
 * Builds the fixed-size binary header that comes before a container, in two layouts. The base
 * class holds a tag fixed at 255 by its constructor, an ID and a length, and its Size gives 6
 * bytes. Its own Serialize returns null, so only the two derived classes produce bytes.
 * ContainerHeaderVer1 writes the 6-byte form, and ContainerHeaderVer2 adds a VMD ID byte and a
 * zero reserved byte, for 8 bytes. Callers set ContainerID and ContainerLength (and VmdID for
 * Ver2) before calling Serialize or DumpData, because the values are read at that moment.
 */
using System;
using System.Text;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SystemData.Xdb
{
    internal class ContainerHeader : RawDataBase
    {
        //member variables
        byte m_ContainerTag;
        byte m_ContainerID;
        /// <summary>
        /// Written as 4 bytes through BitConverter, so it follows the platform's byte order.
        /// </summary>
        UInt32 m_ContainerLength;

        //properties
        internal byte ContainerTag
        {
            get
            {
                return m_ContainerTag;
            }
        }

        internal byte ContainerID
        {
            get
            {
                return m_ContainerID;
            }
            set
            {
                m_ContainerID = value;
            }
        }

        internal UInt32 ContainerLength
        {
            get
            {
                return m_ContainerLength;
            }
            set
            {
                m_ContainerLength = value;
            }
        }

        //ctor
        public ContainerHeader()
        {
            m_ContainerTag = 255;
        }
        /// <summary>
        /// Get The size of member variables of this class
        /// </summary>
        /// <returns>returns the size in bytes</returns>
        public int Size()
        {
            // Must match the bytes that ContainerHeaderVer1.Serialize writes: 1 + 1 + 4 = 6.
            int size = (1 +//ContainerTag
                1 +//ContainerID
                4);//ContainerLength            
            return size;
        }

        public override byte[] Serialize()
        {
            return null;
        }
    }

    internal class ContainerHeaderVer1 : ContainerHeader
    {
        //private members
        int m_Size;

        //properties
        internal int SizeOf
        {
            get
            {
                // Zero means the size is not yet computed; Size never returns 0, so it is computed
                // once and then reused.
                if (m_Size == 0)
                {
                    m_Size = Size();
                }
                return m_Size;
            }
        }

        //ctor
        public ContainerHeaderVer1()
        {

        }

        /// <summary>
        /// Serialize the data to byte array
        /// </summary>
        /// <returns>byte[] - byte representation of this object</returns>
        public override byte[] Serialize()
        {
            // The buffer is 6 bytes, and the length copied at offset 2 fills its last four bytes,
            // so the index does not need to advance afterwards.
            byte[] serializedData = new byte[SizeOf];
            byte[] byteArr = null;
            int i = 0;

            //ContainerTag'
            serializedData[i++] = ContainerTag;
            //ContainerID
            serializedData[i++] = ContainerID;
            //ContainerLength
            byteArr = BitConverter.GetBytes(ContainerLength);
            Array.Copy(byteArr, 0, serializedData, i, byteArr.Length);

            return serializedData;
        }
    }

    internal class ContainerHeaderVer2 : ContainerHeader
    {
        //member variables
        byte m_VmdID;
        byte m_Reserved;
        int m_Size;

        //properties        
        internal byte VmdID
        {
            set
            {
                m_VmdID = value;
            }
        }

        internal int SizeOf
        {
            get
            {
                if (m_Size == 0)
                {
                    // Inside this class, Size resolves to the private Size below, not the base
                    // one, giving 6 + 2 = 8 bytes.
                    m_Size = Size();
                }
                return m_Size;
            }
        }

        public ContainerHeaderVer2()
        {
            m_Reserved = 0;
        }

        /// <summary>
        /// Serialize the data to byte array
        /// </summary>
        /// <returns>byte[] - byte representation of this object</returns>
        public override byte[] Serialize()
        {
            byte[] serializedData = new byte[SizeOf];
            byte[] byteArr = null;
            int i = 0;

            //ContainerTag'
            serializedData[i++] = ContainerTag;
            //ContainerID
            serializedData[i++] = ContainerID;
            //ContainerLength
            byteArr = BitConverter.GetBytes(ContainerLength);
            Array.Copy(byteArr, 0, serializedData, i, byteArr.Length);
            // Advances to offset 6, so VmdID lands at offset 6 and Reserved at offset 7.
            i += byteArr.Length;
            //VmdID
            serializedData[i++] = m_VmdID;
            //Reserved
            serializedData[i++] = m_Reserved;

            return serializedData;
        }

        private int Size()
        {
            return base.Size() + 1 + 1;
        }
    }
}
