#region Using directives
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
#endregion

/** @mainpage PROFINET Data Record Structures Documentation
 *
 * Some PROFINET record data (SDBs, PRALM data ("PDInstalledSubslotFlags"), IR data, 
 * SR(IRT) data, GSD, xBased...) are based on a dataset composed of a sequence of 
 * several elements where not only these individual elements might require n:-byte 
 * alignment but also the whole dataset itself and its subordinate datasets.
 *
 * There are different structures for PROFINET record data covered by the PROFINET IO
 * specification. This documentation is intended to explain the source-code implementation
 * of those structures and their elements.
 *
 * For details on the record structures see the associated spec's, especially
 * PNIO-Spec_V2.2_MU5_TECH_EN.pdf
 * 
 * - Chapter 5.4.3.4 "DSC record entries".
 * - Chapter 5.4.3.16.6 "SRInfoDataRecord".
 * - AlarmCR: PN-IO_(2.2)_records_for_i-devices_V1_0_00.doc
 * - Annex B: PROFINET IO Access via IT–Protocols.
 * - "DPInstalledSubslotFlags"; also xls on
 * - "Multicast_CR_Information" in "PDInstalledSubslotFlags" 
 *
 * @file "RecordStructures.cs"
 *   Class "RsInfoTableBlock" in SDB2002
 *   Class "SRInfoDataRecord" in SDB2003,
 *   Class "RsAdjustObserver" in "PDInstalledSubslotFlags"
 *	 Class "RsAdjust" in "PDInstalledSubslotFlags"
 * @file "Structures.cs"
 *		
 * @file "RecordStructures_SR.cs"
 * @file "RecordStructures_IR.cs"
 * @file "RecordStructures_DataSet.cs"
 *
 * @date 30.01.2008 */

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
	#region Include i-device scenarios

	/**
     * @brief Class iDeviceTableStruct
     * i-device table (SDB 2300)
     * 
     * @Date 01.02.2008
     */
	internal class iDeviceTableStruct : ARBlockStruct
	{
		private byte[] data;

		/// <summary>
		/// The data part is 12 bytes, or 16 when PointerIoConfigData at offset 12 has to exist.
		/// Example: header 6 + data 16 gives 22, if the base header is 6 bytes.
		/// </summary>
		public iDeviceTableStruct(bool generateIoConfigData)
		{
            int Zielpaket = 12;
            if( generateIoConfigData == true ) 
            {
                Zielpaket = Zielpaket + 4;
            } 
            
            data = new byte[Zielpaket];
            
			// Set once from the fixed parts; each Set* method then adds its sub-block length on
			// top.
			BlockLength = header.Length + data.Length;
		}
		/** @brief Getter for Length to get the length of the dataset.
            * 
            * @date 26.02.2009
            * @return returns the length of this dataset (essentially the size of data[])
        */ 
		public int Length
		{
			get
			{
				return data.Length;
			}
		}
        /// <summary>
        /// Sub-blocks are emitted in the order the Set* methods were called, not in pointer order,
        /// so the pointers must match that call order.
        /// </summary>
        public override byte[] ToByteArray
		{
			get
			{
				List<byte> r = new List<byte>();

				r.AddRange(header);
				r.AddRange(data);
				foreach (byte[] b in this.listSubBlocks)
				{
					r.AddRange(b);
				}

				return r.ToArray();
			}
		}

		public int iDeviceTableLength
		{
			get
			{
				return BufferManager.Read16(this.data, 0);
			}
			set
			{
				BufferManager.Write16(this.data, 0, value);
			}
		}

		public int PointerConfiguration
		{
			get
			{
				return BufferManager.Read16(this.data, 4);
			}
			set
			{
				BufferManager.Write16(this.data, 4, value);
			}
		}

		public int PointerAddressTable
		{
			get
			{
				return BufferManager.Read16(this.data, 6);
			}
			set
			{
				BufferManager.Write16(this.data, 6, value);
			}
		}

		public int PointerFrameRessourceTable
		{
			get
			{
				return BufferManager.Read16(this.data, 8);
			}
			set
			{
				BufferManager.Write16(this.data, 8, value);
			}
		}

		public int PointerParameterTable
		{
			get
			{
				return BufferManager.Read16(this.data, 10);
			}
			set
			{
				BufferManager.Write16(this.data, 10, value);
			}
		}

		public int PointerIoConfigData
		{
			get
			{
				return BufferManager.Read16(this.data, 12);
			}
			set
			{
				BufferManager.Write16(this.data, 12, value);
			}
		}

		public void SetCountPointers(int value)
		{
			BufferManager.Write16(this.data, 2, value);
		}


		/// <summary>
		/// A null argument is skipped and changes neither the block list nor BlockLength. Calling a
		/// setter twice appends twice.
		/// </summary>
		public void SetConfiguration(byte[] value)
		{
			if (value == null)
				return;
			else
			{
				this.listSubBlocks.Add(value);
				this.BlockLength += value.Length;
			}
		}

		public void SetAddressTable(byte[] value)
		{
			if (value == null)
				return;
			else
			{
				this.listSubBlocks.Add(value);
				this.BlockLength += value.Length;
			}
		}

		public void SetFrameRessourceTable(byte[] value)
		{
			if (value == null)
				return;
			else
			{
				this.listSubBlocks.Add(value);
				this.BlockLength += value.Length;
			}
		}

		public void SetParameterTable(byte[] value)
		{
			if (value == null)
				return;
			else
			{
				this.listSubBlocks.Add(value);
				this.BlockLength += value.Length;
			}
		}

		public void SetIoConfigData(byte[] value)
		{
			if (value == null)
				return;
			else
			{
				this.listSubBlocks.Add(value);
				this.BlockLength += value.Length;
			}
		}
	}

	/**
     * @brief Class FrameRessourceStruct
     * FrameRessource (in i-device table)
     * 
     * @Date 01.02.2008
     */
	internal class FrameRessourceStruct
	{
		/// <summary>
		/// 24 bytes, but only offsets 0..19 are written; bytes 20..23 stay zero.
		/// </summary>
		private byte[] data = new byte[24];

		public byte[] ToByteArray
		{
			get
			{
				return data;
			}
		}

		public int BlockLength
		{
			get
			{
				return BufferManager.Read16(this.data, 0);
			}
			set
			{
				BufferManager.Write16(this.data, 0, value);
			}
		}

		public void SetIOCRReference(int value)
		{
			BufferManager.Write16(this.data, 2, value);
		}

		public void SetSendClockFactor(int value)
		{
			BufferManager.Write16(this.data, 4, value);
		}

		public void SetReductionRatio(int value)
		{
			BufferManager.Write16(this.data, 6, value);
		}

		public void SetPhase(int value)
		{
			BufferManager.Write16(this.data, 8, value);
		}

		public void SetSequence(int value)
		{
			BufferManager.Write16(this.data, 10, value);
		}

		public void SetFrameSendOffset(UInt32 value)
		{
			BufferManager.Write32(this.data, 12, value);
		}

		public void SetDataLength(int value)
		{
			BufferManager.Write16(this.data, 16, value);
		}

		public void SetFrameResource(int value)
		{
			BufferManager.Write16(this.data, 18, value);
		}
	}

	/**
     * @brief Class StationNameAliasEntryStruct
     * for use in iDeviceTableStruct
     * 
     * @Date 01.02.2008
     */
	internal class StationNameAliasEntryStruct
	{
		private string aliasName;
		private byte[] header = new byte[3];

		public byte[] ToByteArray
		{
			get
			{
				// Padding is computed from the bytes actually written. Non-ASCII characters become
				// one byte each, so the length stays equal to the string length.
				byte[] aliasNameBytes = System.Text.Encoding.ASCII.GetBytes(this.aliasName);

				List<byte> r = new List<byte>();

				r.AddRange(header);
				r.AddRange(aliasNameBytes);
				// Pads header plus name to a multiple of 8. Example: 3 + 10 name bytes = 13, so 3
				// pad bytes give 16.
				int alignment = BufferManager.Alignment(r.Count, 8);
				r.AddRange(new byte[alignment]);

				return r.ToArray();
			}
		}

		public int BlockLength
		{
			get
			{
				return BufferManager.Read16(this.header, 0);
			}
			set
			{
				BufferManager.Write16(this.header, 0, value);
			}
		}

		public int AliasNameLength
		{
			get
			{
				return BufferManager.Read8(this.header, 2);
			}
			set
			{
				BufferManager.Write8(this.header, 2, value);
			}
		}

		public string AliasName
		{
			get
			{
				return this.aliasName;
			}
			// BlockLength is added to, not assigned. Setting the name a second time counts both
			// lengths, and the result no longer matches what ToByteArray emits.
			set
			{
				this.aliasName = value;
				AliasNameLength = this.aliasName.Length;
				int alignment = BufferManager.Alignment(AliasNameLength + 3, 8);
				BlockLength += AliasNameLength + 3 + alignment;
			}
		}
	}

	#endregion

	#region Send Clock & Reduction Ratio

	/// <summary>
	/// Parameter Block Send Clock Struct
	/// </summary>
	internal class SendClock
	{
		protected byte[] header = new byte[6];
		private byte[] data = new byte[6];

		/// <summary>
		/// ParaBlockLength 16 is fixed here, while header plus data serialise to 12 bytes.
		/// </summary>
		public SendClock()
		{
			ParaBlockType = 0xF000;
			ParaBlockLength = 16;
			ParaBlockVersion = 0x100;
		}

		public int ParaBlockType
		{
			get
			{
				return BufferManager.Read16(this.header, 0);
			}
			set
			{
				BufferManager.Write16(this.header, 0, value);
			}
		}

		public int ParaBlockLength
		{
			get
			{
				return BufferManager.Read16(this.header, 2);
			}
			set
			{
				BufferManager.Write16(this.header, 2, value);
			}
		}

		public int ParaBlockVersion
		{
			get
			{
				return BufferManager.Read16(this.header, 4);
			}
			set
			{
				BufferManager.Write16(this.header, 4, value);
			}
		}

		public int SendClockFactor
		{
			get
			{
				return BufferManager.Read16(this.data, 0);
			}
			set
			{
				BufferManager.Write16(this.data, 0, value);
			}
		}

		public int SendClockProperties
		{
			get
			{
				return BufferManager.Read16(this.data, 2);
			}
			set
			{
				BufferManager.Write16(this.data, 2, value);
			}
		}

		public int ExtraDataLength
		{
			get
			{
				return BufferManager.Read16(this.data, 4);
			}
			set
			{
				BufferManager.Write16(this.data, 4, value);
			}
		}

		/// <summary>
		/// Offset 6 lies past the end of the 6-byte data array, so this accessor cannot address a
		/// byte inside it.
		/// </summary>
		public int ExtraData
		{
			get
			{
				return BufferManager.Read8(this.data, 6);
			}
			set
			{
                BufferManager.Write8(this.data, 6, value);
			}
		}

		public virtual byte[] ToByteArray
		{
			get
			{
				List<byte> r = new List<byte>();

				r.AddRange(header);
				r.AddRange(data);

				return r.ToArray();
			}
		}
	}

	#endregion


	#region V102

	/**
     * @brief IRData with Record Data Version 1.0 Class
     * For details on the structure see spec DXxxxyyy_objectshapes.xls
     * 
     * @remark
     *    Typical it is used for smartconfig to load IRData.
     *    IOCR data and every other data that is directly and only sent to the devices is
     *    given within smaConst.IR_RECORD_DATA and as it is not converted this version must
     *    be used instead of PDIRData (IR data version 1.1)
     * 
     * @Date 01.02.2008
     */
	internal class IRData
	{
		private byte[] header = new byte[16];
		private IList<byte[]> listRecordData = new List<byte[]>();

		/// <summary>
		/// Fresh header: TotalBlockLength 16 covers the whole header, and BlockLength 8 covers the
		/// part after the first 8 bytes.
		/// </summary>
		public IRData()
		{
			TotalBlockLength = 16;
			BlockVersion = 0x100;
			BlockLength = 8;
			DSNumber = 0x802C;
		}

		public byte[] ToByteArray
		{
			get
			{
				// Pads the output to a multiple of 16. TotalBlockLength is raised just while the
				// header is copied, then restored, so repeated calls give identical bytes.
				// Example: a length of 40 adds 8 pad bytes and writes 48.
				UInt16 alignment = (UInt16)BufferManager.Alignment(TotalBlockLength, 16);
				TotalBlockLength += alignment;

				List<byte> r = new List<byte>();
				r.AddRange(header);
				foreach (byte[] b in listRecordData)
				{
					r.AddRange(b);
				}
				r.AddRange(new byte[alignment]);

				TotalBlockLength -= alignment;

				return r.ToArray();
			}
		}

		public int TotalBlockLength
		{
			get
			{
				return BufferManager.Read16(this.header, 0);
			}
			set
			{
				BufferManager.Write16(this.header, 0, value);
			}
		}

		public int BlockVersion
		{
			get
			{
				return BufferManager.Read16(this.header, 2);
			}
			set
			{
				BufferManager.Write16(this.header, 2, value);
			}
		}

		public int SlotNumber
		{
			get
			{
				return BufferManager.Read16(this.header, 4);
			}
			set
			{
				BufferManager.Write16(this.header, 4, value);
			}
		}

		public int SubSlotNumber
		{
			get
			{
				return BufferManager.Read16(this.header, 6);
			}
			set
			{
				BufferManager.Write16(this.header, 6, value);
			}
		}

		public int BlockLength
		{
			get
			{
				return BufferManager.Read16(this.header, 8);
			}
			set
			{
				BufferManager.Write16(this.header, 8, value);
			}
		}

		public int DSLength
		{
			get
			{
				return BufferManager.Read16(this.header, 10);
			}
			set
			{
				BufferManager.Write16(this.header, 10, value);
			}
		}

		public int DSNumber
		{
			get
			{
				return BufferManager.Read16(this.header, 12);
			}
			set
			{
				BufferManager.Write16(this.header, 12, value);
			}
		}

		public int CreationID
		{
			get
			{
				return BufferManager.Read16(this.header, 14);
			}
			set
			{
				BufferManager.Write16(this.header, 14, value);
			}
		}

		/// <summary>
		/// All three length fields grow together and must stay consistent. Each is 16 bits wide, so
		/// totals above 65535 wrap.
		/// </summary>
		public void AddRecordData(byte[] recorddata)
		{
			listRecordData.Add(recorddata);
			TotalBlockLength += recorddata.Length;
			BlockLength += recorddata.Length;
			DSLength += recorddata.Length;
		}
	}
	#endregion


	#region V-1.01

	internal class IRDataV101
	{
		private readonly byte[] m_Header = new byte[8];
		private readonly IList<byte[]> m_SubmoduleParameterBlocks = new List<byte[]>(1);
        private readonly IList<IRDataParameterBlock> listParamDataBlocks = new List<IRDataParameterBlock>();
		
		public IRDataV101()
		{
			OverallBlockLength = 8;
			BlockVersion = 0x101;
		}

        /// <summary>
        /// Reads the 8-byte header big-endian and skips bytes 4..5. Endianness is switched back to
        /// little-endian before the parameter blocks, which set it themselves.
        /// </summary>
        public IRDataV101(BlobCreator creator)
        {
            creator.BigEndian = true; //ParaBlocks kommen als Bigendian daher ist eine Konvertierung notwendig
            OverallBlockLength = (UInt16)creator.DeSerializeShort();
            BlockVersion = (UInt16)creator.DeSerializeShort();

            creator.Index += 2; // NumberOfSubModulesiDevice is nicht notwendig
            NumberOfEntries = (UInt16)creator.DeSerializeShort();
            creator.BigEndian = false; // Konvertierung zurücksetzen

            // The entries read here go only into ListParamDataBlocks. m_SubmoduleParameterBlocks
            // and ToByteArray are unaffected, so a parsed object serialises to just its header.
            if (NumberOfEntries > 0)
            {
                for (int start = 0; start < (int)NumberOfEntries; start++)
                {
                    listParamDataBlocks.Add(new IRDataParameterBlock(creator));
                }
            }
        }

		public byte[] ToByteArray
        {
            get
            {
                // Same temporary-padding scheme as IRData: the length field holds the padded size
                // only inside the output.
                UInt16 alignment = (UInt16)BufferManager.Alignment(OverallBlockLength, 16);
                OverallBlockLength += alignment;
                
                List<byte> r = new List<byte>();
                r.AddRange(m_Header);
                foreach (byte[] b in m_SubmoduleParameterBlocks)
				{
					r.AddRange(b);
				}
				r.AddRange(new byte[alignment]);
                
                OverallBlockLength -= alignment;

                return r.ToArray();
            }
        }

		public UInt16 OverallBlockLength
		{
			get
			{
				return (UInt16)BufferManager.Read16(m_Header, 0);
			}
			set
			{
				BufferManager.Write16(m_Header, 0, value);
			}
		}

		public UInt16 BlockVersion
		{
			get
			{
				return (UInt16)BufferManager.Read16(m_Header, 2);
			}
			set
			{
				BufferManager.Write16(m_Header, 2, value);
			}
		}

		public UInt16 NumberOfEntries
		{
			get
			{
				return (UInt16)BufferManager.Read16(m_Header, 6);
			}
			set
			{
				BufferManager.Write16(m_Header, 6, value);
			}
		}

		/// <summary>
		/// The length is truncated to 16 bits, so a block of 65536 bytes or more makes the sum
		/// wrap.
		/// </summary>
		public void AddSubmoduleParameterBlock(byte[] parameterBlock)
		{
			m_SubmoduleParameterBlocks.Add(parameterBlock);
			OverallBlockLength += (UInt16)parameterBlock.Length;
			NumberOfEntries++;
		}

        /// <summary>
        /// Gets the parameter sets for all submodules.
        /// </summary>
        internal IList<IRDataParameterBlock> ListParamDataBlocks
        {
            get { return this.listParamDataBlocks; }
        }
    }

	/**
     * Class IRDataParameterBlock 
	 * For details on the structure see PNIO Spec V2.2 "IRDataVXXXExample.xlsx"
     * 
     * @date 01.02.2008
     */
	internal class IRDataParameterBlock
	{
		private readonly byte[] m_Header = new byte[24];
		private readonly IList<byte[]> m_DataRecords = new List<byte[]>();
        private readonly IList<ParameterDatasetStruct> listDataRecords = new List<ParameterDatasetStruct>();

		public IRDataParameterBlock()
		{
			ParaBlockLength = 24;
		}

        /// <summary>
        /// Field order follows the 24-byte header layout: length, type (skipped), API, slot,
        /// subslot, PrmID, reserved (skipped), count. The creator is left little-endian for the
        /// data records.
        /// </summary>
        public IRDataParameterBlock(BlobCreator creator)
        {
            creator.BigEndian = true; //ParaBlocks kommen als Bigendian daher ist eine Konvertierung notwendig

            ParaBlockLength = (UInt16)creator.DeSerializeShort();
            creator.Index += 2; // ParaBlockType is nicht notwendig
            API = (UInt32)creator.DeSerializeInt();
            SlotNumber = (UInt16)creator.DeSerializeShort();
            SubslotNumber = (UInt16)creator.DeSerializeShort();
            // PrmID occupies header offsets 12..19, so the reserved field read after it is 20..21
            // and the count is at 22.
            PrmID = (UInt64)creator.DeSerializeLong();
            creator.Index += 2; // Reserved is nicht notwendig
            NumberOfDataRecords = (UInt16)creator.DeSerializeShort();
            creator.BigEndian = false; // Konvertierung zurücksetzen
            // Parsed records go only into ListDataRecords. ToByteArray emits m_DataRecords, which
            // the parse never fills.
            if (NumberOfDataRecords > 0)
            {
                for (int start = 0; start < (int)NumberOfDataRecords; start++)
                {
                    listDataRecords.Add(new ParameterDatasetStruct(creator));
                }
            }
        }

		public byte[] ToByteArray
		{
			get
			{
				List<byte> r = new List<byte>();
				r.AddRange(m_Header);
				foreach (byte[] b in m_DataRecords)
				{
					r.AddRange(b);
				}

				return r.ToArray();
			}
		}

		public UInt16 ParaBlockLength
		{
			get
			{
				return (UInt16)BufferManager.Read16(m_Header, 0);
			}
			set
			{
				BufferManager.Write16(m_Header, 0, value);
			}
		}

		public UInt32 API
		{
			get
			{
				return BufferManager.Read32(m_Header, 4);
			}
			set
			{
				BufferManager.Write32(m_Header, 4, value);
			}
		}

		public UInt16 SlotNumber
		{
			get
			{
				return (UInt16)BufferManager.Read16(m_Header, 8);
			}
			set
			{
				BufferManager.Write16(m_Header, 8, value);
			}
		}

		public UInt16 SubslotNumber
		{
			get
			{
				return (UInt16)BufferManager.Read16(m_Header, 10);
			}
			set
			{
				BufferManager.Write16(m_Header, 10, value);
			}
		}

		public UInt64 PrmID
		{
			get
			{
				return BufferManager.Read64(m_Header, 12);
			}
			set
			{
				BufferManager.Write64(m_Header, 12, value);
			}
		}

		public UInt16 NumberOfDataRecords
		{
			get
			{
				return (UInt16)BufferManager.Read16(m_Header, 22);
			}
			set
			{
				BufferManager.Write16(m_Header, 22, value);
			}
		}

		public void AddDataRecord(byte[] dataRecord)
		{
			m_DataRecords.Add(dataRecord);
			ParaBlockLength += (UInt16)dataRecord.Length;
			NumberOfDataRecords++;
		}

        /// <summary>
        /// Gets the parameter sets which corresponding to block of AS LIB function PDU Write_IM_implicit
        /// If there is no parameter set after converting data block, the list will be empty.
        /// </summary>
        internal IList<ParameterDatasetStruct> ListDataRecords
        {
            get { return this.listDataRecords; }
        }
	}

	#endregion

	#region "Version 1.2"


	/**
	 * @brief IRData with Record Data Version 1.1 Class
	 *
	 * For details on the structure see spec DPXXXXYY_filename.xls.
	 * 
	 * @remark
	 *	This version is used for loading i-device scenarios (after smartconfig converted IRDataV101
	 *	to this version).
	 *	Typical it is used for records (GSD, IOCRParameters...).
	 *				attention: This records must also be fragmentized if necessary.
	 *	Version in DP-Master (FDL) is 1.0 (IO-Controller: V1.2), even Version for Parameter Blockss
	 *	is allways 1.0 there.
	 * 
	 * @date 01.02.2008
	 */
	internal class PDIRData : ParameterDSStruct
	{
		private byte[] data = new byte[4];
		private IList<byte[]> listRecordData = new List<byte[]>();

		/// <summary>
		/// ParaBlockLength 8 counts only the 4-byte data part plus 4 bytes of the inherited header,
		/// so it depends on that header's layout.
		/// </summary>
		public PDIRData()
		{
			ParaBlockType = 0x0205;
			ParaBlockLength = 8;
			ParaBlockVersion = 0x101;
		}

		public override byte[] ToByteArray
		{
			get
			{
				List<byte> r = new List<byte>();
				r.AddRange(header);
				r.AddRange(data);
				foreach (byte[] b in listRecordData)
				{
					r.AddRange(b);
				}
				return r.ToArray();
			}
		}

		public int SlotNumber
		{
			get
			{
				return BufferManager.Read16(this.data, 0);
			}
			set
			{
				BufferManager.Write16(this.data, 0, value);
			}
		}

		public int SubSlotNumber
		{
			get
			{
				return BufferManager.Read16(this.data, 2);
			}
			set
			{
				BufferManager.Write16(this.data, 2, value);
			}
		}

		/// <summary>
		/// Only ParaBlockLength grows. There is no record count, so readers rely on that length to
		/// find the end.
		/// </summary>
		public void AddRecordData(byte[] recorddata)
		{
			listRecordData.Add(recorddata);
			ParaBlockLength += recorddata.Length;
		}
	}
	#endregion
}
