/*
 * Deletes the given virtual submodules from the two virtual IDevice sides of an interface
 * submodule: the LocalSlave side and the Distributed side, each handled only when it exists. The
 * interface submodule's use-subslot attribute picks the deletion strategy. With it,
 * DeleteVirtualSubmodulesBLAspect removes the entries as submodules; without it,
 * DeleteVirtualModulesBLAspect removes them as modules. The same list goes to both sides in turn,
 * and the list is then scanned to build the boolean result.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.AddressMapping.Aspect._Interface;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.AddressMapping.Aspect
{
	/// <summary>
	/// This aspect provides a method to delete IDeviceTransferAreas by corsassing the given virtual ioSubmodule.
	/// </summary>
	internal class DeleteIDeviceTransferAreaBLAspect : IDeleteIDeviceTransferAreaBLAspect
	{
		/// <summary>
		/// Deletes virtual transferAreaSubmodules
		/// </summary>
		/// <param name="iDeviceInterfaceSubmodule">Reference to the interfaceSubmodule for which the transfer areas should be deleted</param>
		/// <param name="virtualSubmodulesToDelete">List of submodules to delete</param>
		public bool DeleteTransferAreas(IConfigBase iDeviceInterfaceSubmodule, List<IConfigObject> virtualSubmodulesToDelete)
		{
			// Read once and applied to both sides, so LocalSlave and Distributed are always
			// deleted with the same strategy.
			bool useSubslot = PnAttributeUtility.GetIDeviceUseSubslot(iDeviceInterfaceSubmodule);

			IConfigBase virtualIDeviceLocalSlave = NavigationUtilities.GetVirtualIDevice(iDeviceInterfaceSubmodule, true);
			if (virtualIDeviceLocalSlave != null)
			{
				if (useSubslot)
				{
					var deleteVirtualSubmodulesAspect = new DeleteVirtualSubmodulesBLAspect(virtualIDeviceLocalSlave);
					deleteVirtualSubmodulesAspect.DeleteVirtualSubmodules(virtualSubmodulesToDelete);
				}
				else
				{
					var deleteVirtualModulesAspect = new DeleteVirtualModulesBLAspect(virtualIDeviceLocalSlave);
					deleteVirtualModulesAspect.DeleteVirtualModules(virtualSubmodulesToDelete);
				}
			}

			IConfigBase virtualIDeviceDistributed = NavigationUtilities.GetVirtualIDevice(iDeviceInterfaceSubmodule, false);
			if (virtualIDeviceDistributed != null)
			{
				if (useSubslot)
				{
					var deleteVirtualSubmodulesAspect = new DeleteVirtualSubmodulesBLAspect(virtualIDeviceDistributed);
					deleteVirtualSubmodulesAspect.DeleteVirtualSubmodules(virtualSubmodulesToDelete);
				}
				else
				{
					var deleteVirtualModulesAspect = new DeleteVirtualModulesBLAspect(virtualIDeviceDistributed);
					deleteVirtualModulesAspect.DeleteVirtualModules(virtualSubmodulesToDelete);
				}
			}

			// Becomes true as soon as one entry is null or still carries the SlotUsedByLowerLevel
			// flag after both deletions; an empty list returns false.
			bool isThereAtLeastOneConfigObject = false;
			foreach (IConfigObject vsub in virtualSubmodulesToDelete)
			{
				// The null test comes first so that ConfigObject is never read on a null entry.
				if (vsub == null || (vsub.ConfigObject.OperationalMode & OperationalModes.SlotUsedByLowerLevel) == OperationalModes.SlotUsedByLowerLevel)
				{
					isThereAtLeastOneConfigObject = true;
					break;
				}
			}

			return isThereAtLeastOneConfigObject;
		}
	}
}
