using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Siemens.Welrator.Safety.F_AL.BL.Implementations;
using Siemens.Welrator.Safety.Hwcn.BusinessLogic;
using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Devices;
using Siemens.Welrator.Safety.Hwcn.BusinessLogic.Dlc;
using Siemens.Welrator.Safety.Hwcn.UI.Resources;

namespace Siemens.Welrator.Safety.Hwcn.UI.UserControls.Grids.FAddressAssignment
{
    /// <summary>
    /// Standard implementation of the grid data online handler.
    /// </summary>
    internal class AssignFAddressGridDataOnlineHandler : IAssignFAddressGridDataOnlineHandler
    {
        /// <param name="failsafeNoDilService">the noDil specific service wrapper</param>
        public AssignFAddressGridDataOnlineHandler(IFailsafeNoDilService failsafeNoDilService)
        {
            m_FailsafeNoDilService = failsafeNoDilService;
        }

        /// <summary>
        /// Raises the online text fields for a single device that has been succesfully identified
        /// </summary>
        /// <param name="identByImSerialNumber">whether the modules are identified by serial number </param>
        /// <param name="ndModule">the module to update</param>
        /// <param name="gridDataItem">the GridDataItem of the module</param>
        /// <param name="errorDuringAssignment">Does the assignment cycle contain errors?</param>
        public void UpdateOnlineFieldsForDevice(bool identByImSerialNumber, IFailsafeNoDilDevice ndModule, IAssignFAddressGridDataItem gridDataItem, bool errorDuringAssignment)
        {
            // Only modules found online get their state fields rewritten; for any other online
            // state the item keeps the texts and icon it already shows.
            if (FailsafeNoDilOnlineState.Found == ndModule.OnlineState)
            {
                ModuleStatus assignmentState = ndModule.AddressAssignmentState;
                FailsafeNoDilOnlineState onlineState = ndModule.OnlineState;
                bool onlineOfflineAddressesEqual = true;
                // Addresses count as equal only when addresses and CRCs match and the hardware
                // reports no difference; either failure marks the module as differing.
                if (ndModule.OnlineOfflineAddressComparison.AddressesAndCrcsAreEqual
                    && !ndModule.OnlineOfflineAddressComparison.HardwareDetectedDifference)
                {
                    onlineOfflineAddressesEqual = true;
                }
                else
                {
                    onlineOfflineAddressesEqual = false;
                }
                // For base-ID capable modules the F-base ID and its CRC must also match, so a
                // base-ID mismatch is reported like an address mismatch.
                if (ndModule is IFailsafeNoDilModule IfNdModule)
                {
                    if (IfNdModule.IsFailsafeBaseIdCapableModule)
                    {
                        if (ndModule.OnlineOfflineFBaseIdComparison.OnlineOfflineFBaseIdAreEqual
                            && ndModule.OnlineOfflineFBaseIdComparison.OnlineOfflineFBaseIdCrcAreEqual)
                        {
                            onlineOfflineAddressesEqual = onlineOfflineAddressesEqual && true;
                        }
                        else
                        {
                            onlineOfflineAddressesEqual = false;
                        }
                    }
                }
                // The returned dictionary always holds exactly one entry, so its first key is the
                // icon and its value holds the text at index 0 and the tooltip at index 1.
                Dictionary<string, string[]> assignmentStateInfos = GetAssignmentStateInfos(onlineState, onlineOfflineAddressesEqual, assignmentState, errorDuringAssignment);
                gridDataItem.ModuleOnlineStateIcon = assignmentStateInfos.Keys.First();
                string[] onlineStateInfos = assignmentStateInfos[gridDataItem.ModuleOnlineStateIcon];
                if (onlineStateInfos != null)
                {
                    gridDataItem.ModuleOnlineStateText = onlineStateInfos[0];
                    gridDataItem.ModuleOnlineStateTooltip = onlineStateInfos[1];
                }
                // Identification text is only filled for modules found with an assignment present;
                // every other case yields two empty strings, which clears earlier text.
                string[] identInfos = GetIdentificationStateInfos(identByImSerialNumber, onlineState, assignmentState);
                if (identInfos != null)
                {
                    gridDataItem.ModuleIdentificationText = identInfos[0];
                    gridDataItem.ModuleIdentificationTooltip = identInfos[1];
                }
            }
        }

