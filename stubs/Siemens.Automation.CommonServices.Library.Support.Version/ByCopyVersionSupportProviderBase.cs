// Stands in for the host framework's Siemens.Automation.CommonServices.Library.Support.Version class ByCopyVersionSupportProviderBase, as the PLC languages name it:
// the supports of one version of a by-copy library type; the package container support is the derived provider's.
namespace Siemens.Automation.CommonServices.Library.Support.Version
{
    public abstract class ByCopyVersionSupportProviderBase
    {
        protected ByCopyVersionSupportProviderBase(IVersionObject versionObject)
        {
            VersionObject = versionObject;
        }

        protected IVersionObject VersionObject { get; }

        public abstract IVersionPackageContainerSupport GetVersionPackageContainerSupport();
    }
}
