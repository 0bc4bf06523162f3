/*
 * Collects the connectors that should mirror an attribute of a given IO device connector in a
 * redundant setup. Two pools are searched: the connectors below the redundant partner of the
 * device's IO controller connector, and the device's own siblings. From both pools, only
 * connectors whose assigned PLC head has the same Id as the partner of the source's head are kept.
 * Partner-side matches come first in the returned list and siblings follow.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.RedundantAttributeSynchronizer.Strategies
{
    internal class SyncRedundantInterfacesStrategy : ITargetLocatorStrategy
    {
        private ISysRedSynchronizationHelper m_SysRedSynchronizationHelper { get; set; } = new SysRedSynchronizationHelper();

        public IEnumerable<IConfigObject> GetTargets(IConfigObject source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }
            ICoreObject currentIoDevice = source.ConfigObject.CoreObject;
            IEnumerable<ICoreObject> otherIoDeviceConnectors = m_SysRedSynchronizationHelper.GetOtherConnectors(currentIoDevice);
            ICoreObject currentHeadModule = m_SysRedSynchronizationHelper.GetAssignedPlcHead(currentIoDevice);
            ICoreObject redundantPartnerPlc = m_SysRedSynchronizationHelper.GetRedundantPartner(currentHeadModule);
            List<IConfigObject> targets = new List<IConfigObject>();
            // Without a partner head nothing can match, so both pools are skipped. This also
            // covers a source with no assigned head, since the helper returns null for a null
            // head.
            if (redundantPartnerPlc == null)
            {
                return targets;
            }
            // This is empty when the device's parent has no container link, the controller
            // connector has no redundant partner, or that partner has no interface submodule.
            IEnumerable<ICoreObject> redundantIoDeviceConnectors = m_SysRedSynchronizationHelper.GetAllConnectorsFromRedundantPartnerIfR1ConnectionAvailable(currentIoDevice);
            if (redundantIoDeviceConnectors.Any())
            {
                targets.AddRange(from a in redundantIoDeviceConnectors.Select((ICoreObject redundantIoDeviceConnector) => new
                    {
                        redundantIoDeviceConnector = redundantIoDeviceConnector,
                        assignedRedundantPlcHead = m_SysRedSynchronizationHelper.GetAssignedPlcHead(redundantIoDeviceConnector)
                    })
                    where a.assignedRedundantPlcHead != null && a.assignedRedundantPlcHead.Id == redundantPartnerPlc.Id
                    select a.redundantIoDeviceConnector.GetConfigObject());
            }
            // The same Id filter is applied to the siblings; entries without an assigned head are
            // dropped before their Id is read.
            targets.AddRange(from a in otherIoDeviceConnectors.Select((ICoreObject connector) => new
                {
                    connector = connector,
                    assignedRedundantPlcHead = m_SysRedSynchronizationHelper.GetAssignedPlcHead(connector)
                })
                where a.assignedRedundantPlcHead != null && redundantPartnerPlc.Id == a.assignedRedundantPlcHead.Id
                select a.connector.GetConfigObject());
            return targets;
        }
    }
}
