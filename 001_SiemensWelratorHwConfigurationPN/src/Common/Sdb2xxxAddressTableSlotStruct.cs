/*
 * Encodes a 10-byte slot entry of an address table in a private array through Transformator and
 * copies it to a stream with WriteTo; several properties share bytes 0, 1 and 4, so setting one
 * can change another's view.
 */
using System;
using System.IO;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
	public class Sdb2xxxAddressTableSlotStruct
	{
		private byte[] data = new byte[10];
		public int StructSize{get{return data.Length;}}
		public void WriteTo(Stream stream)
		{
			if (stream == null)
				throw new ArgumentNullException("stream");
			stream.Write(data, 0, data.Length);
		}

		/// <summary>
		/// IoIdentifier is bit 7 of byte 0, the top bit of the big-endian word in bytes 0 and 1.
		/// LogAdr is that word's low 15 bits and LogAdrRaw all 16, so IoIdentifier 1 with LogAdr
		/// 0x100 gives bytes 0x81 0x00 and LogAdrRaw 0x8100.
		/// </summary>
		public int IoIdentifier{get{return Transformator.ReadBitfieldBased8(data, 0, 7, 1);}set{Transformator.WriteBitfieldBased8(data, 0, 7, 1, value);}}
		public int LogAdr{get{return Transformator.ReadBitfieldBased16(data, 0, 0, 15);}set{Transformator.WriteBitfieldBased16(data, 0, 0, 15, value);}}
		public int LogAdrRaw{get{return Transformator.ReadBitfieldBased16(data, 0, 0, 16);}set{Transformator.WriteBitfieldBased16(data, 0, 0, 16, value);}}
		public int SlotNumber{get{return Transformator.Read8(data, 2);} set{Transformator.Write8(data, 2, value);}}
		public int ReadDSNumber{get{return Transformator.Read8(data, 3);} set{Transformator.Write8(data, 3, value);}}
		/// <summary>
		/// Byte 4 packs AreaID at bits 4 to 6, Reserve at bit 3 and ModuleWidth at bits 0 to 2.
		/// Bits beyond a field are dropped, so writing AreaID 9 stores 0x10 and reads back as 1.
		/// </summary>
		public int AreaID{get{return Transformator.ReadBitfieldBased8(data, 4, 4, 3);}set{Transformator.WriteBitfieldBased8(data, 4, 4, 3, value);}}
		public bool Reserve{get{return Transformator.ReadBool(data, 4, 3);}set{Transformator.WriteBool(data, 4, 3, value);}}
		public int ModuleWidth{get{return Transformator.ReadBitfieldBased8(data, 4, 0, 3);}set{Transformator.WriteBitfieldBased8(data, 4, 0, 3, value);}}
		public int WriteDSNumber{get{return Transformator.Read8(data, 5);} set{Transformator.Write8(data, 5, value);}}
		public int AlarmOBNr{get{return Transformator.Read8(data, 6);} set{Transformator.Write8(data, 6, value);}}
		public int CpuNumber{get{return Transformator.Read8(data, 7);} set{Transformator.Write8(data, 7, value);}}
		public int LogInAddrCount{get{return Transformator.Read8(data, 8);} set{Transformator.Write8(data, 8, value);}}
		public int LogOutAddrCount{get{return Transformator.Read8(data, 9);} set{Transformator.Write8(data, 9, value);}}
	}
}
