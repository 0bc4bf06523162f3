using Siemens.Automation.CommonServices.ReleaseManagement;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Tia.ReleaseManagement.ControllerFactory
{
    /// <summary>
    /// The creator of the Safety package container of its release; only the container name is specific here (the
    /// option id of F_Strings.CommonConstants), both services go unchanged to the base.
    /// </summary>
    internal class PackageContainerV19Creator : PackageContainerCreatorBase
    {
        public PackageContainerV19Creator(IPackageContainerSupport packageContainerSupport, IPackageContainerService packageContainerService) : base(packageContainerSupport, packageContainerService)
        {
        }

        protected override string GetNameOfPackageContainer()
        {
            return F_Strings.CommonConstants.FailsafePackageContainerOptionV19;
        }
    }
}
