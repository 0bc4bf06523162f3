using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>
    /// Stores the port connection between tool changer and tool.
    /// </summary>
    internal class ToolChangerConnection
    {
        internal ToolChangerConnection(ICoreObject toolChangerPort, ICoreObject toolPort)
        {
            ToolChangerPort = toolChangerPort;
            ToolPort = toolPort;
        }

        /// <summary>
        /// Both ports are null here, so ContainsResult is false and every getter returns 0.
        /// </summary>
        internal ToolChangerConnection()
        {
            ToolChangerPort = null;
            ToolPort = null;
        }

        /// <summary>
        /// Port of the tool changer.
        /// </summary>
        public ICoreObject ToolChangerPort { get; private set; }

        /// <summary>
        /// Port of the tool.
        /// </summary>
        public ICoreObject ToolPort { get; private set; }

        /// <summary>
        /// False if the connection was not found.
        /// </summary>
        public bool ContainsResult
        {
            // True only when both ports were set, which happens only through the two-argument
            // constructor.
            get { return ToolChangerPort != null && ToolPort != null; }
        }

        /// <summary>
        /// Gets the PnStationNumber of the tool that is connected to the tool changer.
        /// </summary>
        /// <returns>
        /// 0 if there is no tool connected.
        /// </returns>
        public ushort GetToolId(IHwcnBasicsFacade hwcnFacade)
        {
            if (ToolPort != null)
            {
                ICoreObject toolIfSubmodule = ToolPort.GetInterfaceOfPort();
                ICoreObject toolIoDevice = toolIfSubmodule.GetIODevice();

                IConfigObject toolConfigObj = (IConfigObject)hwcnFacade.GetConfigObject(toolIoDevice);

                // The station number is narrowed to ushort; a value above 65535 would wrap, for
                // example 65536 becomes 0.
                return (ushort)toolConfigObj.GetFirstPnStationNumber();
            }

            return 0;
        }

        /// <summary>
        /// Gets the subslot number of the tool changer port.
        /// </summary>
        /// <returns>
        /// 0 if there is no connection.
        /// </returns>
        public ushort GetToolChangerPortSubSlotNumber(IHwcnBasicsFacade hwcnFacade)
        {
            if (ToolChangerPort != null)
            {
#pragma warning disable CS0618 // Type or member is obsolete
                // Reads the subslot number, using 0 when the attribute is absent, and narrows it
                // to ushort.
                return (ushort)((IConfigObject)hwcnFacade.GetConfigObject(ToolChangerPort)).AttributeAccess.GetAnyAttribute<int>("PnSubslotNumber",
                    new AttributeAccessCode(),
                    0);
#pragma warning restore CS0618 // Type or member is obsolete
            }

            return 0;
        }

        /// <summary>
        /// Gets the slot number of the tool changer port.
        /// </summary>
        /// <returns>
        /// 0 if there is no connection.
        /// </returns>
        public ushort GetToolChangerPortSlotNumber(IHwcnBasicsFacade hwcnFacade)
        {
            // This is the only getter that checks the facade for null; the others cast its result
            // directly.
            if (ToolChangerPort != null && hwcnFacade != null)
            {
                ICoreObject portContainer = ToolChangerPort.GetLinkedObject(DeviceItemData.Container);
                ICoreObject pormInterface = ToolChangerPort.GetLinkedObject(DeviceItemData.Interface);
                // When the container differs from the interface, the port sits in its own slot and
                // that position is used. A negative position falls through and returns 0.
                if (portContainer != pormInterface)
                {
                    int slotNumber = portContainer.GetPositionNumber();

                    if (slotNumber > -1)
                    {
                        return (ushort)slotNumber;
                    }
                }
                else
                {
                    // When the port's container is the interface itself, the slot comes from the
                    // interface's own container.
                    return (ushort)pormInterface.GetLinkedObject(DeviceItemData.Container).GetPositionNumber();
                }
            }

            return 0;
        }

        /// <summary>
        /// Gets the station number of the tool changer.
        /// </summary>
        /// <returns>
        /// 0 if there is no connection.
        /// </returns>
        public ushort GetToolChangerStationNumber(IHwcnBasicsFacade hwcnFacade)
        {
            if (ToolChangerPort != null)
            {
                ICoreObject toolChangerIfSubmodule = ToolChangerPort.GetInterfaceOfPort();
                ICoreObject toolChangerIoDevice = toolChangerIfSubmodule.GetIODevice();

                // Device can be null in the selected state, so we search the Controller
                if (toolChangerIoDevice == null)
                {
                    // Falls back to the controller so a changer without an IO device still gives a
                    // station number.
                    toolChangerIoDevice = toolChangerIfSubmodule.GetIOController();
                }

                IConfigObject toolChangerConfigObj = (IConfigObject)hwcnFacade.GetConfigObject(toolChangerIoDevice);
                return (ushort)toolChangerConfigObj.GetFirstPnStationNumber();
            }

            return 0;
        }
    }

    /// <summary>
    /// The class includes a function for finding a connection between a tool changer and a tool. The connection has to
    /// be done via several ports and interfaces.
    /// </summary>
    internal class SearchToolChanger
    {
        /// <summary>
        /// Function for the search of connected tools. Port mode is not supported. The connection has to be done via interfaces and ports.
        /// </summary>
        /// <returns>
        /// ToolChangerConnection class. If there is no connection, the object will be empty.
        /// </returns>
        internal ToolChangerConnection Search(ICoreObject ifSubmodule)
        {
            // The result is empty when no tool changer port is reachable before a docking station
            // or an interface already visited.
            ToolChangerConnection connection = SearchInternal(ifSubmodule);
            return connection;
        }

        #region ToolChangerConnection search
        /// <summary>
        /// This function includes the recursive search mechanism which finds the connection between the tool changer and the tool.
        /// </summary>
        /// <param name="ifSubmodule"></param>
        /// <returns>ToolChangerConnection class. If there is no connection, the object will be empty.</returns>
        private ToolChangerConnection SearchInternal(ICoreObject ifSubmodule)
        {
            ToolChangerConnection connection = new ToolChangerConnection();

            // Returning an empty connection for an interface already visited keeps the recursion
            // finite when ports link back to an earlier interface.
            if (checkedInterfaces.Contains(ifSubmodule))
            {
                return connection;
            }

            checkedInterfaces.Add(ifSubmodule);

            // loop over all ports in the current interface of the port
            foreach (ICoreObject port in GetPortsFromInterface(ifSubmodule))
            {
                // Get the partner port
                ICoreObject partnerPort = GetPartnerPort(port);
                if (partnerPort != null)
                {
                    // We have to check first if the partner port is the port of the tool changer.
                    // If this is not the case, there is no need to get the interface from port in the function GetInterfaceFromPort.
                    // by accessing to the "Interface" link, a new core object is loaded in the cache (CORE-40848 Selecting a module exceeds the handle limit).
                    if (IsToolChangerPort(partnerPort))
                    {
                        // The partner port is the changer side and the local port is the tool
                        // side, so the interface the search started from belongs to the tool.
                        connection = new ToolChangerConnection(partnerPort, port);
                        return connection;
                    }

                    // Search recursively over all interfaces connected to a port of the current interface.
                    ICoreObject partnerIfSubmodule = GetInterfaceFromPort(partnerPort);
                    // Reaching a docking station ends the whole search with an empty result, even
                    // if ports of this interface that come later were never tried.
                    if (ToolChangerUtility.IsDockingStationCore(partnerIfSubmodule))
                    {
                        // The breaking condition for search - empty ToolChangerConnection.
                        // Search should not go further to the docking station or another tool changer - empty ToolChangerConnection.
                        return connection;
                    }

                    // Search recursively over all interfaces connected to a port of the current interface.
                    connection = SearchInternal(partnerIfSubmodule);
                    // Only a connection with both ports set stops the loop; an empty result from a
                    // branch lets the next port be tried.
                    if (connection.ContainsResult)
                    {
                        return connection;
                    }
                }
            }

            // Returning a new object rather than the last recursive result means callers always
            // get both ports null when nothing is found.
            return new ToolChangerConnection();
        }

        private IEnumerable<ICoreObject> GetPortsFromInterface(ICoreObject ifSubmodule)
        {
            // Get all ports of the interface
            ICoreObjectCollection ifSubmoduleCoreLinkedPorts = ifSubmodule.GetLinkedObjects(DeviceItemData.Ports);
            // An interface without a Ports link yields no ports, so the search of that branch ends
            // with an empty result.
            if (ifSubmoduleCoreLinkedPorts != null)
            {
                // Search algorithm: loop over all ports and search their "partner port". If partner ports is a tool changer port we get the toolchanger, else search recursively.
                foreach (ICoreObject port in ifSubmoduleCoreLinkedPorts)
                {
                    yield return port;
                }
            }
        }

        private ICoreObject GetInterfaceFromPort(ICoreObject port)
        {
            // Get the interface of the current port
            return port.GetLinkedObject(DeviceItemData.Interface);
        }

        private ICoreObject GetPartnerPort(ICoreObject port)
        {
            // Get PortToPort of the current port
            ICoreObjectCollection portToPorts = port.GetLinkedObjects(DeviceItemData.PortToPorts);

            // We support only the "Multiple connection enable" scenario. Therefore, ports can be connected only to one port.
            if (portToPorts != null && portToPorts.Count == 1)
            {
                return portToPorts[0];
            }
            return null;
        }

        /// <summary>
        /// Checks if the port is the port of the tool changer.
        /// </summary>
        private bool IsToolChangerPort(ICoreObject port)
        {
            // A port counts as a tool changer port when its expando attribute
            // "PnIsMultipleConnectionEnabled" converts to true; a missing value converts to false.
            return Convert.ToBoolean(port.GetAttribute("Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData", "PnIsMultipleConnectionEnabled"));
        }
        #endregion

        /// <summary>
        /// Shared by every Search call on this instance, so an interface visited in an earlier
        /// search is skipped later; a fresh instance is needed for each independent search. It also
        /// stops cycles in the port graph from recursing forever.
        /// </summary>
        private HashSet<ICoreObject> checkedInterfaces = new HashSet<ICoreObject>();
    }
}
