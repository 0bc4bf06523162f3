using System;
using System.Collections;
using System.Security.Cryptography;
using System.Text;

namespace Siemens.Welrator.Hmi.Utah.Text
{
    /// <summary>
    /// The fingerprint (dactylogram) of a text: the MD5 hash of its texts in the order of the
    /// languages, and the hash as arrays of ulong, uint or ushort.
    /// </summary>
    internal static class DactylogramHelper
    {
        /// <summary>
        /// The MD5 hash of the texts (by language name) in the order of the languages; each text
        /// is followed by a separator, so that the same content in other languages hashes apart.
        /// The builder collects the hashed string.
        /// </summary>
        public static byte[] CalculateMD5(IList arrangedLanguages, Hashtable texts, StringBuilder builder)
        {
            if (arrangedLanguages == null || texts == null)
            {
                return null;
            }
            foreach (object language in arrangedLanguages)
            {
                builder.Append(texts[language] as string ?? string.Empty);
                builder.Append('\0');
            }
            using (MD5 md5 = MD5.Create())
            {
                return md5.ComputeHash(Encoding.Unicode.GetBytes(builder.ToString()));
            }
        }

        public static ulong[] ConvertByteArrayToULongArray(byte[] bytes)
        {
            ulong[] values = new ulong[bytes.Length / sizeof(ulong)];
            Buffer.BlockCopy(bytes, 0, values, 0, values.Length * sizeof(ulong));
            return values;
        }

        public static uint[] ConvertByteArrayToUIntArray(byte[] bytes)
        {
            uint[] values = new uint[bytes.Length / sizeof(uint)];
            Buffer.BlockCopy(bytes, 0, values, 0, values.Length * sizeof(uint));
            return values;
        }

        public static ushort[] ConvertByteArrayToUShortArray(byte[] bytes)
        {
            ushort[] values = new ushort[bytes.Length / sizeof(ushort)];
            Buffer.BlockCopy(bytes, 0, values, 0, values.Length * sizeof(ushort));
            return values;
        }
    }
}
