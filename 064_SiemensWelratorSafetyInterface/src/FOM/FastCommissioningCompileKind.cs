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
        Consistent = 2
    }
}
