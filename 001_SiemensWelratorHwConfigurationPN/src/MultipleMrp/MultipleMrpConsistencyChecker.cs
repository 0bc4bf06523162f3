/*
 * Validates the media redundancy configuration of an interface submodule. Each problem found sets
 * an Error return code on the check data and logs a message under the media-redundancy section.
 * For multi-instance setups, the ring-port check reads the domain instances linked to the
 * interface and flags ports that appear in more than one instance. The roles-and-domains check
 * compares each instance's role with the device's supported multiple roles, and flags a domain
 * that is used by more than one instance; it finds each domain through
 * MultipleMrpDataUtilities.GetDomainOfInstance. The single-MRP check compares the interface's one
 * configured role with its enumerated supported roles.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.MultipleMrp
{
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
    using Siemens.Welrator.HwConfiguration.Model;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Consistency;

    /// <summary>
    /// Contains methods for consistency checks of media redundancy.
    /// </summary>
    internal static class MultipleMrpConsistencyChecker
    {
        /// <summary>
        /// Checks the ring ports for multiple MRP instances.
        /// </summary>
        /// <param name="checkData">The check data.</param>
        /// <param name="interfaceSubmodule">The logical interface submodule to check.</param>
        internal static void CheckMultipleMRPRingPorts(ICheckConsistencyMethodData checkData, IConfigBase interfaceSubmodule)
        {
            using (ICoreObjectCollection instances = interfaceSubmodule.CoreObject.GetLinkedObjects(DeviceItemBaseData.InterfaceToDomainInstances, GetLinkedObjectsFlags.Offline))
            {
                // A null or empty instance collection leaves nothing to compare, so the check
                // returns without logging anything.
                if (instances == null || instances.Count < 1)
                {
                    return;
                }

                // Store used ports in a list, which is used by all instances.
                List<int> usedPorts = new List<int>();

                // Use a dictionay of port names to get each port only once.
                // Port-name is used, because it contains a meaningful name for the error message.
                Dictionary<int, string> portNameDictionary = new Dictionary<int, string>();

                foreach (ICoreObject instance in instances)
                {
                    // Ports are tracked by the hash code of their ObjectId, so every instance's
                    // ports land in the same shared list.
                    using (ICoreObjectCollection ports = instance.GetLinkedObjects(DomainInstanceData.DomainInstanceToPorts, GetLinkedObjectsFlags.Offline))
                    foreach (ICoreObject port in ports)
                    {
                        ObjectId portId = port.Id;
                        int portCoreId = portId.GetHashCode();
                        // The first sighting of a port only records it. Any later sighting, in
                        // another instance, marks the port as duplicated. For example, if instance
                        // 1 has ports A and B and instance 2 has B and C, only B reaches the
                        // dictionary.
                        if (usedPorts.Contains(portCoreId))
                        {
                            // This guard keeps a port that is used by three or more instances from
                            // being named twice.
                            if (!portNameDictionary.Keys.Contains(portCoreId))
                            {
                                var configPort = interfaceSubmodule.HwcnBasicsFacade.GetConfigObject(port);
                                // The short port name, without device and interface, is resolved
                                // only for duplicated ports, because only they need text for the
                                // message.
                                string portName = PortUtility.GetPortNameWithoutDeviceNameAndInterfaceName((IConfigObject)configPort);
                                portNameDictionary.Add(portCoreId, portName);
                            }
                        }
                        else
                        {
                            usedPorts.Add(portCoreId);
                        }
                    }
                }

                // One error entry is logged per distinct duplicated port. The return code is set
                // again for each entry.
                foreach (var portName in portNameDictionary.Values)
                {
                    checkData.SetReturnCode(interfaceSubmodule, ActionReturnCode.Error);
                    checkData.Log(interfaceSubmodule, "PnFunctionsInterfaceSubmodulesFeedback", "CC_ERROR_RING_PORT_IN_MULTIPLE_INSTANCES", new MessageCellParameters(null, portName), "sec_MediaRedundancyHeader");
                }
            }
        }

        /// <summary>
        /// Checks, whether the device supports the configured roles.
        /// </summary>
        /// <param name="checkData">The check data.</param>
        /// <param name="interfaceSubmodule">The interface submodule.</param>
        internal static void CheckMultipleMRPRolesAndDomains(ICheckConsistencyMethodData checkData, IConfigBase interfaceSubmodule)
        {
            using (var instances = interfaceSubmodule.CoreObject.GetLinkedObjects(DeviceItemBaseData.InterfaceToDomainInstances, GetLinkedObjectsFlags.Offline))
            {
                if (instances == null || instances.Count < 1)
                {
                    return;
                }

                ICompositeAttribute supportedMultipleRoles = ((IConfigObject)interfaceSubmodule).AttributeAccess.GetAnyAttribute<ICompositeAttribute>("Xdd:PnMrpSupportedMultipleRole/Enumerated", new Basics.Basics.AttributeAccessCode(), null);

                List<PnMrpRole> roles = new List<PnMrpRole>();
                // Each child of the enumerated attribute holds a role name as a string. It is
                // parsed case-insensitively, and a name that matches no PnMrpRole member makes
                // Enum.Parse throw.
                foreach (ICompositeAttribute role in supportedMultipleRoles.Children)
                {
                    PnMrpRole supportedRole = (PnMrpRole)System.Enum.Parse(typeof(PnMrpRole), role.Value, true);
                    roles.Add(supportedRole);
                }

                // Maps each domain to the first instance number seen using it, so that a later
                // clash can report both instance numbers.
                Dictionary<IConfigBase, int> usedDomains = new Dictionary<IConfigBase, int>();

                foreach (ICoreObject instance in instances)
                {
                    // The role is stored as a uint in the expando data and cast to the enum.
                    // Instances whose role is None skip both the role check and the domain check.
                    PnMrpRole role = (PnMrpRole)instance.GetAttribute<uint>("Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData", "PnInstanceMrpRole");

                    if (role != PnMrpRole.None)
                    {
                        int instanceNumber = instance.GetAttribute<int>("Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData", "PnInstanceNumber");
                        // An unsupported role is logged, but the domain check below still runs for
                        // the same instance.
                        if (!roles.Contains(role))
                        {
                            checkData.SetReturnCode(interfaceSubmodule, ActionReturnCode.Error);
                            checkData.Log(interfaceSubmodule, "PnFunctionsInterfaceSubmodulesFeedback", "CC_ERROR_MULTIPLE_MRP_ROLE_NOT_SUPPORTED", new MessageCellParameters(null, MultipleMrpUtilities.RoleToText(role), instanceNumber.ToString(), interfaceSubmodule.GetNameWithContainer()), "sec_MediaRedundancyHeader");
                        }

                        IConfigBase domain = MultipleMrpDataUtilities.GetDomainOfInstance(interfaceSubmodule, instanceNumber);

                        int instanceNumberOfDomain;
                        // Example: instances 1 and 2 both link to domain D. Instance 1 stores D→1.
                        // When instance 2 is checked, TryGetValue yields 1, and the error names
                        // instances 1 and 2, the interface, and D's name. D's name falls back to
                        // an empty string when it is not set.
                        if (usedDomains.TryGetValue(domain, out instanceNumberOfDomain))
                        {
                            checkData.SetReturnCode(interfaceSubmodule, ActionReturnCode.Error);
                            checkData.Log(interfaceSubmodule, "PnFunctionsInterfaceSubmodulesFeedback", "CC_ERROR_DOMAIN_USED_IN_DIFFERENT_INSTANCES", new MessageCellParameters(null, instanceNumberOfDomain.ToString(), instanceNumber.ToString(), interfaceSubmodule.GetNameWithContainer(), ((IConfigObject)domain).AttributeAccess.GetAnyAttribute<string>("Name", new Basics.Basics.AttributeAccessCode(), string.Empty)), "sec_MediaRedundancyHeader");
                        }
                        else
                        {
                            usedDomains.Add(domain, instanceNumber);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks the roles for devices, which don't support multiple MRP.
        /// </summary>
        /// <param name="checkData">The check data.</param>
        /// <param name="interfaceSubmodule">The logical interface submodule to check.</param>
        internal static void CheckSingleMRPRoles(ICheckConsistencyMethodData checkData, IConfigBase interfaceSubmodule)
        {
            // If the PnMrpRole attribute is absent, the role defaults to 0u before the cast.
            PnMrpRole role = (PnMrpRole)((IConfigObject)interfaceSubmodule).AttributeAccess.GetAnyAttribute<uint>("PnMrpRole", new Basics.Basics.AttributeAccessCode(), 0u);
            ICompositeAttribute supportedRoleAttribute = ((IConfigObject)interfaceSubmodule).AttributeAccess.GetAnyAttribute<ICompositeAttribute>("Xdd:PnMrpRole/Enumerated", new Basics.Basics.AttributeAccessCode(), null);

            List<PnMrpRole> supportedRoles = new List<PnMrpRole>();
            // The supported roles are built the same way as in the multi-instance check:
            // enumerated child values are parsed case-insensitively.
            foreach (ICompositeAttribute item in supportedRoleAttribute.Children)
            {
                PnMrpRole supportedRole = (PnMrpRole)System.Enum.Parse(typeof(PnMrpRole), item.Value, true);
                supportedRoles.Add(supportedRole);
            }

            // Unlike the multi-instance check, no role value is exempt here. The configured role
            // must itself appear among the supported roles, or an error naming the role and the
            // interface is logged.
            if (!supportedRoles.Contains(role))
            {
                checkData.SetReturnCode(interfaceSubmodule, ActionReturnCode.Error);
                checkData.Log(interfaceSubmodule, "PnFunctionsInterfaceSubmodulesFeedback", "CC_ERROR_MRP_ROLE_NOT_SUPPORTED", new MessageCellParameters(null, MultipleMrpUtilities.RoleToText(role), interfaceSubmodule.GetNameWithContainer()), "sec_MediaRedundancyHeader");
            }
        }
    }
}
