/*
 * Encodes a 4-byte logical address entry in a private array through Transformator and copies it to
 * a stream with WriteTo; bytes 0 and 1 form one big-endian word.
 */
using System;
using System.IO;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
	public class Sdb2xxxAddressTableLogAdrStruct
	{
		private byte[] data = new byte[4];
		public int StructSize{get{return data.Length;}}
		public void WriteTo(Stream stream)
		{
			if (stream == null)
				throw new ArgumentNullException("stream");
			stream.Write(data, 0, data.Length);
		}

		/// <summary>
		/// InAddress is bit 7 of byte 0, the top bit of the word whose low 15 bits are LogAdr, and
		/// it is stored inverted: bytes 0x80 0x10 read as LogAdr 16 with InAddress false. Writing
		/// LogAdr keeps this bit because the bitfield write masks it out.
		/// </summary>
		public bool InAddress{get{return !Transformator.ReadBool(data, 0, 7);}set{Transformator.WriteBool(data, 0, 7, !value);}}
		public int LogAdr{get{return Transformator.ReadBitfieldBased16(data, 0, 0, 15);}set{Transformator.WriteBitfieldBased16(data, 0, 0, 15, value);}}
		public int CpuNumber{get{return Transformator.Read8(data, 2);} set{Transformator.Write8(data, 2, value);}}
		public int AddressLength{get{return Transformator.Read8(data, 3);} set{Transformator.Write8(data, 3, value);}}
	}
}
