namespace Siemens.Welrator.PlcLanguages.TisServer
{
    /// <summary>
    /// Access width of a data address of the test-and-information server (ITisDataAddress.Width).
    /// The WidthN members give the width in bits; Bit, Byte, Word, DWord and LWord are the same
    /// values under their operand names. UDInt is the width used for block numbers and is kept
    /// apart from the plain 32-bit width.
    /// </summary>
    public enum Width
    {
        /// <summary>No or unknown width.</summary>
        Undefined = 0,
        /// <summary>One bit.</summary>
        Width1 = 1,
        /// <summary>8 bits.</summary>
        Width8 = 8,
        /// <summary>16 bits.</summary>
        Width16 = 16,
        /// <summary>32 bits.</summary>
        Width32 = 32,
        /// <summary>64 bits.</summary>
        Width64 = 64,
        /// <summary>Same as Width1.</summary>
        Bit = Width1,
        /// <summary>Same as Width8.</summary>
        Byte = Width8,
        /// <summary>Same as Width16.</summary>
        Word = Width16,
        /// <summary>Same as Width32.</summary>
        DWord = Width32,
        /// <summary>Same as Width64.</summary>
        LWord = Width64,
        /// <summary>Unsigned 32-bit block number.</summary>
        UDInt = 0x100 | Width32
    }
}
