using System;
using Siemens.Welrator.Hmi.Utah.Common;
using System.Linq.Expressions;

namespace Siemens.Welrator.Hmi.Utah.Text
{
    /// <summary>
    /// Dactyologram with 128 Bits. 
    /// Each Dactylogram can be splitted into array of values with an arbitrary size (1,2,4,...byte)
    /// </summary>
    public class Dactylogram128 : IDactylogram, ICloneable
    {
        /// <summary>
        /// Equals and IsEmpty index bytes 0-15 directly, so this size must stay 16.
        /// </summary>
        private const int SizeInBytes = 16;
        private byte[] hash = new byte[SizeInBytes];

        /// <summary>
        /// Initializes a new instance of the Dactylogram128 class
        /// </summary>
        public Dactylogram128()
        {
        }

        /// <summary>
        /// Initializes a new instance of the Dactylogram128 class with the specified long values
        /// </summary>
        /// <param name="lo">The low value</param>
        /// <param name="hi">The high value</param>
        public Dactylogram128(ulong lo, ulong hi)
        {
            // Both values are stored little-endian, with lo in bytes 0-7 and hi in bytes 8-15. For
            // example, lo = 0x0102030405060708 gives hash[0] = 0x08 and hash[7] = 0x01.
            hash = new[]
            {
                (byte) ((lo      ) & 0xFF),
                (byte) ((lo >>  8) & 0xFF),
                (byte) ((lo >> 16) & 0xFF),
                (byte) ((lo >> 24) & 0xFF),
                (byte) ((lo >> 32) & 0xFF),
                (byte) ((lo >> 40) & 0xFF),
                (byte) ((lo >> 48) & 0xFF),
                (byte) ((lo >> 56) & 0xFF),
                (byte) ((hi      ) & 0xFF),
                (byte) ((hi >>  8) & 0xFF),
                (byte) ((hi >> 16) & 0xFF),
                (byte) ((hi >> 24) & 0xFF),
                (byte) ((hi >> 32) & 0xFF),
                (byte) ((hi >> 40) & 0xFF),
                (byte) ((hi >> 48) & 0xFF),
                (byte) ((hi >> 56) & 0xFF)
            };
        }
        /// <summary>
        /// Initializes a new instance of the Dactylogram128 class with the specified uint values
        /// </summary>
        /// <param name="val0">The first value</param>
        /// <param name="val1">The second value</param>
        /// <param name="val2">The third value</param>
        /// <param name="val3">The fourth value</param>

        public Dactylogram128(uint val0, uint val1, uint val2, uint val3)
        {
            // Each value takes four bytes, least significant byte first, with val0 in bytes 0-3
            // and val3 in bytes 12-15.
            hash = new[]
            {
                (byte) ((val0      ) & 0xFF),
                (byte) ((val0 >>  8) & 0xFF),
                (byte) ((val0 >> 16) & 0xFF),
                (byte) ((val0 >> 24) & 0xFF),
                (byte) ((val1      ) & 0xFF),
                (byte) ((val1 >>  8) & 0xFF),
                (byte) ((val1 >> 16) & 0xFF),
                (byte) ((val1 >> 24) & 0xFF),
                (byte) ((val2      ) & 0xFF),
                (byte) ((val2 >>  8) & 0xFF),
                (byte) ((val2 >> 16) & 0xFF),
                (byte) ((val2 >> 24) & 0xFF),
                (byte) ((val3      ) & 0xFF),
                (byte) ((val3 >>  8) & 0xFF),
                (byte) ((val3 >> 16) & 0xFF),
                (byte) ((val3 >> 24) & 0xFF)
            };
        }

