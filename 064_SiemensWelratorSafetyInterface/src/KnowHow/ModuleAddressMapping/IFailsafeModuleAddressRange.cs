namespace Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping
{
    /// <summary>
    /// IFailsafeModuleAddressRange represents the whole address range for a module from start to end for each valid region
    /// (none adress spaces are missing - e.g.: a F-Module which supports only input offers an address range for both the input and output , the output part is unused)
    /// it's used cross-block to resolve overlappings in address regions for all F-related blocks
    /// </summary>
    public interface IFailsafeModuleAddressRange
    {
        /// <summary>
        /// input start address
        /// </summary>
        IFailsafeAddress InputStartAdress { get; }

        /// <summary>
        /// input end address
        /// </summary>
        IFailsafeAddress InputEndAdress { get; }

        /// <summary>
        /// output end address
        /// </summary>
        IFailsafeAddress OutputEndAdress { get; }

        /// <summary>
        /// output start address
        /// </summary>
        IFailsafeAddress OutputStartAdress { get; }

        /// <summary>
        /// check if an address is in the range of a module
        /// </summary>
        bool Contains(IFailsafeAddress address);
    }
}
