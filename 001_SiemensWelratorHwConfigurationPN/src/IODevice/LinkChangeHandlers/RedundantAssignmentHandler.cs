/*
 * Keeps selected attributes of IO device connectors in step, through a sync helper, as
 * HeadModuleToMastersystem links are created and deleted. When a link is created, the first
 * connection resets the other connectors. Later connections sync the listed attributes between the
 * new connector and each other connector whose PLC head has this connector's PLC head as its
 * redundant partner. When a link is deleted and no connection remains, each other connector is
 * synced with this one; otherwise this connector is reset. Events from undo or during a running
 * update are ignored.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.RedundantAttributeSynchronizer;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.LinkChangeHandlers
{
    internal class RedundantAssignmentHandler
    {
        private readonly ISysRedSynchronizationHelper m_SyncHelper;
        /// <summary>
        /// Names of the attributes passed to every SyncAttributes call; the caller's list is held
        /// by reference.
        /// </summary>
        private readonly List<string> m_AttributesToBeSynched;

        public RedundantAssignmentHandler(ISysRedSynchronizationHelper sysRedSynchronizationHelper, List<string> attributeToBeSynched)
        {
            m_SyncHelper = sysRedSynchronizationHelper ?? throw new ArgumentNullException(nameof(sysRedSynchronizationHelper));
            m_AttributesToBeSynched = attributeToBeSynched ?? throw new ArgumentNullException(nameof(attributeToBeSynched));
        }

        public void OnLinkCreated(ILinkChangedEvent linkCreated)
        {
            if (linkCreated == null)
            {
                throw new ArgumentNullException(nameof(linkCreated));
            }

            LinkCreated(linkCreated);
        }

        public void OnLinkDeleted(ILinkChangedEvent linkDeleted)
        {
            if (linkDeleted == null)
            {
                throw new ArgumentNullException(nameof(linkDeleted));
            }

            LinkDeleted(linkDeleted);
        }

        private void LinkCreated(ILinkChangedEvent linkCreated)
        {
            if (linkCreated.Relation.Id != Welrator.HwConfiguration.Model.DeviceItemData.HeadModuleToMastersystem)
            {
                return;
            }

            // Update-running is tested with HasFlag, so it suppresses handling regardless of any
            // other state flags.
            bool engineeringSystemStateIncludingUpdate = linkCreated.ConfigObject.HwcnBasicsFacade.EngineeringSystemState.HasFlag(Basics.Basics.EngineeringSystemStates.EssUpdateRunning);

            if (linkCreated.CreatedDuringUndo || engineeringSystemStateIncludingUpdate)
            {
                return;
            }

            var coreObject = linkCreated.ConfigObject.CoreObject;

            if (coreObject == null)
            {
                return;
            }

            List<ICoreObject> otherConnectors = m_SyncHelper.GetOtherConnectors(coreObject);
            var connectionCount = m_SyncHelper.GetConnectionCount(coreObject);

            // first connection
            if (connectionCount == 1)
            {
                foreach (ICoreObject connectorToDeviceRed in otherConnectors)
                {
                    m_SyncHelper.ResetAttributes(connectorToDeviceRed);
                }

                return;
            }

            // following connection

            ICoreObject plcHead = m_SyncHelper.GetAssignedPlcHead(coreObject);

            // Syncs only when both heads are known and the other head's partner has this head's
            // id; for example, if head A's partner is B and this connector belongs to B, the
            // connector under A is synced with this one.
            foreach (var otherConnector in otherConnectors)
            {
                ICoreObject otherPlcHead = m_SyncHelper.GetAssignedPlcHead(otherConnector);
                ICoreObject assignedRedundantPartner = m_SyncHelper.GetRedundantPartner(otherPlcHead);
                if (assignedRedundantPartner != null && plcHead != null && plcHead.Id == assignedRedundantPartner.Id)
                {
                    m_SyncHelper.SyncAttributes(coreObject, otherConnector, m_AttributesToBeSynched);
                }
            }
        }

        private void LinkDeleted(ILinkChangedEvent linkDeleted)
        {
            if (linkDeleted.Relation.Id != Welrator.HwConfiguration.Model.DeviceItemData.HeadModuleToMastersystem)
            {
                return;
            }

            bool engineeringSystemStateIncludingUpdate = linkDeleted.ConfigObject.HwcnBasicsFacade.EngineeringSystemState.HasFlag(Basics.Basics.EngineeringSystemStates.EssUpdateRunning);

            if (linkDeleted.CreatedDuringUndo || engineeringSystemStateIncludingUpdate)
            {
                return;
            }

            var coreObject = linkDeleted.ConfigObject.CoreObject;

            if (coreObject == null)
            {
                return;
            }

            var connectionCount = m_SyncHelper.GetConnectionCount(coreObject);

            // Zero remaining connections: each other connector is synced with this one; any other
            // count resets this connector instead.
            if (connectionCount == 0)
            {
                foreach (var connectorToDeviceRed in m_SyncHelper.GetOtherConnectors(coreObject))
                {
                    m_SyncHelper.SyncAttributes(connectorToDeviceRed, coreObject, m_AttributesToBeSynched);
                }

                return;
            }

            m_SyncHelper.ResetAttributes(coreObject);
        }
    }
}