        /// <summary>
        /// Initializes a new instance of the Dactylogram128 class with the specified ushort values
        /// </summary>
        /// <param name="val0">The first value</param>
        /// <param name="val1">The second value</param>
        /// <param name="val2">The third value</param>
        /// <param name="val3">The fourth value</param>
        /// <param name="val4">The fifth value</param>
        /// <param name="val5">The sixth value</param>
        /// <param name="val6">The seventh value</param>
        /// <param name="val7">The eighth value</param>
        public Dactylogram128(ushort val0, ushort val1, ushort val2, ushort val3, ushort val4, ushort val5, ushort val6, ushort val7)
        {
            // Each value takes two bytes, low byte first, with val0 in bytes 0-1 and val7 in bytes
            // 14-15.
            hash = new[]
            {
                (byte) ((val0     ) & 0xFF),
                (byte) ((val0 >> 8) & 0xFF),
                (byte) ((val1     ) & 0xFF),
                (byte) ((val1 >> 8) & 0xFF),
                (byte) ((val2     ) & 0xFF),
                (byte) ((val2 >> 8) & 0xFF),
                (byte) ((val3     ) & 0xFF),
                (byte) ((val3 >> 8) & 0xFF),
                (byte) ((val4     ) & 0xFF),
                (byte) ((val4 >> 8) & 0xFF),
                (byte) ((val5     ) & 0xFF),
                (byte) ((val5 >> 8) & 0xFF),
                (byte) ((val6     ) & 0xFF),
                (byte) ((val6 >> 8) & 0xFF),
                (byte) ((val7     ) & 0xFF),
                (byte) ((val7 >> 8) & 0xFF)
            };
        }

        /// <summary>
        /// Initializes a new instance of the Dactylogram128 class with the passed byte values
        /// </summary>
        /// <param name="hash">byte array of length 16, any other length leaves the dactylogram empty</param>
        public Dactylogram128(byte[] hash)
        {
            // A null array throws here. An array of any length other than 16 is ignored, and the
            // instance keeps the all-zero bytes it started with, so IsEmpty is true.
            if (hash.Length == this.hash.Length)
            {
                // The bytes are copied, so later changes to the caller's array do not affect this
                // instance.
                Array.Copy(hash, this.hash, SizeInBytes);
            }

        }

        /// <summary>
        /// Clone this Dactylogram, deep copy
        /// </summary>
        /// <returns>new deeply copied Dactylogram</returns>
        public object Clone()
        {
            // The byte[] constructor copies the array, so the clone never shares storage with this
            // instance.
            return new Dactylogram128(hash);
        }

        /// <summary>
        /// Returns a string that represents the Dactylogram 
        /// </summary>
        /// <returns>Hex string representation of the byte[]</returns>
        public override string ToString()
        {
            string ret = String.Empty;
            for (int i = 0; i < hash.Length; i++)
            {
                // Each byte is prepended, so the string runs from hash[15] down to hash[0], most
                // significant byte first. For example, new Dactylogram128(1UL, 0UL) gives 30 zeros
                // followed by "01", always 32 hex digits.
                ret = hash[i].ToString("X2") + ret;
            }
            return ret;
        }

        /// <summary>
        /// Determines whether the specified object is equal to the Dactylogram. The system checks whether the passed parameter is not null and whether data values of both Dactylograms are equal.
        /// </summary>
        /// <param name="obj">The object to compare with</param>
        /// <returns>true if the object is a Dactylogram128 with equal data values. Otherwise false</returns>
        public override bool Equals(System.Object obj)
        {
            if (obj == null)
                return false;
            if (!(obj is Dactylogram128))
                return false;

            // Equality compares only the 16 byte values, so two distinct instances with the same
            // content are equal.
            return (hash[0] == ((Dactylogram128)obj).hash[0] && hash[1] == ((Dactylogram128)obj).hash[1] &&
                    hash[2] == ((Dactylogram128)obj).hash[2] && hash[3] == ((Dactylogram128)obj).hash[3] &&
                    hash[4] == ((Dactylogram128)obj).hash[4] && hash[5] == ((Dactylogram128)obj).hash[5] &&
                    hash[6] == ((Dactylogram128)obj).hash[6] && hash[7] == ((Dactylogram128)obj).hash[7] &&
                    hash[8] == ((Dactylogram128)obj).hash[8] && hash[9] == ((Dactylogram128)obj).hash[9] &&
                    hash[10] == ((Dactylogram128)obj).hash[10] && hash[11] == ((Dactylogram128)obj).hash[11] &&
                    hash[12] == ((Dactylogram128)obj).hash[12] && hash[13] == ((Dactylogram128)obj).hash[13] &&
                    hash[14] == ((Dactylogram128)obj).hash[14] && hash[15] == ((Dactylogram128)obj).hash[15]);
        }

