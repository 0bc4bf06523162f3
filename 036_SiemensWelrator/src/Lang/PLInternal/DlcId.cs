using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.Lang.PLInternal
{
    /// <summary>
    /// String ids used to look up DLC services; each value must match the id the provider is
    /// registered under.
    /// </summary>
    public static class DlcId
    {
        /// <summary>
        /// Holds the DLC-id for the BlockInterface compiler
        /// </summary>
        public const string BlockInterface = "BlockInterface.Factory";

        /// <summary>
        /// Holds the DLC-id for the BlockInterface converter
        /// </summary>
        [System.Obsolete("BlockInterface.Converter is not supported any more. But mocked tests for TestBase are failing...")]
        public const string BlockInterfaceConvert = "BlockInterface.Converter";

        /// <summary>
        /// Holds the DLC-id for the BlockInterface browsing extension
        /// </summary>
        public const string BlockInterfaceBrowsingExtension = "Siemens.Welrator.Lang.BlockInterface.BrowsingExtension";

        /// <summary>
        /// Dlc factory for getting an <see cref="Siemens.Welrator.PlcLanguages.BlockLogic.IIecplCompiler"/>
        /// </summary>
        public const string BlockInterfaceCompiler = "BlockInterface.Factory";

        /// <summary>
        /// DLC-id for the structure notification provider 
        /// </summary>
        public const string StructureNotificationProvider = "Iepcl.BlockInterface.StructureNotificationForwarder";

        public const string TargetInfoCache = "Siemens.Welrator.PlcLanguages.BlockLogic.TargetInfoCache";

        /// <summary>
        /// This Dlc is used to get instance of type <see cref="Siemens.Welrator.Lang.BlockInterface.Types.IBLDataTypeFactory"/>
        /// </summary>
        public const string DataTypeFactory = "Iecpl.BlockInterface.IBLDataTypeFactory";

        /// <summary>
        /// This Dlc is used to get instance of type <see cref="Siemens.Welrator.Lang.BlockInterface.Services.ConfiguredTypesComparer"/>
        /// </summary>
        public const string ConfiguredTypesComparer = "BlockInterface.ConfiguredTypesComparer";

        /// <summary>
        /// BlockPatcher and BlockPatcherParallel are different ids and resolve to different
        /// services.
        /// </summary>
        public const string BlockPatcher = "SPL.Make.BlockPatcher";

        public const string BlockPatcherParallel = "SPL.Build.BlockPatcher";

        public const string Make = "SPL.Make";

        public const string BlockCompileSupport = "SPL.BlockCompileSupport";

        public const string NamespaceNameConstraintFactory = "Lang.Platform.Namespaces.NameConstraintFactory";
        public const string RestrictedSymbolsProviderFactory = "Lang.Platform.LanguageSupport.RestrictedSymbolsProviderFactory";
        public const string IntellisenseServiceProvider = "Lang.Platform.IntellisenseProvider.IntellisenseServiceProvider";
        public const string ConstantValueParserFactory = "Lang.Platform.ConstantValueHandling.ConstantValueParserFactory";

        public const string PlcLibraryCreationService = "SPL.PlcLibrary.CreationService";

        public const string SemanticTreeFactory = "Lang.Symbols.SemanticModel.SemanticTreeFactory";

        public const string SemanticTreeConsistencyValidator = "Lang.Symbols.DOL.SemanticModel.Validation.SemanticTreeConsistencyValidator";

        public const string SymbolFactory = "Lang.Symbols.SemanticModel.SymbolFactory";

        public const string DisplayStringProviderFactory = "Lang.Platform.DisplayStringProvider.DisplayStringProviderFactory";
    }
}
