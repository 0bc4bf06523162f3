/*
 * Wraps a 352-byte device record and exposes each field as a property that reads or writes a fixed
 * offset through BufferManager, so every setter changes the one shared array in place and
 * ToByteArray hands out that same array. The two sized constructors put the block length at offset
 * 0 and a version at offset 2. The version then picks where the IP address and station name sit:
 * 257 moves both 8 bytes later than any other version. Several single-bit flags lie inside wider
 * fields such as DeviceFunctionStatus and AddressModeFlags.
 */
using System;
using System.Text;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
	internal class IODeviceDataStruct
	{
		protected byte[] data;
		public int Length{get{return data.Length;}}
		/// <summary>
		/// Default record: 352 zeroed bytes with block length 352 and version 256, so the IP
		/// address is at 76 and the station name length at 80.
		/// </summary>
		public IODeviceDataStruct()
		{
			this.data = new byte[352];
			BufferManager.Write16(this.data, 0, 352);
			BufferManager.Write16(this.data, 2, 256);
		}
		/// <summary>
		/// Keeps a reference to the caller's array without copying it or checking its size, so
		/// property writes change the caller's buffer, and the version already stored there decides
		/// the name and IP offsets.
		/// </summary>
		public IODeviceDataStruct(byte[] dataBlock)
		{
			this.data = dataBlock;
		}

		/// <summary>
		/// Same layout as the default constructor but with the given version at offset 2; passing
		/// 257 selects the shifted IP and name offsets.
		/// </summary>
		public IODeviceDataStruct(int version)
		{
			this.data = new byte[352];
			BufferManager.Write16(this.data, 0, 352);
			BufferManager.Write16(this.data, 2, version);
		}
		public byte[] ToByteArray{get {return data;}}
		public int BlockLength{get{return BufferManager.Read16(this.data, 0);}set{BufferManager.Write16(this.data, 0, value);}}
		public int Version{get{return BufferManager.Read16(this.data, 2);}set{BufferManager.Write16(this.data, 2, value);}}
		public uint DeviceFunctionStatus{get{return BufferManager.Read32(this.data, 4);}set{BufferManager.Write32(this.data, 4, value);}}
		/// <summary>
		/// Bits 0 and 1 of byte 7 fall inside bytes 4 to 7, which DeviceFunctionStatus reads as one
		/// value, so setting that property also replaces these two flags.
		/// </summary>
		public bool IsSystemRedundancy{get{return BufferManager.ReadBool(this.data, 7, 1);}set{BufferManager.WriteBool(this.data, 7, 1, value);}}
		public virtual bool IsActive{get{return BufferManager.ReadBool(this.data, 7, 0);}set{BufferManager.WriteBool(this.data, 7, 0, value);}}
		public bool ShadowDevice{get{return BufferManager.ReadBool(this.data, 8, 0);}set{BufferManager.WriteBool(this.data, 8, 0, value);}}
		public bool iDevice{get{return BufferManager.ReadBool(this.data, 8, 1);}set{BufferManager.WriteBool(this.data, 8, 1, value);}}
		/// <summary>
		/// DeviceType covers all of byte 8, whose bits 0 and 1 are ShadowDevice and iDevice, so
		/// setting it overwrites both flags.
		/// </summary>
		public byte DeviceType{get{return (byte)BufferManager.Read8(this.data,8);}set{BufferManager.Write8(this.data, 8, value);}}
		public int ToolChangerStationNumber{get{return BufferManager.Read16(this.data,10);}set{BufferManager.Write16(this.data, 10, value);}}
		public int ToolChangerPortSlotNumber{get{return BufferManager.Read16(this.data,12);}set{BufferManager.Write16(this.data, 12, value);}}
		public int ToolChangerPortSubSlotNumber{get{return BufferManager.Read16(this.data,14);}set{BufferManager.Write16(this.data, 14, value);}}
		public int ToolID{get{return BufferManager.Read16(this.data,16);}set{BufferManager.Write16(this.data, 16, value);}}
		public int ProxyStationNumber{get{return BufferManager.Read16(this.data,18);}set{BufferManager.Write16(this.data, 18, value);}}
		public int VendorID{get{return BufferManager.Read16(this.data, 64);}set{BufferManager.Write16(this.data, 64, value);}}
		public int DeviceID{get{return BufferManager.Read16(this.data, 66);}set{BufferManager.Write16(this.data, 66, value);}}
		public int InstanceID{get{return BufferManager.Read16(this.data, 68);}set{BufferManager.Write16(this.data, 68, value);}}
		public uint AddressModeFlags{get{return BufferManager.Read32(this.data, 72);}set{BufferManager.Write32(this.data, 72, value);}}
		/// <summary>
		/// These flags are in byte 75, inside the AddressModeFlags range 72 to 75; bit 3 of that
		/// byte has no property.
		/// </summary>
		public bool IpIssue{get{return BufferManager.ReadBool(this.data, 75, 0);}set{BufferManager.WriteBool(this.data, 75, 0, value);}}
		public bool SearchProtocol{get{return BufferManager.ReadBool(this.data, 75, 1);}set{BufferManager.WriteBool(this.data, 75, 1, value);}}
		public bool IpSource{get{return BufferManager.ReadBool(this.data, 75, 2);}set{BufferManager.WriteBool(this.data, 75, 2, value);}}
		public bool IpSuiteRemanenze{get{return BufferManager.ReadBool(this.data, 75, 4);}set{BufferManager.WriteBool(this.data, 75, 4, value);}}

		/// <summary>
		/// Version 257 puts the 4-byte IP address at 84 instead of 76; NameOfStationOffset shifts
		/// by the same 8 bytes.
		/// </summary>
		private int IpAddressOffset
		{
			get
			{
				if(this.Version == 257)
				{
					return 84;
				}
				return 76;
			}
		}

		public virtual byte[] IpAddress{get{return BufferManager.ReadBuffer(this.data, IpAddressOffset, 4);}set{BufferManager.WriteBuffer(this.data, IpAddressOffset, value);}}

		private int NameOfStationOffset
		{
			get
			{
				if(this.Version == 257)
				{
					return 88;
				}
				return 80;
			}
		}
		/// <summary>
		/// The text starts two bytes past the offset, after the 16-bit StationNameLength. The
		/// getter decodes 256 ASCII bytes and trims trailing NUL characters, so for version 256 it
		/// covers bytes 82 to 337, just before SlotCount at 338. The setter writes only the encoded
		/// bytes; StationNameLength is set through its own property.
		/// </summary>
		public virtual string NameOfStation{get{return System.Text.Encoding.ASCII.GetString(BufferManager.ReadBuffer(this.data, this.NameOfStationOffset + 2, 256)).TrimEnd(new char[1]);}set{BufferManager.WriteBuffer(this.data, this.NameOfStationOffset + 2, System.Text.Encoding.ASCII.GetBytes(value));}}
		public virtual int StationNameLength{get{return BufferManager.Read16(this.data, NameOfStationOffset);} set{ BufferManager.Write16(this.data, NameOfStationOffset , value); } }
		public virtual int SlotCount{get{return BufferManager.Read16(this.data, 338);}set{BufferManager.Write16(this.data, 338, value);}}
		public virtual int MaxSlotNumber{get{return BufferManager.Read16(this.data, 340);}set{BufferManager.Write16(this.data, 340, value);}}
		public virtual int MaxRecordSize{get{return BufferManager.Read16(this.data, 342);}set{BufferManager.Write16(this.data, 342, value);}}
		public virtual bool MultipleWriteSupported{get{return BufferManager.ReadBool(this.data, 347, 0);}set{BufferManager.WriteBool(this.data, 347, 0, value);}}
		/// <summary>
		/// A 2-bit field at bits 1 and 2 of byte 347, between the MultipleWriteSupported bit 0 and
		/// the flags at bits 3 to 5.
		/// </summary>
		public virtual int SupportSRP{get{return BufferManager.ReadBitfieldBased8(this.data, 347, 1, 2);}set{BufferManager.WriteBitfieldBased8(this.data, 347, 1, 2, value);}}
		public virtual bool SupportCiR{get{return BufferManager.ReadBool(this.data, 347, 3);}set{BufferManager.WriteBool(this.data, 347, 3, value);}}
		public virtual bool SRAlarmBehavior{get{return BufferManager.ReadBool(this.data, 347, 4);}set{BufferManager.WriteBool(this.data, 347, 4, value);}}
		public bool AssetManagementDataSupported{get{return BufferManager.ReadBool(this.data, 347, 5);}set{BufferManager.WriteBool(this.data, 347, 5, value);}}
		public virtual bool FastStartupProcedure{get{return BufferManager.ReadBool(this.data, 350, 1);}set{BufferManager.WriteBool(this.data, 350, 1, value);}}
		public virtual bool AcceleratedStartupProcedure{get{return BufferManager.ReadBool(this.data, 350, 2);}set{BufferManager.WriteBool(this.data, 350, 2, value);}}
		public virtual bool OptimizedIPCheck{get{return BufferManager.ReadBool(this.data, 350, 3);}set{BufferManager.WriteBool(this.data, 350, 3, value);}}
		public virtual bool CheckDeviceID{get{return BufferManager.ReadBool(this.data, 350, 4);}set{BufferManager.WriteBool(this.data, 350, 4, value);}}
		public virtual bool AllowNameOfStationOverwrite{get{return BufferManager.ReadBool(this.data, 350, 5);}set{BufferManager.WriteBool(this.data, 350, 5, value);}}
		/// <summary>
		/// A 7-bit field at bits 0 to 6 of byte 351, the last byte of the default 352-byte block.
		/// </summary>
		public virtual int HighPrioScanCycleIn10ms{get{return BufferManager.ReadBitfieldBased8(this.data, 351, 0, 7);}set{BufferManager.WriteBitfieldBased8(this.data, 351, 0, 7, value);}}
	}
}
