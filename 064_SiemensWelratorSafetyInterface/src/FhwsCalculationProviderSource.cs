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
        Module
    }
}
