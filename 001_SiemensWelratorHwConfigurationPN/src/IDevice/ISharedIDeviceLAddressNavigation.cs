namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice
{
    using System.Collections.Generic;
    using Siemens.Automation.ObjectFrame;

    /// <summary>Finds the logical-address managers of a shared I-device.</summary>
    internal interface ISharedIDeviceLAddressNavigation
    {
        /// <summary>The address managers outside the project that own addresses of the PDEV item.</summary>
        IEnumerable<ICoreObject> FindAllExternalPDevAddressManagers(ICoreObject pDevItem);
    }
}
