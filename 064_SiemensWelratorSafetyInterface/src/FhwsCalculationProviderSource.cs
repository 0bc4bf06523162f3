namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    /// Identifies, where to obtain the common calculation provider information from.
    /// </summary>
    public enum FhwsCalculationProviderSource
    {
        /// <summary>
        /// Use the calculation provider identity of the idb.
        /// </summary>
        Idb,

        /// <summary>
        /// Use the calculation provider identity of the module.
        /// </summary>
        Module,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        FOOffline = 2,
        Hwcn = 3,
        IntermediateCode = 4,
    }
}
