/*
 * Sets how a telegram's interface is shared: to the first capable IO-device connector, to the
 * second one, or to outside of the project. Each entry point first resolves the telegram as a
 * virtual submodule. If that works, it uses the virtual slave's interface submodule; otherwise it
 * treats the telegram itself as an interface submodule. The change runs inside
 * ActionHelper.ExecuteAction, so it passes through the command processor. The virtual-submodule
 * case goes through SharedIDeviceService.SetSynchronizedAssignment, and the plain
 * interface-submodule case goes through SharedDeviceUtility.SetAccessIntegrated. Each method
 * returns the command result as a string, or an empty string when no interface submodule is found.
 */
using System.Linq;
using Siemens.Automation.Basics.DataBinding.DataBindingEntities;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.Hwcn;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice
{
    internal static class SDRSupport
    {
        public static string AssignFirstConnector(ICoreObject telegram)
        {
            IVirtualSubmoduleSID virtualSubmodule = DomainObjectFactorySID.FromVirtualSubmodule(telegram);
            // When the telegram is not a virtual submodule, or its chain yields null, the telegram
            // is read directly as an interface submodule.
            IInterfaceSubmoduleSID ifs = virtualSubmodule?.VirtualSlave?.InterfaceSubmodule ?? DomainObjectFactorySID.FromInterfaceSubmodule(telegram);
            if (ifs == null)
            {
                return "";
            }
            // Requires at least one capable connector, since First throws on an empty sequence.
            // The id is taken before the action runs, so the delegate works with a fixed
            // connector.
            ObjectId connectorId = ifs.CapableIoDeviceConnectors.First().CoreObject.Id;
            var command = ActionHelper.ExecuteAction(GeneralUtilities.GetWorkingContext(telegram),
                () =>
                {
                    // The captured virtualSubmodule decides the path. A virtual submodule gets a
                    // synchronized assignment; otherwise the interface submodule's access is set
                    // directly.
                    if (virtualSubmodule != null)
                    {
                        SharedIDeviceService.SetSynchronizedAssignment(virtualSubmodule, new SharedAccessResult(connectorId));
                        return;
                    }

                    // Marks the interface submodule as Accessible through the chosen connector's
                    // id.
                    SharedDeviceUtility.SetAccessIntegrated(ifs.CoreObject,
                        SharedIoAssignment.Accessible, false, true, ifs.HwcnBasicsFacade,
                        connectorId);
                });

            // This string is what callers receive, for example the Ok result text after a
            // successful assignment.
            return command.CommandResult.ToString();
        }

        /// <summary>
        /// Same flow as AssignFirstConnector, but it targets the second capable connector and
        /// returns an empty string instead of throwing when there is none.
        /// </summary>
        public static string AssignSecondConnector(ICoreObject telegram)
        {
            IVirtualSubmoduleSID virtualSubmodule = DomainObjectFactorySID.FromVirtualSubmodule(telegram);
            IInterfaceSubmoduleSID ifs = virtualSubmodule?.VirtualSlave?.InterfaceSubmodule ?? DomainObjectFactorySID.FromInterfaceSubmodule(telegram);
            if (ifs == null)
            {
                return "";
            }
            // Takes the second capable connector in enumeration order; with fewer than two there
            // is nothing to assign.
            var secondConnector = ifs.CapableIoDeviceConnectors.Skip(1).FirstOrDefault();
            if (secondConnector == null)
            {
                return "";
            }
            ObjectId connectorId = secondConnector.CoreObject.Id;
            var command = ActionHelper.ExecuteAction(GeneralUtilities.GetWorkingContext(telegram),
                () =>
                {
                    if (virtualSubmodule != null)
                    {
                        SharedIDeviceService.SetSynchronizedAssignment(virtualSubmodule, new SharedAccessResult(connectorId));
                        return;
                    }
                    SharedDeviceUtility.SetAccessIntegrated(ifs.CoreObject,
                        SharedIoAssignment.Accessible, false, true, ifs.HwcnBasicsFacade,
                        connectorId);
                });

            return command.CommandResult.ToString();
        }

        /// <summary>
        /// Assigns no connector. The virtual path uses SharedAccessResult.OutsideOfProject, and the
        /// direct path uses External access with ObjectId.Null.
        /// </summary>
        public static string AssignOutsideOfProject(ICoreObject telegram)
        {
            IVirtualSubmoduleSID virtualSubmodule = DomainObjectFactorySID.FromVirtualSubmodule(telegram);
            IInterfaceSubmoduleSID ifs = virtualSubmodule?.VirtualSlave?.InterfaceSubmodule ?? DomainObjectFactorySID.FromInterfaceSubmodule(telegram);
            if (ifs == null)
            {
                return "";
            }
            var command = ActionHelper.ExecuteAction(GeneralUtilities.GetWorkingContext(telegram),
                () =>
                {
                    if (virtualSubmodule != null)
                    {
                        SharedIDeviceService.SetSynchronizedAssignment(virtualSubmodule, SharedAccessResult.OutsideOfProject);
                        return;
                    }
                    SharedDeviceUtility.SetAccessIntegrated(ifs.CoreObject, SharedIoAssignment.External, false,
                        true, ifs.HwcnBasicsFacade, ObjectId.Null); 
                });

            return command.CommandResult.ToString();
        }
    }
}
