// Stand-in for the host framework: Siemens.Automation.Compression class ZlibDeflateDictionary, as the parts name it:
// a preset dictionary for a zlib stream (RFC 1950 FDICT): the bytes, and their Adler-32 sum the stream header names.
using System;

namespace Siemens.Automation.Compression
{
    public class ZlibDeflateDictionary
    {
        public ZlibDeflateDictionary(byte[] dictionary)
        {
            Dictionary = dictionary ?? throw new ArgumentNullException(nameof(dictionary));
            Adler32 = ComputeAdler32(dictionary);
        }

        /// <summary>The dictionary's bytes.</summary>
        public byte[] Dictionary { get; }

        /// <summary>The Adler-32 sum of the dictionary (the DICTID of the zlib header).</summary>
        public uint Adler32 { get; }

        private static uint ComputeAdler32(byte[] data)
        {
            const uint modulus = 65521;
            uint a = 1, b = 0;
            foreach (byte value in data)
            {
                a = (a + value) % modulus;
                b = (b + a) % modulus;
            }
            return (b << 16) | a;
        }
    }
}
