using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PLInterface
{
    /// <summary>
    /// Implementation attribute of types blocks.
    /// </summary>
    [PublicUse]
    public enum BlockAccess
    {
        /// <summary>
        /// Standard is 0, so a default-initialized value means standard access.
        /// </summary>
        Standard = 0,   // Standard
        Optimized = 1,  // optimized access
        // Members the PLC languages name that this copy lacked (values follow the last one).
        StandardAccess = 2,
        SymbolicAccess = 3,
    }
}
