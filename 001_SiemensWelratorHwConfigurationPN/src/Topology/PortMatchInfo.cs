/*
 * Pairs a configured (offline) port with the port data detected online, and on request builds one
 * remote-partner match record per online partner of that port. Nothing is cached: each read of
 * RemotePartnerMatchInfo re-reads the offline port's partner links and its multiple-connection
 * attribute. It then calls TryGetMatchingOfflineRemotePartner to find an offline partner whose
 * device and port number agree with the online partner. The auto-assigned flag given at
 * construction is copied into every record, where it chooses between error and warning severity.
 */
using Siemens.Automation.Opns.ObjectModel.UnitModel;
using Siemens.Welrator.HwConfiguration.Application.UserInterface.Basics.TopologicalDetection;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.Hwcn.BusinessLogic.Utilities;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Topology
{
    public class PortMatchInfo : IPortMatchInfo
    {
        private ILeanConfigObject m_OfflinePort;
        private IOnlinePortData m_OnlinePortData;
        /// <summary>
        /// Defaults to true in the constructor and is passed on to each RemotePartnerMatchInfo
        /// created here.
        /// </summary>
        private bool m_IsAutoAssigned;

        public PortMatchInfo(ILeanConfigObject offlinePort, IOnlinePortData onlinePortData, bool isAutoAssigned = true)
        {
            m_OfflinePort = offlinePort;
            m_OnlinePortData = onlinePortData;
            m_IsAutoAssigned = isAutoAssigned;
        }

        public IOnlinePortData OnlinePortData
        {
            get { return m_OnlinePortData; }
        }

        public ILeanConfigObject OfflinePort
        {
            get { return m_OfflinePort; }
        }

        public IEnumerable<IPropertyMatchInfo> PropertyMatchInfo
        {
            // No port-level property comparison is done here: each read returns a new, empty list.
            get { return new List<IPropertyMatchInfo>(); }
        }

        public IEnumerable<IRemotePartnerMatchInfo> RemotePartnerMatchInfo
        {
            get
            {
                // Without online data there is nothing to pair, so callers get null rather than an
                // empty list.
                if (m_OnlinePortData == null)
                {
                    return null;
                }

                List<IRemotePartnerMatchInfo> remotePartnerMatchInfoList = new List<IRemotePartnerMatchInfo>();

                var modelParam = (int)DeviceItemData.PortToPorts;
                IConfigObjectCollection offlinePartners = m_OfflinePort.LinkAccess.GetLinkedObjects(modelParam) as IConfigObjectCollection;
                bool isMultiPortEnabled =m_OfflinePort.GetAttributeLean<bool>("PnIsMultipleConnectionEnabled", new AttributeAccessCode(), false);
                // The shortcut is taken only for a strict one-to-one link: exactly one offline
                // partner, exactly one online partner, and multiple connections not enabled. For
                // example, two online partners, or the attribute reading true (it defaults to
                // false), sends control to the loop below.
                if (offlinePartners.Count == 1 && m_OnlinePortData.RemotePartners.Count() == 1 && isMultiPortEnabled == false)
                {
                    ILeanConfigObject offlineRemotePartnerPort;
                    // The lookup result only sets the port-mismatch flag; the record always points
                    // at the single linked offline partner.
                    TryGetMatchingOfflineRemotePartner(m_OnlinePortData.RemotePartners.First(), offlinePartners, out offlineRemotePartnerPort);

                    // Special case: In case of a single remote partner, just use the known link to not miss a possible naming difference 
                    // or some other technical diffrence. 
                    remotePartnerMatchInfoList.Add(new RemotePartnerMatchInfo(offlinePartners[0] as ILeanConfigObject,
                        m_OnlinePortData.RemotePartners.First(), offlineRemotePartnerPort == null, m_IsAutoAssigned));
                }
                else
                {
                    foreach (IOnlineRemotePartnerData partnerData in m_OnlinePortData.RemotePartners)
                    {
                        ILeanConfigObject offlineRemotePartnerPort;
                        TryGetMatchingOfflineRemotePartner(partnerData, offlinePartners, out offlineRemotePartnerPort);
                        // If no offline partner matches but some exist, the first one is reported
                        // with the mismatch flag set. If the port has no offline partners at all,
                        // the record gets a null offline port and no mismatch flag.
                        if (offlineRemotePartnerPort == null && offlinePartners.Count > 0)
                        {
                            remotePartnerMatchInfoList.Add(new RemotePartnerMatchInfo(offlinePartners[0] as ILeanConfigObject, partnerData, true, m_IsAutoAssigned));
                        }
                        else
                        {
                            remotePartnerMatchInfoList.Add(new RemotePartnerMatchInfo(offlineRemotePartnerPort, partnerData, m_IsAutoAssigned));
                        }
                    }
                }
                return remotePartnerMatchInfoList;
            }
        }

        public bool IsAutoAssigned
        {
            get { return m_IsAutoAssigned; }
        }

        /// <summary>
        /// Finds the matching remote partner in the PartnerPorts List, ie online and offline Device Name and Port match
        /// </summary>
        /// <param name="onlineRemotePartner"></param>
        /// <param name="partnerPorts"></param>
        /// <param name="offlineRemotePartnerPort"></param>
        private void TryGetMatchingOfflineRemotePartner(IOnlineRemotePartnerData onlineRemotePartner, IConfigObjectCollection partnerPorts, out ILeanConfigObject offlineRemotePartnerPort)
        {
            // iterate thru the online RemotePrtnerPorts(PortB values) and  compare Offline port's Device and the  PortNumber's
            offlineRemotePartnerPort = null;
            // Every partner is checked and the loop never stops early, so if several qualify the
            // last one is returned; null means none did.
            foreach (ILeanConfigObject partnerPort in partnerPorts)
            {
                ILeanConfigObject partnerDevice = partnerPort.LinkAccess.GetLinkedObject((int)DeviceItemData.Interface) as ILeanConfigObject;
                if (TopologyCompareService.OnlineOfflineDeviceMatch(onlineRemotePartner, partnerDevice))
                {
                    AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
                    int offlinePortNo = partnerPort.AttributeAccess.GetAnyAttribute<int>("PnPortNumber", attributeAccessCode);
                    // A partner whose PnPortNumber cannot be read is skipped, so a failed
                    // attribute read never counts as a match, whatever value it returned.
                    if (attributeAccessCode.IsOkay && offlinePortNo == onlineRemotePartner.PortNumberInModule)
                    {
                        offlineRemotePartnerPort = partnerPort;
                    }
                }
            }
        }
    }
}
