/*
 * Compares one configured offline device item with the online device data paired with it, and
 * reports where the two differ. PropertyMatchInfo checks order number, type and IP address.
 * PortMatchInfo pairs each offline port module with an online port, looked up by port number and,
 * when needed, by module position. The boolean properties reduce these checks to pass or fail
 * answers. The auto-assigned flag fixed at construction decides whether some mismatches count as
 * warnings or as errors, and every result is recomputed from the stored objects on each read.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.HwConfiguration.Application.UserInterface.Basics.TopologicalDetection;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using IConfigObjectCollection = Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigObjectCollection;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Topology
{
    /// <summary>
    /// Implementation of the IDeviceMatchInfo interface
    /// </summary>
    public class DeviceMatchInfo : IDeviceMatchInfo
    {
        /// <summary>
        /// Offline side of the pair; its order number, type id, IP settings and port modules are
        /// the reference values.
        /// </summary>
        private readonly ILeanConfigObject m_OfflineDeviceItem;
        /// <summary>
        /// Online side of the pair; it may be null, which the port helpers and
        /// AreDevicePropertiesMatching treat as "no match".
        /// </summary>
        private readonly IOnlineDeviceData m_OnlineDeviceData;

        /// <summary>
        /// True when the pairing was made automatically; this softens some mismatches from Error to
        /// Warning and is passed on to every PortMatchInfo.
        /// </summary>
        private readonly bool m_IsAutoAssigned;

        /// <summary>
        /// DeviceMatchInfo constructor
        /// </summary>
        /// <param name="offlineDeviceItem">One dimensional PnDeviceItem</param>
        /// <param name="onlineDeviceData">One dimentional onlineDeviceData</param>
        /// <param name="isAutoAssigned">One dimentional bool</param>
        public DeviceMatchInfo(ILeanConfigObject offlineDeviceItem,
            IOnlineDeviceData onlineDeviceData, bool isAutoAssigned = true)
        {
            // No argument is checked here, but PropertyMatchInfo reads the online data directly
            // for any non-passive device, so it must be non-null there.
            m_OfflineDeviceItem = offlineDeviceItem;
            m_OnlineDeviceData = onlineDeviceData;
            m_IsAutoAssigned = isAutoAssigned;
        }

        /// <summary>
        /// Corresponding online device
        /// </summary>
        /// <value>Property returns OnlineDeviceData</value>
        public IOnlineDeviceData OnlineDeviceData
        {
            get { return m_OnlineDeviceData; }
        }

        /// <summary>
        /// Corresponding offline device
        /// </summary>
        /// <value>Property returns OfflineDeviceItem</value>
        public ILeanConfigObject OfflineDeviceItem
        {
            get { return m_OfflineDeviceItem; }
        }

        /// <summary>
        /// Information for all matching device properties
        /// </summary>
        /// <value>Property returns PropertyMatchInfo</value>
        public IEnumerable<IPropertyMatchInfo> PropertyMatchInfo
        {
            get 
            {
                // A new list is built on every read, and entries are added only in mismatch
                // branches, so an empty list means no difference was found.
                IList<IPropertyMatchInfo> returnValue = new List<IPropertyMatchInfo>();

                string mlfb = TopologyCompareService.GetMlfbForInterface(m_OfflineDeviceItem);

                // Passive devices skip every check and yield an empty list.
                if (!TopologyCompareService.IsPassiveDevice(mlfb, TopologyCompareService.GetTypeId(m_OfflineDeviceItem)))
                {
                    bool doOrderNumbersMatch = TopologyCompareService.DoOrderNumbersMatch(mlfb, m_OnlineDeviceData.Mlfb, false);
                    if (!doOrderNumbersMatch)
                    {
                        // An order number mismatch is only a Warning for an auto-assigned pairing
                        // and an Error for a manual one.
                        returnValue.Add(m_IsAutoAssigned
                            ? new PropertyMatchInfo("TopoTable_OnlineObject_OrderNumber", Automation.Basics.DataBinding.ErrorState.Warning)
                            : new PropertyMatchInfo("TopoTable_OnlineObject_OrderNumber", Automation.Basics.DataBinding.ErrorState.Error));
                    }
                    
                    if (!string.Equals(TopologyCompareService.GetTypeIdAsString(m_OfflineDeviceItem), m_OnlineDeviceData.Type, System.StringComparison.OrdinalIgnoreCase))
                    {
                        // A type mismatch is a Warning only when all three conditions hold: the
                        // pairing is auto-assigned, the order numbers also differ, and the online
                        // type is not the literal "0x00000000". For example, a manual pairing with
                        // any differing type gives an Error, and an auto-assigned pairing with
                        // matching order numbers but differing types also gives an Error.
                        if (m_IsAutoAssigned && !doOrderNumbersMatch && !string.Equals(m_OnlineDeviceData.Type, "0x00000000", System.StringComparison.OrdinalIgnoreCase))
                        {
                            returnValue.Add(new PropertyMatchInfo("TopoTable_OnlineObject_Type", Automation.Basics.DataBinding.ErrorState.Warning));
                        }
                        else
                        {
                            returnValue.Add(new PropertyMatchInfo("TopoTable_OnlineObject_Type", Automation.Basics.DataBinding.ErrorState.Error));
                        }
                    }

                    // if IpSuite is set via other interface we check only the MlfB 
                    // and the type because Ip address is not stored in offline interface.  
                    if (TopologyCompareService.IsIpSuiteSetViaOtherPath(m_OfflineDeviceItem))
                    {
                        // Returning here leaves out only the IP check; any order number or type
                        // entries already added are kept.
                        return returnValue;
                    }

                    // An IP mismatch is always an Error, whatever the assignment mode.
                    if (!TopologyCompareService.HaveSameIpAddress(m_OnlineDeviceData.IPAddress, m_OfflineDeviceItem))
                    {
                        returnValue.Add(new PropertyMatchInfo("TopoTable_OnlineObject_IPAddress", Automation.Basics.DataBinding.ErrorState.Error));
                    }
                }
                
                return returnValue;
            }
        }

        /// <summary>
        /// Information for all matching ports in a device
        /// </summary>
        /// <value>Property returns PortItemMatchInfo</value>
        public IEnumerable<IPortMatchInfo> PortMatchInfo
        {
            get 
            {
                List<IPortMatchInfo> returnValue = new List<IPortMatchInfo>();
                
                // Yields one entry per offline port module, in the collection's order, even when
                // no online port is found for it.
                IConfigObjectCollection offlinePorts = NavigationUtilities.GetPortModules(m_OfflineDeviceItem);
                // The module-number decision is made once for the whole device so that every port
                // is looked up the same way.
                bool hasToConsiderModuleNumbers = this.ShouldConsiderModuleNumbers(offlinePorts);

                foreach (ILeanConfigObject offlinePort in offlinePorts)
                {
                    IOnlinePortData onlinePort = this.GetAssociatedOnlinePort(offlinePort, hasToConsiderModuleNumbers);
                    // The online port may be null here when no online counterpart exists or the
                    // online device is missing.
                    returnValue.Add(new PortMatchInfo(offlinePort, onlinePort, m_IsAutoAssigned));
                }
                return returnValue;
            }
        }

        /// <summary>
        /// Are device properties matching
        /// </summary>
        /// <value>Property returns AreDevicePropertiesMatching</value>
        public bool AreDevicePropertiesMatching
        {
            get 
            {
                // The null check comes before PropertyMatchInfo is enumerated, because that getter
                // reads the online order number and type.
                if (m_OnlineDeviceData == null)
                {
                    return false;
                }

                // Stops at the first entry whose IsEqual is false; an empty list gives true.
                foreach (IPropertyMatchInfo deviceProperty in this.PropertyMatchInfo)
                {
                    if (!deviceProperty.IsEqual)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary> 
        /// Are ports matching
        /// </summary>
        /// <value>Property returns ArePortsMatching</value>
        public bool ArePortsMatching
        {
            get 
            {
                string mlfb = TopologyCompareService.GetMlfbForInterface(m_OfflineDeviceItem);
                int typeId = TopologyCompareService.GetTypeId(m_OfflineDeviceItem);

                // A passive device passes without any port check unless the online side reports
                // ports. In that case, or for any active device, the port counts must agree and
                // each offline port must resolve to an online port.
                if (!TopologyCompareService.IsPassiveDevice(mlfb, typeId) || GetOnlinePortsCount() > 0)
                {
                    IConfigObjectCollection offlinePorts = NavigationUtilities.GetPortModules(m_OfflineDeviceItem);
                    // For example, two offline ports against online modules with one and two ports
                    // gives 3 against 2, so the result is false before any lookup is made.
                    if (GetOnlinePortsCount() != offlinePorts.Count)
                    {
                        return false;
                    }
                    
                    bool hasToConsiderModuleNumbers = this.ShouldConsiderModuleNumbers(offlinePorts);

                    // Equal counts alone are not enough; each offline port must also map to some
                    // online port by number.
                    foreach (ILeanConfigObject offlinePort in offlinePorts)
                    {
                        // if false then check If Offline port model is assigned to online port.
                        if (this.GetAssociatedOnlinePort(offlinePort, hasToConsiderModuleNumbers) == null)
                        {
                            return false;
                        }
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Are device names matching
        /// </summary>
        /// <value>Property returns AreDevicesMatching</value>
        public bool AreDevicesMatching
        {
            get 
            {
                // Name matching is left wholly to the compare service, with both sides passed as
                // stored, including a null online device.
                return TopologyCompareService.OnlineOfflineDeviceMatch(m_OnlineDeviceData, m_OfflineDeviceItem);
            }
        }

        /// <summary>
        /// Are device matching info autoassigned
        /// </summary>
        /// <value>Property returns IsAutoAssigned</value>
        public bool IsAutoAssigned
        {
            get { return m_IsAutoAssigned; }
        }

        // Returns the number of ports which belong to the online device
        private int GetOnlinePortsCount()
        {
            if (m_OnlineDeviceData == null)
            {
                return 0;
            }
            int retValue = 0;
            // Sums the ports over all online modules; with no modules the count is zero.
            foreach (IOnlineModuleData onlineModule in m_OnlineDeviceData.Modules)
            {
                retValue = retValue + onlineModule.Ports.Count();
            }

            return retValue;
        }

        // Determines if the module number has to be checked or if it is sufficient just to check
        // the port number inside a module
        private bool ShouldConsiderModuleNumbers(IConfigObjectCollection offlinePorts)
        {
            if (m_OnlineDeviceData == null)
            {
                return false;
            }

            // there exist ports in different modules
            foreach (ILeanConfigObject port in offlinePorts)
            {
                // A port whose container is not the offline device item itself sits in a separate
                // module, so port numbers may repeat across modules and the module position is
                // needed to tell them apart.
                ILeanConfigObject module = port.LinkAccess.GetLinkedObject((int)Siemens.Automation.DomainModel.DeviceItemData.Container) as ILeanConfigObject;
                if (module != null && module.ConfigObject.CoreObject.Id != m_OfflineDeviceItem.CoreObject.Id)
                {
                    return true;
                }
            }

            // the online device has more than one module
            if (m_OnlineDeviceData.Modules.Count() > 1)
            {
                // Several online modules also make module positions necessary, even if every
                // offline port is directly under the device item.
                return true;
            }

            return false;
        }

        // Gets the matching online port for an offline port
        private IOnlinePortData GetAssociatedOnlinePort(ILeanConfigObject offlinePort, bool considerModuleNumbers)
        {
            if (offlinePort == null)
            {
                throw new System.ArgumentNullException("offlinePort");
            }

            if (m_OnlineDeviceData == null)
            {
                return null;
            }

            // Stays 0 when module numbers are not considered or no offline module is found; it
            // becomes -1 when the module lacks a PositionNumber attribute.
            int modulePositionNumber = 0;

            if (considerModuleNumbers)
            {
                // we take container of the offlinePort passed in
                ILeanConfigObject offlineModule = offlinePort.LinkAccess.GetLinkedObject((int)Siemens.Automation.DomainModel.DeviceItemData.Container) as ILeanConfigObject;

                // When the port hangs directly under the device item, that item is not a module,
                // so its own container is used as the module whose position is compared.
                if (offlineModule != null && offlineModule.ConfigObject.CoreObject.Id == m_OfflineDeviceItem.CoreObject.Id)
                {
                    offlineModule = m_OfflineDeviceItem.LinkAccess.GetLinkedObject((int)Siemens.Automation.DomainModel.DeviceItemData.Container) as ILeanConfigObject;
                }

                if (offlineModule != null)
                {
                    modulePositionNumber = offlineModule.GetAttributeLean<int>("PositionNumber", new AttributeAccessCode(), -1);
                }
            }

            IEnumerable<IOnlineModuleData> onlineModules = m_OnlineDeviceData.Modules;
            IOnlinePortData result;
            
            // first try with the port number inside the module
            TopologyCompareService.TryGetMatchingOnlinePort(
                TopologyCompareService.GetPortNumberInModule(offlinePort),
                modulePositionNumber,
                considerModuleNumbers,
                onlineModules,
                out result);
                
            // The fallback runs only if the in-module port number found nothing; it reuses the
            // same module position and module-number flag.
            if (result == null)
            {
                // fallback - try with PnPortNumber attribute
                TopologyCompareService.TryGetMatchingOnlinePort(
                    offlinePort.AttributeAccess.GetAnyAttribute<int>("PnPortNumber", new AttributeAccessCode(), -1),
                    modulePositionNumber,
                    considerModuleNumbers,
                    onlineModules,
                    out result);
            }

            // Null when neither lookup found a matching online port.
            return result;
        }
    }
}
