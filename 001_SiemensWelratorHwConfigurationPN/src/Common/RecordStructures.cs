/*
 * Builds fixed-layout byte buffers for PROFINET record blocks. Each class owns a zero-initialized
 * array and exposes properties that read or write 16-bit, 8-bit or bit-field values at fixed
 * offsets through the BufferManager and Transformator helpers. Constructors stamp default header
 * values, and ToByteArray returns the bytes for embedding in a larger record. RsAdjustObserver is
 * a container: its 8-byte header is followed by appended arrays such as RsAdjustBlock output, and
 * each AddRsAdjustBlock call keeps BlockLength and NumberOfEntries in step with that list. Fields
 * must be set before ToByteArray is called, because the result reflects the buffer at that moment.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Collections;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

#endregion

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
	/// <summary>
	/// SRInfoDataRecord structure uses for SDB2003
	/// See also PROFINET IO Specification 2.20 Chapter 5.4.4.
	/// </summary>
	internal class SRInfoDataRecordStructForSdb2003
	{
		public SRInfoDataRecordStructForSdb2003()
		{
			// The properties reach no further than offset 13, but ToByteArray always returns all
			// 64 bytes, so the bytes nobody writes stay zero.
			data = new byte[64];

			BlockLength = 0;
			SRProperties = 0;
		}

		public int BlockLength
		{
			get
			{
				return Transformator.Read16(data, 0);
			}

			set
			{
				Transformator.Write16(data, 0, (UInt16)value);
			}
		}

		public int BlockVersion
		{
			get
			{
				return Transformator.Read16(data, 2);
			}

			set
			{
				Transformator.Write16(data, 2, (UInt16)value);
			}
		}

		public int NAPType
		{
			get
			{
				return BufferManager.Read16(data, 4);
			}
			set
			{
				BufferManager.Write16(data, 4, value);
			}
		}

		public int RedundancyDataHoldTime
		{
			get
			{
				return BufferManager.Read16(data, 6);
			}
			set
			{
				BufferManager.Write16(data, 6, value);
			}
		}

		public int SRProperties
		{

			// Returns only bit 0 (InputValidOnBackupAR), so a read yields just that bit regardless
			// of what else lies in the 32-bit word at offset 8.
			get
			{
				return InputValidOnBackupAR;
			}

			set
			{
				InputValidOnBackupAR = value;
				// Going by the (offset, first bit, width, value) argument order used by the other
				// bit-field properties, this writes zero into bits 1 to 31 of the word at offset
				// 8. After setting 1, only bit 0 can remain set.
				BufferManager.WriteBitfieldBased32(data, 8, 1, 31, 0);
			}
		}

		public int InputValidOnBackupAR
		{
			get
			{
				return BufferManager.ReadBit(data, 8, 0);
			}

			set
			{
				BufferManager.WriteBit(data, 8, 0, value);
			}
		}

		public int MaxTakeOverTime
		{
			get
			{
				return BufferManager.Read16(data, 12);
			}
			set
			{
				BufferManager.Write16(data, 12, value);
			}
		}

		public byte[] ToByteArray
		{
			get
			{
				// Copies the buffer into a new array, so changing the returned bytes does not
				// alter this record.
				List<byte> r = new List<byte>();

				r.AddRange(data);
				return r.ToArray();
			}
		}

		protected byte[] data;
	}

	/**
     * @brief Class RsInfoTableBlock
     * The RsInfoBlock is located in the SDB 2002(ALSDB).
     * 
     * The structure of the block see PDInstalledSubslotFlags catalog spec DPXXXXYY_filename.xlsx")
     * 
     * RsInfoTableBlock has size of 16 byte.
     * 
     * off | bit_field | len | name                            |
     * ____|___________|_____|_________________________________|
     *  0  |           | 2   | OverallBlockLength              |
     * ---------------------------------------------------------
     *  2  |           | 2   | Version                         |
     * ---------------------------------------------------------
     *  4  |           | 2   | ParaBlockType                   |
     * ---------------------------------------------------------
     *  6  |           | 2   | ParaBlockLength                 |
     * ---------------------------------------------------------
     *  8  |           | 1   | ParaBlockVersionHigh            |
     * ---------------------------------------------------------
     *  9  |           | 1   | ParaBlockVersionLow             |
     * ---------------------------------------------------------
     * 12  |    0      | 1   | AlarmTransport                  |
     * ---------------------------------------------------------
     * 
     * @date 22.04.2008
     */
	internal class RsInfoTableBlockStruct
	{
		/** The byte array with the RsInfoTableBlock content. */
		private readonly byte[] m_Data = new byte[16];

		/**
         * @brief Constructor for RsInfoTableBlock
         */
		public RsInfoTableBlockStruct()
		{
			// Equal to the 16-byte size of m_Data, so the header length matches the serialized
			// output.
			OverallBlockLength = 16;
			Version = 256;
			ParaBlockType = 268;
			ParaBlockLength = 8;
			ParaBlockVersionHigh = 1;
			ParaBlockVersionLow = 0;
			AlarmTransport = 0;
		}

		/** Gets the byte array with the RsInfoTableBlock content. */
		public byte[] ToByteArray
		{
			get
			{
				// Returns the live buffer rather than a copy, so later property sets also change
				// arrays already handed out.
				return m_Data;
			}
		}

		public ushort OverallBlockLength
		{
			get
			{
				return (ushort)BufferManager.Read16(m_Data, 0);
			}
			set
			{
				BufferManager.Write16(m_Data, 0, value);
			}
		}

		public ushort Version
		{
			get
			{
				return (ushort)BufferManager.Read16(m_Data, 2);
			}
			set
			{
				BufferManager.Write16(m_Data, 2, value);
			}
		}

		public int ParaBlockType
		{
			get
			{
				return BufferManager.Read16(m_Data, 4);
			}

			set
			{
				BufferManager.Write16(m_Data, 4, value);
			}
		}

		public ushort ParaBlockLength
		{
			get
			{
				return (ushort)BufferManager.Read16(m_Data, 6);
			}
			set
			{
				BufferManager.Write16(m_Data, 6, value);
			}
		}

		/// <summary>
		/// Set only by the constructor, to 1 and 0 at offsets 8 and 9, because the property is
		/// private.
		/// </summary>
		private ushort ParaBlockVersionHigh
		{
			get
			{
				return (ushort)BufferManager.Read8(m_Data, 8);
			}
			set
			{
				BufferManager.Write8(m_Data, 8, value);
			}
		}

		private ushort ParaBlockVersionLow
		{
			get
			{
				return (ushort)BufferManager.Read8(m_Data, 9);
			}
			set
			{
				BufferManager.Write8(m_Data, 9, value);
			}
		}

		public int AlarmTransport
		{
			get
			{
				// A 1-bit field at bit 0 of the 32-bit word at offset 12, which fills the last
				// four bytes of the buffer.
				return BufferManager.ReadBitfieldBased32(m_Data, 12, 0, 1);
			}

			set
			{
				BufferManager.WriteBitfieldBased32(m_Data, 12, 0, 1, value);
			}
		}
	}


	/**
     * @brief Class RsAdjustObserver
     * 
     * For details on the structure see file "DPInstalledModFlags.xls".
     *
     * @date 22.04.2008     
     */
	internal class RsAdjustObserver
	{
		/** The byte array with the RsAdjustObserver content. */
		private readonly byte[] m_Data;

		/** List of byte arrays representing RsAdjustBlock objects.*/
		private IList<byte[]> m_RsAdjustBlocks = new List<byte[]>();

		public RsAdjustObserver()
		{
			// An 8-byte header. Appended blocks are kept in m_RsAdjustBlocks, not in this array.
			m_Data = new byte[8];
			BlockType = 2304;
			// Starts at 4, the 8-byte header minus the 4 bytes taken by BlockType and BlockLength,
			// and grows with each added block.
			BlockLength = 4;
			BlockVersion = 256;
		}

		public int BlockType
		{
			get
			{
				return Transformator.Read16(m_Data, 0);
			}
			set
			{
				Transformator.Write16(m_Data, 0, (UInt16)value);
			}
		}

		public int BlockLength
		{
			get
			{
				return Transformator.Read16(m_Data, 2);
			}
			set
			{
				Transformator.Write16(m_Data, 2, (UInt16)value);
			}
		}

		public int BlockVersion
		{
			get
			{
				return Transformator.Read16(m_Data, 4);
			}

			set
			{
				Transformator.Write16(m_Data, 4, (UInt16)value);
			}
		}

		public int NumberOfEntries
		{
			get
			{
				return Transformator.Read16(m_Data, 6);
			}
			set
			{
				Transformator.Write16(m_Data, 6, (UInt16)value);
			}
		}

		/// <summary>
		/// Appends the array by reference and adds its length to BlockLength. For example, two
		/// 16-byte RsAdjustBlock arrays give BlockLength 4+16+16=36, NumberOfEntries 2, and a
		/// 40-byte ToByteArray result.
		/// </summary>
		public void AddRsAdjustBlock(byte[] parameterBlock)
		{
			m_RsAdjustBlocks.Add(parameterBlock);
			// The (UInt16) cast in the setter truncates totals above 65535.
			BlockLength += parameterBlock.Length;
			NumberOfEntries++;
		}

		/** Gets the byte array with the RsAdjustObserver content. */
		public byte[] ToByteArray()
		{
			// Writes the header first, then the blocks in the order they were added, so the output
			// length is 8 plus the sum of the block lengths.
			List<byte> r = new List<byte>();
			r.AddRange(m_Data);
			foreach (byte[] rsAdjustBlock in m_RsAdjustBlocks)
			{
				r.AddRange(rsAdjustBlock);
			}
			return r.ToArray();
		}
	}

	/**
     * @brief Class RsAdjust
     *
     * For details on the structure see file "RSAdjustBlockInfo_P-806531-x-7628_Description_00.xls".
     * 
     * @date 22.04.2008
     */
	internal class RsAdjustBlock
	{
		/** The byte array with the RsAdjustBlock content. */
		private readonly byte[] m_Data;

		public RsAdjustBlock()
		{
			// A 16-byte buffer. The BlockLength of 12 below is that size minus the 4 bytes of
			// BlockType and BlockLength.
			m_Data = new byte[16];
			BlockType = 49168;
			BlockLength = 12;
			BlockVersion = 256;
		}


		public int BlockType
		{
			get
			{
				return Transformator.Read16(m_Data, 0);
			}
			set
			{
				Transformator.Write16(m_Data, 0, (UInt16)value);
			}
		}

		public int BlockLength
		{
			get
			{
				return Transformator.Read16(m_Data, 2);
			}
			set
			{
				Transformator.Write16(m_Data, 2, (UInt16)value);
			}
		}
		public int BlockVersion
		{
			get
			{
				return Transformator.Read16(m_Data, 4);
			}

			set
			{
				Transformator.Write16(m_Data, 4, (UInt16)value);
			}
		}

		public int ChannelNumber
		{
			get
			{
				return Transformator.Read16(m_Data, 8);
			}
			set
			{
				Transformator.Write16(m_Data, 8, (UInt16)value);
			}
		}

		public int MaxScanDelay
		{
			get
			{
				return Transformator.Read16(m_Data, 10);
			}
			set
			{
				Transformator.Write16(m_Data, 10, (UInt16)value);
			}
		}

		public int Incident
		{
			get
			{
				// A 2-bit field at bits 6 and 7 of byte 12, so values range from 0 to 3.
				return BufferManager.ReadBitfieldBased8(m_Data, 12, 6, 2);
			}
			set
			{
				BufferManager.WriteBitfieldBased8(m_Data, 12, 6, 2, value);
			}
		}

		public byte[] ToByteArray()
		{
			// Returns the live buffer, so a caller who keeps the array sees later field changes.
			return m_Data;
		}
	}
}
