namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// Selects fast commissioning compile mode; Off at zero is the default value of the enum.
    /// </summary>
    public enum  FastCommissioningCompileKind
    {
        Off = 0,
        /// <summary>
        /// Fast compile without regard of consistency of different compile times.
        /// </summary>
        Fast = 1,
        /// <summary>
        /// Fast compile with check of consistency of different compile times.
        /// </summary>
        Consistent = 2,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        CompileWithoutF = 3,
        Disabled = 4,
        FastCommissioningCompileFast = 5,
        FastCommissioningMode = 6,
        Inconsistent = 7,
        None = 8,
        OriginalAndFastCommissioning = 9,
        Undefined = 10,
        Unknown = 11,
        // The kind 073's F-program settings store when fast commissioning is switched on as a yes/no (a value after the highest).
        WithCompileSourcesOnlyOnce = 12,
    }
}
