namespace Siemens.Welrator.Lang.MC7plus.Utilities
{
    /// <summary>
    /// The CRC-32 (polynomial 0xEDB88320, reflected) that the code generator's CRC stream keeps; a
    /// calculation continues from the value it is given.
    /// </summary>
    internal static class Crc32
    {
        private static readonly uint[] s_Table = CreateTable();

        private static uint[] CreateTable()
        {
            uint[] table = new uint[256];
            for (uint i = 0; i < 256; i++)
            {
                uint c = i;
                for (int k = 0; k < 8; k++)
                {
                    c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                }
                table[i] = c;
            }
            return table;
        }

        /// <summary>
        /// Continues the CRC <paramref name="crc"/> (0 to start) over count bytes of buffer from offset.
        /// </summary>
        public static uint Update(uint crc, byte[] buffer, int offset, int count)
        {
            uint c = ~crc;
            for (int i = offset; i < offset + count; i++)
            {
                c = s_Table[(c ^ buffer[i]) & 0xFF] ^ (c >> 8);
            }
            return ~c;
        }
    }
}
