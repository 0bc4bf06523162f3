/*
 * Supplies the one-head-module variant of ISharedDeviceServiceFactory. Each of its three getters
 * returns a new provider instance on every call, so callers never share provider state. The file
 * also holds two standalone PnPnCoupler providers. One answers the shared check through a utility
 * that looks for PnPnCoupler submodules assigned outside the project. The other sends a
 * LAddressUpdateConstantTag method call, carrying the SharedIOAssignment value, to the interface's
 * virtual I-device.
 */
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice._Interfaces;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice
{
    class OneHeadModuleSharedDeviceFactory : ISharedDeviceServiceFactory
    {
        public IHasNotAssignedModuleProvider GetHasNotAssignedModuleProvider()
        {
            return new IODeviceHasNotAssignedModuleProvider();
        }

        public IUpdateConstantTagProvider GetUpdateConsantTagProvider()
        {
            return new IODeviceUpdateConstantTagProvider();
        }

        public IHeadModuleProvider GetHeadModuleProvider()
        {
            return new IODeviceHeadModuleProvider();
        }
    }

    class PnPnCouplerHasNotAssignedModuleProvider : IHasNotAssignedModuleProvider
    {
        /// <summary>
        /// The cast to IConfigObject means an interface submodule of any other kind throws
        /// InvalidCastException before the utility is reached.
        /// </summary>
        public bool IsSharedDevice(Basics.Basics.IConfigBase interfaceSubmodule, Basics.Basics.IHwcnBasicsFacade facade)
        {
            return Common.SharedDeviceUtility.HasPnPnCouplerSubmodulesAssignedOutsideProject((Basics.Basics.IConfigObject)interfaceSubmodule, facade);
        }
    }

    class PnPnCouplerUpdateConstantTagProvider : IUpdateConstantTagProvider
    {
        public void FireUpdateConsantTagCommand(Basics.Basics.IConfigBase module, Basics.Basics.IConfigBase deviceInterface,BusinessLogic.Constants.AttributeValues.SharedIoAssignment assignmentValue)
        {
            // A null module or interface ends the call without dispatching anything.
            if (module == null || deviceInterface == null)
            {
                return;
            }
            var virtualIDevice = Basics.Utilities.NavigationUtilities.GetVirtualIDevice(deviceInterface, false);
            // When the interface has no virtual I-device, there is no target for the call and
            // nothing is sent.
            if (virtualIDevice == null)
            {
                return;
            }
            // The method data is created through the module's facade, but it is invoked on the
            // virtual I-device, so the module only serves as the source of the call object.
            var methodData = module.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = "LAddressUpdateConstantTag";
            methodData.Arguments.Add("SharedIOAssignment",assignmentValue);
            virtualIDevice.BaseActions.CallMethod(methodData);
        }
    }
}
