namespace Siemens.Welrator.PlcLanguages.BlockInterface.Ipi
{
    /// <summary>
    /// Context that the block interface works within
    /// </summary>
    internal enum IpiTargetContext
    {
        /// <summary>
        /// Default value; neither Plus nor Classic rules apply until the context is set.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Offline IPI, PLC is PlusPlc
        /// </summary>
        PlusPlc = 1,

        /// <summary>
        /// Offline IPI, PLC is classic or unspecific PLC target
        /// </summary>
        ClassicPlc = 2,
    }
}
