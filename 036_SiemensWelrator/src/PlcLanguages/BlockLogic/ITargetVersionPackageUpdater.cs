/*
 * Maintains version packages. One call updates the version package, and three calls add a named
 * package container for a related object at a given PackageVersion, update it, or test whether it
 * needs an update.
 */
using Siemens.Automation.CommonServices.ReleaseManagement;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public interface ITargetVersionPackageUpdater
    {
        void UpdateVersionPackage();

        void AddPackageContainer(ICoreObject relatedObject, string pcName, PackageVersion pcVersion);
        void UpdatePackageContainer(ICoreObject relatedObject, string pcName, PackageVersion pcVersion);
        bool NeedsUpdatePackageContainer(ICoreObject relatedObject, string pcName, PackageVersion pcVersion);
    }
}
