using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices.ReleaseManagement;
using Siemens.Welrator.HwConfiguration.FHwcn.IxrorioNeo;

namespace Siemens.Welrator.Safety.Tia.IxrorioNeo
{
    internal class IxrorioNeoEnvironment : IIxrorioNeoEnvironment
    {
        internal IxrorioNeoEnvironment()
        {
        }

        public bool IsActive(IWorkingContext workingContext)
        {
            // Without a working context the environment counts as inactive.
            if (workingContext == null)
            {
                return false;
            }

            var packageContainerService = workingContext.DlcManager.Load(PackageContainerService) as IPackageContainerService;
            // Active only if the service loads and the project has the given package container.
            return packageContainerService != null && packageContainerService.PackageContainerExists(IxrorioNeoPackageId);
        }

        // Since we do not have a reference to the class IxrorioNeoIds, we copy them in copy in our module.
        // We still do not have a refence to IxrorioNeoIds to avoid a Circular reference exception
        // when resolving modules.
        private const string IxrorioNeoPackageId = "Siemens.Simatic.DcsPlus.Es.Base";
        private const string PackageContainerService = "Siemens.Automation.CommonServices.ReleaseManagement.PackageContainerService";
    }
}
