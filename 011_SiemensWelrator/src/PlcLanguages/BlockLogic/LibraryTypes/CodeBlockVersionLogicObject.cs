namespace Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes
{
    using System.Collections.Generic;
    using Automation.Basics;
    using Automation.Basics.Browsing;
    using Automation.CommonServices.Library;
    using Automation.CommonServices.Library.BusinessLogic;
    using Automation.CommonServices.Library.Support;
    using Automation.CommonServices.Library.Support.Version;
    using Automation.ObjectFrame;
    using Utilities;
    using Utilities.Toolbox.Extensions;

    /// <summary>
    /// The code block object.
    /// </summary>
    public class CodeBlockVersionLogicObject : ByCopyIECPLVersionLogicObject
    {
        /// <summary>
        /// Ctr.
        /// </summary>
        /// <param name="coreObject">The associated core object.</param>
        /// <param name="iecplFacade">The IECPL facade.</param>
        /// <param name="consistencyCheckHelper">Check-helper to check versioned type.</param>
        /// <param name="coreExtensionServiceFacade">Core extension service facade.</param>
        /// <param name="libraryTypeHelperFacade">The source and path advisitor service extensions.</param>
        public CodeBlockVersionLogicObject(ICoreObject coreObject, IIecplFacade iecplFacade, IConsistencyCheckHelper consistencyCheckHelper, ICoreExtensionServiceFacade coreExtensionServiceFacade, ILibraryTypeHelperFacade libraryTypeHelperFacade)
            : base(coreObject, iecplFacade, consistencyCheckHelper, coreExtensionServiceFacade, libraryTypeHelperFacade)
        {
        }

        /// <inheritdoc />
        public override IVersionSupportProvider GetVersionSupportProvider()
        {
            // A new provider is built on each call. It receives this object's helper facade, so it
            // resolves sources and paths the same way this version does.
            return new CodeBlockVersionSupportProvider(this, this.LibraryTypeHelperFacade);
        }

        /// <inheritdoc />
        protected override string VersionInstantiatedFeedbackMessageId => "BL_COMPILE_BLOCK_INSTANTIATED";

        /// <inheritdoc />
        public override string VersionReInstantiatedFeedbackMessageId => "BL_COMPILE_BLOCK_REINSTANTIATED";

        /// <summary>
        /// Creates the harmonize-instances-batch on this Library type.
        /// </summary>
        /// <param name="instancesToHarmonize">the instances</param>
        /// <param name="syncNames">flag to mark if namesync is enabled or disabled</param>
        /// <param name="syncPaths">flag to mark if pathssync is enabled or disabled</param>
        /// <param name="libraryHarmonizer">the harmonizer-service for the library</param>
        /// <param name="projectHarmonizer">the harmonizer-service for the project</param>
        /// <param name="libraryTypesRootFolder">The library types root folder.</param>
        /// <param name="batchDescription"> describes the batch.</param>
        /// <param name="optionalDropTarget">the optional drop target (null, or drop target in the plc-block-folder).</param>
        /// <returns><see cref="CodeBlockHarmonizeInstancesBatch"/></returns>
        protected override IBatch<IByCopyInstanceObject> CreateHarmonizeInstancesBatch(
            IEnumerable<IByCopyInstanceObject> instancesToHarmonize,
            bool syncNames,
            bool syncPaths,
            IPathHarmonizer libraryHarmonizer,
            IPathHarmonizer projectHarmonizer,
            IBrowsable libraryTypesRootFolder,
            MultilingualText batchDescription,
            IBrowsable optionalDropTarget)
        {
            // The caller's arguments are passed through unchanged. optionalDropTarget may be null.
            // This object adds its own IECPL and helper facades, so the batch works on the same
            // facades as the version it harmonizes.
            return new CodeBlockHarmonizeInstancesBatch(
                instancesToHarmonize,
                syncNames,
                syncPaths,
                libraryHarmonizer,
                projectHarmonizer,
                libraryTypesRootFolder,
                batchDescription,
                optionalDropTarget,
                this.IecplFacade,
                this.LibraryTypeHelperFacade);
        }
    }
}