        /// <summary>
        /// save the current online date, if we can ident a device
        /// </summary>
        /// <param name="identByImSerialNumber">whether the modules are identified by serial number </param>
        /// <param name="gridDataItems">the items in the grid</param>
        public bool UpdateOnlineDataAndIdentify(bool identByImSerialNumber, IList<IAssignFAddressGridDataItem> gridDataItems)
        {
            bool identificationCompletelySuccessful;
            // The identified list is materialized once because the verification step below checks
            // membership in it for every grid item.
            IList<IFailsafeNoDilModule> identifiedModules = IdentifyModules(out identificationCompletelySuccessful, gridDataItems, identByImSerialNumber).ToList();

            // Verification can set the flag back to true when any single checked module is found
            // online, so the returned value is not only the count comparison from identification.
            VerifyDeviceIdentifications(identByImSerialNumber, ref identificationCompletelySuccessful, gridDataItems, identifiedModules);

            return identificationCompletelySuccessful;
        }

        /// <summary>
        /// map data into useful infos about failsafe state of a device
        /// </summary>
        /// <param name="onlineState">The onlineState</param>
        /// <param name="onlineOfflineAddressEqual">Do online and offline addresses match?</param>
        /// <param name="addressAssignmentState">The current addressassignmentstate</param>
        /// <param name="errorDuringAssignment">Does the assignment cycle error?</param>
        /// <returns>The desired failsafe state</returns>
        private Dictionary<string, string[]> GetAssignmentStateInfos(FailsafeNoDilOnlineState onlineState, bool onlineOfflineAddressEqual, ModuleStatus addressAssignmentState, bool errorDuringAssignment)
        {
            Dictionary<string, string[]> stateInfos = new Dictionary<string, string[]>();
            // Without a reachable module no assignment state applies, so icon and texts are
            // cleared.
            if (FailsafeNoDilOnlineState.Unknown == onlineState || FailsafeNoDilOnlineState.NotReachable == onlineState)
            {
                stateInfos.Add(IconIndex.Empty, new[] { String.Empty, String.Empty });
                return stateInfos;
            }

            // An online/offline difference outranks the assignment state, but only for modules
            // already assigned here or to a different target.
            if (false == onlineOfflineAddressEqual && (ModuleStatus.AssignedToDifferentTarget == addressAssignmentState || ModuleStatus.Assigned == addressAssignmentState))
            {
                stateInfos.Add(IconIndex.CompareOnUnEqual, new[] { Resources.Resources.AddressAssignmentStateOnlineOfflineDifferences, Resources.Resources.AddressAssignmentStateOnlineOfflineDifferencesTooltip });
                return stateInfos;
            }
            switch (addressAssignmentState)
            {
                // An assignment that is still present shows as unassigned, unless the cycle
                // reported an error; then it shows as aborted.
                case ModuleStatus.AssignmentPresent:
                    if (!errorDuringAssignment)
                    {
                        stateInfos.Add(IconIndex.InfoWarning, new[] { Resources.Resources.AddressAssignmentStateUnassigned, Resources.Resources.AddressAssignmentStateUnassignedTooltip });
                    }
                    else
                    {
                        stateInfos.Add(IconIndex.InfoError, new[] { Resources.Resources.AddressAssignmentStateAborted, Resources.Resources.AddressAssignmentStateAbortedTooltip });
                    }
                    break;
                // An assignment to a different target counts as unassigned for this target.
                case ModuleStatus.AssignedToDifferentTarget:
                    stateInfos.Add(IconIndex.InfoWarning, new[] { Resources.Resources.AddressAssignmentStateUnassigned, Resources.Resources.AddressAssignmentStateUnassignedTooltip });
                    break;
                case ModuleStatus.Assigned:
                    stateInfos.Add(IconIndex.InfoSuccess, new[] { Resources.Resources.AddressAssignmentStateAssigned, Resources.Resources.AddressAssignmentStateAssignedTooltip });
                    break;
                case ModuleStatus.Aborted:
                    stateInfos.Add(IconIndex.InfoError, new[] { Resources.Resources.AddressAssignmentStateAborted, Resources.Resources.AddressAssignmentStateAbortedTooltip });
                    break;
                case ModuleStatus.Unreachable:
                    stateInfos.Add(IconIndex.NotReachable, new[] { Resources.Resources.AddressAssignmentStateUnreachable, Resources.Resources.AddressAssignmentStateUnreachableTooltip });
                    break;
                default:
                    stateInfos.Add(IconIndex.Empty, new[] { String.Empty, String.Empty });
                    break;
            }
            return stateInfos;
        }

