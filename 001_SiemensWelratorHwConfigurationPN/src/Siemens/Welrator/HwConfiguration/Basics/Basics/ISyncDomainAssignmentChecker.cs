/*
 * Checks a hardware object's sync domain assignment for repair, and tries to add a PN interface to
 * a sync domain.
 */
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SyncDomainAssignment;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    public interface ISyncDomainAssignmentChecker
    {
        ISyncDomainAssignmentCheckResult GetResult(ICoreObject objectToCheckRepair);

        bool TryAddPnInterfaceToSyncDomain(ICoreObject hwObject);
    }
}