        /// <summary>
        /// Serves as a hash function for a particular type
        /// </summary>
        /// <returns>A hash code for the current Object</returns>
        public override int GetHashCode()
        {
            // The hash is derived from the same 16 bytes that Equals compares, so equal instances
            // always produce equal hash codes.
            return ToString().GetHashCode();
        }

        /// <summary>
        /// The equals operator (==) returns true if both are null or both have equal data values
        /// </summary>
        /// <param name="dact1">The first object to check</param>
        /// <param name="dact2">The second object to check</param>
        /// <returns>true if the objects are equal. Otherwise false</returns>
        public static bool operator ==(Dactylogram128 dact1, Dactylogram128 dact2)
        {
            // The static Object.Equals is used instead of == because == here would call this
            // operator again and recurse without end.
            if (Object.Equals(dact1, null))
                return Object.Equals(dact2, null);

            // dact1 is known to be non-null here, and Equals returns false when dact2 is null.
            return dact1.Equals(dact2);
        }

        /// <summary>
        /// The unequals operator (!=) returns true if the data values differ or only one of both is null
        /// </summary>
        /// <param name="dact1">The first object to check</param>
        /// <param name="dact2">The second object to check</param>
        /// <returns>true if the objects are not equal. Otherwise false</returns>
        public static bool operator !=(Dactylogram128 dact1, Dactylogram128 dact2)
        {
            return !(dact1 == dact2);
        }

        /// <summary>
        /// true if all values are zero else false
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                // The parameterless constructor, Reset, and a byte[] of the wrong length all leave
                // every byte zero, which makes this true.
                return (hash[0] == 0 && hash[1] == 0 && hash[2] == 0 && hash[3] == 0 && hash[4] == 0 && hash[5] == 0 &&
                    hash[6] == 0 && hash[7] == 0 && hash[8] == 0 && hash[9] == 0 && hash[10] == 0 && hash[11] == 0 &&
                    hash[12] == 0 && hash[13] == 0 && hash[14] == 0 && hash[15] == 0);
            }
        }

        /// <summary>
        /// Split the Dactylogram into 2 unsigned 64 bit ulong values
        /// </summary>
        /// <returns>ulong array of length 2</returns>
        public ulong[] ToULongArray()
        {
            return DactylogramHelper.ConvertByteArrayToULongArray(hash);
        }

        /// <summary>
        /// Split the Dactylogram into 4 unsigned 32 bit int values
        /// </summary>
        /// <returns>uint array of length 4</returns>
        public uint[] ToUIntArray()
        {
            return DactylogramHelper.ConvertByteArrayToUIntArray(hash);
        }

        /// <summary>
        /// Split the Dactylogram into 8 unsigned 16 bit short values
        /// </summary>
        /// <returns>ushort array of length 8</returns>
        public ushort[] ToUShortArray()
        {
            return DactylogramHelper.ConvertByteArrayToUShortArray(hash);
        }

        /// <summary>
        /// Split the Dactylogram into 16 unsigned 8 bit byte values
        /// </summary>
        /// <returns>byte array of length 16</returns>
        public byte[] ToByteArray()
        {
            // A copy is returned so that callers cannot change the internal bytes.
            byte[] ret = new byte[hash.Length]; // Length should always be 16
            Array.Copy(hash, ret, hash.Length);
            return ret;

        }

        /// <summary>
        /// Returns the hash for the current dactylogram as unsigned long value. The hash is calculated by XORing the first and second half of the ULongArray
        /// </summary>
        /// <returns>unsigned long with 64 bits</returns>
        public ulong ToULong()
        {
            // XOR folding sends different contents to the same value. For example, any lo equal to
            // hi gives 0, even though the dactylogram is not empty.
            ulong[] ul = ToULongArray();
            if (ul.Length == 2)
                return ul[0] ^ ul[1];
            // This is the fallback when the helper returns any length other than 2.
            return 0;
        }

        /// <summary>
        /// Reset the setted values. The content of the dactylogram is cleared
        /// </summary>
        public void Reset()
        {
            int length = hash.Length;
            // A new zeroed array of the same length replaces the old one, so afterwards IsEmpty is
            // true.
            hash = new byte[length];
        }
    }
}
