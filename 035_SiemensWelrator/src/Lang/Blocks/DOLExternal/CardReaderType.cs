using System;

using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.Blocks.DOLExternal
{
    /// <summary>
    /// Represents card reader types.
    /// </summary>
    [PublicUse]
    public enum CardReaderType : byte
    {
        /// <summary>
        /// No card reader.
        /// </summary>
        None,

        /// <summary>
        /// MMC (Micro Memory Card).
        /// </summary>
        MicroMemoryCard,

        /// <summary>
        /// MC (Memory Card).
        /// </summary>
        MemoryCard,

        /// <summary>
        /// File.
        /// </summary>
        File,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        S71200 = 4,
        SimulationS7_1200 = 5,
        Online = 6,
        Simatic400 = 7,
        Simatic300 = 8,
        SdCard = 9,
    }
}
