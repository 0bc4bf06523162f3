/*
 * Wraps one 12-byte submodule properties subslot entry. Its properties read and write the subslot
 * number, the access-point bit and the group number at fixed offsets of a single array, and
 * ToByteArray returns that array as is. An instance either starts all zero or copies the first 12
 * bytes of a given array, so later edits do not reach the source array.
 */
#region Using directives

using Siemens.Welrator.HwConfiguration.Basics.Utilities;

#endregion

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
	/// <summary>
	/// Structure of the submodule properties subslot
	/// for examples see catalog spec DXxxxyyy_objectshapes.xls
	///
	/// -------------------------------------------------------------
	/// Description of the structure:
	/// -------------------------------------------------------------
	/// |Name                   |Offset |Length |Fill  |Remark       |
	/// -------------------------------------------------------------
	/// |SubslotNumber          |0      |2      |      |	            |
	/// -------------------------------------------------------------
	/// |IsAccessPoint          |2      |Bit 0  |      |	            |
	/// -------------------------------------------------------------
	/// |CombinedObjectContainer|3      |1      |      |	            |
	/// |GroupNumber	          |       |       |      |	            |
	/// -------------------------------------------------------------
	/// |Reserved    			  |4      |8      |      |for future ext.|
	/// -------------------------------------------------------------
	///</summary> 
	internal class SubmodulePropertiesSubslotStruct
	{
		/// <summary>
		/// Stored outside the byte buffer, so it never appears in the ToByteArray output.
		/// </summary>
		public uint api = 0;
		private byte[] data = new byte[12];
		/// <summary>
		/// Fixed at 12 with no setter, matching the buffer size whatever the fields hold.
		/// </summary>
		private int blockLength = 12;

		public SubmodulePropertiesSubslotStruct()
		{
		}

		public SubmodulePropertiesSubslotStruct(byte[] _data)
		{
			// Array.Copy throws if _data holds fewer than 12 bytes, and bytes past index 11 are
			// ignored.
			System.Array.Copy(_data, 0, data, 0, 12);
		}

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
				return blockLength;
			}
		}

		public int SubslotNumber
		{
			get
			{
				return BufferManager.Read16(data, 0);
			}
			set
			{
				BufferManager.Write16(data, 0, value);
			}
		}

		public int CombinedObjectContainerGroupNumber
		{
			get
			{
				return BufferManager.Read8(data, 3);
			}
			set
			{
				BufferManager.Write8(data, 3, value);
			}
		}

		public int IsAccessPoint
		{
			get
			{
				// A 1-bit field at bit 0 of byte 2, so reads yield 0 or 1. The group number is
				// kept separately in byte 3.
				return BufferManager.ReadBitfieldBased8(data, 2, 0, 1);
			}
			set
			{
				BufferManager.WriteBitfieldBased8(data, 2, 0, 1, value);
			}
		}
	}
}
