/*
 * Produces the binary header placed at the start of an XDB. The base XdbHeader and XdbHeaderver1
 * add no fields, and their Serialize returns null; XdbHeaderVer2 carries the real 460-byte layout.
 * Its constructor allocates one buffer of that size and fixes the tag, ID and version. Callers
 * then set lengths and counts through properties and fill the fixed-size name and comment arrays
 * in place through their getters. Serialize writes every field into that same buffer in
 * declaration order and returns it.
 */
using System;
using System.Text;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SystemData.Xdb
{
    internal class XdbHeader : RawDataBase
    {
       //ctor
        public XdbHeader()
        {
        }

        public override byte[] Serialize()
        {
            return null;
        }
    }

    internal class XdbHeaderver1 : XdbHeader
    {
        //ctor
        public XdbHeaderver1()
        {
        }

    }

    internal class XdbHeaderVer2 : XdbHeader
    {
        //member variables
        byte m_XdbHeaderTag;
        byte m_XdbHeaderID;
        UInt16 m_XdbHeaderLength;
        UInt16 m_OriginatorLength;
        /// <summary>
        /// Private, and no member of this class writes to it, so it serializes as 64 zero bytes.
        /// </summary>
        byte[] m_OriginatorString = new byte[64];
        UInt16 m_XdbVersion;
        UInt16 m_ContainerCount;
        UInt32 m_Reserved;
        UInt16 m_StationNameLength;
        /// <summary>
        /// The name and comment fields have fixed capacities of 25, 24, 64 and 256 bytes, which
        /// Size adds up. Callers set the length fields beside them separately, and nothing here
        /// checks those lengths against the capacities.
        /// </summary>
        byte[] m_StationName = new byte[25];
        byte m_ProjectNameLength;
        byte[] m_ProjectName = new byte[24];
        byte m_AuthorNameLength;
        byte[] m_AuthorName = new byte[64];
        byte m_CommentLength;
        byte[] m_Comment = new byte[256];
        /// <summary>
        /// Serialized as the 8-byte double from BitConverter; the constructor sets 0.0, and no
        /// member of this class changes it.
        /// </summary>
        double m_DateLastChanged;
        int m_Size;
        /// <summary>
        /// One output buffer that every Serialize call reuses.
        /// </summary>
        byte[] m_Buffer;

        //properties
        internal UInt16 XdbHeaderLength
        {
            // Stored exactly as given; nothing in this class derives it from SizeOf.
            get
            {
                return m_XdbHeaderLength;
            }
            set
            {
                m_XdbHeaderLength = value;
            }
        }

        internal UInt16 OriginatorLength
        {
            set
            {
                m_OriginatorLength = value;
            }
        }        

        internal UInt16 ContainerCount
        {
            set
            {
                m_ContainerCount = value;
            }
        }

        internal UInt16 StationNameLength
        {
            get
            {
                return m_StationNameLength;
            }
            set
            {
                m_StationNameLength = value;
            }
        }
        
        /// <summary>
        /// Returns the internal array itself, so callers write the station name bytes into it
        /// directly and Serialize picks them up. The array's 25-byte size cannot change.
        /// </summary>
        internal byte[] StationName
        {
            get
            {
                return m_StationName;
            }
        }

        internal byte ProjectNameLength
        {
            get
            {
                return m_ProjectNameLength;
            }
            set
            {
                m_ProjectNameLength = value;
            }
        }
        
        internal byte[] ProjectName
        {
            get
            {
                return m_ProjectName;
            }
        }

        internal byte AuthorNameLength
        {
            get
            {
                return m_AuthorNameLength;
            }
            set
            {
                m_AuthorNameLength = value;
            }
        }
        
        internal byte[] AuthorName
        {
            get
            {
                return m_AuthorName;
            }
        }

        internal byte CommentLength
        {
            get
            {
                return m_CommentLength;
            }
            set
            {
                m_CommentLength = value;
            }
        }
        
        internal byte[] Comment
        {
            get
            {
                return m_Comment;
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
        internal XdbHeaderVer2()
        {
            // SizeOf can run before the field values are set because Size reads only the array
            // lengths, and the field initializers have fixed those before the constructor body
            // runs.
            m_Buffer = new byte[SizeOf];
            m_XdbHeaderTag = 175;
            m_XdbHeaderID = 4;
            m_OriginatorLength = 0;
            m_XdbVersion = 65226;
            m_DateLastChanged = 0.0;
            m_Reserved = 0;
        }

        /// <summary>
        /// Serialize the member variables into a byte array
        /// </summary>
        /// <returns>byte[] - contains the serialized data</returns>
        public override byte[] Serialize()
        {
            // Offsets in the 460-byte buffer: tag 0, ID 1, header length 2, originator length 4,
            // originator 6, version 70, container count 72, reserved 74, station name length 78,
            // station name 80, project name length 105, project name 106, author name length 130,
            // author name 131, comment length 195, comment 196, date 452.
            byte[] byteArr;
            int i = 0;

            //XdbHeaderTag
            m_Buffer[i++] = m_XdbHeaderTag;
            //XdbHeaderID
            m_Buffer[i++] = m_XdbHeaderID;
            //XdbHeaderLength
            byteArr = BitConverter.GetBytes(m_XdbHeaderLength);
            // Multi-byte fields go through BitConverter, so they follow the platform's byte order.
            Array.Copy(byteArr, 0, m_Buffer, i, byteArr.Length);
            i += byteArr.Length;
            //OriginatorLength
            byteArr = BitConverter.GetBytes(m_OriginatorLength);
            Array.Copy(byteArr, 0, m_Buffer, i, byteArr.Length);
            i += byteArr.Length;
            //OriginatorString
            byteArr = m_OriginatorString;
            Array.Copy(byteArr, 0, m_Buffer, i, byteArr.Length);
            i += byteArr.Length;
            //XdbVersion
            byteArr = BitConverter.GetBytes(m_XdbVersion);
            Array.Copy(byteArr, 0, m_Buffer, i, byteArr.Length);
            i += byteArr.Length;
            //ContainerCount
            byteArr = BitConverter.GetBytes(m_ContainerCount);
            Array.Copy(byteArr, 0, m_Buffer, i, byteArr.Length);
            i += byteArr.Length;
            //Reserved
            byteArr = BitConverter.GetBytes(m_Reserved);
            Array.Copy(byteArr, 0, m_Buffer, i, byteArr.Length);
            i += byteArr.Length;
            //StationNameLength
            byteArr = BitConverter.GetBytes(m_StationNameLength);
            Array.Copy(byteArr, 0, m_Buffer, i, byteArr.Length);
            i += byteArr.Length;
            //StationNameString
            byteArr = StationName;
            // The whole 25-byte array is copied regardless of StationNameLength; the actual length
            // travels only in the field written before it.
            Array.Copy(byteArr, 0, m_Buffer, i, m_StationName.Length);
            i += byteArr.Length;
            //ProjectNameLength
            m_Buffer[i++] = m_ProjectNameLength;
            //ProjectNameString
            byteArr = m_ProjectName;
            Array.Copy(byteArr, 0, m_Buffer, i, byteArr.Length);
            i += byteArr.Length;
            //AuthorNameLength
            m_Buffer[i++] = m_AuthorNameLength;
            //AuthorNameString
            byteArr = m_AuthorName;
            Array.Copy(byteArr, 0, m_Buffer, i, byteArr.Length);
            i += byteArr.Length;
            //CommentLength
            m_Buffer[i++] = m_CommentLength;
            //CommentString
            byteArr = m_Comment;
            Array.Copy(byteArr, 0, m_Buffer, i, byteArr.Length);
            i += byteArr.Length;
            //DateLastChanged
            byteArr = BitConverter.GetBytes(m_DateLastChanged);
            Array.Copy(byteArr, 0, m_Buffer, i, byteArr.Length);
            i += byteArr.Length;
            // The same array is returned on every call, so a later Serialize overwrites bytes that
            // an earlier caller still holds.
            return m_Buffer;
        }

        /// <summary>
        /// Returns the size of the class in bytes
        /// </summary>
        /// <returns>int - size in bytes of member variables of this class</returns>
        private int Size()
        {
            // Worked total: 1+1+2+2+64+2+2+4+2+25+1+24+1+64+1+256+8 = 460.
            int size =(1 + //XdbHeaderTag
                1 + //XdbHeaderID
                2 + //XdbHeaderLength
                2 + //OriginatorLength
                m_OriginatorString.Length + //OriginatorString[64]
                2 + //XdbVersion
                2 + //ContainerCount
                4 + //Reserved
                2 + //StationNameLength
                m_StationName.Length + //StationName[25]
                1 + //ProjectNameLength
                m_ProjectName.Length + //ProjectName[24]
                1 + //AuthorNameLength
                m_AuthorName.Length + //AuthorName[64]
                1 + //CommentLength
                m_Comment.Length + //Comment[256]
                8);//DateLastChanged
            return size;
        }
    }
}
