namespace Siemens.Welrator.Lang.Toolbox.Algoritm.CRC32
{
    /// <summary>
    /// Accumulates a CRC-32 over numbers and texts, through the compiler's CRC-32 accumulator
    /// (numbers little-endian, texts as UTF-8).
    /// </summary>
    public sealed class Calculator
    {
        private readonly Compiler.DOLInternal.CRC32 m_Crc;

        public Calculator() : this(0)
        {
        }

        /// <summary>Goes on from a CRC computed before (the accumulator starts at it).</summary>
        public Calculator(uint startValue)
        {
            m_Crc = new Compiler.DOLInternal.CRC32(startValue);
        }

        public uint CRC => m_Crc.crc32;

        public void Compute(uint value)
        {
            m_Crc.add(value);
        }

        public void Compute(string text)
        {
            m_Crc.adds(text ?? string.Empty);
        }

        /// <summary>The CRC of a stream's bytes from its current position to its end (start value 0).</summary>
        public static uint ComputeChecksum(System.IO.Stream stream)
        {
            var crc = new Compiler.DOLInternal.CRC32(0);
            crc.adds(stream);
            return crc.crc32;
        }
    }
}
