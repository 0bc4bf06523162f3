/*
 * Holds three area sizes, set through the constructor or later through the public setters, and
 * formats them as one line of text.
 */
namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout
{
    /// <summary>The sizes, in bits, of a block's retain, volatile and classic memory areas.</summary>
    public sealed class RealmSizes
    {
        /// <summary>
        /// Leaves each size at zero until a caller sets it.
        /// </summary>
        public RealmSizes()
        {
        }

        public RealmSizes(int retainAreaSize, int volatileAreaSize, int classicAreaSize)
        {
            RetainAreaSize = retainAreaSize;
            VolatileAreaSize = volatileAreaSize;
            ClassicAreaSize = classicAreaSize;
        }

        public int RetainAreaSize { get; set; }

        public int VolatileAreaSize { get; set; }

        public int ClassicAreaSize { get; set; }

        public override string ToString()
        {
            // For example, sizes 16, 0 and 8 give "retain 16, volatile 0, classic 8", with no unit
            // written.
            return "retain " + RetainAreaSize + ", volatile " + VolatileAreaSize + ", classic " + ClassicAreaSize;
        }
    }
}
