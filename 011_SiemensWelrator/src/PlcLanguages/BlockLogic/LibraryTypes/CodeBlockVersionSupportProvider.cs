namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
    using Automation.CommonServices.Library;
    using Automation.CommonServices.Library.Support.Version;

    /// <summary>
    /// Support provider for CodeBlock version.
    /// </summary>
    public class CodeBlockVersionSupportProvider : ByCopyVersionSupportProvider
    {
        /// <summary>
        /// Ctr.
        /// </summary>
        /// <param name="versionObject">The version object to support.</param>
        /// <param name="libraryTypeHelperFacade">Source and path advisitor service extensions.</param>
        public CodeBlockVersionSupportProvider(IVersionObject versionObject, ILibraryTypeHelperFacade libraryTypeHelperFacade)
           : base(versionObject, libraryTypeHelperFacade)
        {
        }

        /// <inheritdoc />
        public override IV13Sp1TypeConvertSupport GetV13Sp1TypeConvertSupport()
        {
            // A new conversion helper is returned on each call. It receives nothing from this
            // provider or its version object.
            return new CodeBlockV13Sp1TypeConvertSupport();
        }
    }
}
