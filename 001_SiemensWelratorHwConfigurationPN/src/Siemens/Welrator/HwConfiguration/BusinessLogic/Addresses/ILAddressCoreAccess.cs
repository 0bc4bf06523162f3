namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Addresses
{
    using Siemens.Automation.ObjectFrame;

    /// <summary>
    /// Reads the L addresses (hardware identifiers) of hardware objects (the DLC
    /// "Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Devices.Addresses.LAddressCoreAccess").
    /// </summary>
    public interface ILAddressCoreAccess
    {
        /// <summary>The main L address of each object, in the order of the objects.</summary>
        long[] GetMainLAddresses(ICoreObject[] coreObjects);
    }
}
