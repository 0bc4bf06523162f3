namespace Siemens.Welrator.HwConfiguration.PNFunctions.MultipleMrp
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

    /// <summary>
    /// Provides access to logical submodule specific data of media redundancy.
    /// </summary>
    public class MultipleMrpInterfaceSubmoduleHandler
    {
        /// <summary>
        /// The interface submodule.
        /// </summary>
        private IConfigObject m_InterfaceSubmodule;

        /// <summary>
        /// A list of all used ports of the logical submodule
        /// </summary>
        private List<int> m_UsedPortIdsOfInterface;

        /// <summary>
        /// List of ports, which are selected for each MRP instance.
        /// </summary>
        private Dictionary<int, List<int>> m_ConfiguredPortCoreIds;

        /// <summary>
        /// Initializes a new instance of the <see cref="MultipleMrpInterfaceSubmoduleHandler"/> class.
        /// </summary>
        /// <param name="interfaceSubmodule">The interface submodule.</param>
        /// <exception cref="System.ArgumentNullException">interfaceSubmodule.</exception>
        public MultipleMrpInterfaceSubmoduleHandler(IConfigBase interfaceSubmodule)
        {
            if (interfaceSubmodule == null)
            {
                throw new ArgumentNullException("interfaceSubmodule");
            }

            this.m_InterfaceSubmodule = (IConfigObject)interfaceSubmodule;
        }

        /// <summary>
        /// Gets the ports of the specified instance.
        /// </summary>
        /// <param name="instanceNumber">The instance number.</param>
        /// <returns>The ports</returns>
        public List<IConfigBase> GetSelectedPortsOfInstance(int instanceNumber)
        {
            List<IConfigBase> selectedPorts = new List<IConfigBase>();

            // Both collections are reset on every call, so repeated calls on one handler do not
            // accumulate ports.
            m_UsedPortIdsOfInterface = new List<int>();
            m_ConfiguredPortCoreIds = new Dictionary<int, List<int>>();

            int maxInstances = m_InterfaceSubmodule.AttributeAccess.GetAnyAttribute<int>("PnMrpMaxInstances", new Basics.Basics.AttributeAccessCode(), 0);
            for (int i = 1; i <= maxInstances; i++)
            {
                ICoreObject instanceOfInterface = GetInstanceOfInterface(i);
                ICoreObjectCollection portsOfInstance = instanceOfInterface != null ? instanceOfInterface.GetLinkedObjects(Model.DomainInstanceData.DomainInstanceToPorts) : null;

                // Every instance gets an entry, even one without ports, so free ports can be
                // handed to it during default assignment.
                m_ConfiguredPortCoreIds.Add(i, new List<int>());

                if (portsOfInstance == null)
                {
                    continue;
                }

                foreach (ICoreObject portInstance in portsOfInstance)
                {
                    int currPortId = portInstance.Id.GetHashCode();
                    // Ports whose id hashes to 0 are neither counted as used nor returned.
                    if (currPortId != 0)
                    {
                        m_ConfiguredPortCoreIds[i].Add(currPortId);
                        // Ports configured for other instances are still recorded as used, which
                        // keeps them from being reassigned to the requested instance.
                        m_UsedPortIdsOfInterface.Add(currPortId);

                        // Only ports of the requested instance are returned, but all instances
                        // must be scanned first so that the used set is complete.
                        if (i == instanceNumber)
                        {
                            selectedPorts.Add(portInstance.GetConfigObject());
                        }
                    }
                }
            }

            IConfigObjectCollection portsOfInterface = null;
            // Fallbacks run only while fewer than two ports are known, since a ring needs two.
            if (selectedPorts.Count < 2)
            {
                // Add selected ring ports first
                portsOfInterface = NavigationUtilities.GetPortModules(m_InterfaceSubmodule);
                this.AddSelectedRingPorts(selectedPorts, portsOfInterface, instanceNumber);
            }

            // portsOfInterface is non-null here, because a count below 2 means the block above
            // ran.
            if (selectedPorts.Count < 2)
            {
                // Fill with default ring ports, if only 1 port is configured
                this.AddDefaultRingPorts(selectedPorts, portsOfInterface, instanceNumber);
            }

            return selectedPorts;
        }

        /// <summary>
        /// Gets the ports of the specified instance as string.
        /// </summary>
        /// <param name="instanceNumber">The instance number.</param>
        /// <param name="useInterfaceNameAsPrefix">if set to <c>true</c> [use interface name as prefix].</param>
        /// <returns>The list of strings.</returns>
        public List<string> GetSelectedPortsOfInstanceAsString(int instanceNumber, bool useInterfaceNameAsPrefix = false)
        {
            var selectedPorts = this.GetSelectedPortsOfInstance(instanceNumber);
            List<string> portNames = this.GeneratePortNameList(selectedPorts, useInterfaceNameAsPrefix);

            return portNames;
        }

        /// <summary>
        /// Adds the selected ring ports.
        /// </summary>
        /// <param name="selectedPorts">The selected ports.</param>
        /// <param name="portsOfInterface">The ports of interface.</param>
        /// <param name="instanceNumber">The instance number.</param>
        private void AddSelectedRingPorts(ICollection<IConfigBase> selectedPorts, IConfigObjectCollection portsOfInterface, int instanceNumber)
        {
            foreach (IConfigBase current in portsOfInterface)
            {
                bool selectedPort = ((IConfigObject)current).AttributeAccess.GetAnyAttribute<bool>("PnMrpIsSelectedRingPort", new Basics.Basics.AttributeAccessCode(), false);

                if (selectedPort)
                {
                    int currPortId = current.CoreObject.Id.GetHashCode();
                    if (this.InsertPortToDictionary(currPortId, instanceNumber))
                    {
                        selectedPorts.Add(current);
                    }
                }
            }
        }

        /// <summary>
        /// Adds the default ring ports.
        /// </summary>
        /// <param name="selectedPorts">The selected ports.</param>
        /// <param name="portsOfInterface">The ports of interface.</param>
        /// <param name="instanceNumber">The instance number.</param>
        private void AddDefaultRingPorts(ICollection<IConfigBase> selectedPorts, IConfigObjectCollection portsOfInterface, int instanceNumber)
        {
            foreach (IConfigBase current in portsOfInterface)
            {
                bool defaultPort = ((IConfigObject)current).AttributeAccess.GetAnyAttribute<bool>("PnMrpIsDefaultRingPort", new Basics.Basics.AttributeAccessCode(), false);
                bool supportedPort = ((IConfigObject)current).AttributeAccess.GetAnyAttribute<bool>("PnMrpSupportsRingConfig", new Basics.Basics.AttributeAccessCode(), false);

                if (defaultPort || supportedPort)
                {
                    int currPortId = current.CoreObject.Id.GetHashCode();
                    if (this.InsertPortToDictionary(currPortId, instanceNumber))
                    {
                        selectedPorts.Add(current);
                    }
                }
            }
        }

        /// <summary>
        /// Inserts the port to dictionary.
        /// </summary>
        /// <param name="currPortId">The current port id.</param>
        /// <param name="instanceNumber">The instance number.</param>
        /// <returns>
        ///   <c>true</c> if port is equal to the specified instance number, otherwise <c>false</c>.
        /// </returns>
        private bool InsertPortToDictionary(int currPortId, int instanceNumber)
        {
            // A port already configured or handed out earlier is never moved to another instance.
            if (m_UsedPortIdsOfInterface.Contains(currPortId))
            {
                return false;
            }

            foreach (var currInstance in m_ConfiguredPortCoreIds.Keys)
            {
                // The first instance found with a free slot takes the port, so a port can be used
                // up by an instance other than the requested one.
                if (m_ConfiguredPortCoreIds[currInstance].Count < 2)
                {
                    m_ConfiguredPortCoreIds[currInstance].Add(currPortId);
                    m_UsedPortIdsOfInterface.Add(currPortId);
                    // The port stays marked as used even when false is returned for another
                    // instance.
                    return currInstance == instanceNumber;
                }
            }

            // All instances are full, or instanceNumber has no entry: the port stays unassigned.
            return false;
        }

        /// <summary>
        /// Generates the port name list.
        /// </summary>
        /// <param name="selectedPorts">The selected ports.</param>
        /// <param name="useInterfaceNameAsPrefix">if set to <c>true</c> [use interface name as prefix].</param>
        /// <returns>The list of port names.</returns>
        private List<string> GeneratePortNameList(IEnumerable<IConfigBase> selectedPorts, bool useInterfaceNameAsPrefix)
        {
            return selectedPorts.Select(x => useInterfaceNameAsPrefix ? PortUtility.GetPortNameWithoutDeviceName(x) : PortUtility.GetPortNameWithoutDeviceNameAndInterfaceName((IConfigObject)x)).ToList();
        }

        /// <summary>
        /// Gets the instance of interface.
        /// </summary>
        /// <param name="instanceNumber">The instance number.</param>
        /// <returns>The logical submodule instance.</returns>
        public ICoreObject GetInstanceOfInterface(int instanceNumber)
        {
            // Goes through ConfigObject, so instances are read from the config object's core
            // object.
            foreach (ICoreObject instance in this.m_InterfaceSubmodule.ConfigObject.CoreObject.GetLinkedObjects(Model.DeviceItemBaseData.InterfaceToDomainInstances))
            {
                if (instance.GetAttribute<int>("Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData", "PnInstanceNumber") == instanceNumber)
                {
                    return instance;
                }
            }

            return null;
        }
    }
}
