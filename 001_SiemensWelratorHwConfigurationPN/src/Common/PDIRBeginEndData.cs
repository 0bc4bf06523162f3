/*
 * Assembles a parameter record whose body is an ordered list of byte chunks, plus two fixed-layout
 * helper structures for its entries. PDIRBeginEndData starts with a base header and a length of 4.
 * Every Set method or Add appends one encoded chunk and grows ParaBlockLength by that chunk's
 * size, so ToByteArray emits the chunks in exactly the order the calls were made.
 * PDIRBeginEndAssignment packs six 32-bit values into 24 bytes, and PDIRPhaseAssignment packs
 * eight 4-bit fields into 4 bytes; their ToByteArray arrays can be passed to Add.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
	using System.Collections.Generic;

	using Siemens.Welrator.HwConfiguration.Basics.Utilities;

    internal class PDIRBeginEndData : ParameterDSStruct
    {
        /// <summary>
        /// Chunks are kept in call order and nothing here reorders, replaces or removes them, so
        /// calling a setter twice writes its value twice and counts its length twice.
        /// </summary>
        private IList<byte[]> data = new List<byte[]>();

        public PDIRBeginEndData()
        {
            this.ParaBlockLength = 4;
            this.ParaBlockType = 0x208;
            this.ParaBlockVersion = 0x100;
        }

        public override byte[] ToByteArray
        {
            get
            {
                List<byte> ret = new List<byte>();

                ret.AddRange(this.header);
                foreach (var bytesData in this.data)
                {
                    ret.AddRange(bytesData);
                }

                return ret.ToArray();
            }
        }

        /// <summary>
        /// Appends a 2-byte encoding of value, so a fresh instance with length 4 becomes 6 after
        /// this call. Because the chunk goes to the end of the list, the setters must be called in
        /// the order the record layout requires.
        /// </summary>
        public void SetStartOfReqFrameID(int value)
        {
            byte[] data = new byte[2];
            BufferManager.Write16(data, 0, value);
            this.data.Add(data);

            this.ParaBlockLength += 2;
        }

        public void SetEndOfReqFrameID(int value)
        {
            byte[] data = new byte[2];
            BufferManager.Write16(data, 0, value);
            this.data.Add(data);

            this.ParaBlockLength += 2;
        }

        /// <summary>
        /// Appends a 4-byte chunk written by Write32 and adds 4 to ParaBlockLength;
        /// SetAssignmentCount and SetPhaseCount below do the same.
        /// </summary>
        public void SetPortCount(uint value)
        {
            byte[] data = new byte[4];
            BufferManager.Write32(data, 0, value);
            this.data.Add(data);

            this.ParaBlockLength += 4;
        }

        public void SetAssignmentCount(uint value)
        {
            byte[] data = new byte[4];
            BufferManager.Write32(data, 0, value);
            this.data.Add(data);

            this.ParaBlockLength += 4;
        }

        public void SetPhaseCount(uint value)
        {
            byte[] data = new byte[4];
            BufferManager.Write32(data, 0, value);
            this.data.Add(data);

            this.ParaBlockLength += 4;
        }

        /// <summary>
        /// Appends a caller-built chunk as it is and counts its full length, so a
        /// PDIRBeginEndAssignment adds 24 and a PDIRPhaseAssignment adds 4. The array is stored by
        /// reference, so later property writes on those helpers still show up in the output,
        /// because their ToByteArray returns the internal buffer. A null argument throws
        /// NullReferenceException when Length is read.
        /// </summary>
        public void Add(byte[] recorddata)
        {
            this.data.Add(recorddata);
            this.ParaBlockLength += recorddata.Length;
        }
    }

    /// <summary>
    /// Six 32-bit values at offsets 0, 4, 8, 12, 16 and 20 fill the 24-byte buffer exactly, with
    /// the three transmit values first and the three receive values after them.
    /// </summary>
    internal class PDIRBeginEndAssignment
    {
        private byte[] data = new byte[24];

        /// <summary>
        /// Returns the internal buffer itself, not a copy, so the bytes handed out change with any
        /// later property write.
        /// </summary>
        public byte[] ToByteArray
        {
            get
            {
                return this.data;
            }
        }

        public uint TX_RedPeriodBegin
        {
            get
            {
                return BufferManager.Read32(this.data, 0);
            }

            set
            {
                BufferManager.Write32(this.data, 0, value);
            }
        }

        public uint TX_OrangePeriodBegin
        {
            get
            {
                return BufferManager.Read32(this.data, 4);
            }

            set
            {
                BufferManager.Write32(this.data, 4, value);
            }
        }

        public uint TX_RedOrangePeriodEnd
        {
            get
            {
                return BufferManager.Read32(this.data, 8);
            }

            set
            {
                BufferManager.Write32(this.data, 8, value);
            }
        }

        public uint RX_RedPeriodBegin
        {
            get
            {
                return BufferManager.Read32(this.data, 12);
            }

            set
            {
                BufferManager.Write32(this.data, 12, value);
            }
        }

        public uint RX_OrangePeriodBegin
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

        public uint RX_RedOrangePeriodEnd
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
    }

    /// <summary>
    /// Each of the four bytes holds two 4-bit fields, passed to BufferManager as bit offset 4 and
    /// bit offset 0 of that byte. Bytes 0 and 1 carry the transmit fields and bytes 2 and 3 the
    /// receive fields.
    /// </summary>
    internal class PDIRPhaseAssignment
    {
        private byte[] data = new byte[4];

        public byte[] ToByteArray
        {
            get
            {
                return data;
            }
        }

        /// <summary>
        /// The field is four bits wide, so values 0 to 15 fit.
        /// </summary>
        public int TX_Phase
        {
            get
            {
                return BufferManager.ReadBitfieldBased8(this.data, 0, 4, 4);
            }

            set
            {
                BufferManager.WriteBitfieldBased8(this.data, 0, 4, 4, value);
            }
        }

        public int TX_ReservedEnd
        {
            get
            {
                return BufferManager.ReadBitfieldBased8(this.data, 0, 0, 4);
            }

            set
            {
                BufferManager.WriteBitfieldBased8(this.data, 0, 0, 4, value);
            }
        }

        public int TX_OrangeBegin
        {
            get
            {
                return BufferManager.ReadBitfieldBased8(this.data, 1, 4, 4);
            }

            set
            {
                BufferManager.WriteBitfieldBased8(this.data, 1, 4, 4, value);
            }
        }

        public int TX_ReservedBegin
        {
            get
            {
                return BufferManager.ReadBitfieldBased8(this.data, 1, 0, 4);
            }

            set
            {
                BufferManager.WriteBitfieldBased8(this.data, 1, 0, 4, value);
            }
        }

        public int RX_Phase
        {
            get
            {
                return BufferManager.ReadBitfieldBased8(this.data, 2, 4, 4);
            }

            set
            {
                BufferManager.WriteBitfieldBased8(this.data, 2, 4, 4, value);
            }
        }

        public int RX_ReservedEnd
        {
            get
            {
                return BufferManager.ReadBitfieldBased8(this.data, 2, 0, 4);
            }

            set
            {
                BufferManager.WriteBitfieldBased8(this.data, 2, 0, 4, value);
            }
        }

        public int RX_OrangeBegin
        {
            get
            {
                return BufferManager.ReadBitfieldBased8(this.data, 3, 4, 4);
            }

            set
            {
                BufferManager.WriteBitfieldBased8(this.data, 3, 4, 4, value);
            }
        }

        public int RX_ReservedBegin
        {
            get
            {
                return BufferManager.ReadBitfieldBased8(this.data, 3, 0, 4);
            }

            set
            {
                BufferManager.WriteBitfieldBased8(this.data, 3, 0, 4, value);
            }
        }
    }
}
