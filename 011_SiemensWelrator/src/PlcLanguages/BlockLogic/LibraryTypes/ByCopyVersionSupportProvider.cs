using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.CommonServices.Library.Support.Version;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
    public class ByCopyVersionSupportProvider : ByCopyVersionSupportProviderBase, IVersionSupportProvider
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
        /// <summary>The support for converting the version from V13 SP1; the kinds of versions that have one override this.</summary>
        public virtual IV13Sp1TypeConvertSupport GetV13Sp1TypeConvertSupport() => null;

        public override IVersionPackageContainerSupport GetVersionPackageContainerSupport()
        {
            return new ByCopyVersionPackageContainerSupport(VersionObject, LibraryTypeHelperFacade);
        }
    }
}
