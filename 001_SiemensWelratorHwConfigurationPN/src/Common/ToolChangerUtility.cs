#region Using Directives
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Siemens.Welrator.HwConfiguration.Basics.SystemData;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.MachineTailor;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Automation.CommonServices;
using System.ComponentModel;
using Siemens.Automation.Opns.ObjectModel;
using Siemens.Welrator.HwConfiguration.PNFunctions;
using PnIoOperatingMode = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.PnIoOperatingMode;
#endregion

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>
    /// Utilty for Toolchanger.
    /// </summary>
    internal static class ToolChangerUtility
    {
        /// <summary>
        /// Determine if a submodule is docking device
        /// </summary>
        /// <param name="interfaceSubmodule">interface submodule</param>
        /// <returns></returns>
        internal static bool IsDockingDevice(IConfigBase interfaceSubmodule)
        {
            return IsDockingDevice(interfaceSubmodule.CoreObject);
        }

        /// <summary>
        /// Determine if a submodule is docking device
        /// </summary>
        /// <param name="interfaceSubmodule">interface submodule</param>
        /// <returns></returns>
        internal static bool IsDockingDevice(ICoreObject interfaceSubmodule)
        {
            var resultList = GetDockingDeviceOfInterface(interfaceSubmodule);
            // An interface is a docking device only if the search from it lists it as a head.
            // Stations always get an empty list.
            return resultList != null && resultList.Contains(interfaceSubmodule);
        }

        /// <summary>
        /// Generic method to get Docking unit Laddr
        /// </summary>
        /// <param name="methodData">methodData</param>
        internal static void GenericMethodGetDockingUnit(IMethodData methodData)
        {
            // Returns without setting ReturnValue, so the caller's default applies.
            if (methodData == null || methodData.ConfigObject == null)
            {
                return;
            }

            long address = 0;
            var dockingDevice = GetDockingStationOfInterfaceCore(methodData.ConfigObject);
            // The station itself, or an interface with no station, returns 0.
            if (dockingDevice.Count > 0 && !methodData.ConfigObject.CoreObject.Equals(dockingDevice[0]))
            {
                //PnIoDockingDeviceLaddress is not required because we have a fix value after creating a docking unit.
                address = GetDockingDeviceLaddress(methodData.ConfigObject);
            }

            methodData.ReturnValue = address;
        }

        /// <summary>
        /// Gets the L-address of a docking device.
        /// </summary>
        /// <param name="dockingDeviceInterface">docking interface</param>
        /// <returns>L-address of docking device</returns>
        private static long GetDockingDeviceLaddress(IConfigBase dockingDeviceInterface)
        {
            long laddr = 0;
            if (dockingDeviceInterface == null)
            {
                return laddr;
            }

            List<IConfigBase> dockingHead = GetDockingDeviceOfInterface(dockingDeviceInterface);

            // Null and empty lists both give 0.
            if (dockingHead?.Count > 0)
            {
                laddr = GetDockingHeadDeviceLaddressFromDockingHeadInterface(dockingHead);
            }

            return laddr;
        }

        /// <summary>
        /// Gets the L-address of a docking head device.
        /// </summary>
        /// <param name="dockingHeadInterfaces">docking head interfaces</param>
        /// <returns>L-address of docking head device</returns>
        private static long GetDockingHeadDeviceLaddressFromDockingHeadInterface(IEnumerable<IConfigBase> dockingHeadInterfaces)
        {
            long laddr = 0;
            var dockingHeadInterface = dockingHeadInterfaces?.FirstOrDefault();
            if (dockingHeadInterface == null)
            {
                return laddr;
            }

            // With a virtual device the address comes from it. Otherwise it comes from the device
            // that contains the head interface.
            ICoreObject dockingHeadPnVirtualButtonUpFront = NavigationUtilities.GetVirtualIDevice(dockingHeadInterface.CoreObject, false);

            if (dockingHeadPnVirtualButtonUpFront == null)
            {
                ICoreObject dockingHead = NavigationUtilities.GetDevice(dockingHeadInterface.LinkAccess.GetLinkedObject((int)DeviceItemData.Container).CoreObject);
                if (dockingHead != null)
                {
                    laddr = Utility.GetLAddress(dockingHead.GetConfigObject());
                }
            }
            else
            {
                uint parsedLaddr;
                // The address is parsed through its string form. A value that does not parse as
                // uint leaves 0.
                if (uint.TryParse(dockingHeadPnVirtualButtonUpFront.GetConfigObject().GetLAddressEx(0).ToString(), out parsedLaddr))
                {
                    laddr = parsedLaddr;
                }
            }

            return laddr;
        }

        /// <summary>
        /// Generic method to get Docking Port laddr
        /// </summary>
        /// <param name="methodData">methodData</param>
        internal static void GenericMethodGetDockingPort(IMethodData methodData)
        {
            if (methodData == null)
            {
                return;
            }

            uint laddr = 0;
            var dockingStations = GetDockingStationOfInterfaceCore(methodData.ConfigObject);
            // As in GenericMethodGetDockingUnit, the station itself and interfaces without a
            // station return 0.
            if (dockingStations != null && dockingStations.Count > 0 && !methodData.ConfigObject.CoreObject.Equals(dockingStations[0]))
            {
                // PnIoDockingPortLaddress is not required because we have a fix value after creating a docking unit.
                List<IConfigBase> dockingDevices = GetDockingDeviceOfInterface(methodData.ConfigObject);

                if (dockingDevices != null && dockingDevices.Count > 0)
                {
                    var dockingPort = GetDockingPort(methodData.ConfigObject, dockingStations);

                    if (dockingPort != null)
                    {
                        laddr = Utility.GetLAddress(dockingPort);
                    }
                }
            }

            methodData.ReturnValue = laddr;
        }

        /// <summary>
        /// Gets the docking port of the PN interface.
        /// </summary>
        /// <param name="pnInterface">PN interface</param>
        /// <param name="dockingStations">collection with docking station</param>
        /// <returns>docking port or null</returns>
        internal static IConfigBase GetDockingPort(IConfigBase pnInterface, IList<ICoreObject> dockingStations)
        {
            IConfigBase dockingPort = null;
            // Returns null for the station itself, so only devices docked at a station resolve a
            // port.
            if (dockingStations == null || dockingStations.Count == 0 || pnInterface.CoreObject.Equals(dockingStations[0]))
            {
                return null;
            }

            IList<IConfigBase> dockingPorts = GetDockingPorts(pnInterface.ConfigObject.HwcnBasicsFacade.GetConfigObject(dockingStations[0]));

            if (dockingPorts != null && dockingPorts.Count > 0)
            {
                dockingPort = dockingPorts[0];
                // With several docking ports, the one wired to this head is used. If none is
                // wired, the first docking port is kept.
                if (dockingPorts.Count > 1)
                {
                    dockingPort = GetDockingPortConnectedToDockingHead(pnInterface, dockingPorts) ?? dockingPort;
                }
            }

            return dockingPort;
        }

        /// <summary>
        /// Searches for the docking port connected to the docking head.
        /// </summary>
        /// <param name="pnInterface">PN interface</param>
        /// <param name="dockingPorts">collection with docking ports</param>
        /// <returns>docking interface or null</returns>
        private static IConfigBase GetDockingPortConnectedToDockingHead(IConfigBase pnInterface, ICollection<IConfigBase> dockingPorts)
        {
            List<IConfigBase> dockingDevices = GetDockingDeviceOfInterface(pnInterface);
            if (dockingDevices.Count > 0)
            {
                // Only the first docking device is used, and the first port whose partner is a
                // docking port wins.
                foreach (IConfigBase port in NavigationUtilities.GetPortModules(dockingDevices[0]))
                {
                    List<IConfigBase> partnerPorts = Utility.GetPartnerPorts(port);
                    foreach (IConfigBase partnerPort in partnerPorts)
                    {
                        if (dockingPorts.Contains(partnerPort))
                        {
                            return partnerPort;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Check the consistency of toolchanger-devices in docking mode.
        /// </summary>
        /// <param name="checkData">checkdata</param>
        /// <param name="defaultFeedbackServiceId">defaultFeedbackServiceId</param>
        internal static void ConsistencyCheck_ToolChangerDecentral(ICheckConsistencyMethodData checkData, string defaultFeedbackServiceId)
        {
            ConsistencyCheck_ToolChangerCore(checkData, defaultFeedbackServiceId, true);
        }

        /// <summary>
        /// Check the consistency of toolchanger-device.
        /// </summary>
        /// <param name="checkData">checkdata</param>
        /// <param name="defaultFeedbackServiceId">defaultFeedbackServiceId</param>
        /// <param name="isDecentral">isDecentral</param>
        internal static void ConsistencyCheck_ToolChangerCore(ICheckConsistencyMethodData checkData, string defaultFeedbackServiceId, bool isDecentral)
        {
            if (checkData == null)
            {
                return;
            }

            IConfigBase deviceInterfaceSubmodule = checkData.ConfigObject;

            //Is device interface submodule else the controller case!
            if (!Utility.IsPdevInterface(deviceInterfaceSubmodule))
            {
                //The first port submodule of the controller is a potential docking port of the IO-Systems for usecase:a PLC at a docking station
                using (var ports = deviceInterfaceSubmodule.CoreObject.GetLinkedObjects(DeviceItemData.Ports, GetLinkedObjectsFlags.UsedInConfiguration))
                {
                    foreach (ICoreObject port in ports)
                    {
                        if (ToolChangerUtility.IsConnectedToDockingPortCore(port))
                        {
                            checkData.Log(checkData.ConfigObject, defaultFeedbackServiceId, "CC_PORT_TOOLCHANGER_RULE1", new MessageCellParameters(null, new object[] { Utility.GetNameWithContainer(checkData.ConfigObject) }), string.Empty);
                            checkData.SetReturnCode(checkData.ConfigObject, ActionReturnCode.ErrorNoDirtyReset);
                            // One error per interface is enough, so the loop stops at the first
                            // matching port.
                            break;
                        }
                    }
                }

                return;
            }

            // Only interfaces with at least one docking port are checked further.
            if (!IsDockingStationCore(deviceInterfaceSubmodule.CoreObject))
            {
                return;
            }

            List<ICoreObject> dockingPorts = GetDockingPorts(deviceInterfaceSubmodule.CoreObject);
            if (dockingPorts.Count == 0)
            {
                return;
            }


            //rule 6: all that are tool changer and decentral need to support docking
            ICollection<ICoreObject> visitedIoSystems = new List<ICoreObject>();
            foreach (ICoreObject dockingPort in dockingPorts)
            {
                IConfigBase dockingPortBase = deviceInterfaceSubmodule.HwcnBasicsFacade.GetConfigObject(dockingPort);

                if (isDecentral)
                {
                    CheckWWRule6(checkData, dockingPortBase);
                }

                using (ICoreObjectCollection partnerPorts = dockingPort.GetLinkedObjects(DeviceItemData.PortToPorts, GetLinkedObjectsFlags.UsedInConfiguration))
                {
                    if (partnerPorts == null || partnerPorts.Count == 0)
                    {
                        continue;
                    }

                    // The IO systems are collected per docking port. The station interface adds
                    // its own system first, then every docking unit on this port adds its systems.
                    ICollection<ICoreObject> listOfIoSystems = new List<ICoreObject>();
                    // A first run with no IO system on the station interface logs rule 4 directly
                    // and adds nothing to the list.
                    CheckWWRule4AndRule7(checkData, deviceInterfaceSubmodule.CoreObject, dockingPortBase, null, listOfIoSystems, true);

                    // Starts false for each docking port. Once rule 2 has been logged the flag
                    // stays true, so later partner ports do not report it again.
                    bool rule2ForThisDockingPort = false;
                    foreach (ICoreObject connectedPort in partnerPorts)
                    {
                        rule2ForThisDockingPort = ConsistencyCheck_DockingUnit(checkData, deviceInterfaceSubmodule, visitedIoSystems, dockingPort, dockingPortBase, listOfIoSystems, connectedPort, rule2ForThisDockingPort);
                    }

                    // Zero or one IO system across the station and all docked units is consistent.
                    // Two or more means the units would join different IO systems.
                    if (listOfIoSystems.Count <= 1)
                    {
                        continue;
                    }

                    checkData.Log(dockingPortBase, defaultFeedbackServiceId, "CC_PORT_TOOLCHANGER_RULE4", new MessageCellParameters(null, new object[] { Utility.GetNameWithContainer(dockingPortBase) }), PortUtility.GetDetailInfoPort(dockingPortBase, "PNPortInterconnectionMenu"));
                    checkData.SetReturnCode(dockingPortBase, ActionReturnCode.ErrorNoDirtyReset);
                }
            }

            // Rule 5 is checked only in the central case. The decentral case checks rule 6 on each
            // docking port instead.
            if (!isDecentral)
            {
                CheckWWRule5(checkData, deviceInterfaceSubmodule);
            }
        }

        /// <summary>
        /// Checks the consistency of toolchanger-devices in a docking unit.
        /// </summary>
        /// <param name="checkData">checkdata</param>
        /// <param name="interfaceSubmodule">interface submodule</param>
        /// <param name="visitedInterfaces">visited interfaces</param>
        /// <param name="dockingPort">docking port</param>
        /// <param name="dockingPortBase">docking port base</param>
        /// <param name="listOfIoSystems">list of io systems</param>
        /// <param name="connectedPort">connected port</param>
        /// <param name="rule2ForThisDockingPort">rule 2 for this docking port</param>
        /// <returns>rule 2 for this docking port</returns>
        private static bool ConsistencyCheck_DockingUnit(ICheckConsistencyMethodData checkData, IConfigBase interfaceSubmodule, ICollection<ICoreObject> visitedInterfaces, ICoreObject dockingPort, IConfigBase dockingPortBase, ICollection<ICoreObject> listOfIoSystems, ICoreObject connectedPort, bool rule2ForThisDockingPort)
        {
            //get all the interfaces of the docking unit the port is connected to.
            List<ICoreObject> dockingUnit = ToolChangerUtility.GetDockingUnit(NavigationUtilities.GetInterfaceOfPort(connectedPort), interfaceSubmodule.CoreObject);
            // GetDockingUnit always adds its start interface first, so index 0 is the interface
            // reached through the connected port, used here as the docking head.
            ICoreObject dockingHeadInterface = dockingUnit[0];
            IConfigBase dockingHeadInterfaceBase = interfaceSubmodule.HwcnBasicsFacade.GetConfigObject(dockingHeadInterface);

            foreach (ICoreObject dockingUnitInterface in dockingUnit)
            {
                // Rule 3 is checked before the visited test. It skips visited interfaces itself,
                // so each controller interface is judged only once per station check.
                CheckWWRule3(checkData, dockingUnitInterface, visitedInterfaces, dockingUnit);

                if (visitedInterfaces.Contains(dockingUnitInterface))
                {
                    visitedInterfaces.Add(dockingUnitInterface);
                    continue;
                }

                bool hasConnectionWithTheStation = false;

                using (var netPorts = dockingUnitInterface.GetLinkedObjects(DeviceItemData.Ports, GetLinkedObjectsFlags.UsedInConfiguration))
                {
                    foreach (ICoreObject port in netPorts)
                    {
                        IConfigBase portBase = interfaceSubmodule.HwcnBasicsFacade.GetConfigObject(port);
                        CheckWWRule1(checkData, portBase);

                        // The flag is threaded through all ports of one interface and reset for
                        // the next interface.
                        hasConnectionWithTheStation = CheckWWRule8(checkData, port, dockingUnitInterface, interfaceSubmodule, hasConnectionWithTheStation, dockingHeadInterface);
                        CheckWWRule9(checkData, port, interfaceSubmodule);
                    }
                }

                // Each unit interface adds its IO system to the per-port list. More than one
                // distinct system in that list raises rule 4 at the caller.
                CheckWWRule4AndRule7(checkData, dockingUnitInterface, dockingPortBase, dockingHeadInterface, listOfIoSystems, false);
                visitedInterfaces.Add(dockingUnitInterface);
            }

            // The flag makes rule 2 report at most once per docking port, however many partner
            // ports connect to it.
            rule2ForThisDockingPort = CheckWWRule2(checkData, rule2ForThisDockingPort, dockingPort, dockingUnit, dockingHeadInterfaceBase);
            return rule2ForThisDockingPort;
        }
        #region WWExclusionCheck

        /// <summary>
        /// Checks the inconsistencies
        /// </summary>
        /// <param name="port">Port</param>
        /// <param name="portToConnect">Port to connect</param>
        internal static void CheckWWInconsistenciesAtConnectPort(IConfigBase port, IConfigBase portToConnect)
        {
            if (port == null)
            {
                throw new ArgumentNullException("port");
            }

            if (portToConnect == null)
            {
                throw new ArgumentNullException("portToConnect");
            }

            // All four rules are checked independently, so one connection can record up to four
            // entries on each port.
            if (!WW_Rule1OkAtConnectPort(port))
            {
                AddWWInconsistency(port, portToConnect, 1);
            }

            if (!WW_Rule2OkAtConnectPort(port, portToConnect))
            {
                AddWWInconsistency(port, portToConnect, 2);
            }

            if (!WW_Rule3OkAtConnectPort(port, portToConnect))
            {
                AddWWInconsistency(port, portToConnect, 3);
            }

            if (!WW_Rule4OkAtConnectPort(port, portToConnect))
            {
                AddWWInconsistency(port, portToConnect, 4);
            }
        }

        private static string GetWWRuleMessage(int number)
        {
            string message = string.Empty;
            switch (number)
            {
                case 1:
                    message = PNFunctions.Msg_PORT_TOOLCHANGER_RULE1;
                    break;
                case 2:
                    message = PNFunctions.Msg_PORT_TOOLCHANGER_RULE2;
                    break;
                case 3:
                    message = PNFunctions.Msg_PORT_TOOLCHANGER_RULE3;
                    break;
                case 4:
                    message = PNFunctions.Msg_PORT_TOOLCHANGER_RULE4;
                    break;
            }

            return message;
        }

        /// <summary>
        /// Sets the inconsistencies both partner port
        /// </summary>
        /// <param name="port">Port</param>
        /// <param name="partnerPort">Partner port</param>
        /// <param name="ruleNumber">Rule number</param>
        private static void AddWWInconsistency(IConfigBase port, IConfigBase partnerPort, int ruleNumber)
        {
            string portId = port.CoreObject.Id.ToString();
            string partnerPortId = partnerPort.CoreObject.Id.ToString();
            // The entry is written on both ports, each pointing to the other's id, so the message
            // can be shown from either end of the connection.
            SetWWInconsistencyOnPort(port, partnerPortId, ruleNumber);
            SetWWInconsistencyOnPort(partnerPort, portId, ruleNumber);
        }

        /// <summary>
        /// Sets the inconsistencie on port
        /// </summary>
        /// <param name="port">Port</param>
        /// <param name="partnerPortID">Partner port core id</param>
        /// <param name="ruleNumber">Rule number</param>
        private static void SetWWInconsistencyOnPort(IConfigBase port, string partnerPortID, int ruleNumber)
        {
            var inconsistencies = port.AttributeAccess.GetAnyAttribute<string>("PnWWInconsistencies", new AttributeAccessCode(), string.Empty);
            string newAttributeValue;
            if (!string.IsNullOrEmpty(inconsistencies))
            {
                // Each entry is the partner port id followed directly by the rule number, and
                // entries are joined with '#'. With an existing value "56781", partner id 1234 and
                // rule 3, the new value is "56781#12343". Readers take the last character as the
                // rule number, so this encoding holds only while rule numbers stay single digits.
                newAttributeValue = string.Format("{0}#{1}{2}", inconsistencies, partnerPortID, ruleNumber);
            }
            else
            {
                // First entry, so no '#' separator: partner id 1234 with rule 2 gives "12342".
                newAttributeValue = string.Format("{0}{1}", partnerPortID, ruleNumber);
            }

            port.AttributeAccess.SetAnyAttribute<string>("PnWWInconsistencies", newAttributeValue.ToString());
        }

        /// <summary>
        /// Try to get the inconsistencies of port and partnerport
        /// </summary>
        /// <param name="localPort">Local port</param>
        /// <param name="partnerName">Partner port name</param>
        /// <param name="message">Messages</param>
        /// <returns>Returns true or false messages</returns>
        internal static bool TryGetWWInconsistencyOnPort(IConfigBase localPort, string partnerName, out string message)
        {
            message = string.Empty;
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            string inconsistencies = localPort.AttributeAccess.GetAnyAttribute<string>("PnWWInconsistencies", new AttributeAccessCode(), string.Empty);
            if (!string.IsNullOrEmpty(inconsistencies))
            {
                IConfigBase partnerPort = GetPartnerPortBasedOnItsFullName(localPort, partnerName);
                foreach (var inconsistency in inconsistencies.Split('#'))
                {
                    if (!string.IsNullOrEmpty(inconsistency))
                    {
                        // Drops the trailing rule digit to recover the partner id, so "12343"
                        // yields "1234". This relies on each entry ending in exactly one digit, as
                        // written by SetWWInconsistencyOnPort.
                        string partnerPortCoreId = inconsistency.Substring(0, inconsistency.Length - 1);
                        IConfigBase possibleMessageNotFor = GetPartnerPortBasedOnItsCoreId(localPort, partnerPortCoreId);
                        // Only entries whose stored partner id resolves to the same port as the
                        // named partner are reported, so messages about other partners of this
                        // port are left out.
                        if (partnerPort != null && partnerPort == possibleMessageNotFor)
                        {
                            // A newline goes only between messages, never before the first.
                            if(!string.IsNullOrEmpty(stringBuilder.ToString()))
                            {
                                stringBuilder.Append(Environment.NewLine);
                            }

                            // The last character is the rule number (1 to 4), which selects the
                            // message format; the partner port name fills its placeholder. A
                            // number outside 1 to 4 gives an empty format and so adds an empty
                            // line.
                            stringBuilder.Append(string.Format(GetWWRuleMessage(Convert.ToInt32(inconsistency.Substring(inconsistency.Length - 1))), GetPortName(partnerPort)));
                        }
                    }
                }
            }

            message = stringBuilder.ToString();
            return !string.IsNullOrEmpty(message);
        }

        /// <summary>
        /// Get the guiltyport and guiltyport partner from docking unit
        /// </summary>
        /// <param name="dockingUnit">Docking unit</param>
        /// <param name="guiltyPort">Guilty ports</param>
        /// <param name="guiltyPortPartner">Guilty port partners</param>
        /// <returns> Returns true or false</returns>
        internal static bool TryGetWWGuiltyPort(List<ICoreObject> dockingUnit, out ICoreObject guiltyPort, out ICoreObject guiltyPortPartner)
        {
            guiltyPort = null;
            guiltyPortPartner = null;

            // Search for the first port with the rule number two that belongs to one of the docking unit interfaces.
            foreach (ICoreObject dockingUnitInterface in dockingUnit)
            {
                using (ICoreObjectCollection ports = NavigationUtilities.GetPortModulesCore(dockingUnitInterface))
                foreach (ICoreObject port in ports)
                {
                    string inconsistencies = AttributeUtilities.GetAttribute(port, "Siemens.Simatic.HwConfiguration.Model.IPersistentExpandoData", "PnWWInconsistencies").ToString();
                    if (!string.IsNullOrEmpty(inconsistencies))
                    {
                        foreach (var inconsistency in inconsistencies.Split('#'))
                        {
                            // Only entries whose trailing digit is "2" count, so the first rule 2
                            // entry on any port of the unit decides the result. Ports are visited
                            // in docking unit order.
                            if (!string.IsNullOrEmpty(inconsistency) && inconsistency.Substring(inconsistency.Length - 1) == "2")
                            {
                                guiltyPort = port;
                                guiltyPortPartner = ToolChangerUtility.GetPartnerPortBasedOnItsCoreId(port, inconsistency.Substring(0, inconsistency.Length - 1));

                                // The search stops at the first rule 2 entry, even if its partner
                                // id no longer resolves to a connected port. In that case the
                                // result is false while guiltyPort stays set.
                                return guiltyPort != null && guiltyPortPartner != null;
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Try to remove the inconsistency
        /// </summary>
        /// <param name="port">Port</param>
        /// <param name="portToConnect">Port to connect</param>
        internal static void TryRemoveWWInconsistency(IConfigBase port, IConfigBase portToConnect)
        {
            // Entries are removed on both ports, mirroring AddWWInconsistency, so neither end
            // keeps a stale entry.
            TryRemoveWWInconsistency(port, portToConnect.CoreObject.Id.ToString());
            TryRemoveWWInconsistency(portToConnect, port.CoreObject.Id.ToString());
        }

        /// <summary>
        /// Try to remove the inconsistencie
        /// </summary>
        /// <param name="port">Port</param>
        /// <param name="partnerPortCoreId">Partner port core id</param>
        private static void TryRemoveWWInconsistency(IConfigBase port, string partnerPortCoreId)
        {
            // A null or empty partner id clears every recorded inconsistency on the port instead
            // of removing a single entry.
            if (string.IsNullOrEmpty(partnerPortCoreId))
            {
                port.AttributeAccess.SetAnyAttribute<string>("PnWWInconsistencies", string.Empty);
                return;
            }

            string[] inconsistenciesSplitted = port.AttributeAccess.GetAnyAttribute<string>("PnWWInconsistencies", new AttributeAccessCode(), string.Empty).Split('#');
            for (int i = 0; i < inconsistenciesSplitted.Length; i++)
            {
                // This is a substring test on the whole entry, including the trailing rule digit,
                // so any entry containing the id text is dropped.
                if (inconsistenciesSplitted[i].Contains(partnerPortCoreId))
                {
                    inconsistenciesSplitted[i] = string.Empty;
                }
            }

            // Emptied slots are filtered out before joining, so no empty segments or doubled '#'
            // separators are written back.
            port.AttributeAccess.SetAnyAttribute<string>("PnWWInconsistencies", string.Join("#", inconsistenciesSplitted.Where(inconsistency => !string.IsNullOrEmpty(inconsistency))));
        }

        /// <summary>
        /// Get the partnerport Base on its core id
        /// </summary>
        /// <param name="localPort">Local port</param>
        /// <param name="partnerCoreId">Partner core id</param>
        /// <returns>Returns configbase</returns>
        internal static IConfigBase GetPartnerPortBasedOnItsCoreId(IConfigBase localPort, string partnerCoreId)
        {
            var partnerPorts = Utility.GetPartnerPorts(localPort);
            foreach (var partnerPort in partnerPorts)
            {
                if (partnerPort.CoreObject.Id.ToString() == partnerCoreId)
                {
                    return partnerPort;
                }
            }

            return null;
        }

        /// <summary>
        /// Get the partnerport Core object based on its core id
        /// </summary>
        /// <param name="localPort">Local port</param>
        /// <param name="partnerCoreId">Partner core id</param>
        /// <returns>Returns partner coreobject</returns>
        internal static ICoreObject GetPartnerPortBasedOnItsCoreId(ICoreObject localPort, string partnerCoreId)
        {
            var partnerPorts = GetPartnerPorts(localPort);
            foreach (var partnerPort in partnerPorts)
            {
                if (partnerPort.Id.ToString() == partnerCoreId)
                {
                    return partnerPort;
                }
            }

            return null;
        }

        /// <summary>
        /// Get the partnerport based on full name
        /// </summary>
        /// <param name="port">Port</param>
        /// <param name="partnerName">Partner Name</param>
        /// <returns>Returns configbase</returns>
        internal static IConfigBase GetPartnerPortBasedOnItsFullName(IConfigBase port, string partnerName)
        {
            var partnerPorts = Utility.GetPartnerPorts(port);
            foreach (var partnerPort in partnerPorts)
            {
                if (ToolChangerUtility.GetPortName(partnerPort) == partnerName)
                {
                    return partnerPort;
                }
            }

            return null;
        }
        #endregion
        /// <summary>
        /// Determines if this device interface submodule represents a ToolChanger.
        /// </summary>
        /// <param name="deviceInterfaceSubmodule">device interface submodule</param>
        /// <returns>true or false</returns>
        internal static bool IsDockingStationCore(ICoreObject deviceInterfaceSubmodule)
        {
            if (deviceInterfaceSubmodule == null)
            {
                return false;
            }

            using (ICoreObjectCollection ports = deviceInterfaceSubmodule.GetLinkedObjects(DeviceItemData.Ports, GetLinkedObjectsFlags.UsedInConfiguration))
            {
                if (ports == null || ports.Count == 0)
                {
                    // we don't have ports!
                    return false;
                }

                foreach (ICoreObject port in ports)
                {
                    // One docking port is enough for the whole interface to count as a docking
                    // station.
                    if (IsDockingPortCore(port))
                    {
                        // this object has at least one docking port
                        // we consider him as docking station
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Determines if the specified object is a port that supports docking.
        /// </summary>
        /// <param name="port">port</param>
        /// <returns>true or false</returns>
        internal static bool IsDockingPortCore(ICoreObject port)
        {
            // A port supports docking when "multiple connection enabled" is set. A missing
            // attribute converts to false.
            return Convert.ToBoolean(AttributeUtilities.GetAttribute(port, "Siemens.Simatic.HwConfiguration.Model.IPersistentExpandoData", "PnIsMultipleConnectionEnabled"));
        }
        /// <summary>
        /// Checks if a Port is connected to the Docking Port.
        /// </summary>
        /// <param name="port">port</param>
        /// <returns>return bool</returns>
        internal static bool IsConnectedToDockingPort(IConfigBase port)
        {
            List<IConfigBase> listPartner = Utility.GetPartnerPorts(port);
            // Exactly one partner is required. A port with several partners is not treated as
            // connected to a docking port.
            return listPartner.Count == 1 && IsDockingPortCore(listPartner[0].CoreObject);
        }

        /// <summary>
        /// Checks if a Port is connected to the Docking Port.
        /// </summary>
        /// <param name="port">port</param>
        /// <returns>return bool</returns>
        internal static bool IsConnectedToDockingPortCore(ICoreObject port)
        {
            using (ICoreObjectCollection listPartner = port.GetLinkedObjects(DeviceItemData.PortToPorts))
            {
                return listPartner != null && listPartner.Count == 1 && IsDockingPortCore(listPartner[0]);
            }
        }

        /// <summary>
        /// Determines if this DeviceInterfaceSubmodule represents a ToolChanger head.
        /// </summary>
        /// <param name="deviceInterfaceSubmodule">device interface submodule</param>
        /// <param name="dockingStation">docking station</param>
        /// <returns>return bool</returns>
        internal static bool IsDockingHead(IConfigBase deviceInterfaceSubmodule, IConfigBase dockingStation)
        {
            //Get the port submodule of deviceInterfaceSubmodule — Does the interface have ports?
            IConfigObjectCollection ownerPorts = NavigationUtilities.GetPortModules(deviceInterfaceSubmodule);
            if (ownerPorts == null)
            {
                return false;
            }

            IConfigObjectCollection dockingStationPorts = NavigationUtilities.GetPortModules(dockingStation);
            if (dockingStationPorts == null)
            {
                return false;
            }

            foreach (IConfigBase ownerPort in ownerPorts)
            {
                List<IConfigBase> ownerPartnerPorts = Utility.GetPartnerPorts(ownerPort);
                if (ownerPartnerPorts == null)
                {
                    continue;
                }

                foreach (IConfigBase ownerPartnerPort in ownerPartnerPorts)
                {
                    foreach (IConfigBase dockingStationPort in dockingStationPorts)
                    {
                        // each partner port of the ownerPort is compared with the station ports
                        // if a partner is found, this is the matching station port, so check if it
                        // is a docking port
                        if (ownerPartnerPort == dockingStationPort)
                        {
                            return IsDockingPortCore(dockingStationPort.CoreObject);
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Determines if this DeviceInterfaceSubmodule represents a ToolChanger head.
        /// </summary>
        /// <param name="deviceInterfaceSubmodule">device interface submodule</param>
        /// <param name="dockingStation">docking station</param>
        /// <returns>return bool</returns>
        internal static bool IsDockingHead(ICoreObject deviceInterfaceSubmodule, ICoreObject dockingStation)
        {
            //Get the port submodule of deviceInterfaceSubmodule — Does the interface have ports?
            using (var ownerPorts = NavigationUtilities.GetPortModulesCore(deviceInterfaceSubmodule))
            {
                if (ownerPorts == null)
                {
                    return false;
                }

                using (var dockingStationPorts = NavigationUtilities.GetPortModulesCore(dockingStation))
                {
                    if (dockingStationPorts == null)
                    {
                        return false;
                    }

                    foreach (ICoreObject ownerPort in ownerPorts)
                    {
                        List<ICoreObject> ownerPartnerPorts = GetPartnerPorts(ownerPort);
                        if (ownerPartnerPorts == null)
                        {
                            continue;
                        }

                        foreach (ICoreObject ownerPartnerPort in ownerPartnerPorts)
                        {
                            foreach (ICoreObject dockingStationPort in dockingStationPorts)
                            {
                                // each partner port of the ownerPort is compared with the station ports
                                // if a partner is found, this is the matching station port, so check if it
                                // is a docking port
                                if (ownerPartnerPort == dockingStationPort)
                                {
                                    return IsDockingPortCore(dockingStationPort);
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Gets the linked docking station of the interface.
        /// </summary>
        /// <param name="ifSubmodule">interface</param>
        /// <returns>list of docking stations</returns>
        internal static List<ICoreObject> GetDockingStationOfInterfaceCore(IConfigBase ifSubmodule)
        {
            ICoreObject result = null;
            ICacheService cacheService = ifSubmodule.HwcnBasicsFacade.CacheService;
            string cacheKey = string.Format("GetDockingStationOfInterfaceCore-{0}", ifSubmodule.CoreObject.Id);
            byte[] cachedData;
            // The cache key includes the interface id, so each interface keeps its own entry. A
            // stored null marks "no docking station found" and is still reported as IsContained,
            // which skips the graph search.
            CacheAccessCode cacheStatus = cacheService.LoadData<byte[]>(ifSubmodule.CoreObject.Id, cacheKey, out cachedData);
            if (cacheStatus == CacheAccessCode.IsContained)
            {
                ObjectId idGetDockingStationOfInterfaceCore;
                // A null payload or bytes that do not parse as an ObjectId leave result null, so
                // the method returns an empty list without searching again.
                if (cachedData != null && ObjectId.TryParse(cachedData, out idGetDockingStationOfInterfaceCore))
                {
                    // The stored id is resolved in the current context. If the object no longer
                    // exists there, result may be null and the list is empty.
                    result = ifSubmodule.CoreObject.Context.LookupInstance(idGetDockingStationOfInterfaceCore);
                }
            }
            else
            {
                // A fresh set for each top-level call keeps the recursion from looping on cyclic
                // port connections.
                HashSet<ICoreObject> handled = new HashSet<ICoreObject>();
                result = GetDockStationInternal(ifSubmodule.CoreObject, handled, cacheService);
            }

            // The list holds at most one element. Callers test Count and index [0].
            List<ICoreObject> dockingStations = new List<ICoreObject>();
            if (result != null)
            {
                dockingStations.Add(result);
            }

            return dockingStations;
        }

        /// <summary>
        /// Writes the DockingStation cache
        /// </summary>
        /// <param name="ifSubmodule">interface</param>
        /// <param name="dockStation">docking station</param>
        /// <param name="cacheService">cache service</param>
        private static void WriteDockingStationToCache(ICoreObject ifSubmodule, ICoreObject dockStation, ICacheService cacheService)
        {
            string chacheKey = string.Format("GetDockingStationOfInterfaceCore-{0}", ifSubmodule.Id);
            // An existing entry is never overwritten, so the first result written for an interface
            // stays until the cache drops it.
            if (!cacheService.Contains(ifSubmodule.Id, chacheKey))
            {
                // The station id is stored as bytes. Null records that no station was found.
                cacheService.SaveData(ifSubmodule.Id, chacheKey, dockStation != null ? dockStation.Id.ToByteArray() : null);
            }
        }

        /// <summary>
        /// Gets the DockStation Internal
        /// </summary>
        /// <param name="ifSubmodule">interface</param>
        /// <param name="handled">handled</param>
        /// <param name="cacheService">cacheService</param>
        /// <param name="isRecursiveCall">isRecursiveCall</param>
        /// <returns>return ICoreObject</returns>
        private static ICoreObject GetDockStationInternal(ICoreObject ifSubmodule, HashSet<ICoreObject> handled, ICacheService cacheService, bool isRecursiveCall = false)
        {
            // If this interface has already been handled, we don't need to traverse it again.
            if (handled.Contains(ifSubmodule))
            {
                return null;
            }

            handled.Add(ifSubmodule);

            if (IsDockingStationCore(ifSubmodule))
            {
                // A docking station is cached as its own docking station.
                WriteDockingStationToCache(ifSubmodule, ifSubmodule, cacheService);
                return ifSubmodule;
            }
            else
            {
                var neighbourInterfaces = NavigationUtilities.GetConnectedInterfacesCore(ifSubmodule);
                foreach (ICoreObject neighbourInterface in neighbourInterfaces)
                {
                    ICoreObject dockStation = GetDockStationInternal(neighbourInterface, handled, cacheService, true);
                    if (dockStation != null)
                    {
                        // Every interface on the path from the start to the station gets the
                        // station cached, because each recursive level writes its own entry before
                        // returning.
                        WriteDockingStationToCache(ifSubmodule, dockStation, cacheService);
                        return dockStation;
                    }
                }
            }

            // A negative result is cached only for the starting interface. Inner interfaces may
            // have been cut short by the handled set, so their null result is not final and is not
            // stored.
            if (!isRecursiveCall)
            {
                WriteDockingStationToCache(ifSubmodule, null, cacheService);
            }

            return null;
        }

        /// <summary>
        /// Gets a list of docking device (ToolChanger) interfaces that correspond to the specified interface.
        /// This could either be the docking device itself or a docking device
        /// connected to the other docking port of the station.
        /// </summary>
        /// <param name="deviceInterfaceSubmodule">device interface</param>
        /// <returns>list of docking device</returns>
        internal static List<IConfigBase> GetDockingDeviceOfInterface(IConfigBase deviceInterfaceSubmodule)
        {
            // A docking station is never its own docking device, so the search starts only from
            // non-station interfaces.
            if (IsDockingStationCore(deviceInterfaceSubmodule.CoreObject))
            {
                // we're handed a docking station - don't return the stations themselves
                // thus returning an empty list.
                return new List<IConfigBase>();
            }

            List<IConfigBase> toolChangerList = new List<IConfigBase>();
            Queue<IConfigBase> toolChangerQueue = new Queue<IConfigBase>();
            List<IConfigBase> visitedInterfaces = new List<IConfigBase>();
            toolChangerQueue.Enqueue(deviceInterfaceSubmodule);

            while (toolChangerQueue.Count != 0)
            {
                // process interfaces
                IConfigBase interfaceToProcess = toolChangerQueue.Dequeue();
                visitedInterfaces.Add(interfaceToProcess);

                // add neighbour interfaces in the queue if they have not already been visited
                IConfigObjectCollection it = NavigationUtilities.GetConnectedInterfaces(interfaceToProcess);
                if (it != null)
                {
                    foreach (IConfigBase neighbourInterface in it)
                    {
                        // Stations are not enqueued, so the breadth-first search never crosses a
                        // docking station into the network behind it.
                        if (IsDockingStationCore(neighbourInterface.CoreObject))
                        {
                            // found a docking station (tc device within tc mode only), now check if this
                            // docking station is connected to the specified tc device - this is the docking
                            // head
                            if (IsDockingHead(interfaceToProcess, neighbourInterface))
                            {
                                toolChangerList.Add(interfaceToProcess);
                            }
                        }
                        else
                        {
                            // if neighbour not already a member of the queue or the handled interfaces,
                            // add it to the queue for further processing
                            if (!visitedInterfaces.Contains(neighbourInterface))
                            {
                                toolChangerQueue.Enqueue(neighbourInterface);
                            }
                        }
                    }
                }
            }

            return toolChangerList;
        }
        /// <summary>
        /// Gets a list of docking device (ToolChanger) interfaces that correspond to the specified interface.
        /// This could either be the docking device itself or a docking device
        /// connected to the other docking port of the station.
        /// </summary>
        /// <param name="deviceInterfaceSubmodule">device interface</param>
        /// <returns>list of docking device</returns>
        internal static List<ICoreObject> GetDockingDeviceOfInterface(ICoreObject deviceInterfaceSubmodule)
        {
            if (IsDockingStationCore(deviceInterfaceSubmodule))
            {
                // we're handed a docking station - don't return the stations themselves
                // thus returning an empty list.
                return new List<ICoreObject>();
            }

            List<ICoreObject> toolChangerList = new List<ICoreObject>();
            Queue<ICoreObject> toolChangerQueue = new Queue<ICoreObject>();
            List<ICoreObject> visitedInterfaces = new List<ICoreObject>();
            toolChangerQueue.Enqueue(deviceInterfaceSubmodule);

            while (toolChangerQueue.Count != 0)
            {
                // process interfaces
                ICoreObject interfaceToProcess = toolChangerQueue.Dequeue();
                visitedInterfaces.Add(interfaceToProcess);

                // add neighbour interfaces in the queue if they have not already been visited
                IList<ICoreObject> it = NavigationUtilities.GetConnectedInterfacesCore(interfaceToProcess);
                if (it != null)
                {
                    foreach (ICoreObject neighbourInterface in it)
                    {
                        // Core-object twin of the search above. Stations end the walk, and the
                        // interface next to a station's docking port is collected as a head.
                        if (IsDockingStationCore(neighbourInterface))
                        {
                            // found a docking station (tc device within tc mode only), now check if this
                            // docking station is connected to the specified tc device - this is the docking
                            // head
                            if (IsDockingHead(interfaceToProcess, neighbourInterface))
                            {
                                toolChangerList.Add(interfaceToProcess);
                            }
                        }
                        else
                        {
                            // if neighbour not already a member of the queue or the handled interfaces,
                            // add it to the queue for further processing
                            if (!visitedInterfaces.Contains(neighbourInterface))
                            {
                                toolChangerQueue.Enqueue(neighbourInterface);
                            }
                        }
                    }
                }
            }

            return toolChangerList;
        }

        /// <summary>
        /// Gets a list of ports linked with the interface to which the port is docking ports.
        /// </summary>
        /// <param name="interfaceSubmodule">interface</param>
        /// <returns>list of docking ports</returns>
        internal static List<IConfigBase> GetDockingPorts(IConfigBase interfaceSubmodule)
        {
            List<IConfigBase> dockingPorts = new List<IConfigBase>();
            IConfigObjectCollection ports = NavigationUtilities.GetPortModules(interfaceSubmodule);
            // Only Count is tested, so the port collection must not be null.
            if (ports.Count > 0)
            {
                foreach (IConfigBase port in ports)
                {
                    if (IsDockingPortCore(port.CoreObject))
                    {
                        // Dedupes in case the port collection lists a port twice.
                        if (!dockingPorts.Contains(port))
                        {
                            dockingPorts.Add(port);
                        }
                    }
                }
            }
            return dockingPorts;
        }

        /// <summary>
        /// Gets a list of ports linked with the interface to which the port is docking ports.
        /// </summary>
        /// <param name="interfaceSubmodule">interface</param>
        /// <returns>list of docking ports</returns>
        internal static List<ICoreObject> GetDockingPorts(ICoreObject interfaceSubmodule)
        {
            List<ICoreObject> dockingPorts = new List<ICoreObject>();
            using (var ports = interfaceSubmodule.GetLinkedObjects(DeviceItemData.Ports, GetLinkedObjectsFlags.UsedInConfiguration))
            {
                // The using block disposes the linked-object collection after the ports have been
                // copied out.
                if (ports.Count > 0)
                {
                    foreach (ICoreObject port in ports)
                    {
                        if (IsDockingPortCore(port))
                        {
                            if (!dockingPorts.Contains(port))
                            {
                                dockingPorts.Add(port);
                            }
                        }
                    }
                }
            }

            return dockingPorts;
        }

        /// <summary>
        /// Determines the port Name.
        /// </summary>
        /// <param name="port">port</param>
        /// <returns>port name</returns>
        internal static string GetPortName(IConfigBase port)
        {
            return PortUtility.GetPortName(port);
        }

        /// <summary>
        /// Determines the port Name without Device Name.
        /// </summary>
        /// <param name="port">port</param>
        /// <returns>port name</returns>
        internal static string GetPortNameWithoutDeviceName(IConfigBase port)
        {
            return PortUtility.GetPortNameWithoutDeviceName(port);
        }

        /// <summary>
        /// Get docking system. operating mode, sync domain.
        /// </summary>
        /// <param name="port">port</param>
        /// <returns>return true</returns>
        private static bool GetDockingSystemSupported(IConfigBase port)
        {
            // Ports that cannot take multiple connections never support docking, so rule 6 fails
            // for them straight away.
            if (!port.AttributeAccess.GetAnyAttribute<bool>("PnIsMultipleConnectable", new AttributeAccessCode(), false))
            {
                return false;
            }

            IConfigBase deviceInterfaceSubmodule = NavigationUtilities.GetInterfaceOfPort(port);

            if (!Utility.IsProfinetDeviceInterfaceSubmodule(deviceInterfaceSubmodule))
            {
                return false;
            }

            IConfigBase upstreamDevice = null;
            PnIoOperatingMode ioControllerInterfaceOperatingMode = AttributeUtilities.GetOperatingMode(deviceInterfaceSubmodule);
            bool isParametrizationDecentral = Convert.ToBoolean(deviceInterfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnPdevParametrizationDecentral", new AttributeAccessCode(), 0));
            // A shared device with central parametrization looks up the docking-system flag on its
            // own interface. Otherwise the flag is read from its IO controller.
            if (ioControllerInterfaceOperatingMode == PnIoOperatingMode.SharedDevice && !isParametrizationDecentral)
            {
                upstreamDevice = deviceInterfaceSubmodule;
            }
            else
            {
                upstreamDevice = NavigationUtilities.GetControllerOfDevice(deviceInterfaceSubmodule);
            }

            if (upstreamDevice == null)
            {
                return false;
            }

            return upstreamDevice.AttributeAccess.GetAnyAttribute<bool>("PnIoDockingSystemSupported", new AttributeAccessCode(), false);
        }

        /// <summary>
        /// Gets the port suffix.
        /// </summary>
        /// <param name="portSubmodule">Port submodule</param>
        /// <returns>Return port suffix</returns>
        internal static string GetPortSuffix(IConfigBase portSubmodule)
        {
            return PortUtility.GetPortSuffix(portSubmodule);
        }

        /// <summary>
        /// Gets the Interface suffix.
        /// </summary>
        /// <param name="interfaceSubmodule">Interface submodule</param>
        /// <returns>Return port suffix</returns>
        internal static string GetInterfaceSuffix(IConfigObject interfaceSubmodule)
        {
            return PortUtility.GetInterfaceSuffix(interfaceSubmodule);
        }

        private static bool WW_Rule1OkAtConnectPort(IConfigBase port)
        {
            // A port with multiple connections enabled that already has a partner breaks rule 1
            // only if its interface belongs to a different docking station.
            if (port.AttributeAccess.GetAnyAttribute<bool>("PnIsMultipleConnectionEnabled", new AttributeAccessCode(), false) && Utility.GetPartnerPorts(port).Count >= 1)
            {
                IConfigBase profiNetInterface = NavigationUtilities.GetInterfaceOfPort(port);
                List<ICoreObject> dockingStations = ToolChangerUtility.GetDockingStationOfInterfaceCore(profiNetInterface);
                if (dockingStations?.Any(ds => ds != profiNetInterface.CoreObject) == true)
                {
                    return false;
                }
            }

            return true;
        }

        private static bool WW_Rule2OkAtConnectPort(IConfigBase port, IConfigBase portToConnect)
        {
            List<ICoreObject> dockingDevicesOfProfinetInterface = ToolChangerUtility.GetDockingDeviceOfInterface(NavigationUtilities.GetInterfaceOfPort(port.CoreObject));
            if (dockingDevicesOfProfinetInterface != null && dockingDevicesOfProfinetInterface.Count > 0)
            {
                List<ICoreObject> dockingDevicesOfProfinetInterfaceOfPortToConnect = ToolChangerUtility.GetDockingDeviceOfInterface(NavigationUtilities.GetInterfaceOfPort(portToConnect.CoreObject));
                if (dockingDevicesOfProfinetInterfaceOfPortToConnect != null && dockingDevicesOfProfinetInterfaceOfPortToConnect.Count > 0)
                {
                    // Only the first docking device found on each side is compared. Two different
                    // heads on the two ends of one connection break rule 2.
                    if (dockingDevicesOfProfinetInterfaceOfPortToConnect[0] != dockingDevicesOfProfinetInterface[0])
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        private static bool WW_Rule3OkAtConnectPort(IConfigBase port, IConfigBase portToConnect)
        {
            IConfigBase partnerPortOfController;
            return WW_Rule3OkAtConnectPort(port, portToConnect, out partnerPortOfController);
        }

        /// <summary>
        /// Checks rule 3 at port connect.
        /// </summary>
        /// <param name="port">port</param>
        /// <param name="portToConnect">port to connect</param>
        /// <param name="partnerPortOfController">partner port of controller</param>
        /// <returns>true if rule 3 is ok, otherwise false</returns>
        private static bool WW_Rule3OkAtConnectPort(IConfigBase port, IConfigBase portToConnect, out IConfigBase partnerPortOfController)
        {
            partnerPortOfController = null;

            // WW rule 3
            // If DockingStation, check if connection of another interface of DockingUnit
            // with PN IO-Controller to another IO-Device
            if (!ToolChangerUtility.IsDockingPortCore(port.CoreObject))
            {
                return true;
            }

            IConfigBase deviceInterfaceSubmoduleLocalPort = NavigationUtilities.GetInterfaceOfPort(portToConnect);
            IConfigBase deviceInterfaceSubmodulePartnerPort = NavigationUtilities.GetInterfaceOfPort(port);

            List<IConfigBase> dockingUnit = GetDockingUnit(deviceInterfaceSubmoduleLocalPort, deviceInterfaceSubmodulePartnerPort);

            foreach (IConfigBase dockingUnitInterface in dockingUnit)
            {
                PnIoOperatingMode operatingMode = AttributeUtilities.GetOperatingMode(dockingUnitInterface);
                // Interfaces that are not controller interfaces, or that run as IO device or
                // shared device, cannot break rule 3.
                if (!Utility.IsProfinetControllerInterfaceSubmodule(dockingUnitInterface)
                    || operatingMode == PnIoOperatingMode.IoDevice
                    || operatingMode == PnIoOperatingMode.SharedDevice)
                {
                    continue;
                }

                foreach (IConfigBase port2 in NavigationUtilities.GetPortModules(dockingUnitInterface))
                {
                    List<IConfigBase> portList2 = Utility.GetPartnerPorts(port2);
                    if (portList2 == null || portList2.Count == 0)
                    {
                        continue;
                    }

                    // Rule 3 is broken when a controller in the unit is wired to another interface
                    // of the same unit. The partner port is returned through the out parameter.
                    if (dockingUnit.Contains(NavigationUtilities.GetInterfaceOfPort(portList2[0])))
                    {
                        partnerPortOfController = portList2[0];
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Checks rule #4 at port connect.
        /// </summary>
        /// <param name="port">port</param>
        /// <param name="portToConnect">portToConnect</param>
        /// <returns>true if rule #4 is ok, otherwise false</returns>
        internal static bool WW_Rule4OkAtConnectPort(IConfigBase port, IConfigBase portToConnect)
        {
            bool returnValue = true;

            IConfigBase interfaceSubmodulePort = NavigationUtilities.GetInterfaceOfPort(port);
            ICoreObject ioSystemLocal = NavigationUtilities.GetIOSystemFromIODeviceInterfaceSubmodule(interfaceSubmodulePort.ConfigObject.CoreObject);

            // A device interface gives its IO system as a device. If it has none, the controller
            // side is tried, so controllers are compared by the system they own.
            if (ioSystemLocal == null)
            {
                ioSystemLocal = NavigationUtilities.GetIOSystemFromIOContollerInterfaceSubmodule(interfaceSubmodulePort.ConfigObject.CoreObject);
            }

            IConfigBase interfaceSubmodulePortToConnect = NavigationUtilities.GetInterfaceOfPort(portToConnect);
            ICoreObject ioSystemPartner = NavigationUtilities.GetIOSystemFromIODeviceInterfaceSubmodule(interfaceSubmodulePortToConnect.ConfigObject.CoreObject);

            if (ioSystemPartner == null)
            {
                ioSystemPartner = NavigationUtilities.GetIOSystemFromIOContollerInterfaceSubmodule(interfaceSubmodulePortToConnect.ConfigObject.CoreObject);
            }

            // do not build docking units between different IO-Systems
            if (ioSystemLocal != ioSystemPartner)
            {
                // new check: to allow connection of
                //  D <-----> D ------> X
                // C structures
                // X as a normal device do not connect with another normal device, so only TC-D <-> TC-D has to be dispead.
                List<ICoreObject> dockingStations = ToolChangerUtility.GetDockingStationOfInterfaceCore(interfaceSubmodulePort);

                if (dockingStations == null || dockingStations.Count == 0)
                {
                    List<ICoreObject> dockingStationsOfPartner = ToolChangerUtility.GetDockingStationOfInterfaceCore(interfaceSubmodulePortToConnect);

                    if (dockingStationsOfPartner != null && dockingStationsOfPartner.Count > 0)
                    {
                        // old check: (other call place)
                        returnValue = false;
                    }
                }
                else
                {
                    returnValue = false;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Check for the first run if the clause rule 1 is fulfilled.
        /// </summary>
        /// <param name="checkData">checkdata</param>
        /// <param name="port">port</param>
        private static void CheckWWRule1(ICheckConsistencyMethodData checkData, IConfigBase port)
        {
            if (ToolChangerUtility.IsDockingPortCore(port.CoreObject))
            {
                checkData.Log(port, "PnFunctionsInterfaceSubmodulesFeedback", "CC_PORT_TOOLCHANGER_RULE1", new MessageCellParameters(null, new object[] { ToolChangerUtility.GetPortName(port) }), PortUtility.GetDetailInfoPort(port, "PNPortInterconnectionMenu"));
                checkData.SetReturnCode(port, ActionReturnCode.ErrorNoDirtyReset);
            }
        }

        /// <summary>
        /// Check for the first run if the clause rule 2 is fulfilled.
        /// </summary>
        /// <param name="checkData">checkdata</param>
        /// <param name="rule2ForThisDockingPort">rule2ForThisDockingPort</param>
        /// <param name="dockingPort">docking port</param>
        /// <param name="dockingUnit">docking unit</param>
        /// <param name="headDevice">head device</param>
        /// <returns>rule 2 docking port</returns>
        private static bool CheckWWRule2(ICheckConsistencyMethodData checkData, bool rule2ForThisDockingPort, ICoreObject dockingPort, List<ICoreObject> dockingUnit, IConfigBase headDevice)
        {
            List<ICoreObject> dockingDevices = GetDockingDeviceOfInterface(headDevice.CoreObject);
            // Rule 2 applies when the head side reaches more than one docking device. The flag
            // keeps it from being logged twice for the same docking port.
            if (dockingDevices != null && dockingDevices.Count > 1 && !rule2ForThisDockingPort)
            {
                // Because the rule 2 for the interface of the Port where the check consistency command is called is always fulfilled (at this time),
                // we have to switch the ports around.
                ICoreObject interfaceSubmoduleCore2, portCore2;
                // If no port of the unit carries a recorded rule 2 entry, the error falls back to
                // the docking port and its interface.
                if (!ToolChangerUtility.TryGetWWGuiltyPort(dockingUnit, out interfaceSubmoduleCore2, out portCore2))
                {
                    interfaceSubmoduleCore2 = NavigationUtilities.GetInterfaceOfPort(dockingPort);
                    portCore2 = dockingPort;
                }

                IConfigBase interfaceSubmodule2 = headDevice.HwcnBasicsFacade.GetConfigObject(interfaceSubmoduleCore2);
                IConfigBase port2 = headDevice.HwcnBasicsFacade.GetConfigObject(portCore2);

                checkData.Log(interfaceSubmodule2, "PnFunctionsInterfaceSubmodulesFeedback", "CC_PORT_TOOLCHANGER_RULE2", new MessageCellParameters(null, new object[] { Utility.GetNameWithContainer(port2) }), PortUtility.GetDetailInfoPort(interfaceSubmodule2, "PNPortInterconnectionMenu"));
                checkData.SetReturnCode(interfaceSubmodule2, ActionReturnCode.ErrorNoDirtyReset);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Check for the first run if the clause rule 3 is fulfilled.
        /// </summary>
        /// <param name="checkData">checkdata</param>
        /// <param name="dockingUnitInterface">docking unit interface</param>
        /// <param name="visitedInterfaces">visited interfaces</param>
        /// <param name="dockingUnit">docking unit</param>
        private static void CheckWWRule3(ICheckConsistencyMethodData checkData, ICoreObject dockingUnitInterface, ICollection<ICoreObject> visitedInterfaces, ICollection<ICoreObject> dockingUnit)
        {
            // Only pure controller interfaces not yet visited are checked. An interface that is
            // both controller and device is skipped.
            if (!Utility.IsProfinetControllerInterfaceSubmodule(dockingUnitInterface) || Utility.IsProfinetDeviceInterfaceSubmodule(dockingUnitInterface) || visitedInterfaces.Contains(dockingUnitInterface))
            {
                return;
            }

            IConfigBase deviceInterfaceSubmodule = null;
            using (var netPorts = dockingUnitInterface.GetLinkedObjects(DeviceItemData.Ports, GetLinkedObjectsFlags.UsedInConfiguration))
            {
                foreach (ICoreObject netPort in netPorts)
                {
                    using (var ports = netPort.GetLinkedObjects(DeviceItemData.PortToPorts, GetLinkedObjectsFlags.UsedInConfiguration))
                    {
                        if (ports == null || ports.Count == 0)
                        {
                            continue;
                        }

                        var ifs = NavigationUtilities.GetInterfaceOfPort(ports[0]);
                        // A controller port whose first partner lies inside the unit, or is a
                        // docking port, breaks rule 3. Only the first partner of each port is
                        // examined.
                        if (dockingUnit.Contains(ifs) || ToolChangerUtility.IsDockingPortCore(ports[0]))
                        {
                            // The facade is loaded from the partner port's own context, so the
                            // config object comes from the model that holds that port.
                            var facade = (((IDlc)ports[0].Context).WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.Basics.Basics.HwcnBasicsFacade") as IHwcnBasicsFacade);
                            if (facade != null)
                            {
                                deviceInterfaceSubmodule = facade.GetConfigObject(ports[0]);
                            }

                            checkData.Log(deviceInterfaceSubmodule, "PnFunctionsInterfaceSubmodulesFeedback", "CC_PORT_TOOLCHANGER_RULE3", new MessageCellParameters(null, new object[] { Utility.GetNameWithContainer(deviceInterfaceSubmodule) }), PortUtility.GetDetailInfoPort(deviceInterfaceSubmodule, "PNPortInterconnectionMenu"));
                            checkData.SetReturnCode(deviceInterfaceSubmodule, ActionReturnCode.ErrorNoDirtyReset);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Check for the first run if the clause rule 4 and 7 is fulfilled.
        /// </summary>
        /// <param name="checkData">checkdata</param>
        /// <param name="interfaceSubmodule">interface subModule</param>
        /// <param name="dockingPortBase">dockingPortBase</param>
        /// <param name="headDevice">headDevice</param>
        /// <param name="ioSystems">ioSystems</param>
        /// <param name="firstRun">firstRun</param>
        private static void CheckWWRule4AndRule7(ICheckConsistencyMethodData checkData, ICoreObject interfaceSubmodule, IConfigBase dockingPortBase, ICoreObject headDevice, ICollection<ICoreObject> ioSystems, bool firstRun)
        {
            ICoreObject device = interfaceSubmodule.GetLinkedObject(Siemens.Automation.DomainModel.DeviceItemData.LogicalContainer);
            ICoreObject ioSystem = null;

            IConfigBase deviceInterfaceConfigObject = dockingPortBase.HwcnBasicsFacade.GetConfigObject(interfaceSubmodule);
            bool isParametrizationDecentral = Convert.ToBoolean(deviceInterfaceConfigObject.AttributeAccess.GetAnyAttribute<uint>("PnPdevParametrizationDecentral", new AttributeAccessCode(), 0));
            PnIoOperatingMode operatingMode = (PnIoOperatingMode)(int)deviceInterfaceConfigObject.AttributeAccess.GetAnyAttribute<uint>("PnIoOperatingMode", new AttributeAccessCode(), 0);

            // Decentral or IO-device interfaces take the IO system they belong to as a device. All
            // others take the system they control.
            if (isParametrizationDecentral || operatingMode == PnIoOperatingMode.IoDevice)
            {
                // For distributed docking devices, the IO-System must be determined from the interface in which the container has to be searched.
                ioSystem = NavigationUtilities.GetIOSystemFromIODeviceInterfaceSubmodule(interfaceSubmodule);
            }
            else
            {
                // A shared-device docking head seen on a later run is reported as rule 7B, and no
                // IO system is added for it.
                if (!firstRun && operatingMode == PnIoOperatingMode.SharedDevice && interfaceSubmodule == headDevice)
                {
                    // For central docking modules, the IO-System must be determined by the interface. If it is considered shareddevice it is an ERROR_RULE_7B
                    checkData.Log(dockingPortBase, "PnFunctionsInterfaceSubmodulesFeedback", "CC_PORT_TOOLCHANGER_RULE7B", new MessageCellParameters(null, new object[] { Utility.GetNameWithContainer(deviceInterfaceConfigObject) }), PortUtility.GetDetailInfoPort(dockingPortBase, "PNPortInterconnectionMenu"));
                    checkData.SetReturnCode(dockingPortBase, ActionReturnCode.ErrorNoDirtyReset);
                    return;
                }

                // For central docking modules of IO controllers, the IO-System must be determined by the interface.
                ioSystem = NavigationUtilities.GetIOSystemFromIOContollerInterfaceSubmodule(interfaceSubmodule);
            }

            // Only the first run, on the station's own interface, treats a missing IO system as a
            // rule 4 error.
            if (firstRun && ioSystem == null)
            {
                // Error when the check consistency is called on the docking port.
                checkData.Log(dockingPortBase, "PnFunctionsInterfaceSubmodulesFeedback", "CC_PORT_TOOLCHANGER_RULE4", new MessageCellParameters(null, new object[] { Utility.GetNameWithContainer(dockingPortBase) }), PortUtility.GetDetailInfoPort(dockingPortBase, "PNPortInterconnectionMenu"));
                checkData.SetReturnCode(dockingPortBase, ActionReturnCode.ErrorNoDirtyReset);
                return;
            }

            // Unmanaged switches do not add their IO system, so they never make a port look as if
            // it mixed IO systems. A null IO system can still be added once on later runs.
            if (!ioSystems.Contains(ioSystem) && !IsUnManagedSwitch(device))
            {
                ioSystems.Add(ioSystem);
            }
        }

        /// <summary>
        /// Check for the first run if the clause rule 5 is fulfilled.
        /// </summary>
        /// <param name="checkData">checkdata</param>
        /// <param name="interfaceSubmodule">interface submodule</param>
        private static void CheckWWRule5(ICheckConsistencyMethodData checkData, IConfigBase interfaceSubmodule)
        {
            foreach (IConfigBase dockingPort in ToolChangerUtility.GetDockingPorts(interfaceSubmodule))
            {
                if (!dockingPort.AttributeAccess.GetAnyAttribute<bool>("PnIsMultipleConnectable", new AttributeAccessCode(), false))
                {
                    checkData.Log(NavigationUtilities.GetInterfaceOfPort(dockingPort), "PnFunctionsInterfaceSubmodulesFeedback", "CC_PORT_TOOLCHANGER_RULE5", new MessageCellParameters(null, new object[] { Utility.GetNameWithContainer(dockingPort) }), PortUtility.GetDetailInfoPort(dockingPort, "PNPortInterconnectionMenu"));
                    checkData.SetReturnCode(dockingPort, ActionReturnCode.ErrorNoDirtyReset);
                }
            }
        }

        /// <summary>
        /// Check for the first run if the clause rule 6 is fulfilled.
        /// </summary>
        /// <param name="checkData">checkdata</param>
        /// <param name="dockingPortBase">docking port base</param>
        private static void CheckWWRule6(ICheckConsistencyMethodData checkData, IConfigBase dockingPortBase)
        {
            if (!GetDockingSystemSupported(dockingPortBase))
            {
                ILocationNavigator locationNavigator = GeneralUtilities.GetLocationNavigator(dockingPortBase, "LogicalNet", PortUtility.GetACCName(dockingPortBase) + "sec_PortInterconnectionHeader", string.Empty, null);
                checkData.Log(NavigationUtilities.GetInterfaceOfPort(dockingPortBase), "PnFunctionsInterfaceSubmodulesFeedback", "CC_PORT_TOOLCHANGER_RULE6", new MessageCellParameters(locationNavigator, new object[] { Utility.GetNameWithContainer(dockingPortBase) }), PortUtility.GetDetailInfoPort(dockingPortBase, "PNPortInterconnectionMenu"));
                checkData.SetReturnCode(dockingPortBase, ActionReturnCode.ErrorNoDirtyReset);
            }
        }

        private static bool CheckWWRule8(ICheckConsistencyMethodData checkData, ICoreObject port, ICoreObject dockingUnitInterface, IConfigBase interfaceSubmodule, bool hasConnectionWithTheStation, ICoreObject headDevice)
        {
            foreach (ICoreObject partnerPort in GetPartnerPorts(port))
            {
                // Only partner ports that belong to the station's own interface count. The method
                // returns true at the first such partner.
                if (NavigationUtilities.GetInterfaceOfPort(partnerPort) == interfaceSubmodule.CoreObject)
                {
                    // If so and if also the interface of the partner port is in the Docking Unit set true.
                    if (hasConnectionWithTheStation)
                    {
                        // set that this interface has a connection to a port of the interfaceSubmodule itself
                        hasConnectionWithTheStation = true;
                    }

                    // For any DockingUnit which is not the docking unit that hosts the interfaceSubmodule or which hosts the interfaceSubmodule
                    // but has connection to a normal port error no matter if the interfaceSubmodule has cyclical data
                    // otherwise for the docking unit where the interfaceSubmodule is connected with the docking station having a connection to a normal port
                    // give an information if the interfaceSubmodule has cyclical data
                    if ((dockingUnitInterface != headDevice && !ToolChangerUtility.IsDockingPortCore(partnerPort)) || (dockingUnitInterface == headDevice && hasConnectionWithTheStation))
                    {
                        IConfigBase interfacePort = interfaceSubmodule.HwcnBasicsFacade.GetConfigObject(port);
                        checkData.Log(interfacePort, "PnFunctionsInterfaceSubmodulesFeedback", "CC_PORT_TOOLCHANGER_RULE8", new MessageCellParameters(null, new object[] { Utility.GetNameWithContainer(interfaceSubmodule), ToolChangerUtility.GetPortName(interfacePort) }), PortUtility.GetDetailInfoPort(interfacePort, "PNPortInterconnectionMenu"));
                        checkData.SetReturnCode(interfacePort, ActionReturnCode.ErrorNoDirtyReset);
                    }

                    return true;
                }
            }

            return hasConnectionWithTheStation;
        }

        private static void CheckWWRule9(ICheckConsistencyMethodData checkData, ICoreObject port, IConfigBase interfaceSubmodule)
        {
            IConfigBase profinetPort = interfaceSubmodule.HwcnBasicsFacade.GetConfigObject(port);

            // Programmable-peer ports cannot be part of a tool device, so each such port in the
            // unit is reported.
            if (MachineTailorUtility.IsProgrammablePeerEnabled(profinetPort))
            {
                ILocationNavigator locationNavigator = GeneralUtilities.GetLocationNavigator(profinetPort, "LogicalNet", "AdvancedOptions", string.Empty, null);
                checkData.Log(profinetPort, "PnFunctionsInterfaceSubmodulesFeedback", "CC_PROGRAMMABLEPEER_NOT_TOOL_DEVICE", new MessageCellParameters(locationNavigator, new object[] { ToolChangerUtility.GetPortName(profinetPort) }), PortUtility.GetDetailInfoPort(profinetPort, "PNPortInterconnectionMenu"));
                checkData.SetReturnCode(profinetPort, ActionReturnCode.ErrorNoDirtyReset);
            }
        }

        /// <summary>
        /// Returns a list of partners port included on other module
        /// </summary>
        /// <param name="port">Port</param>
        /// <returns>Returns a List of IConfigBase</returns>
        internal static List<ICoreObject> GetPartnerPorts(ICoreObject port)
        {
            List<ICoreObject> result = new List<ICoreObject>();

            if (port == null)
            {
                return result;
            }

            using (var partnerPorts = port.GetLinkedObjects(DeviceItemData.PortToPorts, GetLinkedObjectsFlags.UsedInConfiguration))
            {
                if (partnerPorts == null)
                {
                    return result;
                }

                // The partners are copied before the collection is disposed, so the returned list
                // stays valid afterwards.
                foreach (ICoreObject partner in partnerPorts)
                {
                    result.Add(partner);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the number of connected ports of a module
        /// </summary>
        /// <param name="configObject">Configure object</param>
        /// <returns>Number of connected ports</returns>
        internal static int NumberOfConnectedPorts(IConfigBase configObject)
        {
            // Counts the partners of the given object itself, which is meant to be a port. Zero
            // when it has none.
            var partnerPorts = ToolChangerUtility.GetPartnerPorts(configObject.ConfigObject.CoreObject);

            if (partnerPorts != null)
            {
                return partnerPorts.Count;
            }

            return 0;
        }

        private static bool IsUnManagedSwitch(ICoreObject device)
        {
            long uiCapabilities;
            // 1052689 is the default when the attribute is absent. The device counts as an
            // unmanaged switch when bit value 16 is clear and bit value 1048576 is set.
            CoreAttributeAccess.GetAttribute<long>(device, "UICapabilities", typeof(IPersistentExpandoData).FullName, out uiCapabilities, 1052689L, true);
            if ((uiCapabilities & 16L) == 0 && (uiCapabilities & 1048576L) > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the docking unit.
        /// </summary>
        /// <param name="dockingHeadInterfaceSubmodule">docking head interface submodule</param>
        /// <param name="dockingStationInterfaceSubmodule">docking station interface submodule</param>
        /// <returns>docking unit</returns>
        private static List<IConfigBase> GetDockingUnit(IConfigBase dockingHeadInterfaceSubmodule, IConfigBase dockingStationInterfaceSubmodule)
        {
            List<IConfigBase> dockingUnit = new List<IConfigBase>();
            Queue<IConfigBase> toolChangerQueue = new Queue<IConfigBase>();
            toolChangerQueue.Enqueue(dockingHeadInterfaceSubmodule);

            while (toolChangerQueue.Count != 0)
            {
                // process interfaces
                IConfigBase interfaceToProcess = toolChangerQueue.Dequeue();
                dockingUnit.Add(interfaceToProcess);

                // add neighbour interfaces in the queue if they have not already been visited
                IConfigObjectCollection configObjectCollection = NavigationUtilities.GetConnectedInterfaces(interfaceToProcess);
                if (configObjectCollection != null)
                {
                    foreach (IConfigBase neighbourInterface in configObjectCollection)
                    {
                        // The docking station is excluded, so the unit is everything reachable
                        // from the head without passing through the station. The head is always
                        // the first element.
                        if (neighbourInterface != dockingStationInterfaceSubmodule)
                        {
                            if (!dockingUnit.Contains(neighbourInterface))
                            {
                                toolChangerQueue.Enqueue(neighbourInterface);
                            }
                        }
                    }
                }
            }

            return dockingUnit;
        }

        /// <summary>
        /// Gets the docking unit core.
        /// </summary>
        /// <param name="dockingHeadInterfaceSubmodule">docking head interface submodule</param>
        /// <param name="dockingStationInterfaceSubmodule">docking station interface submodule</param>
        /// <returns>docking unit</returns>
        private static List<ICoreObject> GetDockingUnit(ICoreObject dockingHeadInterfaceSubmodule, ICoreObject dockingStationInterfaceSubmodule)
        {
            List<ICoreObject> dockingUnit = new List<ICoreObject>();
            Queue<ICoreObject> toolChangerQueue = new Queue<ICoreObject>();
            toolChangerQueue.Enqueue(dockingHeadInterfaceSubmodule);

            while (toolChangerQueue.Count != 0)
            {
                // process interfaces
                ICoreObject interfaceToProcess = toolChangerQueue.Dequeue();
                dockingUnit.Add(interfaceToProcess);

                // Add neighbour interfaces in the queue if they have not already been visited.
                IList<ICoreObject> neighbourCoreInterfaces = NavigationUtilities.GetConnectedInterfacesCore(interfaceToProcess);
                if (neighbourCoreInterfaces != null)
                {
                    foreach (ICoreObject neighbourInterface in neighbourCoreInterfaces)
                    {
                        // Same rule as the config-object overload: the head comes first, the
                        // station is never part of the unit, and interfaces already in the unit
                        // are not enqueued again.
                        if (neighbourInterface != dockingStationInterfaceSubmodule)
                        {
                            // The unit list doubles as the visited set. An interface still waiting
                            // in the queue can be enqueued twice and then appear twice in the
                            // unit.
                            if (!dockingUnit.Contains(neighbourInterface))
                            {
                                toolChangerQueue.Enqueue(neighbourInterface);
                            }
                        }
                    }
                }
            }

            return dockingUnit;
        }
    }
}
