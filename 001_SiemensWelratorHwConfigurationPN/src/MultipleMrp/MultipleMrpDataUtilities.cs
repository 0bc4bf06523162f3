namespace Siemens.Welrator.HwConfiguration.PNFunctions.MultipleMrp
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;
    using Siemens.Welrator.HwConfiguration.Model;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
    using Siemens.Welrator.HwConfiguration.PNFunctions.GraphicsConnection;

    /// <summary>
    /// Provides utility methods for accessing instance-specific data.
    /// </summary>
    public static class MultipleMrpDataUtilities
    {
        /// <summary>
        /// Gets the domain, corresponding to the specified logical submodule and the instance number.
        /// </summary>
        /// <param name="interfaceSubmodule">The logical submodule.</param>
        /// <param name="instanceNumber">The instance number.</param>
        /// <returns>The domain.</returns>
        /// <exception cref="System.ArgumentNullException">interfaceSubmodule.</exception>
        public static IConfigBase GetDomainOfInstance(this IConfigBase interfaceSubmodule, int instanceNumber)
        {
            // The domain is returned as its config object, or null when the interface has no
            // instance with this number or that instance has no linked domain.
            if (interfaceSubmodule == null)
            {
                throw new ArgumentNullException("interfaceSubmodule");
            }

            // A device with at most one instance has a single domain on the interface itself, so
            // instanceNumber is ignored on that path.
            if (!AreMultipleInstancesAvailable(interfaceSubmodule.ConfigObject))
            {
                return NavigationUtilities.GetMediaRedundancyDomainOfInterface(interfaceSubmodule);
            }

            MultipleMrpInterfaceSubmoduleHandler handler = new MultipleMrpInterfaceSubmoduleHandler(interfaceSubmodule);
            ICoreObject instance = handler.GetInstanceOfInterface(instanceNumber);

            // A null instance means no domain instance on this interface carries the requested
            // number.
            if (instance != null)
            {
                ICoreObject domain = instance.GetLinkedObject(DomainInstanceData.DomainInstanceToDomain);
                if (domain == null)
                {
                    return null;
                }
                else
                {
                    return domain.GetConfigObject();
                }
            }

            return null;
        }

        /// <summary>
        /// Gets the instance number of the specified port.
        /// </summary>
        /// <param name="port">The port.</param>
        /// <param name="interfaceSubmodule">The logical submodule.</param>
        /// <returns>The instance number.</returns>
        /// <exception cref="System.ArgumentNullException">
        /// port.
        /// or.
        /// interfaceSubmodule.
        /// </exception>
        public static int GetInstanceNumberOfPort(IConfigBase port, IConfigBase interfaceSubmodule)
        {
            if (port == null)
            {
                throw new ArgumentNullException("port");
            }

            if (interfaceSubmodule == null)
            {
                throw new ArgumentNullException("interfaceSubmodule");
            }

            // A port linked to several domain instances takes its number from the first one only;
            // the others are ignored here.
            ICoreObjectCollection instances = port.CoreObject.GetLinkedObjects(DeviceItemBaseData.PortToDomainInstances);

            if (instances != null && instances.Count > 0)
            {
                return instances[0].GetAttribute<int>("Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData", "PnInstanceNumber");
            }

            // An unlinked port falls back to the same default assignment that
            // GetSelectedPortsOfInstance uses.
            return GetDefaultInstanceOfPort(port, interfaceSubmodule);
        }

        /// <summary>
        /// Gets media redundancy instance numbers from the specified domain.
        /// If no instance is configured, the instance number of the logical submodule will be used.
        /// </summary>
        /// <param name="domain">The domain.</param>
        /// <param name="interfaceSubmodule">The logical submodule.</param>
        /// <returns>The list of instance numbers.</returns>
        /// <exception cref="System.ArgumentNullException">
        /// domain.
        /// or.
        /// interfaceSubmodule.
        /// </exception>
        public static List<int> GetParticipantInstanceNumbersFromDomain(ICoreObject domain, IConfigBase interfaceSubmodule)
        {
            if (domain == null)
            {
                throw new ArgumentNullException("domain");
            }

            if (interfaceSubmodule == null)
            {
                throw new ArgumentNullException("interfaceSubmodule");
            }

            var instanceNumberList = new List<int>();

            ICoreObjectCollection instancesOfDomain = domain.GetLinkedObjects(DomainData.DomainToDomainInstances);
            // Interfaces are matched by the hash code of their object ids, not by reference.
            int interfaceSubmoduleId = interfaceSubmodule.CoreObject.Id.GetHashCode();
            foreach (ICoreObject instance in instancesOfDomain)
            {
                ICoreObject interfaceOfInstance = instance.GetLinkedObject(DomainInstanceData.DomainInstanceToInterface);
                if (interfaceOfInstance.Id.GetHashCode() == interfaceSubmoduleId)
                {
                    instanceNumberList.Add(instance.GetAttribute<int>("Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData", "PnInstanceNumber"));
                }
            }

            // A device with at most one instance has no stored instance objects, so it reports
            // instance 1. A multi-instance device with no matching instance gets an empty list.
            if (instanceNumberList.Count == 0 && !AreMultipleInstancesAvailable(interfaceSubmodule))
            {
                instanceNumberList.Add(1);
            }

            return instanceNumberList;
        }

        /// <summary>
        /// Gets the media redundancy instances from the specified domain.
        /// </summary>
        /// <param name="domain">The domain.</param>
        /// <param name="submodule">The interface-submodule or port-submodule.</param>
        /// <returns>The list of instances.</returns>
        /// <exception cref="System.ArgumentNullException">
        /// domain.
        /// or.
        /// submodule.
        /// </exception>
        public static List<ICoreObject> GetParticipantInstancesFromDomain(ICoreObject domain, ICoreObject submodule)
        {
            if (domain == null)
            {
                throw new ArgumentNullException("domain");
            }

            if (submodule == null)
            {
                throw new ArgumentNullException("submodule");
            }

            ICoreObjectCollection instancesOfDomain = domain.GetLinkedObjects(DomainData.DomainToDomainInstances);
            List<ICoreObject> instanceList = new List<ICoreObject>();

            // Collect all instances that reference the offline interface-submodule in the specified domain.
            foreach (ICoreObject instance in instancesOfDomain)
            {
                ICoreObject interfaceOfInstance = instance.GetLinkedObject(DomainInstanceData.DomainInstanceToInterface);
                if (interfaceOfInstance.Id.GetHashCode() == submodule.Id.GetHashCode())
                {
                    instanceList.Add(instance);
                }
            }

            return instanceList;
        }

        /// <summary>
        /// Gets the port module by name.
        /// </summary>
        /// <param name="interfaceSubmodule">The interface submodule.</param>
        /// <param name="portName">Name of the port.</param>
        /// <returns>The corresponding port module.</returns>
        public static IConfigObject GetPortByName(IConfigBase interfaceSubmodule, string portName)
        {
            IConfigObject foundPort = null;
            foreach (IConfigObject port in NavigationUtilities.GetPortModules(interfaceSubmodule))
            {
                // The first matching port in GetPortModules order is kept, and later ports are not
                // compared.
                if (foundPort == null)
                {
                    // Compare with the port name, which is used by the graphical editor.
                    // Check first without the interface name, which is the usual case.
                    // If no port is found, repeat the comparison with the interface name.
                    if (PortUtility.GetPortNameWithoutDeviceNameAndInterfaceName((IConfigObject)port.ConfigObject) == portName ||
                        PortUtility.GetPortNameWithoutDeviceName(port.ConfigObject) == portName)
                    {
                        foundPort = port;
                    }
                }
            }

            return foundPort;
        }

        /// <summary>
        /// Gets the default instance of the port.
        /// </summary>
        /// <param name="portSubmodule">The port submodule.</param>
        /// <param name="interfaceSubmodule">The interface submodule.</param>
        /// <returns>The instance.</returns>
        private static int GetDefaultInstanceOfPort(IConfigBase portSubmodule, IConfigBase interfaceSubmodule)
        {
            // A missing attribute reads as 0, which takes the single-instance path below.
            int maxInstanceNumber =
                interfaceSubmodule.AttributeAccess.GetAnyAttribute<int>("PnMrpMaxInstances", new Basics.Basics.AttributeAccessCode(), 0);

            // Multi-MRP is only used, if the device supports more than 1 instance.
            if (maxInstanceNumber <= 1)
            {
                return 0;
            }

            // One handler serves all iterations; GetSelectedPortsOfInstance rebuilds its state on
            // every call.
            MultipleMrpInterfaceSubmoduleHandler handler = new MultipleMrpInterfaceSubmoduleHandler(interfaceSubmodule);
            // Instances are tried from 1 up to the maximum inclusive, and the lowest instance
            // whose selected ports contain the port wins.
            for (int i = 1; i <= maxInstanceNumber; i++)
            {
                List<IConfigBase> portsOfInstance = handler.GetSelectedPortsOfInstance(i);
                if (portsOfInstance.Contains(portSubmodule))
                {
                    return i;
                }
            }

            return 0;
        }

        /// <summary>
        /// Checks whether the device supports multiple MRP instances or not.
        /// </summary>
        /// <param name="interfaceSubmodule">The interface submodule.</param>
        /// <returns>
        ///   <c>true</c> if device support multiple MRP instances, otherwise <c>false</c>.
        /// </returns>
        private static bool AreMultipleInstancesAvailable(IConfigBase interfaceSubmodule)
        {
            uint maxInstanceNumber =
                interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnMrpMaxInstances", new Basics.Basics.AttributeAccessCode(), 0u);

            // Multi-MRP is only used, if the device supports more than 1 instance.
            return maxInstanceNumber > 1u;
        }
    }
}
