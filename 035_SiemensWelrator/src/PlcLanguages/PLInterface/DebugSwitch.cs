using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PLInterface
{
    /// <summary>
    /// Debug switches
    /// These are identical to the compiler switches.
    /// </summary>
    [PublicUse]
    public enum DebugSwitch
    {
        /// <summary>
        /// Values are explicit and sequential from 0.
        /// </summary>
        ExtendedDebugging = 0,
        OptimizedExecution = 1,
        FastCodeExecution = 2,
        GraphPrivate = 3,
    }
}
