/*
 * Small strategy classes for shared devices: a head-module lookup for IO devices and for PN/PN
 * couplers, a check for submodules assigned outside the project, a command that pushes a changed
 * assignment to a module, and a factory that hands out the PnPnCoupler variants. Each one keeps to
 * a single call into navigation, SharedDeviceUtility or the module's base actions.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.SI.DDM;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice
{
	internal class IODeviceHeadModuleProvider : _Interfaces.IHeadModuleProvider
	{
		public IConfigObject GetHeadModule(IConfigBase device)
		{
			// The device is cast to IConfigObject with no null check, unlike the coupler variant.
			return NavigationUtilities.GetHeadmodule((IConfigObject)device);
		}
	}

	internal class PNPNCouplerHeadModuleProvider : _Interfaces.IHeadModuleProvider
	{
		public IConfigObject GetHeadModule(IConfigBase device)
		{
			if (device == null)
			{
				throw new System.ArgumentNullException(nameof(device));
			}
			// For a coupler, the head module is the device's parent in the link structure.
			return ((IConfigObject)device).LinkAccess.ParentObject;
		}
	}

	internal class IODeviceHasNotAssignedModuleProvider : IHasNotAssignedModuleProvider
	{
		public bool IsSharedDevice(IConfigBase interfaceSubmodule, IHwcnBasicsFacade facade)
		{
			if (interfaceSubmodule == null)
			{
				// A missing interface submodule counts as not shared.
				return false;
			}
			return SharedDeviceUtility.HasSubmoduleAssignedOutsideProject(interfaceSubmodule.ConfigObject.CoreObject, facade);
		}
	}

	internal class IODeviceUpdateConstantTagProvider : _Interfaces.IUpdateConstantTagProvider
	{
		public void FireUpdateConsantTagCommand(IConfigBase module, IConfigBase deviceInterface, SharedIoAssignment assignmentValue)
		{
			if (module == null)
			{
				// A null module makes this a no-op instead of an error.
				return;
			}

			IMethodData methodData = module.ConfigObject.HwcnBasicsFacade.CreateMethodData();
			methodData.Name = "LAddressUpdateConstantTag";
			// The module's "LAddressUpdateConstantTag" method receives the new assignment under
			// the "SharedIOAssignment" argument; deviceInterface is not passed on.
			methodData.Arguments.Add("SharedIOAssignment", assignmentValue);
			module.BaseActions.CallMethod(methodData);
		}
	}

	internal class MoreHeadModuleSharedDeviceFactory : _Interfaces.ISharedDeviceServiceFactory
	{
		public IHasNotAssignedModuleProvider GetHasNotAssignedModuleProvider()
		{
			// Every provider handed out by this factory is a PnPnCoupler variant.
			return new PnPnCouplerHasNotAssignedModuleProvider();
		}

		public _Interfaces.IUpdateConstantTagProvider GetUpdateConsantTagProvider()
		{
			return new PnPnCouplerUpdateConstantTagProvider();
		}

		public _Interfaces.IHeadModuleProvider GetHeadModuleProvider()
		{
			return new PNPNCouplerHeadModuleProvider();
		}
	}
}
