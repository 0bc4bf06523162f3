using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using System;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    public interface ISyncDomainAssignmentChecker
    {
        ISyncDomainAssignmentCheckResult GetResult(ICoreObject objectToCheckRepair);

        bool TryAddPnInterfaceToSyncDomain(ICoreObject hwObject);
    }
}
