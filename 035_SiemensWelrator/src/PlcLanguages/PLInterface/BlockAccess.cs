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
    }
}
