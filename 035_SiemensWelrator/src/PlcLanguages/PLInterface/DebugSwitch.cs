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
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Debug = 4,
        DebugOnly = 5,
        FastCode = 6,
        FastUpdate = 7,
        FastUpdateTCS = 8,
        Implicit = 9,
        NoDebugWithInterpreter = 10,
        None = 11,
        Off = 12,
        On = 13,
        OnEx = 14,
        WithDebug = 15,
        WithDebugLimitedWithInterpreter = 16,
        OptimizedForDebugging = 17,
        // The name the F plug-in's developer settings (060) give the switch turned off.
        Disabled = Off,
    }
}
