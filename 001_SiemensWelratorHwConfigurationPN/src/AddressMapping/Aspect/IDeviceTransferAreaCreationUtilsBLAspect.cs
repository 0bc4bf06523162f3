/*
 * Provides the number and lookup helpers used when IDevice transfer areas are created: free
 * position and address mapping numbers, virtual modules and their submodules, and communication
 * type checks. Free numbers come from two gap-finding routines.
 * GetNextFreeNumberForVirtualSubmodule walks the sorted virtual submodules of one virtual IDevice
 * side, starting from a minimum set by the subslot and modus-3 settings. GetNextFreeNumber walks
 * the sorted numbers of a given module list, starting at 1. The module lookups and the type check
 * stand alone, and callers combine them with the numbering routines.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.PnFunction.CommunicationType;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.AddressMapping.Aspect._Interface;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.AddressMapping.Aspect
{
    /// <summary>
    /// Provides utility methods for the creation of the IDevice transfer area aspect.
    /// </summary>
    internal class IDeviceTransferAreaCreationUtilsBLAspect : IIDeviceTransferAreaCreationUtilsBLAspect
    {
		// ***Virtual submodule positions***
		internal const int MinVirtualSubmoduleNumber = 1000; // these modules will be displayed in the HW configuration
		/// <summary>
		/// Start value for module-level numbering, used when the interface submodule does not use
		/// subslots.
		/// </summary>
		internal const int MinVirtualModuleNumber = 1;
		internal const int MinVirtualSubmoduleNumberModus3 = 1;

		/// <summary>
		/// Picks the start value, reads one side's virtual submodules sorted by attributeName and
		/// walks them to the first unused number; for example start 1000 with 1000, 1001, 1003
		/// yields 1002.
		/// </summary>
		public int GetNextFreeNumberForVirtualSubmodule(IConfigBase iDeviceInterfaceSubmodule, string attributeName, bool isIDeviceModus3)
        {
			var virtuallIDeviceLocalSlaveItf = NavigationUtilities.GetVirtualIDevice(iDeviceInterfaceSubmodule, true);
			var virtuallIDeviceDistributedItf = NavigationUtilities.GetVirtualIDevice(iDeviceInterfaceSubmodule, false);
			List<IConfigBase> communicationTransferAreaSubmodules = null;
            int positionNumber = 0;
            bool useSubslot = PnAttributeUtility.GetIDeviceUseSubslot(iDeviceInterfaceSubmodule);

            if (useSubslot)
            {
                // With subslots, modus 3 starts at 1 and otherwise at 1000; without subslots the
                // start is MinVirtualModuleNumber.
                positionNumber = isIDeviceModus3 ? 1 : MinVirtualSubmoduleNumber;
            }
            else
            {
                positionNumber = MinVirtualModuleNumber;
            }
            // LocalSlave is preferred, and Distributed is read only if no LocalSlave exists; if
            // neither exists, the start value is returned unchanged.
            if (virtuallIDeviceLocalSlaveItf != null)
			{
                communicationTransferAreaSubmodules = VirtualObjectsUtility.GetVirtualSubmodulesSorted(virtuallIDeviceLocalSlaveItf, attributeName);
			}
			else if (virtuallIDeviceDistributedItf != null)
			{
                communicationTransferAreaSubmodules = VirtualObjectsUtility.GetVirtualSubmodulesSorted(virtuallIDeviceDistributedItf, attributeName);
            }

			if (communicationTransferAreaSubmodules != null)
			{
                var attributeAccessCode = new AttributeAccessCode();

                int sortedPosition = 0;
                foreach (var module in communicationTransferAreaSubmodules)
				{
                    // One access code is reused for every read, so it is reset before each one.
                    attributeAccessCode.Reset();
                    // With subslots the number is read from the submodule itself; without, it is
                    // read from the submodule's parent virtual module; a missing attribute counts
                    // as 0.
                    if (useSubslot)
					{
                        sortedPosition = module.AttributeAccess.GetAnyAttribute<int>(attributeName, attributeAccessCode, 0);
                    }
					else
					{
                        sortedPosition = module.LinkAccess.ParentObject.AttributeAccess.GetAnyAttribute<int>(attributeName, attributeAccessCode, 0);
                    }

					// Values below the candidate, such as duplicates or numbers under the start,
					// are skipped; an equal value advances the candidate; a larger value means a
					// gap was found.
					if (sortedPosition == positionNumber)
					{
						++positionNumber;
					}
					else if (sortedPosition > positionNumber)
					{
						break;
					}
				}
			}

			return positionNumber;
        }

		/// <summary>
		/// Gets the virtual module.
		/// </summary>
		/// <param name="interfaceSubmodule">The interface submodule.</param>
		/// <param name="forLocalSlave">if set to <c>true</c> hostModlue is for LocalSlave; otherwise Distrbuted.</param>
		/// <param name="virtualModulePositionNumber">The virtual module position number.</param>
		/// <returns></returns>
		public IConfigBase GetVirtualModule(IConfigBase interfaceSubmodule, bool forLocalSlave, int virtualModulePositionNumber)
		{
			// Returns null when the requested virtual IDevice side does not exist.
			var virtualIDeviceInterfaceModule = NavigationUtilities.GetVirtualIDevice(interfaceSubmodule, forLocalSlave);
			if (virtualIDeviceInterfaceModule != null)
			{
				return PnNavigationUtility.GetVirtualModule(virtualIDeviceInterfaceModule, virtualModulePositionNumber, false);
			}
			return null;
		}

        /// <summary>
        /// Gets all virtual submodules of virtual module.
        /// </summary>
        /// <param name="virtualModule">The virtual module.</param>
        /// <returns>List of IConfigObject which are of type virtualmodule</returns>
        /// <exception cref="System.ArgumentNullException">virtualModule</exception>
        public List<IConfigObject> GetAllVirtualSubmodulesOfVirtualModule(IConfigBase virtualModule)
        {
			// A null module throws; a missing or empty DeviceItems collection gives an empty list
			// rather than null.
			if (virtualModule == null)
			{
				throw new System.ArgumentNullException("virtualModule");
			}
			var virtualSubmodules = new List<IConfigObject>();
            var deviceItems = virtualModule.LinkAccess.GetObjectCollection((int)DeviceItemData.DeviceItems);
            if (deviceItems == null || deviceItems.Count == 0)
            {
                return virtualSubmodules;
            }
            // Each item is cast to IConfigBase and then to IConfigObject, so an item that is not
            // both throws InvalidCastException.
            virtualSubmodules.AddRange(deviceItems.Cast<IConfigBase>().Cast<IConfigObject>());
            return virtualSubmodules;
        }

		public bool IsValidCommunicationType(IConfigBase interfaceSubmodule, int communicationType)
		{
            // The type provider is built for the DeviceDlg requester from this interface
            // submodule's communication data type.
            var commTypeProvider = ((ICommunicationTypesProvider)new CommunicationTypesProvider(new CommunicationDataTypeFactory().GetCommunicationDataType(CommunicationTypeRequester.DeviceDlg, interfaceSubmodule, null)));
			var isCommunicationTypeNotValid = commTypeProvider.IsValidType(communicationType) == false;
			if (isCommunicationTypeNotValid)
			{
				// The Openness error factory is called only for invalid types and only when the
				// engineering system state has the FromOpennessAPI flag.
				if (interfaceSubmodule.HwcnBasicsFacade.EngineeringSystemState.HasFlag(EngineeringSystemStates.FromOpennessAPI))
				{
					Basics.Services.Openness.HwcnOpnsExceptionFactory.ErrorCannotCreateTranferAreaOfType(communicationType.ToString());
				}
			}

			return !isCommunicationTypeNotValid;
		}

		/// <summary>
		/// The candidate starts at 1 and advances while each sorted number equals it; it stops at
		/// the first differing number. For example 1, 2, 4 gives 3, and 2, 3 gives 1 at once.
		/// </summary>
		public int GetNextFreeNumber(IEnumerable<IConfigObject> modules, string tpyeOfNumber)
		{
			int nextNumber = 1;
			var numbers = GetSortedNumbersOfModules(modules, tpyeOfNumber);
			foreach (var number in numbers)
			{
				if (number == nextNumber)
				{
					++nextNumber;
				}
				else
				{
					break;
				}
			}

			return nextNumber;
		}

		/// <summary>
		/// An empty or null type name falls back to "PositionNumber"; modules lacking the attribute
		/// contribute 0, and the result is sorted ascending.
		/// </summary>
		private IEnumerable<int> GetSortedNumbersOfModules(IEnumerable<IConfigObject> moduleList,
			string tpyeOfNumber = "")
		{
			List<int> positionNumbers = new List<int>();
			if (string.IsNullOrEmpty(tpyeOfNumber))
			{
				tpyeOfNumber = "PositionNumber";
			}

			var attributeAccess = new AttributeAccessCode();
			foreach (var number in moduleList.Cast<IConfigBase>().Select(module => module.AttributeAccess.GetAnyAttribute<int>(tpyeOfNumber, attributeAccess, 0)))
			{
				positionNumbers.Add(number);
			}

			positionNumbers.Sort();
			return positionNumbers;
		}
    }
}
