/*
 * Reads and writes big-endian integers, single bits and bitfields in byte arrays, with bit 0 as
 * the least significant bit of a byte or word. Writers check the value range and throw
 * ConfigException. The bitfield writers read, mask and rewrite only the target bits, and among the
 * readers only ReadBitfieldBased32 checks its arguments.
 */
using System;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
	static internal class Transformator
	{
		public static void WriteBit(byte[] arr, int byteOffset, int bitOffset, int val)
		{
			// Only 0 or 1 is accepted; the target bit is cleared and then ORed with the shifted
			// value.
			if (val < 0 || val > 1)
				throw new ConfigException("DPFunctions.Transformator.WriteBit: Invalid value");
			int mask = 1 << bitOffset;
			val = val << bitOffset;
			val = val & mask;
			arr[byteOffset] &= (byte)(~mask);
			arr[byteOffset] |= (byte)val;
			return;
		}

		public static void WriteBool(byte[] arr, int byteOffset, int bitOffset, bool val)
		{
			Transformator.WriteBit(arr, byteOffset, bitOffset, ((val)?1:0));
		}

		public static void WriteBitfieldBased8(byte[] arr, int byteOffset, int bitOffset, int bitLength, int val)
		{
			// Any value from 0 to 255 passes, but bits outside the field are masked off: offset 4,
			// length 3 and value 5 give mask 0x70 and store 0x50.
			if (val < 0 || val > 0xFF)
				throw new ConfigException("DPFunctions.Transformator.WriteBitfieldBased8: Invalid value");
			int mask = (1 << bitLength) -1;
			mask = mask << bitOffset;

			val = val << bitOffset;
			val = val & mask;

			arr[byteOffset] &= (byte)(~mask);
			arr[byteOffset] |= (byte)val;
			return;
		}

		public static void WriteBitfieldBased16(byte[] arr, int byteOffset, int bitOffset, int bitLength, int val)
		{
			// The check runs in long arithmetic, so negative values throw as well. The word is
			// read big-endian, its field bits are replaced and it is written back, so bits outside
			// the field keep their values.
			if ((val&0xffff0000) != 0)
				throw new ConfigException("DPFunctions.Transformator.WriteBitfieldBased16: Invalid value");
			int mask = (1 << bitLength) -1;
			mask = mask << bitOffset;

			val = val << bitOffset;
			val = val & mask;

			int localVal = Transformator.Read16(arr, byteOffset);
			localVal &= ~mask;
			localVal |= val;

			Transformator.Write16(arr, byteOffset, localVal);
		}

		public static void Write8(byte[] arr, int ByteOffset, int val)
		{
			// The long mask rejects values above 255 and negative values alike.
			if ((val&0xffffff00L)!=0)
				throw new ConfigException("DPFunctions.Transformator.Write8: Invalid value");

			arr[ByteOffset] = (byte)val;
			return;
		}

		public static void Write16(byte[] arr, int ByteOffset, int val)
		{
			// High byte first: 0x1234 becomes 0x12 at ByteOffset and 0x34 after it.
			if ((val&0xffff0000) != 0)
				throw new ConfigException("DPFunctions.Transformator.Write16: Invalid value");

			byte lowByte = (byte)(val & 0xFF);
			byte highByte = (byte)((val & 0xFF00)>>8);

			arr[ByteOffset] = highByte;
			arr[ByteOffset+1] = lowByte;

			return;
		}

		public static int ReadBit(byte[] arr, int ByteOffset, int BitOffset)
		{
			int retVal = arr[ByteOffset]>>BitOffset;
			retVal &= 1;
			return retVal;
		}
		public static bool ReadBool(byte[] arr, int ByteOffset, int BitOffset)
		{
			return Transformator.ReadBit( arr, ByteOffset, BitOffset) == 1;
		}
		public static int ReadBitfieldBased8(byte[] arr, int ByteOffset, int BitOffset, int BitLength)
		{
			int mask = 1 << BitLength;
			mask--;
			mask <<= BitOffset;
			int retVal = arr[ByteOffset] & mask;
			retVal >>= BitOffset;
			return retVal;
		}
		public static int ReadBitfieldBased16(byte[] arr, int ByteOffset, int BitOffset, int BitLength)
		{
			int mask = 1 << BitLength;
			mask--;
			mask <<= BitOffset;
			int localVal = Transformator.Read16(arr, ByteOffset);
			int retVal = localVal & mask;
			retVal >>= BitOffset;
			return retVal;
		}

		public static UInt32 ReadBitfieldBased32(byte[] arr, int byteOffset, int bitOffset, int bitLength)
		{
			if (bitOffset+bitLength>32)
				throw new ArgumentException("bitOffset + bitLength must be <= 32");
			// The mask is built in 64 bits so that a length of 32 gives 0xFFFFFFFF; a 32-bit shift
			// by 32 would leave 1 unchanged and yield a zero mask.
			UInt32 mask = (UInt32)((((UInt64)1) << bitLength) - 1);
			mask <<= bitOffset;
			UInt32 localVal = Transformator.Read32(arr, byteOffset);
			UInt32 retVal = localVal & mask;
			retVal >>= bitOffset;
			return retVal;
		}
		public static int Read8(byte[] arr, int ByteOffset)
		{
			return arr[ByteOffset];
		}
		public static int Read16(byte[] arr, int ByteOffset)
		{
			// The byte at ByteOffset becomes the high-order byte, matching Write16: bytes 0x12
			// 0x34 read as 0x1234.
			byte lowByte = arr[ByteOffset];
			byte highByte = arr[ByteOffset+1];
			int retVal = (lowByte << 8) + highByte;
			return retVal;
		}

		public static UInt32 Read32(byte[] arr, int byteOffset)
		{
			// After the shifts, byte1 sits in bits 24 to 31 and byte4 in bits 0 to 7, so 0x12 0x34
			// 0x56 0x78 reads as 0x12345678.
			byte byte1 = arr[byteOffset+0]; byte byte2 = arr[byteOffset+1]; byte byte3 = arr[byteOffset+2]; byte byte4 = arr[byteOffset+3];
			UInt32 retVal = (UInt32)byte1;
			retVal <<= 8;
			retVal += (UInt32)byte2;
			retVal <<= 16;
			retVal += ((UInt32)byte3) << 8;
			retVal += (UInt32)byte4;
			return retVal;
		}
	}
}