        /// <summary>
        /// map data into useful infos about the identification process of a single device
        /// </summary>
        /// <param name="identByImSerialNumber">switches between flashing and serial number</param>
        /// <param name="onlineState">The onlineState</param>
        /// <param name="addressAssignmentState">The current addressassignmentstate</param>
        /// <returns>strings for Flashing and the toopltip for flashing</returns>
        private string[] GetIdentificationStateInfos(bool identByImSerialNumber, FailsafeNoDilOnlineState onlineState, ModuleStatus addressAssignmentState)
        {
            string[] positiveIdentInfos = identByImSerialNumber ? new[] { Resources.Resources.IdentificationStateSerialNumber, Resources.Resources.IdentificationStateSerialNumberTooltip } : new[] { Resources.Resources.IdentificationStateFlashing, Resources.Resources.IdentificationStateFlashingTooltip };

            return FailsafeNoDilOnlineState.Found == onlineState && ModuleStatus.AssignmentPresent == addressAssignmentState ? positiveIdentInfos : new[] { string.Empty, string.Empty };
        }

        /// <summary>
        /// Asks the actual modules to deliver device data. Assigns device data to griddataitems.
        /// </summary>
        /// <param name="identByImSerialNumber">decides whether modules will be identified by serial number</param>
        /// <param name="success">true, if all modules could be found</param>
        /// <param name="gridDataItems">the items in the grid</param>
        /// <param name="identifiedModules">all modules that could be identified successfully</param>
        private void VerifyDeviceIdentifications(bool identByImSerialNumber, ref bool success, IEnumerable<IAssignFAddressGridDataItem> gridDataItems, IList<IFailsafeNoDilModule> identifiedModules)
        {
            // Head module rows are not verified themselves; only their children are, while modules
            // without a head are verified directly.
            foreach (IAssignFAddressGridDataItem gridDataItem in gridDataItems)
            {
                if (gridDataItem is null)
                {
                    continue;
                }

                if (gridDataItem.FailsafeNoDilDevice is IFailsafeNoDilHeadModule)
                {
                    foreach (IAssignFAddressGridDataItem gridDataItemModuleBehindHead in gridDataItem.Children)
                    {
                        VerifyDeviceIdentification(identByImSerialNumber, ref identifiedModules, ref success, gridDataItemModuleBehindHead);
                    }
                }
                else if (gridDataItem.FailsafeNoDilDevice is IFailsafeNoDilModule)
                {
                    VerifyDeviceIdentification(identByImSerialNumber, ref identifiedModules, ref success, gridDataItem);
                }
            }
        }

        /// <summary>
        /// Asks the actual modules to deliver device data. Assigns device data to one griddataitem.
        /// </summary>
        /// <param name="identByImSerialNumber">whether the modules are identified by serial number</param>
        /// <param name="identifiedModules">a list of modules that were successfully identified</param>
        /// <param name="success">was the operation successful?</param>
        /// <param name="assignFAddressGridDataItem">tyhe griddataitem that gets identified</param>
        private void VerifyDeviceIdentification(bool identByImSerialNumber, ref IList<IFailsafeNoDilModule> identifiedModules, ref bool success, IAssignFAddressGridDataItem assignFAddressGridDataItem)
        {
            // The cast assumes every child item wraps a module; a head module or other device here
            // throws an invalid cast exception.
            IFailsafeNoDilModule failsafeNoDilModule = (IFailsafeNoDilModule)assignFAddressGridDataItem?.FailsafeNoDilDevice;
            // Membership is read before verification so that a module missing from the identified
            // list is passed on as an assignment error.
            bool containsNoDilFailsafeModule = identifiedModules.Contains(failsafeNoDilModule);

            if (failsafeNoDilModule is null)
            {
                return;
            }

            // Set online state of selected (and checked for confirmation) failsafe modules in griddataitems
            if (failsafeNoDilModule.IsFailsafeCapableModule && assignFAddressGridDataItem.AssignCheckboxState == CheckState.Checked)
            {
                // Existing Offline modules may be identified
                if (identifiedModules.Contains(failsafeNoDilModule))
                {
                    // Verification runs only for modules the service identified, so other modules
                    // keep the online state they already had.
                    failsafeNoDilModule.VerifyDeviceIdentification(false);
                }

                // Update field
                if (FailsafeNoDilOnlineState.Found == failsafeNoDilModule.OnlineState)
                {
                    UpdateOnlineFieldsForDevice(identByImSerialNumber, failsafeNoDilModule, assignFAddressGridDataItem, !containsNoDilFailsafeModule);
                    // One found module sets the shared flag to true, even if identification failed
                    // for others.
                    success = true;
                }
            }
        }

