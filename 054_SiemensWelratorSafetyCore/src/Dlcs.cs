/*
 * Collects the DLC id strings used by this assembly. Four of them are compile-time constants that
 * hold full type names. The rest are read-only aliases that take, at type initialization, the
 * value of the field with the same name in Siemens.Welrator.Safety.Interface.Dlcs. Code in the
 * Core assembly can therefore reach every id through one class. The class holds no logic and no
 * mutable state.
 */
namespace Siemens.Welrator.Safety.Core
{
    /// <summary>
    /// Dlc name constants.
    /// </summary>
    public static class Dlcs
    {

        /// <summary>
        /// Unlike the aliases below, this entry and the next three are const. They can therefore be
        /// used where C# needs a constant expression, such as attribute arguments, case labels or
        /// optional parameter defaults.
        /// </summary>
        public const string OnlineGroupSignatureStorageName = "Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Storage.OnlineGroupSignatureCache";
        /// <summary>
        /// Because a const is compiled into each assembly that reads it, changing one of these
        /// values takes effect in a caller only after that caller is rebuilt.
        /// </summary>
        public const string OnlineGroupSignatureRepositoryRemover = "Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Storage.OnlineGroupSignatureRepositoryRemoverDlc";
        /// <summary>
        /// The four const values are plain literals with no link to the Interface class, so nothing
        /// in the code keeps them in step with any other list of ids.
        /// </summary>
        public const string FailsafeDebugJobService = "Siemens.Welrator.Safety.Core.DebugJobService.FailsafeDebugJobService";
        // The compiler's (050) DLC that implements IFailsafeEngineHelper for the migration.
        public const string FailsafeEngineHelper = "Siemens.Welrator.Safety.Compiler.Common.FailsafeEngineHelper";

