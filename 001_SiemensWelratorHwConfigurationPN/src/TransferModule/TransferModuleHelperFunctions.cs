/*
 * Static helpers for transfer modules. They derive a submodule's IO direction code and address
 * range from its attributes, and estimate a routing time from its own update time, a configured
 * forwarding time and the update times of linked IO device interfaces. They also collect those
 * interfaces by following the virtual submodule's links and log consistency feedback.
 * ExecuteCommand is the route every value setter of TransferModuleGridItem uses to change a
 * relation. GetTransferModuleLength depends on GetTransferModuleIoType, and
 * CalculateRequiredRoutingTime depends on GetAssignedIODeviceItfs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.SLCClient.Logging;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.TransferModule
{
    internal static class TransferModuleHelperFunctions
    {
        #region Methods

        /// <summary>
        /// GetTransferModuleLength method.
        /// </summary>
        /// <param name="transferSubModule"></param>
        /// <returns></returns>
        internal static int GetTransferModuleLength(IConfigBase transferSubModule)
        {
            // Code 2 reads the InAddressRange attribute and code 1 reads OutAddressRange. Any
            // other code, including 0 when no IO type is set, is logged and also falls back to
            // OutAddressRange.
            int ioType = GetTransferModuleIoType(transferSubModule);
            if (ioType == 2)
            {
                return transferSubModule.AttributeAccess.GetAnyAttribute("InAddressRange", new AttributeAccessCode(), 0);
            }
            if (ioType != 1)
            {
                TransferModuleHelperFunctionsEventSource.Logger.GetTransferModuleLength("ioType");
            }
            return transferSubModule.AttributeAccess.GetAnyAttribute("OutAddressRange", new AttributeAccessCode(), 0);
        }

        /// <summary>
        /// GetTransferModuleIoType method.
        /// </summary>
        /// <param name="vtsm"></param>
        /// <returns></returns>
        internal static int GetTransferModuleIoType(IConfigBase vtsm)
        {
            AttributeAccessCode attributeAccess = new AttributeAccessCode();
            // A failed attribute read is logged but not fatal; the returned value is still checked
            // below.
            int ioType = vtsm.AttributeAccess.GetAnyAttribute("IoType", attributeAccess, 0);
            if (!attributeAccess.IsOkay)
            {
                TransferModuleHelperFunctionsEventSource.Logger.GetTransferModuleIoType("IoType");
            }

            if (ioType > 0)
            {
                // The stored value is swapped: a raw value of 1 becomes code 2, and any other
                // positive value becomes code 1. For example, an IoType attribute of 2 returns 1.
                return ioType == 1 ? 2 : 1;
            }

            // Only when IoType is zero or negative is the second attribute tried. GetNew supplies
            // a fresh status so the first read's result does not affect this check. If both
            // attributes give no positive value, 0 is returned.
            int iodataType = vtsm.AttributeAccess.GetAnyAttribute("PnVirtualSubmoduleGuiForwardIoType", attributeAccess.GetNew(), 0);
            if (!attributeAccess.IsOkay)
            {
                TransferModuleHelperFunctionsEventSource.Logger.GetTransferModuleIoType("IoType");
            }

            if (iodataType > 0)
            {
                return iodataType == 1 ? 2 : 1;
            }

            return 0;
        }

        internal static int CalculateRequiredRoutingTime(IConfigObject interfaceSubmodule,
                                                         IConfigBase  virtualSubmodule)
        {
            // Update time of the interface submodule itself, converted to an int. A value of 0 is
            // logged, but the calculation continues with it.
            int rt_ChlMsec = Convert.ToInt32(Utility.GetUpdateTimeOfIODevice(interfaceSubmodule, true));

            if (rt_ChlMsec == 0)
            {
                TransferModuleHelperFunctionsEventSource.Logger.CalculateRequiredRoutingTime_1("tUpper", rt_ChlMsec);
            }

            int dpUpper = 0;
            // dpUpper ends up as the largest update time among the assigned IO device interfaces,
            // or 0 if there are none.
            foreach (var iDev in GetAssignedIODeviceItfs(virtualSubmodule))
            {
                int dpTmp = Convert.ToInt32(Utility.GetUpdateTimeOfIODevice(iDev, true));
                dpUpper   = dpTmp > dpUpper ? dpTmp : dpUpper;
            }

            var code = new AttributeAccessCode();
            int scale_tUpper = interfaceSubmodule.AttributeAccess.GetAnyAttribute("TransferModuleInternalForwardingTime",
                                                                                 code,
                                                                                 8);
            // Status codes above 1 are logged, and the value returned by the read is used anyway.
            if ((int)code.Code > 1)
            {
                TransferModuleHelperFunctionsEventSource.Logger.CalculateRequiredRoutingTime_2("tUpper");
            }

            // The result is the own update time plus the forwarding time plus three times the
            // largest device time. For example, 2 + 8 + 3 × 4 = 22.
            return rt_ChlMsec + scale_tUpper + 3 * dpUpper;
        }

        internal static IEnumerable<IConfigBase> GetAssignedIODeviceItfs(IConfigBase virtualSubmodule)
        {
            IConfigBase vS = virtualSubmodule;
            IList<IConfigBase> assignedModules = new List<IConfigBase>();
            // The walk goes from the virtual submodule's device items to each one's transferred IO
            // data, and from each of those to its heads. A null collection at any level is
            // skipped.
            IConfigObjectCollection vts = ((IConfigObject)vS).LinkAccess.GetLinkedObjects((int)HWObjectData.DeviceItems);
            if (vts != null)
            {
                foreach (IConfigObject virtualModuleSubslot in vts)
                {
                    IConfigObjectCollection vtssmList = virtualModuleSubslot.LinkAccess.GetLinkedObjects((int)ConfigDeviceItemData.TransferredIOData);
                    if (vtssmList != null)
                    {
                        foreach (IConfigObject vtssm in vtssmList)
                        {
                            IConfigObjectCollection heads = vtssm.LinkAccess.GetLinkedObjects((int)DeviceItemBaseData.Heads);
                            // Only the first head is used below, so having more than one head is
                            // logged.
                            if (heads.Count > 1)
                            {
                                TransferModuleHelperFunctionsEventSource.Logger.GetAssignedIODeviceItfs("module", heads.Count);
                            }

                            if (heads.Count > 0 && heads[0] != null)
                            {
                                // Interfaces that are already in the list are skipped, so each
                                // interface is added once.
                                if (!assignedModules.Contains(((IConfigObject)heads[0]).ConfigObject))
                                {
                                    // The head's config object is searched for submodules of node
                                    // type Interface, and only the first one found is kept.
                                    var interfaceSubmoduleList = NavigationUtilities.GetInterfaceSubmodulesByNodeType((IConfigObject)((IConfigObject)heads[0]).ConfigObject, NodeType.Interface);
                                    if (interfaceSubmoduleList != null)
                                    {
                                        if (interfaceSubmoduleList.Count > 0 && !assignedModules.Contains(interfaceSubmoduleList[0]))
                                        {
                                            assignedModules.Add(interfaceSubmoduleList[0]);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // With no head, the code climbs two parent levels from the
                                // transferred data item to reach a module. It then takes that
                                // module's parent, which is added only if it is an interface
                                // submodule.
                                IConfigObject tsmModule = ((IConfigObject)vtssm.LinkAccess.ParentObject)?.LinkAccess.ParentObject;
                                if (tsmModule != null)
                                {
                                    IConfigObject interfaceSubmodule = tsmModule.LinkAccess.ParentObject;
                                    if (DeviceItemType.IsInterfaceSubmodule(interfaceSubmodule))
                                    {
                                        assignedModules.Add(interfaceSubmodule.ConfigObject);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return assignedModules;
        }

        internal static void SetFeedbackMessage(ICheckConsistencyMethodData data, string messageId, params object[] parameters)
        {
            // Feedback logged without an explicit goto id uses "TransferModuleGotoGridId".
            SetFeedbackMessage(data, messageId, parameters, "TransferModuleGotoGridId");
        }

        internal static void SetFeedbackMessage(ICheckConsistencyMethodData data, string messageId, object[] parameters, string gotoId)
        {
            // A null parameter array is replaced with an empty one before building the message
            // cell parameters.
            object[] messageParameters = parameters ?? new object[0];
            data.Log(data.ConfigObject, "Hwcn-PnFunctions-IORouterFeedback", messageId, new MessageCellParameters(null, messageParameters), gotoId);
        }

        /// <summary>
        /// ExecuteCommand method.
        /// </summary>
        /// <param name="configObject"></param>
        /// <param name="commandId"></param>
        /// <param name="argValue"></param>
        /// <param name="callback"></param>
        /// <param name="resId"></param>
        /// <returns></returns>
        internal static object ExecuteCommand(IConfigBase configObject,
                                              string commandId,
                                              object argValue,
                                              TransferModuleCallback callback,
                                              string resId)
        {
            // If the manager is missing or does not yield a command processor, null is returned.
            // The callback never runs, so the edit is dropped.
            IDlcManager dlcManager = configObject.ConfigObject.HwcnBasicsFacade.WorkingContext.DlcManager;
            if (!(dlcManager?.Load("Siemens.Automation.CommonServices.CommandProcessor") is ICommandProcessor commandProcessor))
            {
                return null;
            }

            ICommand command = commandProcessor.CreateCommand(commandId);
            ICommandTarget commandTarget = dlcManager.Load("Siemens.Welrator.HwConfiguration.PNFunctions.TransferModule.TransferModuleCommandTarget") as ICommandTarget;
            command.CommandTarget = commandTarget;
            // The command targets only the core object behind configObject. For the grid item,
            // that is its transfer module.
            command.CommandObjects = new ICoreObject[] { configObject.ConfigObject.CoreObject };

            // The new value, the callback that applies it and the description resource id travel
            // to the command target as named arguments. Input validation is switched off for the
            // command.
            command.Arguments["TransferModuleCommandValue"] = argValue;
            command.Arguments["TransferModuleCallbackFunction"] = callback;
            command.Arguments["TransferModuleDescriptionId"] = resId;
            command.Arguments["RequiresInputValidation"] = false;

            // The return value of the command result is passed back. The grid item's setters
            // discard it.
            return commandProcessor.Execute(command).CommandResult.ReturnValue;
        }

        internal static IConfigBase GetVirtualSubmodule(IConfigBase interfaceSubmodule, int subSlotNumber, bool useSubslots)
        {
            if (interfaceSubmodule == null)
            {
                // A null interface submodule is rejected at once, before any navigation takes
                // place.
                throw new ArgumentNullException("interfaceSubmodule");
            }

            // GetVirtualIDevice is called first with true and, only if that gives null, again with
            // false. The device found is then searched for the virtual submodule at the given
            // subslot number.
            IConfigObject firstVirtualDevice    = (IConfigObject)(NavigationUtilities.GetVirtualIDevice(interfaceSubmodule, true) ??
                                                                  NavigationUtilities.GetVirtualIDevice(interfaceSubmodule, false));
            IConfigBase   virtualSubmodule      = VirtualObjectsUtility.GetVirtualSubmodule(firstVirtualDevice, subSlotNumber, false, useSubslots);

            return virtualSubmodule;
        }

        #endregion Methods
    }
}