        /// <summary>
        /// Ask the device for it's configuration data
        /// </summary>
        /// <param name="success">Flag indicating if errors did occure.</param>
        /// <param name="gridDataItems">all grid data items currently maintained in the grid data</param>
        /// <param name="identByImSerialNumber">determines whether the modules are identified by serialnumber or by flashing</param>
        /// <returns>the list of modules that were successfully identified</returns>
        private IEnumerable<IFailsafeNoDilModule> IdentifyModules(out bool success, IEnumerable<IAssignFAddressGridDataItem> gridDataItems, bool identByImSerialNumber)
        {
            // Only children of top-level rows are collected, so a module row without a head is
            // never sent for identification. Distinct keeps a module shown under several heads
            // from being identified twice.
            List<IFailsafeNoDilModule> modules = gridDataItems.SelectMany(t => t.Children) // don't use rows, only use the headmodule children
                .Where(k => k.AssignCheckboxState == CheckState.Checked).ToList()// only use modules that are confirmed
                .Select(t => (IFailsafeNoDilModule)t.FailsafeNoDilDevice).Distinct().ToList();

            List<IFailsafeNoDilModule> identifiedModules = m_FailsafeNoDilService.IdentifyDevices(modules).ToList();
            // In case there were no failsafe modules "successful" is satisfied.
            success = modules.Count == identifiedModules.Count;

            SetHeadModuleIdentificationText(gridDataItems, identifiedModules, identByImSerialNumber);
            return identifiedModules;
        }

        /// <summary>
        /// Raises the head module state and text depending on it's children headstate
        /// </summary>
        /// <param name="allModules">enables easy to read linq queries</param>
        /// <param name="successfullyIdentifiedModules">the list of failsafe modules which have been identitfied successfully</param>
        /// <param name="identByImSerialNumber">True if module should be identified by serial number rather than flashing.</param>
        private void SetHeadModuleIdentificationText(IEnumerable<IAssignFAddressGridDataItem> allModules, List<IFailsafeNoDilModule> successfullyIdentifiedModules, bool identByImSerialNumber)
        {
            // and raise the ident text of the head modules - there's a better visibility of the process with both e.g. F-Device found and F-Device flashing
            foreach (IAssignFAddressGridDataItem headModule in GetHeadModulesToUpdate(allModules, successfullyIdentifiedModules))
            {
                headModule?.SetModuleIdentificationText(identByImSerialNumber);
            }
        }

        /// <summary>
        /// Gets the head module rows that hold at least one successfully identified module which is found online.
        /// </summary>
        /// <param name="allRows">all rows of the grid</param>
        /// <param name="successfullyIdentifiedModules">the list of failsafe modules which have been identitfied successfully</param>
        /// <returns>the head module rows to update</returns>
        private IEnumerable<IAssignFAddressGridDataItem> GetHeadModulesToUpdate(IEnumerable<IAssignFAddressGridDataItem> allRows, List<IFailsafeNoDilModule> successfullyIdentifiedModules)
        {
            // A head row is refreshed only if one of its children was identified and is also found
            // online, so heads whose modules all failed keep their old text.
            return allRows.Where(t => t.FailsafeNoDilDevice is IFailsafeNoDilHeadModule)
                .Where(t => t.Children.Any(k => successfullyIdentifiedModules.Contains<IFailsafeNoDilDevice>(k.FailsafeNoDilDevice)
                                                && k.FailsafeNoDilDevice.OnlineState == FailsafeNoDilOnlineState.Found));
        }

        private readonly IFailsafeNoDilService m_FailsafeNoDilService;

        /// <summary>
        /// Icon keys are strings because they are used as dictionary keys and grid icon values;
        /// each state must map to a distinct key.
        /// </summary>
        internal struct IconIndex
        {
            /// <summary>
            /// Icon in the status bar used to represent a state, which is not relevant for offline devices.
            /// </summary>
            internal const string Empty = "0";

            /// <summary>
            /// Icon in the status bar used to represent information.
            /// </summary>
            internal const string InfoWarning = "1";

            /// <summary>
            /// Icon in the status bar used to represent success.
            /// </summary>
            internal const string InfoSuccess = "2";

            /// <summary>
            /// Icon in the status bar used to represent error information.
            /// </summary>
            internal const string InfoError = "3";

            /// <summary>
            /// Icon in the status bar used to represent a not reachable device.
            /// </summary>
            internal const string NotReachable = "4";

            /// <summary>
            /// Icon in the status bar used to represent the request of an operator action.
            /// </summary>
            internal const string CompareOnUnEqual = "5";
        }
    }
}
