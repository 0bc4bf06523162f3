// Stands in for the host framework's service pack compatibility service (the DLC
// Siemens.Automation.CommonServices.ReleaseManagement.ServicePackProjectCompatibilityService): a service pack's feature set
// is enabled where the open project is compatible with its version, as the release management service (its stand-in in
// stubs/) keeps it; the start upgrades no project, so the project's version does not change.
using System;
using Siemens.Automation.Basics;
using Start.Entries;

namespace Siemens.Automation.CommonServices.ReleaseManagement
{
    [DlcServiceId("Siemens.Automation.CommonServices.ReleaseManagement.ServicePackProjectCompatibilityService")]
    public sealed class ServicePackProjectCompatibilityService : ServiceDlc, IProjectCompatibilityForServicePack, IProjectCompatibilityServiceEvents
    {
        public bool TryEnableServicePackFeatureSet(Version servicePackVersion)
        {
            var releaseManagement = (IReleaseManagementService)WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.ReleaseManagement.ReleaseManagementService");
            return servicePackVersion != null && releaseManagement.ProjectCompatibilityVersion >= servicePackVersion;
        }

        public event EventHandler<ProjectVersionChangedEventArgs> ProjectVersionChanged
        {
            add { }
            remove { }
        }
    }
}
