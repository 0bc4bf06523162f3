/*
 * Builds a 4-byte address table head in a private array through Transformator: AddressTableLength
 * is stored big-endian in bytes 0 and 1, and the two slot values take one byte each. WriteTo
 * copies all four bytes to the stream, and out-of-range values throw ConfigException.
 */
using System;
using System.IO;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
	public class Sdb2xxxAddressTableHeadStruct
	{
		private byte[] data = new byte[4];
		public int StructSize{get{return data.Length;}}
		public void WriteTo(Stream stream)
		{
			if (stream == null)
				throw new ArgumentNullException("stream");
			stream.Write(data, 0, data.Length);
		}

		public int AddressTableLength{get{return Transformator.Read16(data, 0);} set{Transformator.Write16(data, 0, value);}}
		public int MaxSlotNumber{get{return Transformator.Read8(data, 2);} set{Transformator.Write8(data, 2, value);}}
		public int CountSlots{get{return Transformator.Read8(data, 3);} set{Transformator.Write8(data, 3, value);}}
	}
}
