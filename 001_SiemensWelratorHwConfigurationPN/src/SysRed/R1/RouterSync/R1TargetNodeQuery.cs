/*
 * Finds the nodes on the redundant partner of a node's interface, but only when that interface
 * runs at redundancy level R1. Three injected helpers work in sequence: the navigator finds the
 * partner interface, the validator reports the level, and the node-carrier query supplies the
 * partner's nodes. Each missing step yields null rather than an empty sequence, and callers treat
 * null as nothing to do.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Networks.Ethernet;
using Siemens.Welrator.HwConfiguration.PNFunctions.SystemRedundancy;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.R1.RouterSync
{
    internal class R1TargetNodeQuery : IR1TargetNodeQuery
    {
        private readonly IRedundantNavigator m_Navigator;
        private readonly ISystemRedundancyLevelValidator m_Detector;
        private readonly INodeCarrierIEQuery m_NodeCarrierFactory;

        internal R1TargetNodeQuery(IRedundantNavigator navigator, ISystemRedundancyLevelValidator detector, INodeCarrierIEQuery nodeCarrierIEQuery)
        {
            m_Navigator = navigator ?? throw new ArgumentNullException(nameof(navigator));
            m_Detector  = detector ?? throw new ArgumentNullException(nameof(detector));
            m_NodeCarrierFactory = nodeCarrierIEQuery ?? throw new ArgumentNullException(nameof(nodeCarrierIEQuery));
        }

        public IEnumerable<INodeIE> QueryR1TargetNodes(INodeIE source)
        {
            if (source == null)
            {
                throw new ArgumentNullException(nameof(source));
            }

            var iface = source.GetNetworkInterface();
            if (iface == null)
            {
                return null;
            }

            var partnerInterface = m_Navigator.GetRedundantPartnerInterface(iface);
            if (partnerInterface == null)
            {
                return null;
            }

            // The level is read from the source interface, not the partner. Because this test
            // comes after the partner lookup, an interface with no partner returns null whatever
            // its level.
            if (m_Detector.GetRedundancyLevel(iface) != RedundancyLevel.R1)
            {
                return null;
            }

            // This can throw InvalidOperationException when the partner interface has no node
            // carrier.
            return m_NodeCarrierFactory.GetNodeCarrier(partnerInterface).GetNodes();
        }
    }
}
