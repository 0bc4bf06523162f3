using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.Extensions
{
    /// <summary>
    /// Some extension methods for convenient Guid splitting / creation.
    /// </summary>
    public static class GuidExtensions
    {
        /// <summary>
        /// Generates a byte array compliant to RFC 4122.
        /// 
        /// The conversion is necessary because the default array is not correctly ordered.
        /// (See Microsoft GUID structur code documentation.)
        /// 
        /// The method is supposed to be a temproray workaround, because the Guid shall be
        /// read and written in a plain format... (2015-05-11)
        /// </summary>
        /// <param name="guid">Source guid.</param>
        /// <returns>Byte array in RFC 4122 order.</returns>
        public static byte[] ToRfc4122ByteArray(this Guid guid)
        {
            // Guid.ToByteArray stores the first three fields little-endian. Swapping bytes 0-3,
            // 4-5 and 6-7 gives RFC 4122 big-endian order, and bytes 8-15 stay as they are.
            return ReverseFields(guid.ToByteArray());
        }

        /// <summary>
        /// Generates a Guid from a byte array, which is compliant to RFC 4122.
        /// 
        /// The conversion is necessary because the default array is not correctly ordered.
        /// (See Microsoft GUID structur code documentation.)
        /// 
        /// The method is supposed to be a temproray workaround, because the Guid shall be
        /// read and written in a plain format... (2015-05-11)
        /// </summary>
        /// <param name="bytes">16 bytes in RFC 4122 order.</param>
        /// <returns>Resulting guid.</returns>
        public static Guid FromRfc4122ByteArray(this byte[] bytes)
        {
            if (bytes == null)
            {
                throw new ArgumentNullException("bytes");
            }
            // Exactly 16 bytes are required, because ReverseFields indexes up to byte 7 and the
            // Guid constructor needs 16.
            if (bytes.Length != 16)
            {
                throw new ArgumentOutOfRangeException("bytes");
            }
            // Each swap undoes itself, so the same reordering turns RFC 4122 order back into the
            // layout the Guid constructor expects.
            return new Guid(ReverseFields((byte[])bytes.Clone()));
        }

        private static byte[] ReverseFields(byte[] bytes)
        {
            ReverseFieldsInternal(ref bytes);
            return bytes;
        }

        // See Microsoft GUID structur code documentation about this conversion
        private static void ReverseFieldsInternal(ref byte[] bytes)
        {
            // Example: a first field of 0x00112233 comes out of ToByteArray as 33 22 11 00 and
            // leaves here as 00 11 22 33.
            byte p = bytes[0];
            bytes[0] = bytes[3];
            bytes[3] = p;
            p = bytes[1];
            bytes[1] = bytes[2];
            bytes[2] = p;
            p = bytes[4];
            bytes[4] = bytes[5];
            bytes[5] = p;
            p = bytes[6];
            bytes[6] = bytes[7];
            bytes[7] = p;
        }

        /// <summary>
        /// Splits the given guid into four long integers.
        /// 
        /// Splitting order (1-4): int64-int64-int64-int64
        /// </summary>
        /// <param name="guid">guid to split</param>
        /// <returns>Output array of longs</returns>
        public static long[] ToLongArray(this Guid guid)
        {
            // Each element lies in 0..4294967295, because the Int64 Split widens through UInt32.
            long[] result;
            Split(guid, out result);
            return result;
        }

        /// <summary>
        /// Generates a Guid from an array of long integers.
        /// 
        /// The array must contain 4 long numbers.
        /// </summary>
        /// <param name="longs">4-item array of long numbers</param>
        /// <returns>Guid</returns>
        public static Guid FromLongArray(this long[] longs)
        {
            if (longs == null)
            {
                throw new ArgumentNullException("longs");
            }
            // Only exactly four values are accepted. Create(Int64...) keeps the low 32 bits of
            // each value.
            if (longs.Length != 4)
            {
                throw new ArgumentOutOfRangeException("longs");
            }
            return Create(longs);
        }

        /// <summary>
        /// Splits the given guid into an (int32), two (uint16)'s and an byte array (8)
        /// according to RFC 4122 byte order.
        /// 
        /// Splitting order (1-4): int32-uint16-uint16-byte[8]
        /// </summary>
        /// <param name="guid">guid to split</param>
        /// <param name="a">First part of the guid.</param>
        /// <param name="b">Second part of the guid.</param>
        /// <param name="c">Third part of the guid.</param>
        /// <param name="d">Forth part of the guid.</param>
        public static void Split(Guid guid, out Int32 a, out Int16 b, out Int16 c, out byte[] d)
        {
            byte[] bytes = guid.ToByteArray();
            // The bytes are joined little-endian in ToByteArray order, so a equals the Guid's
            // first field.
            a = ((bytes[3] << 24) | (bytes[2] << 16) | (bytes[1] << 8) | bytes[0]);
            // The Int16 cast can turn a high bit into a sign. Example: bytes 00 80 give 0x8000,
            // which becomes -32768.
            b = (Int16)((bytes[5] << 8) | (bytes[4]));
            c = (Int16)((bytes[7] << 8) | (bytes[6]));
            d = new byte[] { bytes[8], bytes[9], bytes[10], bytes[11], bytes[12], bytes[13], bytes[14], bytes[15] };
        }

        /// <summary>
        /// Splits the given guid into four integers in little endian order.
        /// 
        /// Splitting order (1-4): int32-int32-int32-int32
        /// </summary>
        /// <param name="guid">guid to split</param>
        /// <param name="a">First part of the guid.</param>
        /// <param name="b">Second part of the guid.</param>
        /// <param name="c">Third part of the guid.</param>
        /// <param name="d">Forth part of the guid.</param>
        public static void Split(Guid guid, out Int32 a, out Int32 b, out Int32 c, out Int32 d)
        {
            byte[] bytes = guid.ToByteArray();
            // Each value is four consecutive bytes read little-endian. Example: bytes 01 00 00 00
            // give 1, and FF FF FF FF give -1.
            a = ((bytes[3] << 24) | (bytes[2] << 16) | (bytes[1] << 8) | bytes[0]);
            b = ((bytes[7] << 24) | (bytes[6] << 16) | (bytes[5] << 8) | bytes[4]);
            c = ((bytes[11] << 24) | (bytes[10] << 16) | (bytes[9] << 8) | bytes[8]);
            d = ((bytes[15] << 24) | (bytes[14] << 16) | (bytes[13] << 8) | bytes[12]);
        }

        /// <summary>
        /// Splits the given guid into four unsigned integers in little endian order.
        /// 
        /// Splitting order (1-4): uint32-uint32-uint32-uint32
        /// </summary>
        /// <param name="guid">guid to split</param>
        /// <param name="a">First part of the guid.</param>
        /// <param name="b">Second part of the guid.</param>
        /// <param name="c">Third part of the guid.</param>
        /// <param name="d">Forth part of the guid.</param>
        public static void Split(Guid guid, out UInt32 a, out UInt32 b, out UInt32 c, out UInt32 d)
        {
            Int32 l1, l2, l3, l4;
            Split(guid, out l1, out l2, out l3, out l4);
            // The cast reinterprets the bits without checking, so -1 becomes 4294967295.
            a = (UInt32)l1;
            b = (UInt32)l2;
            c = (UInt32)l3;
            d = (UInt32)l4;
        }

        /// <summary>
        /// Splits the given guid into four long integers in little endian order.
        /// 
        /// Splitting order (1-4): int64-int64-int64-int64
        /// </summary>
        /// <param name="guid">guid to split</param>
        /// <param name="a">First part of the guid.</param>
        /// <param name="b">Second part of the guid.</param>
        /// <param name="c">Third part of the guid.</param>
        /// <param name="d">Forth part of the guid.</param>
        public static void Split(Guid guid, out Int64 a, out Int64 b, out Int64 c, out Int64 d)
        {
            Int32 l1, l2, l3, l4;
            Split(guid, out l1, out l2, out l3, out l4);
            // Going through UInt32 before widening keeps the results non-negative: -1 becomes
            // 4294967295, not -1.
            a = (UInt32)l1;
            b = (UInt32)l2;
            c = (UInt32)l3;
            d = (UInt32)l4;
        }

        /// <summary>
        /// Splits the given guid into four int32's.
        /// 
        /// Splitting order (1-4): int32-int32-int32-int32
        /// </summary>
        /// <param name="guid">guid to split</param>
        /// <param name="ints">Output array of int32's</param>
        public static void Split(Guid guid, out Int32[] ints)
        {
            ints = new Int32[4];
            // The out arguments write straight into the new array's elements.
            Split(guid, out ints[0], out ints[1], out ints[2], out ints[3]);
        }

        /// <summary>
        /// Splits the given guid into four uint32's.
        /// 
        /// Splitting order (1-4): uint32-uint32-uint32-uint32
        /// </summary>
        /// <param name="guid">guid to split</param>
        /// <param name="uints">Output array of uint32's</param>
        public static void Split(Guid guid, out UInt32[] uints)
        {
            uints = new UInt32[4];
            Split(guid, out uints[0], out uints[1], out uints[2], out uints[3]);
        }

        /// <summary>
        /// Splits the given guid into four long integers.
        /// 
        /// Splitting order (1-4): int64-int64-int64-int64
        /// </summary>
        /// <param name="guid">guid to split</param>
        /// <param name="longs">Output array of longs</param>
        public static void Split(Guid guid, out Int64[] longs)
        {
            longs = new Int64[4];
            Split(guid, out longs[0], out longs[1], out longs[2], out longs[3]);
        }

        /// <summary>
        /// Splits the guid into four unsigned integers in little endian order.
        /// 
        /// Spilitting order (1-4): uint32-uint32-uint32-uint32
        /// </summary>
        /// <param name="guid">Source guid.</param>
        /// <param name="uints">Output array of uint32's</param>
        public static void Split4x4(Guid guid, out UInt32[] uints)
        {
            byte[] bytes = guid.ToByteArray();
            uints = new UInt32[4];
            // This gives the same values as Split into UInt32, computed directly from the bytes.
            uints[0] = (UInt32)((bytes[3] << 24) | (bytes[2] << 16) | (bytes[1] << 8) | bytes[0]);
            uints[1] = (UInt32)((bytes[7] << 24) | (bytes[6] << 16) | (bytes[5] << 8) | bytes[4]);
            uints[2] = (UInt32)((bytes[11] << 24) | (bytes[10] << 16) | (bytes[9] << 8) | bytes[8]);
            uints[3] = (UInt32)((bytes[15] << 24) | (bytes[14] << 16) | (bytes[13] << 8) | bytes[12]);
        }

        /// <summary>
        /// Creates a guid from the given parameters.
        /// </summary>
        /// <param name="a">First part of the guid.</param>
        /// <param name="b">Second part of the guid.</param>
        /// <param name="c">Third part of the guid.</param>
        /// <param name="d">Forth part of the guid.</param>
        /// <returns>Resulting guid.</returns>
        public static Guid Create(Int32 a, Int16 b, Int16 c, byte[] d)
        {
            return new Guid(a, b, c, d);
        }

        /// <summary>
        /// Creates a guid from the given parameters.
        /// </summary>
        /// <param name="a">First part of the guid.</param>
        /// <param name="b">Second part of the guid.</param>
        /// <param name="c">Third part of the guid.</param>
        /// <param name="d">Forth part of the guid.</param>
        /// <returns>Resulting guid.</returns>
        public static Guid Create(Int32 a, Int32 b, Int32 c, Int32 d)
        {
            // This is the inverse of the Int32 Split, so Create(Split(g)) gives back g.
            byte[] bytes = new byte[16]
            {
                (byte) a,
                (byte) (a >> 8),
                (byte) (a >> 16),
                (byte) (a >> 24),
                (byte) b,
                (byte) (b >> 8),
                (byte) (b >> 16),
                (byte) (b >> 24),
                (byte) c,
                (byte) (c >> 8),
                (byte) (c >> 16),
                (byte) (c >> 24),
                (byte) d,
                (byte) (d >> 8),
                (byte) (d >> 16),
                (byte) (d >> 24)
            };
            return new Guid(bytes);
        }

        /// <summary>
        /// Creates a guid from the given parameters.
        /// </summary>
        /// <param name="a">First part of the guid.</param>
        /// <param name="b">Second part of the guid.</param>
        /// <param name="c">Third part of the guid.</param>
        /// <param name="d">Forth part of the guid.</param>
        /// <returns>Resulting guid.</returns>
        public static Guid Create(UInt32 a, UInt32 b, UInt32 c, UInt32 d)
        {
            return Create((Int32)a, (Int32)b, (Int32)c, (Int32)d);
        }

        /// <summary>
        /// Creates a guid from the given parameters.
        /// </summary>
        /// <param name="a">First part of the guid.</param>
        /// <param name="b">Second part of the guid.</param>
        /// <param name="c">Third part of the guid.</param>
        /// <param name="d">Forth part of the guid.</param>
        /// <returns>Resulting guid.</returns>
        public static Guid Create(Int64 a, Int64 b, Int64 c, Int64 d)
        {
            // Only the low 32 bits of each value are used. Example: 0x100000005 contributes 5.
            // This matches the non-negative values that the Int64 Split produces.
            return Create((Int32)(a & 0xFFFFFFFF), (Int32)(b & 0xFFFFFFFF), (Int32)(c & 0xFFFFFFFF), (Int32)(d & 0xFFFFFFFF));
        }

        /// <summary>
        /// Creates a guid from the given parameters.
        /// </summary>
        /// <param name="ints">Collection of 4 Int32 values.</param>
        /// <returns>Resulting guid.</returns>
        public static Guid Create(IList<Int32> ints)
        {
            // A null list and a wrong count both throw ArgumentException, not
            // ArgumentNullException.
            if (ints == null || ints.Count != 4)
            {
                throw new ArgumentException("The parameter must contain 4 items.", "ints");
            }
            return Create(ints[0], ints[1], ints[2], ints[3]);
        }

        /// <summary>
        /// Creates a guid from the given parameters.
        /// </summary>
        /// <param name="uints">Collection of 4 UInt32 values.</param>
        /// <returns>Resulting guid.</returns>
        public static Guid Create(IList<UInt32> uints)
        {
            if (uints == null || uints.Count != 4)
            {
                throw new ArgumentException("The parameter must contain 4 items.", "uints");
            }
            return Create(uints[0], uints[1], uints[2], uints[3]);
        }

        /// <summary>
        /// Creates a guid from the given parameters.
        /// </summary>
        /// <param name="longs">Collection of 4 Int64 values.</param>
        /// <returns>Resulting guid.</returns>
        public static Guid Create(IList<Int64> longs)
        {
            if (longs == null || longs.Count != 4)
            {
                throw new ArgumentException("The parameter must contain 4 items.", "longs");
            }
            return Create(longs[0], longs[1], longs[2], longs[3]);
        }

        /// <summary>
        /// Creates a guid from the given parameters.
        /// </summary>
        /// <param name="uints">Collection of 4 UInt32 values.</param>
        /// <returns>Resulting guid.</returns>
        public static Guid Create4x4(IList<UInt32> uints)
        {
            if (uints == null || uints.Count != 4)
            {
                throw new ArgumentException("The parameter must contain 4 items.", "uints");
            }
            UInt32 a, b, c, d;
            a = uints[0];
            b = uints[1];
            c = uints[2];
            d = uints[3];
            // The byte layout is the same as in Create(Int32...), so this round-trips with
            // Split4x4.
            byte[] bytes = new byte[16]
            {
                (byte) (a),
                (byte) (a >> 8),
                (byte) (a >> 16),
                (byte) (a >> 24),
                (byte) (b),
                (byte) (b >> 8),
                (byte) (b >> 16),
                (byte) (b >> 24),
                (byte) (c),
                (byte) (c >> 8),
                (byte) (c >> 16),
                (byte) (c >> 24),
                (byte) (d),
                (byte) (d >> 8),
                (byte) (d >> 16),
                (byte) (d >> 24)
            };
            return new Guid(bytes);
        }
    }
}
