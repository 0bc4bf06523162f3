namespace Siemens.Welrator.HwConfiguration.PNFunctions.TimeSyncOverPTCP.ASOM_SDB
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

    /// <summary>
    /// Structure to hold Sunc Properties to be sent to S7
    /// </summary>
    internal class PDSyncTimeStruct : DataRecordStruct
    {
        /// <summary>
        /// Data collection to hold PD Sync Time parameters
        /// </summary>
        private byte[] data;

        /// <summary>
        /// Gets or sets PTCPSubdomainID.
        /// </summary>
        public byte[] PTCPSubdomainID
        {
            // Occupies bytes 0 to 15. The setter expects exactly 16 bytes, the length the getter
            // reads back.
            get
            {
                return BufferManager.ReadBuffer(this.data, 0, 16);
            }

            set
            {
                BufferManager.WriteBuffer(this.data, 0, value);
            }
        }

        /// <summary>
        /// Gets or sets ReservedIntervalBegin.
        /// </summary>
        public uint ReservedIntervalBegin
        {
            get
            {
                return BufferManager.Read32(this.data, 16);
            }

            set
            {
                BufferManager.Write32(this.data, 16, value);
            }
        }

        /// <summary>
        /// Gets or sets ReservedIntervalEnd.
        /// </summary>
        public uint ReservedIntervalEnd
        {
            get
            {
                return BufferManager.Read32(this.data, 20);
            }

            set
            {
                BufferManager.Write32(this.data, 20, value);
            }
        }

        /// <summary>
        /// Gets or sets PLLWindow.
        /// </summary>
        public uint PLLWindow
        {
            get
            {
                return BufferManager.Read32(this.data, 24);
            }

            set
            {
                BufferManager.Write32(this.data, 24, value);
            }
        }

        /// <summary>
        /// Gets or sets SyncSendFactor.
        /// </summary>
        public uint SyncSendFactor
        {
            get
            {
                return BufferManager.Read32(this.data, 28);
            }

            set
            {
                BufferManager.Write32(this.data, 28, value);
            }
        }

        /// <summary>
        /// Gets or sets SendClockFactor.
        /// </summary>
        public int SendClockFactor
        {
            get
            {
                return BufferManager.Read16(this.data, 32);
            }

            set
            {
                BufferManager.Write16(this.data, 32, value);
            }
        }

        /// <summary>
        /// Gets or sets PTCPTimeoutFactor.
        /// </summary>
        public int PTCPTimeoutFactor
        {
            get
            {
                return BufferManager.Read16(this.data, 34);
            }

            set
            {
                BufferManager.Write16(this.data, 34, value);
            }
        }

        /// <summary>
        /// Gets or sets PTCPTakeoverTimeoutFactor.
        /// </summary>
        public int PTCPTakeoverTimeoutFactor
        {
            get
            {
                return BufferManager.Read16(this.data, 36);
            }

            set
            {
                BufferManager.Write16(this.data, 36, value);
            }
        }

        /// <summary>
        /// Gets or sets PTCPMasterStartupTime.
        /// </summary>
        public int PTCPMasterStartupTime
        {
            get
            {
                return BufferManager.Read16(this.data, 38);
            }

            set
            {
                BufferManager.Write16(this.data, 38, value);
            }
        }

        /// <summary>
        /// Gets or sets SyncProperties.
        /// </summary>
        public int SyncProperties
        {
            get
            {
                return BufferManager.Read16(this.data, 40);
            }

            // Writes the whole word at 40, replacing the SyncRole and SyncID bits. Set it before
            // those two, if at all.
            set
            {
                BufferManager.Write16(this.data, 40, value);
            }
        }

        /// <summary>
        /// Gets or sets SyncRole.
        /// </summary>
        public int SyncRole
        {
            get
            {
                // SyncRole shares the word at offset 40 with SyncID: bits 0 and 1 hold the role,
                // bits 8 to 12 hold SyncID.
                return BufferManager.ReadBitfieldBased16(this.data, 40, 0, 2);
            }

            set
            {
                BufferManager.WriteBitfieldBased16(this.data, 40, 0, 2, value);
            }
        }

        /// <summary>
        /// Gets or sets SyncID.
        /// </summary>
        public int SyncID
        {
            get
            {
                return BufferManager.ReadBitfieldBased16(this.data, 40, 8, 5);
            }

            set
            {
                BufferManager.WriteBitfieldBased16(this.data, 40, 8, 5, value);
            }
        }

        /// <summary>
        /// Gets or sets PTCPMasterPriority1.
        /// </summary>
        public int PTCPMasterPriority1
        {
            get
            {
                return BufferManager.Read8(this.data, 42);
            }

            set
            {
                BufferManager.Write8(this.data, 42, value);
            }
        }

        /// <summary>
        /// Gets or sets PTCPMasterPriority2.
        /// </summary>
        public int PTCPMasterPriority2
        {
            get
            {
                return BufferManager.Read8(this.data, 43);
            }

            set
            {
                BufferManager.Write8(this.data, 43, value);
            }
        }

        /// <summary>
        /// Gets or sets SyncDomainNameLength.
        /// </summary>
        public int SyncDomainNameLength
        {
            get
            {
                return BufferManager.Read8(this.data, 44);
            }

            set
            {
                BufferManager.Write8(this.data, 44, value);
            }
        }

        /// <summary>
        /// Gets or sets SyncDomainName.
        /// </summary>
        public string SyncDomainName
        {
            get
            {
                return this.m_DomainName;
            }

            set
            {
                this.m_DomainName = value;
                // Counts characters. For an ASCII name this equals the number of bytes ToByteArray
                // writes.
                this.SyncDomainNameLength = this.m_DomainName.Length;
                // Example: the default name has 16 characters. 49 + 16 = 65, padded to 68, so
                // BlockLength becomes 68.
                int alignmentOffset = BufferManager.Alignment(0x31 + this.SyncDomainNameLength, 4);
                this.BlockLength = 0x31 + this.SyncDomainNameLength + alignmentOffset;
            }
        }

        /// <summary>
        /// string to hold the domain name
        /// </summary>
        private string m_DomainName = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="PDSyncTimeStruct"/> class.
        /// </summary>
        public PDSyncTimeStruct()
            : base()
        {
            // The fixed part is 45 bytes: the ID at 0-15, four 32-bit values at 16-31, four 16-bit
            // values at 32-39, SyncProperties at 40-41, the priorities at 42 and 43, and the name
            // length at 44. The name itself is appended outside this buffer.
            this.data = new byte[45];
            this.BlockType = 0x0203;
            // 0x31 is 49, the length with an empty name. SyncDomainName grows it.
            this.BlockLength = 0x0031; // 52 - 4 + 1
            this.BlockVersion = 0x0102;
        }

        /// <summary>
        /// Gets the data in bytes
        /// </summary>
        public override byte[] ToByteArray
        {
            get
            {
                byte[] domainNameBytes = Encoding.ASCII.GetBytes(this.m_DomainName);

                List<byte> sdbBytes = new List<byte>();
                // Output order is the header, the 45 fixed bytes, the name bytes, then zero
                // padding up to a multiple of 4 bytes.
                sdbBytes.AddRange(this.Header);
                sdbBytes.AddRange(this.data);
                sdbBytes.AddRange(domainNameBytes);

                int alignmentOffset = BufferManager.Alignment(sdbBytes.Count, 4);
                sdbBytes.AddRange(new byte[alignmentOffset]);

                return sdbBytes.ToArray();
            }
        }
    }
}
