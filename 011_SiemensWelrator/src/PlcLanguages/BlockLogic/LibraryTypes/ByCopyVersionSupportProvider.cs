using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.CommonServices.Library.Support.Version;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
    public class ByCopyVersionSupportProvider : ByCopyVersionSupportProviderBase
    {
        public ByCopyVersionSupportProvider(IVersionObject versionObject, ILibraryTypeHelperFacade libraryTypeHelperFacade) : base(versionObject)
        {
            LibraryTypeHelperFacade = libraryTypeHelperFacade;
        }

        private ILibraryTypeHelperFacade LibraryTypeHelperFacade { get; }

        /// <summary>
        /// A new support object is built on each call, sharing the version object and helper
        /// facade.
        /// </summary>
        public override IVersionPackageContainerSupport GetVersionPackageContainerSupport()
        {
            return new ByCopyVersionPackageContainerSupport(VersionObject, LibraryTypeHelperFacade);
        }
    }
}
