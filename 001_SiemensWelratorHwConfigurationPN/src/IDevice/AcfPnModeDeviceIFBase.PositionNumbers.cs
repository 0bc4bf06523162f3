using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.OnlineHelp;
using Siemens.Automation.ProjectManager.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;


using Siemens.Welrator.HwConfiguration.Basics.Meta;

using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.AutonomousElements;

using Siemens.Welrator.HwConfiguration.BusinessLogic.Addresses;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice;

using Addresses = Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
using EngineeringSystemState = Siemens.Welrator.HwConfiguration.Basics.Basics.EngineeringSystemStates;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice
{
    /// <summary>Interactive Function Class for Base class of ACFs involved in creating of IDevice components.</summary>
    [Acf("AcfPnModeDeviceIFBase", 10, 5)]
    public abstract partial class AcfPnModeDeviceIFBase : AcfBase, IAcfIDevice
    {
        #region protected methods

        /// <summary>
        /// Create virtual submodule for a remote IDevice
        /// </summary>
        /// <param name="interfaceSubmodule">Interface submodule of local IDevice</param>
        /// <param name="remoteIDevice">Remote IDevice</param>
        /// <param name="newVirtualModulePositionNumber">Position number of new virtual submodule</param>
        /// <param name="localVirtualSubModule">Virtual submodule of remote IO system which should be represented remote</param>
        /// <returns>New virtual submodule</returns>
        protected virtual IConfigBase CreateOppositeVirtualSubmodule(IConfigBase interfaceSubmodule, IConfigBase remoteIDevice,
            int newVirtualModulePositionNumber, IConfigBase localVirtualSubModule)
        {
            // The argument check comes first because every attribute read below goes through
            // localVirtualSubModule.
            if (localVirtualSubModule == null)
            {
                throw new ArgumentNullException(nameof(localVirtualSubModule));
            }

            IoType ioType =
                (IoType) localVirtualSubModule.AttributeAccess.GetAnyAttribute<int>(AttributeKeys.IoType,
                    new AttributeAccessCode(), (int) IoType.None);
            // at compile time, it isn't always possible to ensure the creation of virtual IO modules
            // for example if there are more MR devices of the remote device
            // in such a case, the IO belongs to the master, but sees the slave 
            // in order to be still have a relation between the two submodules, which will be identical 
            // at the remote device, we need to know this entity of the two submodules
            // So we take the IO direction for all input modules with the attribute AttributeKeys.PnVirtualSubmoduleGuiForwardIoType
            if (ioType == IoType.None)
            {
                // This fallback applies only when no IoType attribute is set. Submodules that
                // exist only for forwarding keep their direction in
                // PnVirtualSubmoduleGuiForwardIoType. If that attribute is also missing, the
                // direction stays None, both address ranges stay 0, and the inverse of None is
                // used for the remote side.
                AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
                ioType =
                    (IoType)
                    localVirtualSubModule.AttributeAccess.GetAnyAttribute<int>(AttributeKeys.PnVirtualSubmoduleGuiForwardIoType,
                        attributeAccessCode, (int) IoType.None);
            }

            int outAddressRange = 0;
            int inAddressRange = 0;

            int positionNumber = localVirtualSubModule.AttributeAccess.GetAnyAttribute<int>(AttributeKeys.PositionNumber, new AttributeAccessCode(), 0);
            int pnAddressMappingNumber =
                localVirtualSubModule.AttributeAccess.GetAnyAttribute<int>(AttributeKeys.PnAddressMappingNumber, new AttributeAccessCode(), 0);


            // The remote side mirrors the local one, so local inputs become remote outputs and the
            // reverse.
            IoType remoteIoType = IDeviceUtility.InvertIOType(ioType);

            PnAddressMappingUnit pnAddressMappingUnit =
                (PnAddressMappingUnit)
                localVirtualSubModule.AttributeAccess.GetAnyAttribute<int>(AttributeKeys.PnAddressMappingUnit,
                    new AttributeAccessCode(), 0);
            bool isReverseDirectionOfVirtualSubmodule =
                localVirtualSubModule.AttributeAccess.GetAnyAttribute<bool>(
                    AttributeKeys.PnIsReverseDirectionVirtualSubmodule, new AttributeAccessCode(), false);
            int useAnAcyclicCommunicationType =
                localVirtualSubModule.AttributeAccess.GetAnyAttribute<int>(AttributeKeys.AMCommunicationType,
                    new AttributeAccessCode(), -1);
            // 72 is the default passed when the submodule has no routing-time attribute. It is
            // forwarded unchanged as the last argument of CreateVirtualPnSubmodule.
            int dataBlocks =
                localVirtualSubModule.AttributeAccess.GetAnyAttribute<int>(AttributeKeys.PnIoRouterTransferModuleRoutingTime,
                    new AttributeAccessCode(), 72);

            // We always have to calculate the address sizes. The old value we get from the attributes might be wrong in case 
            // the connection between MR and MC was newly established.
            if (ioType.HasFlag(IoType.Out))
            {
                // A range is read only for a direction that ioType actually contains. For an
                // In-only submodule a stale OutAddressRange is therefore never copied to the
                // remote side and stays 0.
                outAddressRange = localVirtualSubModule.AttributeAccess.GetAnyAttribute<int>(AttributeKeys.OutAddressRange,new AttributeAccessCode(), 0);
            }

            if (ioType.HasFlag(IoType.In))
            {
                inAddressRange = localVirtualSubModule.AttributeAccess.GetAnyAttribute<int>(AttributeKeys.InAddressRange,new AttributeAccessCode(), 0);
            }

            // Mapping number, unit, reverse flag, communication type and object type are copied
            // one to one. Only the direction is inverted, while the position comes from
            // newVirtualModulePositionNumber.
            var remoteVirtualSubModule = CreateVirtualPnSubmodule(interfaceSubmodule, remoteIDevice, newVirtualModulePositionNumber,positionNumber, pnAddressMappingNumber, remoteIoType, outAddressRange,
                inAddressRange, pnAddressMappingUnit, isReverseDirectionOfVirtualSubmodule,
                localVirtualSubModule.ConfigObjectType, useAnAcyclicCommunicationType, String.Empty, dataBlocks);

                  // adapt the addresses that the alignment and the byte size are as expected (the Gsdml addresses are mostly word aligned).
            Addresses.AddressUtility.UpdateAddresses(((IConfigObject)remoteVirtualSubModule).CoreObject, RewireTagsMode.AdaptExistingTags);

            // do it after all changes are done to remote
            SharedIDeviceService.SynchronizeLocalAssignmentToRemote(localVirtualSubModule, remoteVirtualSubModule);
            // The assignment sync must stay after UpdateAddresses, because it has to see the final
            // remote addresses.
            return remoteVirtualSubModule;
        }

        /// <summary>
        /// Deletes virtual submodule(s) and arrange position number
        /// </summary>
        /// <param name="virtualIDevice">Virtual IDevice whose submodules will be arranged</param>
        /// <param name="virtualSubmodulesToDelete">The virtual submodules those will be deleted</param>
        private void DeleteVirtualSubmodules(IConfigBase virtualIDevice, ICollection<IConfigObject> virtualSubmodulesToDelete)
        {
            // This keeps the parent of the last submodule deleted in the loop. It stays null when
            // nothing in the list matched, and the renumbering for PnIDeviceModus3 then skips the
            // module step.
            IConfigBase virtualModuleToDelete = null;
            // Create shallow copy
            List<IConfigObject> remainingVirtualSubmodules = virtualIDevice.GetVirtualSubmodules();

            bool deleted = true;
            // The loop runs over a separate list, so deleting objects does not shift the indices
            // being iterated.
            for (int vsCounter = 0; vsCounter < remainingVirtualSubmodules.Count; vsCounter++)
            {
                if (virtualSubmodulesToDelete.Contains(remainingVirtualSubmodules[vsCounter]))
                {
                    virtualModuleToDelete = remainingVirtualSubmodules[vsCounter].LinkAccess.ParentObject;
                    // A single failed delete clears the flag for the whole call, even if the other
                    // deletes succeed.
                    deleted &= PnObjectUtilities.DeleteObject(remainingVirtualSubmodules[vsCounter]);
                }
            }
            if (!deleted)
            {
                // If any delete failed, no conversion or renumbering takes place, and the
                // remaining numbers stay as they were.
                return;
            }

            var sortedVirtualSubmodules = VirtualObjectsUtility.GetVirtualSubmodulesSorted(virtualIDevice, AttributeKeys.PositionNumber);

            // The reverse flags must be fixed before renumbering, because ReArrangePositionNumbers
            // gives a reverse submodule the same number as its predecessor.
            ReversedirectionSubmoduleConversion(sortedVirtualSubmodules);
            // Assign new position numbers.
            RearrangePositonNumbers(virtualIDevice, virtualModuleToDelete, sortedVirtualSubmodules);
        }

        /// <summary>
        /// reversedirection submodules conversion to normal submodule
        /// normal submodules can be standalone but reverse direction sumodules requring some other normal submodules
        /// </summary>
        /// <param name="virtualSubmodules"></param>
        private void ReversedirectionSubmoduleConversion(List<IConfigBase> virtualSubmodules)
        {
            // A reverse-direction submodule stays reverse only if the entry just before it in
            // position order has the same address mapping number. The first entry starts against
            // -1, so it always becomes a normal submodule if it was reverse.
            int previousAddressMappingNumber = -1;
            var addressMappingNumber = 0;
            var isReverseVs = false;
            foreach (var vs in virtualSubmodules)
            {
                isReverseVs =
                    vs.AttributeAccess.GetAnyAttribute<bool>(AttributeKeys.PnIsReverseDirectionVirtualSubmodule,
                    new AttributeAccessCode(), false);
                addressMappingNumber = vs.GetAddressMappingNumber();
                if (isReverseVs && previousAddressMappingNumber != addressMappingNumber)
                {
                    vs.AttributeAccess.SetAnyAttribute(AttributeKeys.PnIsReverseDirectionVirtualSubmodule, false);
                }

                // The predecessor is tracked for every entry, not only for normal ones, so a chain
                // of reverse entries with one mapping number is kept.
                previousAddressMappingNumber = addressMappingNumber;
            }
        }

        /// <summary>
        /// Handle all attribute settings necessary after deletion.
        /// </summary>
        /// <param name="virtualIDevice"></param>
        /// <param name="virtualModule"></param>
        /// <param name="virtualSubmodules"></param>
        private void RearrangePositonNumbers(IConfigBase virtualIDevice, IConfigBase virtualModule, IList<IConfigBase> virtualSubmodules)
        {
                var confiuartionObject= virtualIDevice.LinkAccess.ParentObject;
            AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
            // In PnIDeviceModus3 only the submodules inside the affected module are renumbered. In
            // the other mode all submodules of the device are renumbered.
            if (confiuartionObject.AttributeAccess.GetAnyAttribute<bool>("PnIDeviceModus3", attributeAccessCode, false))
            {
                if (virtualModule != null)
                {
                    ReArrangePositionNumbersOfModule(virtualIDevice, virtualModule);
                }
            }
            else
            {
                ReArrangePositionNumbers(virtualIDevice, virtualSubmodules);
            }
        }

        /// <summary>
        /// removing submodules, modules will have no submodules
        /// </summary>
        private void DeleteVirtualModules(IConfigBase virtualIDevice, ICollection<IConfigObject> virtualSubmodulesToDelete)
        {
            // Create shallow copy
            List<IConfigObject> remainingVirtualSubmodules = virtualIDevice.GetVirtualSubmodules();
            IConfigBase virtualmodule = null;
            
            for (int vsCounter = 0; vsCounter < remainingVirtualSubmodules.Count; vsCounter++)
            {
                // The whole parent module is deleted, and its submodules go with it. The sorted
                // list below is read again afterwards, so it only contains survivors.
                virtualmodule = remainingVirtualSubmodules[vsCounter].LinkAccess.ParentObject;
                if (virtualSubmodulesToDelete.Contains(remainingVirtualSubmodules[vsCounter]))
                {
                    PnObjectUtilities.DeleteObject(virtualmodule);
                }
            }

            var sortedVirtualSubmodules = VirtualObjectsUtility.GetVirtualSubmodulesSorted(virtualIDevice, AttributeKeys.PositionNumber);
            int previousAddressMappingNumber = -1;
            int addressMappingNumber = 0;
            foreach (var vs in sortedVirtualSubmodules)
            {
                virtualmodule = vs.LinkAccess.ParentObject;
                var isReverseVs = vs.AttributeAccess.GetAnyAttribute<bool>(AttributeKeys.PnIsReverseDirectionVirtualSubmodule,
                    new AttributeAccessCode (), false);
                // Unlike ReversedirectionSubmoduleConversion, the mapping number here is taken
                // from the parent module, because in this mode numbering is kept per module.
                addressMappingNumber = virtualmodule.GetAddressMappingNumber();
                if (isReverseVs && previousAddressMappingNumber != addressMappingNumber)
                {
                    vs.AttributeAccess.SetAnyAttribute(AttributeKeys.PnIsReverseDirectionVirtualSubmodule, false);
                }

                previousAddressMappingNumber = addressMappingNumber;
            }
            // Assign new position numbers.
            ReArrangePositionNumbers(virtualIDevice);
        }

        /// <summary>
        /// Gets the minimum position number for virtual modules
        /// </summary>
        /// <param name="iDeviceInterfaceSubmodule">Interface module of an IO device corresponding to the current device context</param>
        /// <returns>Minimum position number for virtual modules</returns>
        protected virtual int GetMinVirtualModuleNumber(IConfigBase iDeviceInterfaceSubmodule)
        {
            // Override to raise the lowest module number. The base value 1 is used when subslots
            // are not used.
            return 1;
        }

        /// <summary>
        /// Calculates next free number for a submodule / module respecting the given attribute (PositionNumber / PnAddressMappingNumber).
        /// </summary>
        /// <param name="iDeviceInterfaceSubmodule">Interface submodule of the IDevice</param>
        /// <param name="attributeName">Attribute (PositionNumber / PnAddressMappingNumber) which should respected for calculation</param>
        /// <returns>Free number for submodule / module</returns>
        private int GetNextFreeNumberForVirtualSubmodule(IConfigBase iDeviceInterfaceSubmodule, string attributeName)
        {
            // The MC side is preferred, and the MR side is consulted only when no MC device
            // exists. With neither, the minimum number is returned unchanged.
            IConfigBase virtualIDeviceMC = iDeviceInterfaceSubmodule.GetVirtualIDevice(true);
            IConfigBase virtualIDeviceMR = iDeviceInterfaceSubmodule.GetVirtualIDevice(false);
            List<IConfigBase> virtualSubmodules = null;
            int minNumber = 0;

            bool useSubslot = iDeviceInterfaceSubmodule.GetIDeviceUseSubslot();
            if (useSubslot)
            {
                // In PnIDeviceModus3 subslot numbering starts at 1; otherwise it starts at
                // MinVirtualSubmoduleNumber.
                minNumber = this.isIDeviceModus3 ? 1 : MinVirtualSubmoduleNumber;
            }
            else
            {
                minNumber = GetMinVirtualModuleNumber(iDeviceInterfaceSubmodule);
            }

            if (virtualIDeviceMC != null)
            {
                virtualSubmodules = VirtualObjectsUtility.GetVirtualSubmodulesSorted(virtualIDeviceMC, attributeName);
            }
            else if (virtualIDeviceMR != null)
            {
                virtualSubmodules = VirtualObjectsUtility.GetVirtualSubmodulesSorted(virtualIDeviceMR, attributeName);
            }

            if (virtualSubmodules != null)
            {
                AttributeAccessCode attibuteAccessCode = new AttributeAccessCode();
                int currNumber = 0;
                foreach (IConfigBase virtualSubModule in virtualSubmodules)
                {
                        
                    attibuteAccessCode.Reset();
                    if (useSubslot)
                    {
                        // is independent of direction of other side
                        currNumber = virtualSubModule.AttributeAccess.GetAnyAttribute<int>(attributeName, attibuteAccessCode, 0);
                    }
                    else
                    {
                        // PN mode 2
                        // we only need the submodules of the same interface module
                        currNumber = virtualSubModule.LinkAccess.ParentObject.AttributeAccess.GetAnyAttribute<int>(attributeName, attibuteAccessCode, 0);
                    }

                    // This relies on ascending order and finds the first gap at or above the
                    // minimum. Example: with minimum 1 and numbers 0,1,2,4, the 0 is skipped, 1
                    // and 2 push the minimum to 3, 4 stops the loop, and 3 is returned.
                    if(currNumber == minNumber)
                    {
                        minNumber++;
                    }
                    else if (currNumber > minNumber)
                    {
                        break;
                    }
                }
            }

            return minNumber;
        }

        /// <summary>
        /// Returns all virtual submodules of the virtual module
        /// </summary>
        /// <returns>List of virtual submodules</returns>
        private List<IConfigObject> GetAllVirtualSubmodulesOfVirtualModule(IConfigBase virtualModule)
        {
            // The result is always a new list, so callers may change it without touching the model
            // collection.
            if (virtualModule == null)
            {
                throw new ArgumentNullException(nameof(virtualModule));
            }
            List<IConfigObject> virtualModuleVirtualSubmoduleList = new List<IConfigObject>();
            IConfigObjectCollection virtualSubModuleCollection =
                virtualModule.LinkAccess.GetObjectCollection((int) DeviceItemData.DeviceItems);

            if (null == virtualSubModuleCollection || virtualSubModuleCollection.Count == 0)
            {
                return virtualModuleVirtualSubmoduleList; // return empty
            }

            virtualModuleVirtualSubmoduleList.AddRange(virtualSubModuleCollection.Cast<IConfigBase>().Cast<IConfigObject>());
            return virtualModuleVirtualSubmoduleList;
        }

        private int GetNextFreeNumber(IEnumerable<IConfigObject> modules,string tpyeOfNumber)
        {
            // Numbering starts at 1 and returns the first gap. Example: 1,2,3,5 returns 4; an
            // empty list returns 1; a list starting at 2 returns 1.
            int positionNumber = 1;
            foreach (int number in GetSortedNumbersOfModules(modules,tpyeOfNumber))
            {
                if (number != positionNumber)
                {
                    break;
                }

                positionNumber++;
            }

            return positionNumber;
        }

        private IEnumerable<int> GetSortedNumbersOfModules(IEnumerable<IConfigObject> moduleList,string tpyeOfNumber="")
        {
            List<int> usedNumbers = new List<int>();
            // An empty attribute name falls back to PositionNumber.
            if (string.IsNullOrEmpty(tpyeOfNumber))
            {
                tpyeOfNumber = AttributeKeys.PositionNumber;
            }

            AttributeAccessCode attributeAccess = new AttributeAccessCode();
            // Modules without the attribute count as 0, and that 0 sorts first.
            foreach (int usedNumber in moduleList.Cast<IConfigBase>()
                .Select(module => module.AttributeAccess.GetAnyAttribute<int>(tpyeOfNumber, attributeAccess, 0)))
            {
                usedNumbers.Add(usedNumber);
            }

            usedNumbers.Sort();

            return usedNumbers;
        }

        internal static List<IConfigObject> GetVirtualSubmodulesToDelete(IMethodData data)
        {
            // The argument must be a List of IConfigObject; any other type makes the cast throw
            // InvalidCastException.
            object args = data.Arguments[PnAddressMappingManager.ActionArgVirtualSubmodulesToDelete];
            if (args == null)
            {
                throw new PNFunctionsException("Generic method:DeleteAddressMapping");
            }
            return (List<IConfigObject>)args;
        }

        /// <summary>
        /// Returns the input / output address length of the IDevice with this AN
        /// </summary>
        /// <param name="iDeviceInterfaceSubmodule">Interface submodule of the IDevice</param>
        /// <param name="inputAddressLength">Input address length</param>
        /// <param name="outputAddressLength">Output address length</param>
        private void GetAddressLengthsOfIDevice(IConfigObject iDeviceInterfaceSubmodule, out long inputAddressLength, out long outputAddressLength)
        {
            inputAddressLength = 0;
            outputAddressLength = 0;

            // Only one side is summed, with the MC side taking priority.
            IConfigObject virtualIDeviceMC = iDeviceInterfaceSubmodule.GetVirtualIDevice(true);
            if (virtualIDeviceMC != null)
            {
                this.GetAddressLengthsFromVirtualIDevice(virtualIDeviceMC, out inputAddressLength, out outputAddressLength);
                return;
            }


            IConfigBase virtualIDeviceMR = iDeviceInterfaceSubmodule.GetVirtualIDevice(false);
            if (virtualIDeviceMR != null)
            {
                // The out arguments are swapped on purpose. MR submodules describe the opposite
                // direction, so their inputs are the device's outputs.
                this.GetAddressLengthsFromVirtualIDevice(virtualIDeviceMR, out outputAddressLength, out inputAddressLength);
            }
        }

        /// <summary>
        /// Returns the input / output address length of the give virtual IDevice
        /// </summary>
        /// <param name="virtualIDevice">Virtual Idevice MC/MR</param>
        /// <param name="inputAddressLength">Input address length</param>
        /// <param name="outputAddressLength">Output address length</param>
        private void GetAddressLengthsFromVirtualIDevice(IConfigBase virtualIDevice, out long inputAddressLength, out long outputAddressLength)
        {
            // The sums are kept in long, so many large int ranges do not overflow.
            inputAddressLength = 0;
            outputAddressLength = 0;

            List<IConfigObject> virtualSubmodules = virtualIDevice.GetVirtualSubmodules();
            AttributeAccessCode attibuteAccessCode = new AttributeAccessCode();
            foreach (IConfigBase virtualSubModule in virtualSubmodules)
            {
                attibuteAccessCode.Reset();
                inputAddressLength += virtualSubModule.AttributeAccess.GetAnyAttribute<int>(AttributeKeys.InAddressRange, attibuteAccessCode, 0);
                attibuteAccessCode.Reset();
                outputAddressLength += virtualSubModule.AttributeAccess.GetAnyAttribute<int>(AttributeKeys.OutAddressRange, attibuteAccessCode, 0);
            }
        }

        /// <summary>
        /// Returns the maximum value of PnIoPowerOnToCommReady of all local interfaces
        /// </summary>        
        /// <param name="interfaceSubmodules">Local interface submodules of IDevice</param>
        /// <returns>The maximum value of PnIoPowerOnToCommReady</returns>
        private int GetMaxDelay(List<IConfigBase> interfaceSubmodules)
        {
            // A null list and negative delays both give 0, because the maximum starts at 0.
            int maxDelay = 0;
            if (interfaceSubmodules != null)
            {
                AttributeAccessCode attibuteAccessCode = new AttributeAccessCode();
                
                foreach (IConfigBase interfaceSubmodule in interfaceSubmodules)
                {
                    attibuteAccessCode.Reset();
                    int currDelay = interfaceSubmodule.AttributeAccess.GetAnyAttribute<int>(AttributeKeys.PnIoPowerOnToCommReady, attibuteAccessCode, 0);
                    
                    if (currDelay > maxDelay)
                    {
                        maxDelay = currDelay;
                    }
                }
            }

            return maxDelay;
        }

        /// <summary>
        /// Returns HelloDelay
        /// Ranges of hello delay: ( MaxPowerOnToCommReady - CurrPowerOnToCommReady )
        /// Value of delay        Hello Delay
        ///       0-49                  0
        ///      50-99                  50
        ///     100-499                 100
        ///     500-999                 500
        ///     1000 and more           1000
        /// </summary>        
        /// <param name="maxPowerOnToCommReady">Max PowerOnToCommReady dealy of Interfaces</param>
        /// <param name="currPowerOnToCommReady">PowerOnToCommReady dealy of Interface(to which ReadyForCommunication event to be mapped)</param>
        /// <returns>Calculated HelloDelay</returns>
        private int GetHelloDelay(int maxPowerOnToCommReady, int currPowerOnToCommReady)
        {
            long diff = maxPowerOnToCommReady - currPowerOnToCommReady;
            int helloDelay = 0;
            // A negative difference, meaning the current value is above the maximum, also gives 0.
            // Example: max 600 and current 120 give a difference of 480, so the delay is 100.
            if (diff < 50)
            {
                helloDelay = 0;
            }
            else if (diff < 100)
            {
                helloDelay = 50;
            }
            else if (diff < 500)
            {
                helloDelay = 100;
            }
            else if (diff < 1000)
            {
                helloDelay = 500;
            }
            else
            {
                helloDelay = 1000;
            }

            return helloDelay;
        }

        /// <summary>
        /// Rearranges the position numbers of all submodules / modules of the given virtualIDevice.
        /// </summary>        
        /// <param name="virtualIDevice">Current virtualIDevice (IDevice child object)</param>        
        protected void ReArrangePositionNumbers(IConfigBase virtualIDevice)
        {
            if (virtualIDevice == null)
            {
                throw new ArgumentNullException(nameof(virtualIDevice));
            }

            IList<IConfigBase> virtualSubmodules =
                VirtualObjectsUtility.GetVirtualSubmodulesSorted(virtualIDevice, AttributeKeys.PositionNumber);
            ReArrangePositionNumbers(virtualIDevice, virtualSubmodules);
        }

        /// <summary>
        /// Rearranges the position numbers of all submodules / modules of the given virtualIDevice.
        /// </summary>        
        /// <param name="virtualIDevice">Current virtualIDevice (IDevice child object)</param>        
        /// <param name="virtualSubmodules">All virtual submodules necessary for rearrange</param>        
        protected void ReArrangePositionNumbers(IConfigBase virtualIDevice, IList<IConfigBase> virtualSubmodules)
        {
            if (virtualIDevice == null)
            {
                throw new ArgumentNullException(nameof(virtualIDevice));
            }

            if (virtualSubmodules == null)
            {
                throw new ArgumentNullException(nameof(virtualSubmodules));
            }

            var useSubslot = virtualIDevice.LinkAccess.ParentObject.GetIDeviceUseSubslot();
            // The start values match GetNextFreeNumberForVirtualSubmodule, so renumbering and
            // allocation agree on the first number.
            var positionNumber = this.isIDeviceModus3 ? 1 : MinVirtualSubmoduleNumber;
            if (!useSubslot)
            {
                positionNumber = GetMinVirtualModuleNumber(virtualIDevice.LinkAccess.ParentObject);
            }

            foreach (IConfigBase virtualSubmodule in virtualSubmodules)
            {
                if (virtualSubmodule.AttributeAccess.GetAnyAttribute<bool>(AttributeKeys.PnIsReverseDirectionVirtualSubmodule,
                    new AttributeAccessCode(), false))
                {
                    // A reverse-direction submodule shares the number of the submodule before it.
                    // Example: normal, reverse, normal starting at 1 gives 1, 1, 2.
                    positionNumber--;
                }

                // With subslots the submodule itself is numbered; without them its parent module
                // is numbered.
                var readjustableElement = useSubslot ? (IConfigObject)virtualSubmodule : virtualSubmodule.LinkAccess.ParentObject;

                if (positionNumber != readjustableElement.GetPositionNumber())
                {
                    // The mapping number is always set equal to the position number. It is written
                    // only on change, so unchanged objects are not modified.
                    readjustableElement.AttributeAccess.SetAnyAttribute(AttributeKeys.PositionNumber, positionNumber);
                    readjustableElement.AttributeAccess.SetAnyAttribute(AttributeKeys.PnAddressMappingNumber, positionNumber);
                }
                // The counter also advances after a reverse entry, so the next normal entry
                // continues one higher.
                positionNumber++;
            }
        }

        /// <summary>
        /// Rearranges the position numbers of all submodules / modules of the given module.
        /// </summary>        
        /// <param name="virtualIDevice">IDevice object</param>
        /// <param name="virtualModule">Module</param>        
        protected void ReArrangePositionNumbersOfModule(IConfigBase virtualIDevice, IConfigBase virtualModule)
        {
            IList<IConfigBase> virtualSubmodules =
                VirtualObjectsUtility.GetVirtualSubmodulesOfModuleSorted(virtualModule, AttributeKeys.PositionNumber);

            if (virtualSubmodules == null)
            {
                // Null is treated as an error here, while an empty list simply renumbers nothing.
                throw new ArgumentException("Unable to retrieve virtual submodules.");
            }

            // The given virtual module is assumed to be shared between mc/mr so the linkage list of the modules contains one device.
            ReArrangePositionNumbers(virtualIDevice, virtualSubmodules);
        }

        /// <summary>
        /// Handles the exchange action for this IDevice.
        /// </summary>
        /// <param name="sender">The object which sent the event</param>
        /// <param name="eventArgs">The event for the post methos execution action</param>
        protected virtual void OnExchangeInit(object sender, ActionInitEventArgs eventArgs)
        {
            if (eventArgs == null)
            {
                throw new ArgumentNullException(nameof(eventArgs));
            }

            IExchangeActionData data = eventArgs.ActionData as IExchangeActionData;

            if (data == null)
            {
                throw new ArgumentException("Event arguments are not of type IExchangeActionData", nameof(eventArgs));
            }

                    
            // Upgrading happens only while the V13 base load is running; ordinary exchanges leave
            // the virtual devices untouched.
            if((((IConfigObject)data.CurrentObject).HwcnBasicsFacade.EngineeringSystemState == EngineeringSystemState.V13PreBaseLoad) && data != null)
            {
                var virtualIDeviceMC = ((IConfigObject)data.CurrentObject.ConfigObject).GetVirtualIDevice(true);
                var virtualIDeviceMR = ((IConfigObject)data.CurrentObject.ConfigObject).GetVirtualIDevice(false);
                // Do upgrade of types if necessary - upgrade v11 -> v12
                this.UpgradeVirtualDevice( virtualIDeviceMC, data );
                // Both sides are upgraded separately, and a side that does not exist is skipped
                // inside the call.
                this.UpgradeVirtualDevice( virtualIDeviceMR, data );
            }
        }

        /// <summary>
        /// Upgrade all virtual modules / submodules if necessary - e.g. v11 -> v12
        /// </summary>
        /// <param name="virtualDevice">Virtual IDevice</param>
        /// <param name="exchangeData">exchange data</param>
        private void UpgradeVirtualDevice(IConfigBase virtualDevice, IExchangeActionData exchangeData)
        {
            if (virtualDevice != null)
            {
                var typeInfo = exchangeData.CurrentObject.HwcnBasicsFacade.GetCompatibleConfigObjectType(virtualDevice.ConfigObjectType.Name);
                // An upgrade is done only when the compatible type version differs from the stored
                // one.
                if (typeInfo.Version != virtualDevice.ConfigObjectType.Version)
                {
                    exchangeData.AddItemToExchange(virtualDevice, typeInfo).KeepAllAttributes();
                    var virtualSubmodules = virtualDevice.GetVirtualSubmodules();
                    // The v12 attributes are added before the submodules are queued for exchange,
                    // and KeepAllAttributes carries them along.
                    this.AddV12AttributesDuringUpgrade(virtualSubmodules);
                    this.UpgradeVirtualDeviceItems(virtualDevice.GetVirtualModules(), exchangeData);
                    this.UpgradeVirtualDeviceItems(virtualSubmodules, exchangeData);
                    // The return skips the UICapabilities reset, so that reset happens only for
                    // devices that already have the current type version.
                    return;
                }

                // A11 V5 contained a bug where UICapabilities where stored in a8NsList which are not part of application data part.
                // This needs to be cleared as all communication between Hwcn and NCM will now use the proper IConfigObject API.
                // The values would cause issues for the NCM Diag as we don't want the Diag to evaluate these values anymore.
                virtualDevice.AttributeAccess.SetAnyAttribute<long>(AttributeKeys.UICapabilities, (long)UICapabilities.None);
            }
        }

        /// <summary>
        /// Upgrades all virtual items of a given list(submodules / modules).
        /// </summary>
        /// <param name="virtualDeviceItems">Virtual submodule list</param>
        /// <param name="exchangeData">exchange data</param>
        private void UpgradeVirtualDeviceItems(List<IConfigObject> virtualDeviceItems, IExchangeActionData exchangeData)
        {
            foreach (var virtualSubmodule in virtualDeviceItems)
            {
                var typeInfo = exchangeData.CurrentObject.HwcnBasicsFacade.GetCompatibleConfigObjectType(virtualSubmodule.ConfigObject.ConfigObjectType.Name);
                if (typeInfo.Version != virtualSubmodule.ConfigObject.ConfigObjectType.Version)
                {
                    exchangeData.AddItemToExchange(virtualSubmodule.ConfigObject, typeInfo).KeepAllAttributes();
                }
            }
        }

        /// <summary>
        /// Adds new attributes which are not all newly implemented in v12
        /// </summary>
        /// <param name="virtualSubmodules">Virtual submodule list</param>
        private void AddV12AttributesDuringUpgrade(List<IConfigObject> virtualSubmodules )
        {
            foreach (var virtualSubmodule in virtualSubmodules)
            {
                // Attributes that already exist keep their values; only missing ones are added
                // with their defaults.
                if (virtualSubmodule.AttributeAccess.GetAttributeProperties(AttributeKeys.AMCommunicationType) == null)
                {
                    virtualSubmodule.AttributeAccess.AddAnyAttribute(
                        AttributeKeys.AMCommunicationType,
                        null,
                        Convert.ToInt32(AMCommunicationType.AcyclicAloneCommunicationWithAcknowledge),
                        false, Utility.AttributeSetIPersistentExpandoData);
                }
                if (virtualSubmodule.AttributeAccess.GetAttributeProperties(AttributeKeys.AMAllowTypeChange) == null)
                {
                    virtualSubmodule.AttributeAccess.AddAnyAttribute(
                        AttributeKeys.AMAllowTypeChange,
                        null,
                        true,
                        false, Utility.AttributeSetIPersistentExpandoData);
                }
            }
        }

        private bool IsCorrectSubslotNumber(IConfigBase virtualDevice, AttributeAccessCode attibuteAccessCode)
        {
            // Projects with major compatibility version 11 or lower accept any subslot. Newer ones
            // require PnSubslotNumber to be exactly 1, and a missing attribute reads as -1, which
            // fails the check.
            return virtualDevice.ConfigObject.HwcnBasicsFacade.ReleaseManagementService.ProjectCompatibilityVersion.Major <= 11
                   || virtualDevice.AttributeAccess.GetAnyAttribute<int>(AttributeKeys.PnSubslotNumber, attibuteAccessCode.GetNew(),
                       -1) == 1;
        }
        #endregion
    }
}
