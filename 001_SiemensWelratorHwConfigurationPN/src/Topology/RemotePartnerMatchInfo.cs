/*
 * Describes how one online remote partner compares with an offline partner port, and turns the
 * differences into named property results. The offline port, online data and flags are fixed at
 * construction. PropertyMatchInfo and AreDevicesMatching redo the device comparison on every read
 * by following the offline port's interface link. The auto-assigned flag makes port and
 * device-name differences errors; otherwise they are warnings.
 */
using Siemens.Welrator.HwConfiguration.Application.UserInterface.Basics.TopologicalDetection;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.Hwcn.BusinessLogic.Utilities;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Topology
{
    public sealed class RemotePartnerMatchInfo : IRemotePartnerMatchInfo
    {
        private readonly ILeanConfigObject m_OfflinePartnerPort;
        private readonly IOnlineRemotePartnerData m_RemotePartnerData;
        private readonly bool m_PartnerPortNotMatching;
        private readonly bool m_IsAutoAssigned;

        /// <summary>
        /// Chains to the three-argument constructor first, then sets the mismatch flag; readonly
        /// fields may still be assigned in a constructor body.
        /// </summary>
        public RemotePartnerMatchInfo(ILeanConfigObject offlinePartnerPort, IOnlineRemotePartnerData onlineRemotePartnerData, bool partnerPortNotMatching, bool isAutoAssigned = true)
            :this(offlinePartnerPort,onlineRemotePartnerData,isAutoAssigned)
        {
            m_PartnerPortNotMatching = partnerPortNotMatching;
        }

        /// <summary>
        /// Used on its own, this leaves the port-mismatch flag false, so ArePortsMatching reports
        /// true.
        /// </summary>
        public RemotePartnerMatchInfo(ILeanConfigObject offlinePartnerPort, IOnlineRemotePartnerData onlineRemotePartnerData, bool isAutoAssigned = true)
        {
            m_OfflinePartnerPort = offlinePartnerPort;
            m_RemotePartnerData = onlineRemotePartnerData;
            m_IsAutoAssigned = isAutoAssigned;
        }

        public IOnlineRemotePartnerData OnlineRemotePartnerData
        {
            get { return m_RemotePartnerData; }
        }

        public ILeanConfigObject OfflinePartnerPort
        {
            get { return m_OfflinePartnerPort; }
        }

        public IEnumerable<IPropertyMatchInfo> PropertyMatchInfo
        {
            get
            {
                List<IPropertyMatchInfo> propertyList = new List<IPropertyMatchInfo>();

                if(m_PartnerPortNotMatching)
                {
                    // For example, with the flag set an auto-assigned pairing yields a
                    // partner-port Error, while a manual assignment yields only a Warning for the
                    // same difference.
                    propertyList.Add(m_IsAutoAssigned ? new PropertyMatchInfo("TopoTable_OnlineObject_PartnerPort", Siemens.Automation.Basics.DataBinding.ErrorState.Error) : new PropertyMatchInfo("TopoTable_OnlineObject_PartnerPort", Siemens.Automation.Basics.DataBinding.ErrorState.Warning));
                }

                // The device and IP checks need both sides; if either is null, only the
                // partner-port entry, if any, is returned.
                if (m_OfflinePartnerPort != null && m_RemotePartnerData != null)
                {
                    ILeanConfigObject partnerDevice = m_OfflinePartnerPort.LinkAccess.GetLinkedObject((int)DeviceItemData.Interface) as ILeanConfigObject;

                    if (!TopologyCompareService.OnlineOfflineDeviceMatch(m_RemotePartnerData, partnerDevice))
                    {
                        propertyList.Add(m_IsAutoAssigned ? new PropertyMatchInfo("TopoTable_OnlineObject_PartnerDeviceName", Siemens.Automation.Basics.DataBinding.ErrorState.Error) : new PropertyMatchInfo("TopoTable_OnlineObject_PartnerDeviceName", Siemens.Automation.Basics.DataBinding.ErrorState.Warning));
                    }

                    // Returning here skips only the IP check; entries already added stay in the
                    // list.
                    if (TopologyCompareService.IsIpSuiteSetViaOtherPath(partnerDevice))
                    {
                        // Ip suite of partner is handed thru another path
                        return propertyList;
                    }

                    if (!TopologyCompareService.HaveSameIpAddress(m_RemotePartnerData.DeviceIPAddress, partnerDevice))
                    {
                        // An IP difference is always a Warning, whatever the auto-assigned flag.
                        propertyList.Add(new PropertyMatchInfo("TopoTable_OnlineObject_PartnerIPAddress", Siemens.Automation.Basics.DataBinding.ErrorState.Warning));
                    }
                }

                return propertyList;
            }
        }

        public bool ArePortsMatching
        {
            get
            {
                return !m_PartnerPortNotMatching;
            }
        }

        public bool AreDevicesMatching
        {
            get
            {
                // Uses the same device comparison as PropertyMatchInfo; port number and IP address
                // play no part here.
                ILeanConfigObject partnerDevice = m_OfflinePartnerPort.LinkAccess.GetLinkedObject((int)DeviceItemData.Interface) as ILeanConfigObject;
                return TopologyCompareService.OnlineOfflineDeviceMatch(m_RemotePartnerData, partnerDevice);
            }
        }

        public bool IsAutoAssigned
        {
            get { return m_IsAutoAssigned; }
        }
    }
}
