/*
 * Maps an Endianness value to booleans. Each test compares with one member, so any other value
 * makes both return false.
 */
namespace Siemens.Welrator.Lang.ValueFormatting
{
    public static class EndianessExtensions
    {
        public static bool IsLittleEndian(this Endianness endianness)
        {
            return endianness == Endianness.LittleEndian;
        }
        public static bool IsBigEndian(this Endianness endianness)
        {
            return endianness == Endianness.BigEndian;
        }
    }
}
