/*
 * Subclasses PackageContainerCreatorBase, handing both services unchanged to the base constructor
 * and overriding only the package container name.
 */
using Siemens.Automation.CommonServices.ReleaseManagement;

namespace Siemens.Welrator.Safety.Tia.ReleaseManagement.ControllerFactory
{
    internal class PackageContainerPlusV13Sp1Creator : PackageContainerCreatorBase
    {
        public PackageContainerPlusV13Sp1Creator(IPackageContainerSupport packageContainerSupport, IPackageContainerService packageContainerService) : base(packageContainerSupport, packageContainerService)
        {
        }

        protected override string GetNameOfPackageContainer()
        {
            // The name is a constant literal, so every instance returns the same value.
            return "Siemens.Welrator.Safety.Option_PlusV13SP1";
        }
    }
}
