using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.PlcLibrary.DOLExternal
{
    /// <summary>
    /// Source location of the block
    /// </summary>
    [PublicUse]
    public enum Location
    {
        /// <summary>
        /// From the main plc library
        /// </summary>
        PlcLibrary,

        /// <summary>
        /// From the current editable project library
        /// </summary>
        ProjectLibrary,

        /// <summary>
        /// From the PLC directly - read-only, for debugging only!
        /// </summary>
        PLC,
        // Members the callers name that this copy lacked.
        Library = 3,
    }
}
