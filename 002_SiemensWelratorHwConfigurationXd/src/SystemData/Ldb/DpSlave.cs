/*
 * Builds the byte blocks that describe one DP slave: a four-byte block header with marker 0x02, a
 * slave header, a module list header and a two-byte parameter-data block. DpSlave owns one
 * instance of each nested block and forwards to it. GetSlaveHeader copies the address, name,
 * minimum slave interval and station-status bits from the configuration into the slave header
 * before serializing it, and the length getters report sizes matching those serializations. The
 * slave header builds a new array on each call, while the other blocks reuse one array per
 * instance, and the module list's length field grows with every call.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SystemData.Ldb
{
    using System;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;

	internal class DpSlave
	{
        #region "Slave Header informations"
        /// <summary>
        /// Slave header of 55 bytes, or 70 when the flag adds the 15 bytes of subscriber data; its
        /// leading 16-bit length counts the whole block, itself included.
        /// </summary>
        internal class SlaveHeader
        {
            private UInt16 m_SlvheaderblockLength;
            private byte m_SlaveAddress;
            private byte m_NormSlaveKey;
            private byte[] m_SlaveName = new byte[24];
            private byte[] m_GsdFile = new byte[14];
            private UInt16 m_MinSlaveInterval;
            private byte m_SlaveSlack;
            private byte m_SubScribBlockIndent;
            private UInt16 m_SubScribFeatures;
            private UInt16 m_SubScribBlockLength;
            private byte m_SubScribAddDataId;
            private UInt16 m_SubScribAddDataLength;
            private byte m_SlavePublisher;
            private byte m_SlaveSubscriber;
            private UInt16 m_UsedSap;
            private UInt32 m_PrmChannel;
            private UInt32 m_DdbListLength;
            private byte m_DpvlBlockIndent;
            private UInt16 m_DpvlProfilesFeatures;
            private UInt16 m_DpvlBlockLength;
            private byte[] m_Buffer1;
            private int m_Size;

            public SlaveHeader()
            {
                this.m_NormSlaveKey = 0x00;

                // A single space goes into byte 0 of the 14-byte GSD field, and the other 13 bytes
                // stay zero.
                string strGsdFile = " ";
                int intLen = strGsdFile.Length;
                System.Text.Encoding.ASCII.GetBytes(strGsdFile, 0, intLen, this.m_GsdFile, this.m_GsdFile.GetLowerBound(0));

                this.m_SubScribBlockIndent = 0x0A;
                this.m_SubScribFeatures = 0x0001;
                // The DPV1 sub-block length is 5: its marker plus two 16-bit values.
                this.m_DpvlBlockLength = Convert.ToUInt16(this.SizeOfDpvlBlock());
                this.m_SubScribAddDataId = 0x00;
                this.m_UsedSap = 0x00;
                this.m_PrmChannel = 0x00;
                this.m_DdbListLength = 0x00;
                // 15 bytes: id, 16-bit length, publisher, subscriber, 16-bit SAP and two 32-bit
                // values.
                this.m_SubScribAddDataLength = Convert.ToUInt16(this.SizeOfSubScribDataLength());
                this.m_DpvlBlockIndent = 0x14;
                this.m_DpvlProfilesFeatures = 0x00;
                // Stays 5 even when Serialize(true) writes the 15 subscriber-data bytes after it.
                this.m_SubScribBlockLength = Convert.ToUInt16(this.SizeOfsubScribBlock());
            }

            internal byte SlaveAddress
            {
                get
                {
                    return this.m_SlaveAddress;
                }
                set
                {
                    this.m_SlaveAddress = value;
                }
            }

            /// <summary>
            /// Returns the live 24-byte array, which GetSlaveHeader fills in place.
            /// </summary>
            internal byte[] SlaveName
            {
                get
                {
                    return this.m_SlaveName;
                }
                set
                {
                    this.m_SlaveName = value;
                }
            }

            internal UInt16 MinSlaveInterval
            {
                get
                {
                    return this.m_MinSlaveInterval;
                }
                set
                {
                    this.m_MinSlaveInterval = value;
                }
            }

            internal byte SlaveSlack
            {
                get
                {
                    return this.m_SlaveSlack;
                }
                set
                {
                    this.m_SlaveSlack = value;
                }
            }

            internal byte SlavePublisher
            {
                get
                {
                    return this.m_SlavePublisher;
                }
                set
                {
                    this.m_SlavePublisher = value;
                }
            }

            internal byte SlaveSubscriber
            {
                get
                {
                    return this.m_SlaveSubscriber;
                }
                set
                {
                    this.m_SlaveSubscriber = value;
                }
            }

            /// <summary>
            /// 45 bytes of fixed fields plus 5 for the subscriber block and 5 for the DPV1 block
            /// gives 55, cached once read.
            /// </summary>
            internal int SizeOf
            {
                get
                {
                    if (this.m_Size == 0)
                    {
                        this.m_Size = this.Size() + this.SizeOfDpvlBlock() + this.SizeOfsubScribBlock();
                    }
                    return this.m_Size;
                }
            }

            /// <summary>
            /// true adds the 15 subscriber-data bytes, giving 70 instead of 55; Serialize allocates
            /// exactly this many bytes.
            /// </summary>
            internal int SizeOfSlaveHeaderBlock(bool flag)
            {
                int intSlvheaderblockLength = 0;
                if (flag)
                {
                    intSlvheaderblockLength = Convert.ToUInt16(this.SizeOf + this.SizeOfSubScribDataLength());
                }
                else
                {
                    intSlvheaderblockLength = Convert.ToUInt16(this.SizeOf);
                }
                return intSlvheaderblockLength;
            }


            /// <summary>
            /// Allocates a new buffer on every call, so earlier results are left untouched. It
            /// writes the length, address, name, GSD field, interval and slack (45 bytes), then the
            /// subscriber block, then the subscriber data only when flag is true, and the DPV1
            /// block last. Multi-byte values use BitConverter in the machine's byte order.
            /// </summary>
            internal byte[] Serialize(bool flag)
            {
                byte[] apintdata = null;
                int apnintmove = 0;
                this.m_SlvheaderblockLength = Convert.ToUInt16(this.SizeOfSlaveHeaderBlock(flag));

                this.m_Buffer1 = new byte[this.m_SlvheaderblockLength];

                apintdata = System.BitConverter.GetBytes(this.m_SlvheaderblockLength);
                System.Array.Copy(apintdata, 0, this.m_Buffer1, apnintmove, apintdata.Length);
                apnintmove += apintdata.Length;

                this.m_Buffer1[apnintmove++] = this.m_SlaveAddress;
                this.m_Buffer1[apnintmove++] = this.m_NormSlaveKey;

                apintdata = this.m_SlaveName;
                System.Array.Copy(apintdata, 0, this.m_Buffer1, apnintmove, apintdata.Length);
                apnintmove += apintdata.Length;

                apintdata = this.m_GsdFile;
                System.Array.Copy(apintdata, 0, this.m_Buffer1, apnintmove, apintdata.Length);
                apnintmove += apintdata.Length;

                apintdata = System.BitConverter.GetBytes(this.m_MinSlaveInterval);
                System.Array.Copy(apintdata, 0, this.m_Buffer1, apnintmove, apintdata.Length);
                apnintmove += apintdata.Length;

                this.m_Buffer1[apnintmove++] = this.m_SlaveSlack;
                this.m_Buffer1[apnintmove++] = this.m_SubScribBlockIndent;

                apintdata = System.BitConverter.GetBytes(this.m_SubScribFeatures);
                System.Array.Copy(apintdata, 0, this.m_Buffer1, apnintmove, apintdata.Length);
                apnintmove += apintdata.Length;

                apintdata = System.BitConverter.GetBytes(this.m_SubScribBlockLength);
                System.Array.Copy(apintdata, 0, this.m_Buffer1, apnintmove, apintdata.Length);
                apnintmove += apintdata.Length;

                // These 15 bytes appear only when flag is true; each UInt32 takes 4 bytes.
                if (flag)
                {
                    this.m_Buffer1[apnintmove++] = this.m_SubScribAddDataId;

                    apintdata = System.BitConverter.GetBytes(this.m_SubScribAddDataLength);
                    System.Array.Copy(apintdata, 0, this.m_Buffer1, apnintmove, apintdata.Length);
                    apnintmove += apintdata.Length;

                    this.m_Buffer1[apnintmove++] = this.m_SlavePublisher;
                    this.m_Buffer1[apnintmove++] = this.m_SlaveSubscriber;

                    apintdata = System.BitConverter.GetBytes(this.m_UsedSap);
                    System.Array.Copy(apintdata, 0, this.m_Buffer1, apnintmove, apintdata.Length);
                    apnintmove += apintdata.Length;

                    apintdata = System.BitConverter.GetBytes(this.m_PrmChannel);
                    System.Array.Copy(apintdata, 0, this.m_Buffer1, apnintmove, apintdata.Length);
                    apnintmove += apintdata.Length;

                    apintdata = System.BitConverter.GetBytes(this.m_DdbListLength);
                    System.Array.Copy(apintdata, 0, this.m_Buffer1, apnintmove, apintdata.Length);
                    apnintmove += apintdata.Length;
                }

                this.m_Buffer1[apnintmove++] = this.m_DpvlBlockIndent;

                apintdata = System.BitConverter.GetBytes(this.m_DpvlProfilesFeatures);
                System.Array.Copy(apintdata, 0, this.m_Buffer1, apnintmove, apintdata.Length);
                apnintmove += apintdata.Length;

                // This last field fills the buffer's final two bytes, so no offset advance is
                // needed after it.
                apintdata = System.BitConverter.GetBytes(this.m_DpvlBlockLength);
                System.Array.Copy(apintdata, 0, this.m_Buffer1, apnintmove, apintdata.Length);
                return this.m_Buffer1;
            }

            private int SizeOfSubScribDataLength()
            {
                return sizeof(Byte) + sizeof(UInt16) + sizeof(Byte) + sizeof(Byte) + sizeof(UInt16) + sizeof(UInt32) + sizeof(UInt32);
            }

            private int SizeOfsubScribBlock()
            {
                return sizeof(Byte) + sizeof(UInt16) + sizeof(UInt16);
            }

            private int SizeOfDpvlBlock()
            {
                return sizeof(Byte) + sizeof(UInt16) + sizeof(UInt16);
            }

            /// <summary>
            /// 2 + 1 + 1 + 24 + 14 + 2 + 1 = 45.
            /// </summary>
            private int Size()
            {
                return sizeof(UInt16) + sizeof(Byte) + sizeof(Byte) + this.m_SlaveName.Length +
                    this.m_GsdFile.Length + sizeof(UInt16) + sizeof(Byte);
            }
        }
        #endregion

        #region "Slave Mod List"
        /// <summary>
        /// Module list header of five bytes: a 16-bit length, the total output and input lengths
        /// and the entry count, written into one buffer that each call reuses.
        /// </summary>
        internal class SlaveModList
        {
            private UInt16 m_BlockLength;
            private byte m_OutLengthAll;
            private byte m_InLengthAll;
            private byte m_ModEntryCount;
            private byte[] m_Buffer;
            private int m_Size;

            public SlaveModList()
            {
                // The length starts at the header's own 5 bytes.
                this.m_BlockLength = Convert.ToUInt16(this.SizeOf);
                this.m_Buffer = new byte[this.m_BlockLength];

            }

            internal byte OutLengthAll
            {
                get
                {
                    return this.m_OutLengthAll;
                }
                set
                {
                    this.m_OutLengthAll = value;
                }
            }

            internal byte InLengthAll
            {
                get
                {
                    return this.m_InLengthAll;
                }
                set
                {
                    this.m_InLengthAll = value;
                }
            }

            internal byte ModEntryCount
            {
                get
                {
                    return this.m_ModEntryCount;
                }
                set
                {
                    this.m_ModEntryCount = value;
                }
            }

            internal int SizeOf
            {
                get
                {
                    if (this.m_Size == 0)
                    {
                        this.m_Size = this.Size();
                    }
                    return this.m_Size;
                }
            }

            /// <summary>
            /// Adds size to the stored length on each call, so a fresh list given 12 writes 17, and
            /// a second call with 12 writes 29. Convert.ToUInt16 throws OverflowException for a
            /// negative size. The entry count is written last at offset 4, with no further advance.
            /// </summary>
            internal byte[] Serialize(int size)
            {
                byte[] apintdata = null;

                int apnintmove = 0;
                this.m_BlockLength += Convert.ToUInt16(size);
                apintdata = System.BitConverter.GetBytes(this.m_BlockLength);
                System.Array.Copy(apintdata, 0, this.m_Buffer, apnintmove, apintdata.Length);

                apnintmove += apintdata.Length;
                this.m_Buffer[apnintmove++] = this.m_OutLengthAll;
                this.m_Buffer[apnintmove++] = this.m_InLengthAll;
                this.m_Buffer[apnintmove] = this.m_ModEntryCount;

                return this.m_Buffer;
            }

            private int Size()
            {
                return sizeof(UInt16) + sizeof(Byte) + sizeof(Byte) + sizeof(Byte);
            }
        }
        #endregion

        #region "Slave Mod Param Data"
        /// <summary>
        /// Two-byte block whose only content is its own length, 2.
        /// </summary>
        private class SlaveModParmeterData
        {
            private UInt16 m_BlockLength;
            private int m_Size;
            private byte[] m_Buffer;

            public SlaveModParmeterData()
            {
                this.m_BlockLength = Convert.ToUInt16(this.SizeOf);
                this.m_Buffer = new byte[this.m_BlockLength];
            }

            internal int SizeOf
            {
                get
                {
                    if (this.m_Size == 0)
                    {
                        this.m_Size = this.Size();
                    }
                    return this.m_Size;
                }
            }

            internal byte[] Serialize()
            {
                byte[] apintdata = null;

                int apnintmove = 0;

                apintdata = System.BitConverter.GetBytes(this.m_BlockLength);
                System.Array.Copy(apintdata, 0, this.m_Buffer, apnintmove, apintdata.Length);

                return this.m_Buffer;
            }

            private int Size()
            {
                return sizeof(UInt16);
            }
        }
        #endregion

		#region Private Data

        private byte m_BlockIndent;
        private byte m_BlockVersion;
        private UInt16 m_BlockLength;
        /// <summary>
        /// The nested blocks are created once per DpSlave and reused by every call.
        /// </summary>
        private SlaveHeader m_SlaveHeader = new SlaveHeader();
        private SlaveModList m_SlaveModList = new SlaveModList();
        private SlaveModParmeterData m_SodParaData = new SlaveModParmeterData();
        private int m_Size;
        private byte[] m_Buffer;

		#endregion

		#region "Constructor"

		/// <summary>
		/// The block header is marker 0x02, version 0 and a 16-bit length set by
		/// GetNormSlaveBlockHeader: four bytes.
		/// </summary>
		public DpSlave()
		{
			this.m_BlockIndent		= 0x02;
			this.m_BlockVersion		= 0;
			this.m_BlockLength		= 0;

			this.m_Buffer			= new byte[this.SizeOf];
		}

        #endregion

        #region "Properties"
        internal int SizeOf
        {
            get
            {
                if (this.m_Size == 0)
                {
                    this.m_Size = this.Size();
                }
                return this.m_Size;
            }
        }
        #endregion

        #region "Methods"
        /// <summary>
        /// The caller supplies the length, and Convert.ToUInt16 throws OverflowException outside 0
        /// to 65535. The same four-byte buffer is returned on each call.
        /// </summary>
        public byte[] GetNormSlaveBlockHeader(int length)
        {
            byte[] apintdata = null;

            int apnintmove = 0;

            this.m_Buffer[apnintmove++] = this.m_BlockIndent;
            this.m_Buffer[apnintmove++] = this.m_BlockVersion;

            this.m_BlockLength = Convert.ToUInt16(length);

            apintdata = System.BitConverter.GetBytes(this.m_BlockLength);
            System.Array.Copy(apintdata, 0, this.m_Buffer, apnintmove, apintdata.Length);

            return this.m_Buffer;
        }

        /// <summary>
        /// Copies the node's address and the slave's name and interval into the slave header,
        /// derives two flags from the slave interface's station status, and serializes with flag
        /// deciding whether the subscriber data is included.
        /// </summary>
        public byte[] GetSlaveHeader(IConfigBase slave, IConfigObject slaveInterface, IConfigObject node, bool flag)
        {
            AttributeAccessCode ac = new AttributeAccessCode();
            // Convert.ToByte throws OverflowException if the address is outside 0 to 255.
            this.m_SlaveHeader.SlaveAddress = Convert.ToByte(AttributeUtilities.GetNodePBMpiAddress(node));
            string strSlaveName = AttributeUtilities.GetName(slave);
            // A name longer than 255 characters throws OverflowException here. Longer than 24, it
            // is cut to 24 bytes, and ASCII encoding turns each non-ASCII character into '?'.
            byte bytLen = Convert.ToByte(strSlaveName.Length);
            byte intLen = ((bytLen > this.m_SlaveHeader.SlaveName.Length) ? (byte)this.m_SlaveHeader.SlaveName.Length : Convert.ToByte(bytLen));
            System.Text.Encoding.ASCII.GetBytes(strSlaveName, 0, intLen, this.m_SlaveHeader.SlaveName, this.m_SlaveHeader.SlaveName.GetLowerBound(0));
            // A missing interval reads as 0; Convert.ToUInt16 throws OverflowException on a
            // negative value or one above 65535.
            this.m_SlaveHeader.MinSlaveInterval = Convert.ToUInt16(slave.AttributeAccess.GetAnyAttribute<int>("MinSlaveInterval", ac, 0));
            int intStationStatus = AttributeUtilities.GetStationFunctionStatusOfDpSlave(slaveInterface);
            // Status bit 0x10 sets the slack byte to 0x85, and otherwise it is 0x81. Bit 0x02
            // below makes the slave a publisher, while the subscriber byte is always 0.
            if ((intStationStatus & 0x10) != 0)
            {
                this.m_SlaveHeader.SlaveSlack = 0x85;
            }
            else
            {
                this.m_SlaveHeader.SlaveSlack = 0x81;
            }

            this.m_SlaveHeader.SlavePublisher = (byte)(((intStationStatus & 0x02) != 0) ? 1 : 0);
            this.m_SlaveHeader.SlaveSubscriber = 0;

            return this.m_SlaveHeader.Serialize(flag);
        }

        /// <summary>
        /// Each count must fit a byte or Convert.ToByte throws OverflowException; sizeOfSubBlock is
        /// added to the list's running length.
        /// </summary>
        public byte[] GetSlaveModList(int sizeOfSubBlock, int outLengthAll, int inLengthAll, int subBlockCount)
        {
            this.m_SlaveModList.OutLengthAll = Convert.ToByte(outLengthAll);
            this.m_SlaveModList.InLengthAll = Convert.ToByte(inLengthAll);
            this.m_SlaveModList.ModEntryCount = Convert.ToByte(subBlockCount);

            return this.m_SlaveModList.Serialize(sizeOfSubBlock);
        }

        public byte[] GetSlaveModParmeterData()
        {
            return this.m_SodParaData.Serialize();
        }

        /// <summary>
        /// Returns the byte count GetSlaveHeader produces for the same flag: 55 or 70.
        /// </summary>
        public int GetSlvHeaderBlockLength(bool flag)
        {
            return this.m_SlaveHeader.SizeOfSlaveHeaderBlock(flag);
        }

        /// <summary>
        /// Always 5, the module list header alone, not the running length that Serialize writes.
        /// </summary>
        public int GetSlvModListLength()
        {
            return this.m_SlaveModList.SizeOf;
        }

        /// <summary>
        /// Always 2.
        /// </summary>
        public int GetSlvModParDataLength()
        {
            return this.m_SodParaData.SizeOf;
        }

        /// <summary>
        /// Marker, version and 16-bit length: 4 bytes.
        /// </summary>
        private int Size()
        {
            return sizeof(Byte) + sizeof(Byte) + sizeof(UInt16);
        }

        #endregion
	}
}
