using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice;


namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.LAddressNavigation
{
    /// <summary>
    /// Picks the logical address navigator that fits the given item.
    /// </summary>
    internal interface IIDeviceLAddressNavigationFactory
    {
        /// <summary>
        /// Creates the L-Address navigator based on the given item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>Returns the L-Address navigator for IODevice or IODevice in SIPNDX modus.</returns>
        ISharedIDeviceLAddressNavigation CreateLAddressNavigator(ICoreObject item);
    }
}
