/*
 * Provides helpers that read and write integers, single bits, bit fields and byte ranges at given
 * offsets in a byte array, always with the most significant byte first. The structure classes use
 * it for every field access, so the byte order and masking here define their layouts. Most helpers
 * are also extension methods on byte[]. Offsets are not checked, so out-of-range ones throw from
 * the array access or from Array.Copy.
 */
using System;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities
{
  internal static class BufferManager
  {
    public static void WriteBit( byte[] arr, int byteOffset, int bitOffset, int val )
    {
      // Shifting the value into place and masking keeps only its lowest bit. For example,
      // WriteBit(arr, 3, 2, 5) sets bit 2 of byte 3 because 5 is odd, and the other bits of that
      // byte stay unchanged.
      int mask = 1 << bitOffset;
      val <<= bitOffset;
      val &= mask;
      arr[ byteOffset ] &= ( byte )~mask;
      arr[ byteOffset ] |= ( byte )val;
    }

    public static void WriteBool( this byte[] arr, int byteOffset, int bitOffset, bool val )
    {
      BufferManager.WriteBit( arr, byteOffset, bitOffset, val ? 1 : 0 );
    }

    public static void WriteBitfieldBased8( this byte[] arr, int byteOffset, int bitOffset, int bitLength, int val )
    {
      // For bitOffset 5 and bitLength 2 the mask is 3 << 5 = 0x60. Value bits outside the field
      // are dropped before the field is cleared and refilled.
      int lengthMask = ( 1 << bitLength ) - 1;
      int mask = lengthMask << bitOffset;
      val <<= bitOffset;
      val &= mask;
      arr[ byteOffset ] &= ( byte )~mask;
      arr[ byteOffset ] |= ( byte )val;
    }

    public static void WriteBitfieldBased16( this byte[] arr, int byteOffset, int bitOffset, int bitLength, int val )
    {
      int lengthMask = ( 1 << bitLength ) - 1;
      int mask = lengthMask << bitOffset;
      val <<= bitOffset;
      val &= mask;
      // This reads, modifies and writes back the 16-bit word, so bits outside the field are kept.
      // Bit offsets count from the least significant bit of the big-endian word, so bit 15 is the
      // top bit of the first byte.
      int val1 = BufferManager.Read16( arr, byteOffset ) & ~mask | val;
      Write16( arr, byteOffset, val1 );
    }

    public static void Write8( this byte[] arr, int ByteOffset, int val )
    {
      arr[ ByteOffset ] = ( byte )val;
    }

    public static void Write16( this byte[] arr, int ByteOffset, int val )
    {
      // Only the low 16 bits are stored. For example, 0x1234 becomes the bytes 0x12, 0x34, and
      // 70000 (0x11170) is stored as 0x11, 0x70.
      byte lowByte = ( byte )( val & (int) byte.MaxValue );
      int highByte = ( int ) ( byte )( ( val & 65280 ) >> 8 );
      arr[ ByteOffset ] = ( byte )highByte;
      arr[ ByteOffset + 1 ] = lowByte;
    }

    public static void Write32( this byte[] arr, int ByteOffset, uint val )
    {
      // Bytes are laid out most significant first, so 0x01020304 becomes 01 02 03 04.
      byte bits16To23 = ( byte )( ( val & 16711680U ) >> 16 );
      byte bits24To31 = ( byte )( ( val & 4278190080U ) >> 24 );
      byte bits0To7 = ( byte )( val & (uint) byte.MaxValue );
      byte bits8To15 = ( byte )( ( val & 65280U ) >> 8 );
      arr[ ByteOffset ] = bits24To31;
      arr[ ByteOffset + 1 ] = bits16To23;
      arr[ ByteOffset + 2 ] = bits8To15;
      arr[ ByteOffset + 3 ] = bits0To7;
    }

    public static void WriteBuffer( this byte[] arr, int ByteOffset, byte[] val )
    {
      // Copies the whole source array, so a value longer than the space after the offset throws
      // ArgumentException.
      System.Array.Copy( ( System.Array )val, 0, ( System.Array )arr, ByteOffset, val.Length );
    }

    /// <summary>
    /// Writes the first <paramref name="length"/> bytes of the value at the offset.
    /// </summary>
    public static void WriteBuffer( this byte[] arr, int ByteOffset, byte[] val, int length )
    {
      System.Array.Copy( ( System.Array )val, 0, ( System.Array )arr, ByteOffset, length );
    }

    public static void WriteBitfieldBased32( this byte[] arr, int byteOffset, int bitOffset, int bitLength, int val )
    {
      // The mask is built in 64-bit arithmetic because an int shift of 32 would wrap. With a
      // 32-bit field, (1L << 32) - 1 covers all 32 bits.
      long mask = ( ( 1L << bitLength ) - 1 ) << bitOffset;
      long value = ( ( long )( uint )val << bitOffset ) & mask;
      long word = ( BufferManager.Read32( arr, byteOffset ) & ~mask ) | value;
      Write32( arr, byteOffset, ( uint )word );
    }

    /// <summary>
    /// Writes the most significant byte first, as Write32 does for each half.
    /// </summary>
    public static void Write64( byte[] arr, int ByteOffset, ulong val )
    {
      Write32( arr, ByteOffset, ( uint )( val >> 32 ) );
      Write32( arr, ByteOffset + 4, ( uint )val );
    }

    public static bool ReadBool( this byte[] arr, int ByteOffset, int BitOffset )
    {
      return BufferManager.ReadBit( arr, ByteOffset, BitOffset ) != 0;
    }

    public static int ReadBitfieldBased32( this byte[] arr, int ByteOffset, int BitOffset, int BitLength )
    {
      long mask = ( ( 1L << BitLength ) - 1 ) << BitOffset;
      return ( int )( ( BufferManager.Read32( arr, ByteOffset ) & mask ) >> BitOffset );
    }

    public static ulong Read64( byte[] arr, int ByteOffset )
    {
      // Joins two big-endian 32-bit reads with the high half first, so it reverses Write64.
      return ( ( ulong )BufferManager.Read32( arr, ByteOffset ) << 32 ) | BufferManager.Read32( arr, ByteOffset + 4 );
    }

    public static int ReadBit( byte[] arr, int ByteOffset, int BitOffset )
    {
      // The shift is applied before the mask, so the result is always 0 or 1.
      return ( int )arr[ ByteOffset ] >> BitOffset & 1;
    }

    public static int ReadBitfieldBased8( this byte[] arr, int ByteOffset, int BitOffset, int BitLength )
    {
      int valueCount = 1 << BitLength;
      // Subtraction binds tighter than shift in C#, so this is (valueCount - 1) << BitOffset, the
      // same mask the write helpers use.
      int mask = valueCount - 1 << BitOffset;
      return ( ( int )arr[ ByteOffset ] & mask ) >> BitOffset;
    }

    public static int ReadBitfieldBased16( this byte[] arr, int ByteOffset, int BitOffset, int BitLength )
    {
      int valueCount = 1 << BitLength;
      int mask = valueCount - 1 << BitOffset;
      int int32 = BufferManager.Read16( arr, ByteOffset );
      return ( int32 & mask ) >> BitOffset;
    }

    public static int Read8( this byte[] arr, int ByteOffset )
    {
      return ( int )arr[ ByteOffset ];
    }

    public static int Read16( this byte[] arr, int ByteOffset )
    {
      int highByte = ( int ) arr[ ByteOffset ];
      int lowByte = ( int )arr[ ByteOffset + 1 ];
      return ( highByte << 8 ) + lowByte;
    }

    public static uint Read32( this byte[] arr, int ByteOffset )
    {
      uint bits24To31 = ( uint ) arr[ ByteOffset ];
      uint bits16To23 = ( uint )arr[ ByteOffset + 1 ];
      uint bits8To15 = ( uint )arr[ ByteOffset + 2 ];
      uint bits0To7 = ( uint )arr[ ByteOffset + 3 ];
      // The top two bytes are combined and shifted into bits 16 to 31, then added to the bottom
      // two bytes. For example, the bytes 12 34 56 78 read as 0x12345678.
      return ( uint ) ( ( int ) ( bits24To31 << 8 ) + ( int )bits16To23 << 16 ) + ( uint ) ( ( int )bits8To15 << 8 | ( int )bits0To7 );
    }

    public static byte[] ReadBuffer( this byte[] arr, int ByteOffset, int Length )
    {
      // Returns a new array, so changing the result does not affect the source.
      byte[] destinationArray = new byte[ Length ];
      Array.Copy( ( System.Array )arr, ByteOffset, ( System.Array )destinationArray, 0, Length );
      return destinationArray;
    }

    public static int Alignment( int blocklength, int alignment )
    {
      // Returns the padding needed to reach the next multiple. For example, 30 with alignment 4
      // gives 2, and 32 gives 0. An alignment of 0 throws DivideByZeroException.
      if ( blocklength % alignment == 0 )
        return 0;
      return alignment - blocklength % alignment;
    }
  }
}
