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
        File
    }
}
