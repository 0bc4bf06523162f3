/*
 * Checks ports with programmable peer enabled during consistency checking and records errors in
 * the supplied check data. The PDEV check goes from the port to its interface, then to the IO
 * system that interface belongs to as a device. It then scans that system's head modules for
 * another controller whose parent is an optional device or has a programmable-peer interface. The
 * MRP check asks the interface for its selected ring ports through a named method call. Both send
 * their main error through a shared helper that sets the Error return code and logs a message
 * located topologically at the port.
 */
using System;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.MachineTailor;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Tailor.MachineTailoring.UI
{
    public static class ProgrammablePeerConsistencyChecker
    {
        /// <summary>
        /// Returns without logging unless the port has programmable peer enabled and its interface
        /// is an IDevice whose PDEV is not decentral. Only then is the IO system searched for an
        /// assigned controller.
        /// </summary>
        internal static void CheckPDEVConsistency(IConfigBase port, Basics.Basics.Actions.ICheckConsistencyMethodData checkData, string feedbackID)
        {
            if (null == port)
            {
                return;
            }
            if (!MachineTailorUtility.IsProgrammablePeerEnabled(port))
            {
                return;
            }
            IConfigObject iface = NavigationUtilities.GetInterfaceOfPort(port);
            if (null == iface)
            {
                return;
            }
            if (!AttributeUtilities.IsIDevice(iface))
            {
                return;
            }
            if (AttributeUtilities.IsDecentralPDEV(iface))
            {
                return;
            }
            bool hasAssignedIoController = false;

            // If the interface belongs to no IO system, hasAssignedIoController stays false and
            // the method returns without logging.
            ICoreObject ioSystemCO = NavigationUtilities.GetIOSystemFromIODeviceInterfaceSubmodule(iface.ConfigObject.CoreObject);
            if (null != ioSystemCO)
            {
                IConfigObject ioSystemInstance = (IConfigObject)iface.ConfigObject.HwcnBasicsFacade.GetConfigObject(ioSystemCO);
                IConfigObjectCollection iocoll = ioSystemInstance.LinkAccess.GetObjectCollection((int)MastersystemData.HeadModules);


                if (null != iocoll)
                {
                    foreach (IConfigObject io in iocoll)
                    {
                        IConfigBase parentOfIoController = io.LinkAccess.GetLinkedObject((int)Automation.DomainModel.BaseDeviceItemData.Parent);
                        // A head module whose parent is this same interface is skipped, so the
                        // device's own interface never counts as its assigned controller.
                        if (parentOfIoController.Equals(iface))
                        {
                            continue;
                        }
                        if (MachineTailorUtility.IsOptionalDeviceEnabled((IConfigObject)parentOfIoController) || MachineTailorUtility.HasInterfaceProgrammablePeer((IConfigObject)parentOfIoController))
                        {
                            hasAssignedIoController = true;
                            // One matching controller is enough to report the error, so the scan
                            // stops at the first match.
                            break;
                        }
                    }
                }
            }
            if (!hasAssignedIoController)
            {
                return;
            }
            // The message takes two parameters: the port name first, then the interface name, each
            // given with its container.
            object[] parameters = new object[2] { AttributeUtilities.GetSubmoduleNameWithContainer(port), AttributeUtilities.GetSubmoduleNameWithContainer(iface) };
            ReportConsistencyError(iface.ConfigObject.HwcnBasicsFacade.CreateLocationNavigator(port, null, "Topological"), port.ConfigObject, checkData, feedbackID,
                "CC_PROGRAMMABLEPEER_IOD_PDEV_ASSIGNED_IOCONTROLLER", parameters);
        }

        /// <summary>
        /// Checks the port only when its interface has a nonzero PnMrpRole. It reports either a
        /// missing ring-port collection or a port that is among the selected ring ports.
        /// </summary>
        internal static void CheckProgrammablePeerDeviceMrpRole(IConfigBase port, Basics.Basics.Actions.ICheckConsistencyMethodData checkData, string feedbackID)
        {
            if (null == port)
            {
                return;
            }

            if (!MachineTailorUtility.IsProgrammablePeerEnabled(port))
            {
                return;
            }

            IConfigObject iface = NavigationUtilities.GetInterfaceOfPort(port);
            if (null == iface)
            {
                return;
            }
            AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
            // PnMrpRole is read with 0 passed as the default, and a value of 0 ends the check
            // without any log.
            uint mrproleData = iface.AttributeAccess.GetAnyAttribute<uint>("PnMrpRole", attributeAccessCode.GetNew(), 0);

            if (mrproleData != 0)
            {
                Basics.Basics.Actions.IMethodData methodData = iface.ConfigObject.HwcnBasicsFacade.CreateMethodData();
                // CallMethod puts its result into methodData.Arguments, where it is read under the
                // key "SelectedRingPorts", so that key and this method name must match.
                methodData.Name = "GetSelectedRingPorts";
                ((IConfigObject)iface.ConfigObject).BaseActions.CallMethod(methodData);
                IConfigObjectCollection cocoll = (IConfigObjectCollection)methodData.Arguments["SelectedRingPorts"];

                // With no collection returned, the error is logged and the return code set here
                // directly, without a location navigator, and the port name fills both message
                // parameters.
                if (null == cocoll)
                {
                    checkData.Log(port.ConfigObject, feedbackID, "CC_MRP_PORTINTERCONN_NONRINGPORT",
                        new MessageCellParameters(null, new object[] { PortUtility.GetPortName(port.ConfigObject), PortUtility.GetPortName(port.ConfigObject) }));
                    checkData.SetReturnCode(port.ConfigObject, Basics.Basics.Actions.ActionReturnCode.Error);
                    return;
                }

                else if (cocoll.Contains(port.ConfigObject))
                {
                    // Reached only when the port is one of the selected ring ports; this message
                    // names only the port.
                    object[] parameters = new object[1] { AttributeUtilities.GetSubmoduleNameWithContainer(port) };
                    ReportConsistencyError(iface.ConfigObject.HwcnBasicsFacade.CreateLocationNavigator(port, null, "Topological"), port.ConfigObject, checkData, feedbackID,
                        "CC_PROGRAMMABLEPEER_INTERFACE_NOT_IN_RING", parameters);
                    return;
                }
            }
        }

        /// <summary>
        /// Sets the Error return code on the object before logging, and passes parameters, which
        /// may be null, unchanged into the message cell with the navigator.
        /// </summary>
        private static void ReportConsistencyError(ILocationNavigator locationNavigator, 
            IConfigBase consistencyObject,
            Basics.Basics.Actions.ICheckConsistencyMethodData checkData,
            string feedbackServiceID,
            string errorMessage, object[] parameters = null)
        {
            checkData.SetReturnCode(consistencyObject, Basics.Basics.Actions.ActionReturnCode.Error);
            checkData.Log(consistencyObject, feedbackServiceID, errorMessage, new MessageCellParameters(locationNavigator, parameters));
        }
    }
}
