/*
 * Finds the IO device connectors that should receive an attribute copied from a given connector:
 * those under the same parent whose assigned PLC head is the redundant partner of the source's own
 * PLC head. The source's head and its partner are resolved through the synchronization helper. If
 * there is no partner, or no assigned head at all, an empty list comes back. Heads are matched by
 * Id, not by reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.RedundantAttributeSynchronizer.Strategies
{
    internal class SyncRedundantConnectorsStrategy : ITargetLocatorStrategy
    {
        private ISysRedSynchronizationHelper m_SysRedSynchronizationHelper { get; set; } = new SysRedSynchronizationHelper();

        public IEnumerable<IConfigObject> GetTargets(IConfigObject source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }
            ICoreObject currentIoDevice = source.ConfigObject.CoreObject;
            // Deferred query: the siblings are only enumerated when the filter below runs, and the
            // source itself is excluded by reference.
            IEnumerable<ICoreObject> otherIoDevices = from a in NavigationUtilities.GetIODevices(currentIoDevice.GetParent())
                where a != currentIoDevice
                select a;
            ICoreObject currentHeadModule = m_SysRedSynchronizationHelper.GetAssignedPlcHead(currentIoDevice);
            ICoreObject redundantPartnerPlc = m_SysRedSynchronizationHelper.GetRedundantPartner(currentHeadModule);
            List<IConfigObject> targets = new List<IConfigObject>();
            if (redundantPartnerPlc == null)
            {
                return targets;
            }
            // Siblings with no assigned head are dropped before the Id comparison, which would
            // otherwise dereference null.
            targets.AddRange(from a in otherIoDevices.Select((ICoreObject connector) => new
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
