/*
 * Builds the AG_DATA byte stream for a version 2 system data block: a fixed header, then Section1,
 * Section2 and Section3, then an extension header trailer. Callers fill the fields through
 * write-only setters and then call Serialize. Serialize sizes the buffer from SizeOfAgHeader,
 * SizeOfAgExtHeader and the three section lengths. The header's multi-byte integers are
 * byte-reversed from BitConverter's machine order, which gives big-endian output on a
 * little-endian machine. The trailer's checksum, signature and second reserved field are written
 * without reversal. Both header sizes are computed lazily and cached, so every array that affects
 * them must be set before either size is first read.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SystemData.Xdb
{
using System;
using System.IO;
using Siemens.Automation.CommonServices.Diagnostics;

    /// <summary>
    /// <c>XdbSdbVer2</c> is the representation of Sdb of Version 2.
    /// </summary>
    internal sealed class XdbSdbVer2 : XdbSdb
    {
        #region Initialisation

        /// <summary>
        /// Fixed in the constructor and readonly, so every stream begins with the same two bytes.
        /// </summary>
        private readonly ushort m_SynchPattern;
        /// <summary>
        /// Defaults to six bytes. AgHeaderSize counts the real length of both timestamp arrays, so
        /// a replacement array of another length changes the header size, but only if it is set
        /// before SizeOfAgHeader is first read.
        /// </summary>
        private byte[] m_TimeStamp1 = new byte[6];
        private byte[] m_TimeStamp2 = new byte[6];
        /// <summary>
        /// The three name arrays are copied at whatever length they have, but AgExtHeaderSize
        /// counts exactly 8 bytes for each, so every replacement must also be 8 bytes long.
        /// </summary>
        private byte[] m_ProducerName = new byte[8];
        private byte[] m_BlockFamilyName = new byte[8];
        private byte[] m_BlockName = new byte[8];
        private byte[] m_CpuType = new byte[4];
        private byte m_SystemVersion;
        private byte m_Attribute;
        private byte m_ProgrammingLanguage;
        private byte m_BlockType;
        private ushort m_BlockNumber;
        private uint m_SdbLength;
        private uint m_Password;

        /// <summary>
        /// The four length fields are written as supplied and are not checked against the actual
        /// section arrays.
        /// </summary>
        private ushort m_LengthOfSection2;
        private ushort m_LengthOfSection3;
        private ushort m_LengthOfDynamicData;
        private ushort m_LengthOfSection1;

        /* SECTION 1 */
        private byte[] m_Section1;

        /* SECTION 2 */
        private byte[] m_Section2;

        /* SECTION 3 */
        private byte[] m_Section3;

        /// <summary>
        /// The fields from here on form the extension header trailer, which comes after all three
        /// sections.
        /// </summary>
        private byte m_Version;
        private readonly byte m_Reserved1;
        private ushort m_Checksum;

        private readonly ushort m_Signature;
        private readonly ushort m_Reserved2;

        /// <summary>
        /// Caches for the two size properties; zero means not yet computed.
        /// </summary>
        private int m_AgExtHeaderSize;
        private int m_AgHeaderSize;

        /// <summary>Instantiates a new instance of xdbsdbver2</summary>
        public XdbSdbVer2()
        {
            m_SynchPattern = 0x7070;
            m_Reserved1 = 0;
            m_Reserved2 = 0;
            m_Signature = 0;
        } //End of XdbSdbVer2

        #endregion

        #region Properties

        internal byte SystemVersion
        {
            get
            {
                return this.m_SystemVersion;
            }
            set
            {
                this.m_SystemVersion = value;
            }
        } //End of SystemVersion

        internal byte Attribute
        {
            set
            {
                this.m_Attribute = value;
            }
        } //End of Attribute

        internal byte ProgrammingLanguage
        {
            set
            {
                this.m_ProgrammingLanguage = value;
            }
        } //End of ProgrammingLanguage

        internal byte BlockType
        {
            set
            {
                this.m_BlockType = value;
            }
        } //End of BlockType

        internal ushort BlockNumber
        {
            set
            {
                this.m_BlockNumber = value;
            }
        } //End of BlockNumber

        internal uint Password
        {
            set
            {
                this.m_Password = value;
            }
        } //End of Password

        internal uint SdbLength
        {
            set
            {
                this.m_SdbLength = value;
            }
        } //End of SdbLength

        internal byte[] TimeStamp1
        {
            set
            {
                this.m_TimeStamp1 = value;
            }
        } //End of TimeStamp1

        internal byte[] TimeStamp2
        {
            set
            {
                this.m_TimeStamp2 = value;
            }
        }//End of TimeStamp2

        internal ushort LengthOfDynamicData
        {
            set
            {
                this.m_LengthOfDynamicData = value;
            }
        } //End of LengthOfDynamicData

        internal ushort LengthOfSection3
        {
            set
            {
                this.m_LengthOfSection3 = value;
            }
        } //End of LengthOfSection3

        internal ushort LengthOfSection2
        {
            set
            {
                this.m_LengthOfSection2 = value;
            }
        } //End of LengthOfSection2

        internal ushort LengthOfSection1
        {
            set
            {
                this.m_LengthOfSection1 = value;
            }
        } //End of LengthOfSection1

        internal byte[] Section3
        {
            get
            {
                return this.m_Section3;
            }
            set
            {
                this.m_Section3 = value;
            }
        } //End of Section3

        internal byte[] Section1
        {
            get
            {
                return this.m_Section1;
            }
            set
            {
                this.m_Section1 = value;
            }
        } //End of Section1

        internal byte[] Section2
        {
            get
            {
                return this.m_Section2;
            }
            set
            {
                this.m_Section2 = value;
            }
        }//End of Section2

        internal byte[] ProducerName
        {
            get
            {
                return this.m_ProducerName;
            }
            set
            {
                this.m_ProducerName = value;
            }
        }

        internal byte[] BlockFamilyName
        {
            set
            {
                this.m_BlockFamilyName = value;
            }
        }
        internal byte[] BlockName
        {
            set
            {
                this.m_BlockName = value;
            }
        }

        internal byte Version
        {
            set
            {
                this.m_Version = value;
            }
        } //End of Version

        internal ushort Checksum
        {
            set
            {
                this.m_Checksum = value;
            }
        } //End of Checksum

        internal byte[] CpuType
        {
            set
            {
                this.m_CpuType = value;
            }
        } //End of CpuType

        /// <summary>
        /// Computes the value once; with default six-byte timestamps it is 16 + 6 + 6 + 8 = 36.
        /// </summary>
        internal int SizeOfAgHeader
        {
            get
            {
                if (this.m_AgHeaderSize == 0)
                {
                    this.m_AgHeaderSize = AgHeaderSize();
                }

                return this.m_AgHeaderSize;
            }
        }

        /// <summary>
        /// Computes the value once; with the default four-byte CpuType it is 28 + 4 + 4 = 36.
        /// </summary>
        internal int SizeOfAgExtHeader
        {
            get
            {
                if (this.m_AgExtHeaderSize != 0) return this.m_AgExtHeaderSize;
                this.m_AgExtHeaderSize = AgExtHeaderSize();
                return this.m_AgExtHeaderSize;
            }
        }

        #endregion

        #region "Private Functions"

        /// <summary>
        /// Fixed fields sum to 16, plus both timestamp lengths, plus four ushort section lengths
        /// totalling 8. This matches the order in which Serialize writes the header.
        /// </summary>
        private int AgHeaderSize()
        {
            return ((2 + //ushort m_SynchPattern
                1 + //byte m_SystemVersion
                1 + //byte m_Attribute
                1 + //byte m_ProgrammingLanguage
                1 + //byte m_BlockType
                2 + //ushort m_BlockNumber
                4 + //uint m_SdbLength
                4) + //uint m_Password
                m_TimeStamp1.Length +
                m_TimeStamp2.Length +
                2 + //ushort m_LengthOfSection2
                2 + //ushort m_LengthOfSection3
                2 + //ushort m_LengthOfDynamicData
                2); //ushort m_LengthOfSection1
        }//End of AgHeaderSize()

        /// <summary>
        /// Counts the names as a fixed 24 bytes, plus Version, Reserved1 and Checksum, plus
        /// CpuType's actual length, plus Signature and Reserved2.
        /// </summary>
        private int AgExtHeaderSize()
        {
            return ((8 + //Producer Name
                8 + //Block Family Name
                8 + //Block Name
                1 + //byte m_Version
                1 + //byte m_Reserved1
                2 //ushort m_Checksum
                ) +
                m_CpuType.Length + //cpu type
                2 + //ushort m_Signature
                2);//ushort m_Reserved2
        } //End of AgExtHeaderSize()

        #endregion

        #region Public Operations

        /// <summary>
        /// <c>Serialize</c> is an overriden method responsible for the constructing the Byte Stream complying to the
        /// AG_DATA structure.
        /// </summary>
        public override byte[] Serialize()
        {
            // All three sections must be set before this call, because their lengths size the
            // buffer; with default arrays the total is 72 bytes plus the section lengths.
            byte[] buffer = new byte[this.SizeOfAgHeader + this.SizeOfAgExtHeader +
                this.m_Section1.Length + this.m_Section2.Length + this.m_Section3.Length];
            byte[] temp;
            int index = 0;

            temp = BitConverter.GetBytes(this.m_SynchPattern);
            // Reversing each BitConverter result puts the most significant byte first on
            // little-endian machines; every header integer below follows the same pattern.
            Array.Reverse(temp);
            Array.Copy(temp, 0, buffer, index, temp.Length);
            index = index + temp.Length;

            buffer[index++] = this.m_SystemVersion;
            buffer[index++] = this.m_Attribute;
            buffer[index++] = this.m_ProgrammingLanguage;
            buffer[index++] = this.m_BlockType;

            temp = BitConverter.GetBytes(this.m_BlockNumber);
            Array.Reverse(temp);
            Array.Copy(temp, 0, buffer, index, temp.Length);
            index = index + temp.Length;

            temp = BitConverter.GetBytes(this.m_SdbLength);
            Array.Reverse(temp);
            Array.Copy(temp, 0, buffer, index, temp.Length);
            index = index + temp.Length;

            temp = BitConverter.GetBytes(this.m_Password);
            Array.Reverse(temp);
            Array.Copy(temp, 0, buffer, index, temp.Length);
            index = index + temp.Length;

            temp = this.m_TimeStamp1;
            Array.Copy(temp, 0, buffer, index, temp.Length);
            index = index + temp.Length;

            temp = this.m_TimeStamp2;
            Array.Copy(temp, 0, buffer, index, temp.Length);
            index = index + temp.Length;

            temp = BitConverter.GetBytes(this.m_LengthOfSection2);
            Array.Reverse(temp);
            Array.Copy(temp, 0, buffer, index, temp.Length);
            index = index + temp.Length;

            ushort sec3Len = this.m_LengthOfSection3;
            // For blocks of 65536 bytes or more, the header records a Section3 length 8 less than
            // the stored value; for example, a stored 100 with SdbLength 70000 is written as 92. A
            // stored value below 8 wraps around in the ushort cast, so 5 becomes 65533.
            if (m_SdbLength >= 65536u)
            {
                sec3Len = (ushort)(m_LengthOfSection3 - 8);
            }
            temp = BitConverter.GetBytes(sec3Len);
            Array.Reverse(temp);
            Array.Copy(temp, 0, buffer, index, temp.Length);
            index = index + temp.Length;

            temp = BitConverter.GetBytes(this.m_LengthOfDynamicData);
            Array.Reverse(temp);
            Array.Copy(temp, 0, buffer, index, temp.Length);
            index = index + temp.Length;

            temp = BitConverter.GetBytes(this.m_LengthOfSection1);
            Array.Reverse(temp);
            Array.Copy(temp, 0, buffer, index, temp.Length);
            index = index + temp.Length;

            // The sections follow the 36-byte default header in the order 1, 2, 3, each advancing
            // the index by its own length.
            if (this.Section1 != null)
            {
                temp = m_Section1;
                Array.Copy(temp, 0, buffer, index, temp.Length);
                index = index + temp.Length;
            }

            if (this.Section2 != null)
            {
                temp = m_Section2;
                Array.Copy(temp, 0, buffer, index, temp.Length);
                index = index + temp.Length;
            }

            if (this.Section3 != null)
            {
                temp = m_Section3;
                Array.Copy(temp, 0, buffer, index, temp.Length);
                index = index + temp.Length;
            }

            // The trailer starts right after Section3, at header size plus the three section
            // lengths.
            temp = this.m_ProducerName;
            Array.Copy(temp, 0, buffer, index, temp.Length);
            index = index + temp.Length;

            temp = this.m_BlockFamilyName;
            Array.Copy(temp, 0, buffer, index, temp.Length);
            index = index + temp.Length;

            temp = this.m_BlockName;
            Array.Copy(temp, 0, buffer, index, temp.Length);
            index = index + temp.Length;

            buffer[index++] = this.m_Version;
            buffer[index++] = this.m_Reserved1;

            // Unlike the header integers, the checksum keeps BitConverter's machine byte order.
            temp = BitConverter.GetBytes(this.m_Checksum);
            Array.Copy(temp, 0, buffer, index, temp.Length);
            index = index + temp.Length;
            
            temp = this.m_CpuType;
            Array.Copy(temp, 0, buffer, index, temp.Length);
            index = index + temp.Length;

            // Signature and Reserved2 are always 0, so their byte order makes no difference to the
            // output.
            temp = BitConverter.GetBytes(m_Signature);
            Array.Copy(temp, 0, buffer, index, temp.Length);
            index = index + temp.Length;

            temp = BitConverter.GetBytes(m_Reserved2);
            Array.Copy(temp, 0, buffer, index, temp.Length);
            // The index is not advanced after the last field, because these two bytes end the
            // buffer exactly when the array sizes match those counted by the size methods.
            return buffer;
        } //End of Serialize()

        #endregion
    }//End of XdbSdbVer2
}//End of Siemens.Simatic.HwConfiguration.XddBusinessLogic.SystemData.Xdb