        // Ids this part names that stand in another part's Dlcs (the same service).
        public static readonly string AuditLogWriter = global::Siemens.Welrator.Safety.Interface.Dlcs.AuditLogWriter;
        /// <summary>
        /// Each alias names the Interface class with global:: because, inside this class, a bare
        /// Dlcs means this class itself. Written as Dlcs.BasicFBlockHandler, the initializer would
        /// read its own field, which is still null at that moment, and the alias would stay null.
        /// </summary>
        public static readonly string BasicFBlockHandler = global::Siemens.Welrator.Safety.Interface.Dlcs.BasicFBlockHandler;
        /// <summary>
        /// Being static readonly, the aliases cannot appear in attribute arguments, case labels or
        /// optional parameter defaults. Code that needs a constant there must use a literal or a
        /// const instead.
        /// </summary>
        public static readonly string BlockGenerationService = global::Siemens.Welrator.Safety.Interface.Dlcs.BlockGenerationService;
        public static readonly string BlockService = global::Siemens.Welrator.Safety.Interface.Dlcs.BlockService;
        public static readonly string ClassifierRuntimegroupLogic = global::Siemens.Welrator.Safety.Interface.Dlcs.ClassifierRuntimegroupLogic;
        public static readonly string CodeBlockTemplateGenerator = global::Siemens.Welrator.Safety.Interface.Dlcs.CodeBlockTemplateGenerator;
        public static readonly string CodeGeneratorService = global::Siemens.Welrator.Safety.Interface.Dlcs.CodeGeneratorService;
        /// <summary>
        /// All aliases are set together when this class is initialized, which happens no later than
        /// the first read of any of its static fields. Each read of the Interface class during that
        /// step may in turn initialize that class.
        /// </summary>
        public static readonly string CommandProcessor = global::Siemens.Welrator.Safety.Interface.Dlcs.CommandProcessor;
        public static readonly string CompileLoadAttributes = global::Siemens.Welrator.Safety.Interface.Dlcs.CompileLoadAttributes;
        public static readonly string CompileViewLogic = global::Siemens.Welrator.Safety.Interface.Dlcs.CompileViewLogic;
        /// <summary>
        /// Factories such as FileLoadBlFactory and SettingsBlFactory pass the Interface fields
        /// directly. Each alias holds the same string, so switching such a call to the alias
        /// changes nothing at runtime.
        /// </summary>
        public static readonly string ConsistencyCheckService = global::Siemens.Welrator.Safety.Interface.Dlcs.ConsistencyCheckService;
        public static readonly string CoreContext = global::Siemens.Welrator.Safety.Interface.Dlcs.CoreContext;
        public static readonly string CoreUserActionService = global::Siemens.Welrator.Safety.Interface.Dlcs.CoreUserActionService;
        public static readonly string DefaultBlocknameService = global::Siemens.Welrator.Safety.Interface.Dlcs.DefaultBlocknameService;
        public static readonly string DevSettingDispatch = global::Siemens.Welrator.Safety.Interface.Dlcs.DevSettingDispatch;
        public static readonly string Failsafe = global::Siemens.Welrator.Safety.Interface.Dlcs.Failsafe;
        public static readonly string FailsafeAccessControl = global::Siemens.Welrator.Safety.Interface.Dlcs.FailsafeAccessControl;
        public static readonly string FailsafeBlockManager = global::Siemens.Welrator.Safety.Interface.Dlcs.FailsafeBlockManager;
        public static readonly string FailsafeClassifierService = global::Siemens.Welrator.Safety.Interface.Dlcs.FailsafeClassifierService;
        public static readonly string FailsafeCoreObjectFactory = global::Siemens.Welrator.Safety.Interface.Dlcs.FailsafeCoreObjectFactory;
        public static readonly string FailsafeEventManager = global::Siemens.Welrator.Safety.Interface.Dlcs.FailsafeEventManager;
        public static readonly string FailsafeKnowHowFactory = global::Siemens.Welrator.Safety.Interface.Dlcs.FailsafeKnowHowFactory;
        public static readonly string FailsafeKnowHowProtectionService = global::Siemens.Welrator.Safety.Interface.Dlcs.FailsafeKnowHowProtectionService;
        public static readonly string FailsafeLibraryService = global::Siemens.Welrator.Safety.Interface.Dlcs.FailsafeLibraryService;
        public static readonly string FailsafeLicenseService = global::Siemens.Welrator.Safety.Interface.Dlcs.FailsafeLicenseService;
        public static readonly string FailsafeLogService = global::Siemens.Welrator.Safety.Interface.Dlcs.FailsafeLogService;
        /// <summary>
        /// Shares its name with the FailsafePasswordService class in AccessControl. Here it is a
        /// field, reached as Dlcs.FailsafePasswordService, so the two names do not clash.
        /// </summary>
        public static readonly string FailsafePasswordService = global::Siemens.Welrator.Safety.Interface.Dlcs.FailsafePasswordService;
        public static readonly string FailsafeReleaseManagementService = global::Siemens.Welrator.Safety.Interface.Dlcs.FailsafeReleaseManagementService;
        public static readonly string FailsafeSignatureService = global::Siemens.Welrator.Safety.Interface.Dlcs.FailsafeSignatureService;
        public static readonly string FeedbackService = global::Siemens.Welrator.Safety.Interface.Dlcs.FeedbackService;
        public static readonly string FEngineFacadeDlc = global::Siemens.Welrator.Safety.Interface.Dlcs.FEngineFacadeDlc;
        public static readonly string FlexibleF_LinkService = global::Siemens.Welrator.Safety.Interface.Dlcs.FlexibleF_LinkService;
        public static readonly string FOnlineDlc = global::Siemens.Welrator.Safety.Interface.Dlcs.FOnlineDlc;
        public static readonly string FProgramFETreeSerializerDlc = global::Siemens.Welrator.Safety.Interface.Dlcs.FProgramFETreeSerializerDlc;
        public static readonly string FunctionalSignatureElementViewProvider = global::Siemens.Welrator.Safety.Interface.Dlcs.FunctionalSignatureElementViewProvider;
        public static readonly string IdentDepository = global::Siemens.Welrator.Safety.Interface.Dlcs.IdentDepository;
        public static readonly string IecplUtilities = global::Siemens.Welrator.Safety.Interface.Dlcs.IecplUtilities;
        public static readonly string IecplXrefInformationService = global::Siemens.Welrator.Safety.Interface.Dlcs.IecplXrefInformationService;
        public static readonly string LibraryVersionService = global::Siemens.Welrator.Safety.Interface.Dlcs.LibraryVersionService;
        public static readonly string LoadTypeService = global::Siemens.Welrator.Safety.Interface.Dlcs.LoadTypeService;
        public static readonly string MakeServiceWrapper = global::Siemens.Welrator.Safety.Interface.Dlcs.MakeServiceWrapper;
        /// <summary>
        /// MockFactory and the two DllName entries further down are aliased exactly like the
        /// service ids; nothing in this class tells them apart.
        /// </summary>
        public static readonly string MockFactory = global::Siemens.Welrator.Safety.Interface.Dlcs.MockFactory;
        public static readonly string OBManager = global::Siemens.Welrator.Safety.Interface.Dlcs.OBManager;
        public static readonly string OnlineCommandInvoke = global::Siemens.Welrator.Safety.Interface.Dlcs.OnlineCommandInvoke;
        public static readonly string OpcUaSafetySystemVersionChanged = global::Siemens.Welrator.Safety.Interface.Dlcs.OpcUaSafetySystemVersionChanged;
        public static readonly string PersistensLogginLogCreator = global::Siemens.Welrator.Safety.Interface.Dlcs.PersistensLogginLogCreator;
        public static readonly string PersistensLogginLogListProvider = global::Siemens.Welrator.Safety.Interface.Dlcs.PersistensLogginLogListProvider;
        public static readonly string ProgressService = global::Siemens.Welrator.Safety.Interface.Dlcs.ProgressService;
        public static readonly string ReleaseManagementService = global::Siemens.Welrator.Safety.Interface.Dlcs.ReleaseManagementService;
        public static readonly string ResourceResolver = global::Siemens.Welrator.Safety.Interface.Dlcs.ResourceResolver;
        public static readonly string RevalidateFTagOnModuleInfoChanges = global::Siemens.Welrator.Safety.Interface.Dlcs.RevalidateFTagOnModuleInfoChanges;
        public static readonly string RuntimegroupLogic = global::Siemens.Welrator.Safety.Interface.Dlcs.RuntimegroupLogic;
        public static readonly string RuntimeGroupManagerDevSupport = global::Siemens.Welrator.Safety.Interface.Dlcs.RuntimeGroupManagerDevSupport;
        public static readonly string SafetyClientService = global::Siemens.Welrator.Safety.Interface.Dlcs.SafetyClientService;
        public static readonly string SafetyCoreDllName = global::Siemens.Welrator.Safety.Interface.Dlcs.SafetyCoreDllName;
        public static readonly string SafetyGlobalSettings = global::Siemens.Welrator.Safety.Interface.Dlcs.SafetyGlobalSettings;
        public static readonly string SafetyModeServiceFactory = global::Siemens.Welrator.Safety.Interface.Dlcs.SafetyModeServiceFactory;
        public static readonly string SafetySwUnitService = global::Siemens.Welrator.Safety.Interface.Dlcs.SafetySwUnitService;
        public static readonly string SafetyTiaDllName = global::Siemens.Welrator.Safety.Interface.Dlcs.SafetyTiaDllName;
        public static readonly string SafetyUmacServiceDlc = global::Siemens.Welrator.Safety.Interface.Dlcs.SafetyUmacServiceDlc;
        public static readonly string SettingsService = global::Siemens.Welrator.Safety.Interface.Dlcs.SettingsService;
        public static readonly string ShsDebugOptions = global::Siemens.Welrator.Safety.Interface.Dlcs.ShsDebugOptions;
        public static readonly string TreeBuilderService = global::Siemens.Welrator.Safety.Interface.Dlcs.TreeBuilderService;
        public static readonly string UndoManager = global::Siemens.Welrator.Safety.Interface.Dlcs.UndoManager;
        public static readonly string UploadSignatureDevSupport = global::Siemens.Welrator.Safety.Interface.Dlcs.UploadSignatureDevSupport;
        /// <summary>
        /// Entries are in alphabetical order, ignoring case. No initializer reads another field of
        /// this class, so their textual order, which sets initialization order, can change freely.
        /// A repeated name would fail to compile.
        /// </summary>
        public static readonly string UserKnowHowProtectionStorageService = global::Siemens.Welrator.Safety.Interface.Dlcs.UserKnowHowProtectionStorageService;
    }
}
