using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice
{
    /// <summary>
    /// Works out, for a module of a shared I-device, whether the address navigation of shared I-devices applies
    /// and which side the module's IO is assigned to.
    /// </summary>
    internal interface ISharedIDeviceNgAddressNavigationInternal
    {
        bool IsSharedIDeviceNgAddressNavigationRequired(ICoreObject module);

        bool TryCalculateSharedIoAssignment(ICoreObject module, out SharedIoAssignment assignment);
    }
}
