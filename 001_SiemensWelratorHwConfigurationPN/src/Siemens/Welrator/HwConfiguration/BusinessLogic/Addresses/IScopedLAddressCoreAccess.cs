namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Addresses
{
    using Siemens.Automation.ObjectFrame;

    /// <summary>Finds the L address (hardware identifier) an object has within a scope (e.g. the PLC whose tags show it).</summary>
    public interface IScopedLAddressCoreAccess
    {
        /// <summary>The object's L address within the scope; 0 or less where it has none there.</summary>
        long FindLAddress(ICoreObject coreObject, ICoreObject scope);
    }
}
