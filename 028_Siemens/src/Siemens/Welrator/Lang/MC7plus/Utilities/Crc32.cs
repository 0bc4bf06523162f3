using Force.Crc32;

namespace Siemens.Welrator.Lang.MC7plus.Utilities
{
    /// <summary>
    /// The CRC-32 that the code generator's CRC stream keeps; a calculation continues from the value it
    /// is given (0 to start).
    /// </summary>
    internal static class Crc32
    {
        public static uint Update(uint crc, byte[] buffer, int offset, int count)
        {
            return Crc32Algorithm.Append(crc, buffer, offset, count);
        }
    }
}
