using System;

namespace Siemens.Welrator.Lang.BlockInterface.Compile
{
    /// <summary>
    /// Flags describing a type code; ClassicDBofType means both volatile and retain bits are set.
    /// </summary>
    [Flags]
    internal enum TypeCodeFlags : byte
    {
        //ALDEDOR_START
        // explicitly separated into two sections for better readability
        // DO NOT MODIFY THIS SECTION MANUALLY
        IsUDTFromLibrary = 0x01,

        // DB type part specific constants
        ArrayDB = 0x2,
        VolatileDBofType = 0x40,
        RetainDBofType = 0x80,
        /// <summary>
        /// 0xC0 combines VolatileDBofType and RetainDBofType.
        /// </summary>
        ClassicDBofType = VolatileDBofType | RetainDBofType
        //ALDEDOR_END
    }
}
