namespace Siemens.Welrator.Safety.Compiler.TreeBuilder
{
    /// <summary>
    /// Bit sizes the tree builder computes addresses with: a bit address is the byte address times the
    /// bits of a byte plus the bit in the byte (byte 4 bit 2 gives 34).
    /// </summary>
    internal static class BitValues
    {
        /// <summary>
        /// The number of bits in one byte.
        /// </summary>
        public const uint OneByteBitLength = 8;
    }
}
