/*
 * Keeps the dotted, namespace-qualified names of many types as public string fields in one static
 * class, so other code can name a type through a field instead of repeating the literal, and a
 * renamed type needs only one edit here. The class has no methods and no state beyond these
 * values. Each field is set once from a literal and can't be reassigned. The fields are either
 * const, whose values are copied into every assembly compiled against them, or static readonly,
 * whose values are read from this assembly at run time. Two fields hold assembly file names rather
 * than type names, and several field names differ from the last segment of the name they hold.
 */
using System;
using System.Linq;

namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    /// Does have all constants for DLL Description String instantiating the Entity/Attribute Name in DlcXXX.cs.
    /// inside Siemens.Welrator.Safety.Interface
    /// for rename, hint on application restart after rename in VS needed!
    /// </summary>
    /// 
    public static class Dlcs
    {
        #region public static members
        /// <summary>
        /// This and the next eight fields are const. A const string can be used as an attribute
        /// argument or a switch case label, but the compiler copies its value into each referencing
        /// assembly. A value changed here therefore reaches a consumer only after that consumer is
        /// rebuilt against this class.
        /// </summary>
        public const string PlainBlockExtractor = "Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.BlocksFinder.PlainBlockExtractor";//v1900/status OK v1900
        /// <summary>
        /// This value shares the BlocksFinder namespace with the field above and differs from it
        /// only in the final type name, so the whole string must be kept to tell the two apart.
        /// </summary>
        public const string PlainBlocksToCreateCodedsFinder = "Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.BlocksFinder.PlainBlocksToCreateCodedsFinder";//v1900/status OK v1900
        public const string PlainBlockToCreateDataGenerator = "Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.BlocksFinder.PlainBlockToCreateDataGenerator"; //v1900/status OK v1900
        /// <summary>
        /// Unlike the three fields above, this value sits in the PreCompile branch rather than the
        /// MainCompile.FailsafeMake branch of the same compiler namespace.
        /// </summary>
        public const string SafetyCompileWorkflowAddIn = "Siemens.Welrator.Safety.Compiler.Plus.PreCompile.SafetyCompileWorkflowAddIn";//v1900/status OK v1900
        /// <summary>
        /// This is a different string from the BlocksFinder namespace segment used in the three
        /// fields above. It names a type directly under the Core namespace, so the two can't be
        /// used in place of each other.
        /// </summary>
        public const string BlocksFinder = "Siemens.Welrator.Safety.Core.BlocksFinder"; //v1900/status OK v1900
        /// <summary>
        /// The value repeats CodedBlockNameService as both the last namespace segment and the type
        /// name. The whole string, with both segments, is what identifies the type.
        /// </summary>
        public const string CodedBlockNameService = "Siemens.Welrator.Safety.Common.CodedBlockNameService.CodedBlockNameService";//v1900/status OK v1900
        /// <summary>
        /// The field name leaves out the Classic prefix that the value's last segment carries.
        /// Reading this field yields the string ending in ClassicLibraryInformationService.
        /// </summary>
        public const string LibraryInformationService = "Siemens.Welrator.Safety.Runtime.Library.ClassicLibraryInformationService";//v1900/status OK v1900 (class ClassicLibraryInformationService)
        public const string ProductExtender = "Siemens.Welrator.Safety.Common.ProductExtender";
        /// <summary>
        /// Unlike the fields above, this value lies outside the Safety namespace tree, under the
        /// Hwcn branch. Its type name starts with FCpuInfo, the same as the field name.
        /// </summary>
        public const string FCpuInfo = "Siemens.Welrator.Hwcn.FHwcn.FEngineItf.FCpuInfo";
        /// <summary>
        /// From here on the fields are static readonly, not const. Their values are read from this
        /// assembly at run time, so a changed value reaches existing consumers without recompiling
        /// them. They can't appear where C# needs a compile-time constant, such as an attribute
        /// argument or a case label. This field's name omits the Data suffix of the type it holds.
        /// </summary>
        public readonly static string Failsafe = "Siemens.Welrator.Safety.Compiler.Classic.FailsafeData";//v1900/status OK v1900
        public readonly static string FailsafePrintDataFactory = "Siemens.Welrator.Safety.Compiler.PrintData.FailsafePrintDataFactory";//v1900/status OK v1900
        public readonly static string FailsafePrintDataEngine = "Siemens.Welrator.Safety.Compiler.PrintData.FailsafePrintDataEngine";  //v1900/status OK v1900
        public readonly static string FailsafeBlockManager = "Siemens.Welrator.Safety.Compiler.Classic.FailsafeBlockManager";  //v1900/status OK v1900
        /// <summary>
        /// The field name spells out Failsafe, while the value's type name is the shorter
        /// FPostCompileSelector in the CompileSelectors namespace.
        /// </summary>
        public readonly static string FailsafePostCompileSelector = "Siemens.Welrator.Safety.Compiler.CompileSelectors.FPostCompileSelector";//v1900/status OK v1900
        public readonly static string CodedProtection = "Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.FailsafeCodedProtection";//v1900/status OK v1900
        public readonly static string SystemLibraryCodedProtection = "Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.SystemLibrary.SystemLibraryCodedProtection";//v1900/status OK v1900
        public readonly static string CompileSignatureDataProvider = "Siemens.Welrator.Safety.Compiler.Plus.CompileSignature.CompileSignatureDataProvider";//v1900/status OK v1900
        /// <summary>
        /// This name lies in the CodeGeneration branch, which is separate from the CodeTemplates
        /// branch used by CodeBlockTemplateGenerator further down.
        /// </summary>
        public readonly static string CodeGeneratorService = "Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.CodeGeneratorService";//v1900/status OK v1900
        public readonly static string TreeBuilderService = "Siemens.Welrator.Safety.Compiler.TreeBuilder.TreeBuilderService";//v1900/status OK v1900
        /// <summary>
        /// The field is named for a feedback provider, but its value names FMainCompileSelector, a
        /// type in the same CompileSelectors namespace as the post-compile selector above. The
        /// value is what counts when the field is read.
        /// </summary>
        public readonly static string CompileFeedbackProvider = "Siemens.Welrator.Safety.Compiler.CompileSelectors.FMainCompileSelector";//v1900/status OK v1900
        public readonly static string CompileNotificationService = "Siemens.Welrator.Safety.Compiler.CompileNotification.CompileNotificationService";//v1900/status OK v1900 Moved Core -> Plus, class CompileNotificationService changed from internal to public
        public readonly static string CompilerFlagService = "Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Additionals.CompilerFlagService";//v1900/status OK v1900
        /// <summary>
        /// This is the deepest compiler name in the class. It sits under
        /// MainCompile.FailsafeMake.FrameMake.Tasks, and every segment is part of the name.
        /// </summary>
        public readonly static string DslInstructionParser = "Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks.DslInstructionParser";//v1900/status OK v1900
        public readonly static string CodeBlockTemplateGenerator = "Siemens.Welrator.Safety.Compiler.Plus.CodeTemplates.CodeBlockTemplateGenerator";//v1900/status OK v1900
        /// <summary>
        /// This holds an assembly file name, extension included, not a type name. It is a different
        /// kind of value from the fields around it.
        /// </summary>
        public readonly static string SafetyCoreDllName = "Siemens.Welrator.Safety.Core.dll";
        /// <summary>
        /// The namespace prefix of this type name matches the assembly file name held by
        /// SafetyCoreDllName just above, without the .dll extension.
        /// </summary>
        public readonly static string FEngineDlc = "Siemens.Welrator.Safety.Core.FEngineDlc";//v Siemens.Welrator.Safety.Core, Version=1.3.0.0, Culture=neutral, PublicKeyToken=null, processorArchitecture=MSIL //v1900/status OK v1900
        /// <summary>
        /// This type lives under Runtime.Library, next to LibraryInformationService and
        /// FailsafeLibraryService, and not in the Compiler branch of the fields above.
        /// </summary>
        public readonly static string LibraryElementExtService = "Siemens.Welrator.Safety.Runtime.Library.LibraryElementExtService";//r12 v1.6.0.0, PublicKeyToken= // v148 adaption goes to editor! //v1900/status OK v1900
        /// <summary>
        /// This is the only name so far under the FPlugin branch. The FPlugin fields further down
        /// share the same root.
        /// </summary>
        public readonly static string LibraryElementClientHook = "Siemens.Welrator.Safety.FPlugin.Library.Hooks.LibraryElementClientHook";//New PKL in r12  //v1900/status OK v1900
        /// <summary>
        /// The class uses both modifier orders, static readonly and readonly static. C# treats them
        /// the same, so the order carries no meaning.
        /// </summary>
        public static readonly string FailsafeBlockTableFactory = "Siemens.Welrator.Safety.Common.FailsafeBlockTable.FailsafeBlockTableFactory";//static FailsafeBlockTableFactory
        /// <summary>
        /// The value's type name ends in Dlc, a suffix the field name drops. Reading the field
        /// yields the Dlc name.
        /// </summary>
        public static readonly string FailsafePasswordService = "Siemens.Welrator.Safety.Core.AccessControl.FailsafePasswordServiceDlc";
        /// <summary>
        /// This name and the next one sit side by side in the Core namespace and differ only by the
        /// Classifier prefix of the type name.
        /// </summary>
        public static readonly string RuntimegroupLogic = "Siemens.Welrator.Safety.Core.RuntimegroupLogic";//v1900/status OK v1900
        public static readonly string ClassifierRuntimegroupLogic = "Siemens.Welrator.Safety.Core.ClassifierRuntimegroupLogic";//v1900/status OK v1900

        #region New Optimize

        /// <summary>
        /// The fields in this region are named for services spread across the Common, Core and
        /// Runtime branches. The region marks a grouping only and has no effect on the compiled
        /// fields.
        /// </summary>
        public static readonly string DefaultBlocknameService = "Siemens.Welrator.Safety.Common.DefaultBlocknameService.DefaultBlocknameService";//v1900/status OK v1900
        public static readonly string DefaultBlockRangesService = "Siemens.Welrator.Safety.Common.DefaultBlockRanges.DefaultBlockRangesService";//v1900/status OK v1900
        public readonly static string FailsafeSignatureService = "Siemens.Welrator.Safety.Core.SignatureService.FailsafeSignatureService";//v1900/status OK v1900
        /// <summary>
        /// The field name and the type name agree. The neighbouring Runtime.Library fields use the
        /// same namespace prefix.
        /// </summary>
        public readonly static string FailsafeLibraryService = "Siemens.Welrator.Safety.Runtime.Library.FailsafeLibraryService";//v1900/status OK v1900 renamed from ExtendedLibraryService
        public static readonly string BlockGenerationService = "Siemens.Welrator.Safety.Common.BlockGeneration.BlockGenerationService";//v1900/status OK v1900
        /// <summary>
        /// This value sits in a Licensing namespace under Common. The field name matches its last
        /// segment exactly.
        /// </summary>
        public readonly static string FailsafeLicenseService = "Siemens.Welrator.Safety.Common.Licensing.FailsafeLicenseService";//v1900/status OK v1900 FailsafeRuntimeKeyService:Renaming in LicenseService
        public readonly static string FailsafeKnowHowProtectionService = "Siemens.Welrator.Safety.Common.KnowHowProtection.FailsafeKnowHowProtectionService"; //v1900/status OK v1900
        public readonly static string FDriverService = "Siemens.Welrator.Safety.Runtime.FDriver.FDriverService";//v1900/status OK v1900
        /// <summary>
        /// The underscore in FlexibleF_Link appears in the namespace, the type name and the field
        /// name alike. All three must match for the string to name the type.
        /// </summary>
        public readonly static string FlexibleF_LinkService = "Siemens.Welrator.Safety.Runtime.Communication.FlexibleF_Link.FlexibleF_LinkService";//v1900/status OK v1900
        /// <summary>
        /// This is the last field of the region. Like the others, it is a static readonly string in
        /// the Core branch.
        /// </summary>
        public readonly static string FailsafeDebugWriteAccessFactory = "Siemens.Welrator.Safety.Core.DebugWriteAccess.FailsafeDebugWriteAccessFactory"; //v1800
        #endregion NewOptimize

        /// <summary>
        /// This value is under the UI branch. The access-control UI name SafetyUmacUIServiceDlc
        /// further down shares the same branch.
        /// </summary>
        public readonly static string EditorScopeEvaluator = "Siemens.Welrator.Safety.UI.EditorScopeEvaluator";//v1900/status OK v1900
        public readonly static string FailsafeLogService = "Siemens.Welrator.Safety.Core.Log.FailsafeLogService"; //v1900/status OK v1900
        /// <summary>
        /// The value repeats OfflineDataBasedUploadRegenerationService as both namespace and type
        /// name. The full doubled string is the type name.
        /// </summary>
        public readonly static string OfflineDataBasedUploadRegenerationService = "Siemens.Welrator.Safety.Core.OfflineDataBasedUploadRegenerationService.OfflineDataBasedUploadRegenerationService"; //v1900/status OK v1900
        public readonly static string FConvertService = "Siemens.Welrator.Safety.Convert.FConvert.FConvertService";//v1900/status OK v1900
        public readonly static string CoreUserActionService = "Siemens.Welrator.Safety.Core.UserActions.CoreUserActionService"; //v1900/status OK v1900
        public readonly static string UserKnowHowProtectionStorageService = "Siemens.Welrator.Safety.Core.UserKnowHowProtection.UserKnowHowProtectionStorageService"; //New v1800
        /// <summary>
        /// The field name copies the value's last segment letter for letter, spelling included.
        /// Renaming that type therefore means editing both the value and, if kept in step, the
        /// field.
        /// </summary>
        public readonly static string LibraryDisplayVersionSerivce = "Siemens.Welrator.Safety.Runtime.Library.TypeLibrary.LibraryDisplayVersionSerivce"; //v Siemens.Welrator.Safety.Facade v1900 //v1900/status OK v1900
        public readonly static string FailsafeTypeLibraryEventSource = "Siemens.Welrator.Safety.Tia.Common.EventHandling.EventSources.FailsafeTypeLibraryEventSource"; //v1900/status OK v1900
        public static readonly string FailsafeLibraryVersionServiceEventSource = "Siemens.Welrator.Safety.Tia.Common.EventHandling.EventSources.FailsafeLibraryVersionServiceEventSource";//v1900/status OK v1900
        public static readonly string FailsafeEventManager = "Siemens.Welrator.Safety.Tia.Common.EventHandling.FailsafeEventManager";//v1900/status OK v1900
        /// <summary>
        /// Like SafetyCoreDllName, this holds an assembly file name with its .dll extension. The
        /// many Tia-branch type names below share its prefix.
        /// </summary>
        public readonly static string SafetyTiaDllName = "Siemens.Welrator.Safety.Tia.dll"; //v1900
        /// <summary>
        /// This and the next field form a pair in the same AccessControl namespace. They differ
        /// only by the BL and UI endings of the type name.
        /// </summary>
        public static readonly string FailsafeAccessControlProviderBL = "Siemens.Welrator.Safety.Tia.AccessControl.FailsafeAccessControlProviderBL";//v1900/status OK v1900
        public static readonly string FailsafeAccessControlProviderUI = "Siemens.Welrator.Safety.Tia.AccessControl.FailsafeAccessControlProviderUI";//v1900/status OK v1900
        public static readonly string FailsafeDebugFacade = "Siemens.Welrator.Safety.Tia.DebugService.FailsafeDebugFacade";//v1900/status OK v1900
        public static readonly string ExternalServices = "Siemens.Welrator.Safety.Tia.TIAIntegration.Wrapper.ExternalServices";//v1900/status OK v1900
        /// <summary>
        /// The type name ends in Dlc like FEngineDlc, but it is in the Tia.OnlineService namespace,
        /// not Core.
        /// </summary>
        public static readonly string FOnlineDlc = "Siemens.Welrator.Safety.Tia.OnlineService.FOnlineDlc"; //v1900/status OK v1900
        public static readonly string OnlineEventProvider = "Siemens.Welrator.Safety.Tia.OnlineService.EventHandler.OnlineEventProvider"; //v1900/status OK v1900
        public static readonly string BlToViewIntermediary = "Siemens.Welrator.Safety.Tia.ViewCtxConnector.BlToViewIntermediary"; //v1900/status OK v1900
        public static readonly string FailsafeClassifierService = "Siemens.Welrator.Safety.Tia.FClassifier.FailsafeClassifierService"; //v1900/status OK v1900
        /// <summary>
        /// This is one of two fields below in the Tia.BlockLogic namespace. BasicFBlockHandler is
        /// the other.
        /// </summary>
        public static readonly string FailsafeCompilerDescriptionExtensions = "Siemens.Welrator.Safety.Tia.BlockLogic.FailsafeCompilerDescriptionExtensions"; //v1900/status OK v1900
        public static readonly string FailsafeSyntaxCheck = "Siemens.Welrator.Safety.Tia.Lang.FailsafeSyntaxCheck";//v1900/status OK v1900
        public static readonly string FailsafeConnectionRulesFactory = "Siemens.Welrator.Safety.Tia.Lang.FailsafeConnectionRulesFactory";//v1900/status OK v1900
        public static readonly string FailsafeCompare = "Siemens.Welrator.Safety.Tia.Compare.FailsafeCompare"; //v1900/status OK v1900
        /// <summary>
        /// This name is distinct from the ReleaseManagementService field further down, whose value
        /// lies under Siemens.Automation.CommonServices rather than the Safety Tia branch.
        /// </summary>
        public static readonly string FailsafeReleaseManagementService = "Siemens.Welrator.Safety.Tia.ReleaseManagement.FailsafeReleaseManagementService"; //v1900/status OK v1900
        public static readonly string BasicFBlockHandler = "Siemens.Welrator.Safety.Tia.BlockLogic.BasicFBlockHandler"; //v1900/status OK v1900
        /// <summary>
        /// Though declared among Tia names, this value lies under Runtime.Library, like the other
        /// library fields.
        /// </summary>
        public readonly static string FailsafeLibraryElementFunctionalSignatureService = "Siemens.Welrator.Safety.Runtime.Library.FailsafeLibraryElementFunctionalSignatureService"; //v1900/status OK v1900
        public static readonly string FailsafeKnowHowFactory = "Siemens.Welrator.Safety.Tia.KnowHow.FailsafeKnowHowFactory"; //v1900/status OK v1900
        public static readonly string FailsafeLoadService = "Siemens.Welrator.Safety.Tia.LoadService.FailsafeLoadService"; //v1900/status OK v1900
        public static readonly string FailsafeCoreObjectFactory = "Siemens.Welrator.Safety.Tia.FOM.FailsafeCoreObjectFactory"; //v1900/status OK v1900
        /// <summary>
        /// The namespace repeats the FBlockIdentityStorage part of the type name with an F prefix,
        /// so the namespace and type segments differ.
        /// </summary>
        public static readonly string FailsafeBlockIdentityStorage = "Siemens.Welrator.Safety.Tia.BlockLogic.FBlockIdentityStorage.FailsafeBlockIdentityStorage"; //v1900/status OK v1900
        public readonly static string GlobalHwcnInfoService = "Siemens.Welrator.Safety.Tia.GlobalHwcnInfoService"; //v1900/status OK v1900
        public static readonly string ConsistencyCheckService = "Siemens.Welrator.Safety.Core.ConsistencyCheck.ConsistencyCheckService"; //v1900/status OK v1900
        /// <summary>
        /// This value is under a Security branch directly below Safety, apart from the Tia and Core
        /// trees.
        /// </summary>
        public readonly static string PasswordManager = "Siemens.Welrator.Safety.Security.PasswordManager"; //v1900/status OK v1900
        public readonly static string UniversalFomPackageService = "Siemens.Welrator.Safety.Tia.FOM.Supplements.UniversalFomPackageService"; //v1900/status OK v1900
        /// <summary>
        /// The value repeats the field name as its final segment under Tia.Utilities.
        /// </summary>
        public readonly static string DevSettingDispatch = "Siemens.Welrator.Safety.Tia.Utilities.DevSettingDispatch"; //v1900/status OK v1900 @@ Wird benutzt von Class DevSettingDispatch
        public static readonly string FailsafeAccessControl = "Siemens.Welrator.Safety.Tia.AccessControl.FailsafeAccessControl";//v1900/status OK v1900
        public static readonly string FailsafeAccessControlProviderService = "Siemens.Welrator.Safety.Tia.AccessControl.FailsafeAccessControlProviderService";//v1900/status OK v1900
        /// <summary>
        /// This is the last of four AccessControl names in a row. Each ends in a different type
        /// name within the same namespace.
        /// </summary>
        public static readonly string FailsafeAccessControlProviderState = "Siemens.Welrator.Safety.Tia.AccessControl.FailsafeAccessControlProviderState";//v1900/status OK v1900
        public static readonly string MakeServiceWrapper = "Siemens.Welrator.Safety.Tia.TIAIntegration.Wrapper.MakeServiceWrapper";//v1900/status OK v1900
        public static readonly string SafetyClientService = "Siemens.Welrator.Safety.Tia.SafetyClientService.SafetyClientService";//v1900/status OK v1900
        /// <summary>
        /// The field name says FailsafeInternalSafetyClient, but the value's type name is
        /// FailsafeSafetyClient. Its namespace ends in FEngineDlc, a segment that also ends the
        /// separate Core type name held by FEngineDlc.
        /// </summary>
        public static readonly string FailsafeInternalSafetyClient = "Siemens.Welrator.Safety.Common.FEngineDlc.FailsafeSafetyClient";//v1900/status OK v1900
        public static readonly string UploadBlockClassificationHandler = "Siemens.Welrator.Safety.Tia.LoadService.Upload.UploadBlockClassificationHandler";//v1900/status OK v1900//BlockClassificationHandler
        /// <summary>
        /// This value is outside the Safety tree, under PlcLanguages. Its type name adds a BL
        /// suffix that the field name leaves off.
        /// </summary>
        public static readonly string PlcMigrationManager = "Siemens.Welrator.PlcLanguages.BlockLogic.PlcMigrationManagerBL";//BlockImportExport DlLInit//v1900/status OK v1900
        public static readonly string SafetyGlobalSettings = "Siemens.Welrator.Safety.Tia.GlobalSettings.SafetyGlobalSettings";//v1900/status OK v1900 get devlogic from Plugin without referencing it.
        /// <summary>
        /// The value names a NotificationTraceProxy type. The field name drops the Proxy suffix.
        /// </summary>
        public static readonly string NotificationTrace = "Siemens.Welrator.Safety.Tia.Utilities.NotificationTraceProxy"; //Siemens.Welrator.Safety.Tia.Utilities//v1900/status OK v1900
        public static readonly string SafetyTagService = "Siemens.Welrator.Safety.Tia.TagService.SafetyTagService";//v1900/status OK v1900
        public static readonly string FomNotificationServiceHolder = "Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Cache.FactoryNotification.FomNotificationServiceHolder";//v1900/status OK v1900
        public static readonly string FomTransientStorage = "Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Common.FomTransientStorage";//v1900/status OK v1900
        /// <summary>
        /// This field and the four after it all hold exactly the same string. Each of them yields
        /// the SafetyUmacServiceDlc name, whatever its own field name says, and any two of them
        /// compare equal.
        /// </summary>
        public static readonly string SafetyUmacServiceDlc = "Siemens.Welrator.Safety.Tia.AccessControl.UMAC.SafetyUmacServiceDlc";//v1900/status OK v1900
        public static readonly string SafetyUmacActionDlc = "Siemens.Welrator.Safety.Tia.AccessControl.UMAC.SafetyUmacServiceDlc";//v1900/status OK v1900
        public static readonly string SafetyUmacEventingDlc = "Siemens.Welrator.Safety.Tia.AccessControl.UMAC.SafetyUmacServiceDlc";//v1900/status OK v1900
        public static readonly string SafetyUmacFeedbackServiceDlc = "Siemens.Welrator.Safety.Tia.AccessControl.UMAC.SafetyUmacServiceDlc";//v1900/status OK v1900
        /// <summary>
        /// Like the three fields above it, this field's name differs from its value, which is the
        /// same SafetyUmacServiceDlc string.
        /// </summary>
        public static readonly string SafetyUmacAuthorizationServiceDlc = "Siemens.Welrator.Safety.Tia.AccessControl.UMAC.SafetyUmacServiceDlc";//v1900/status OK v1900
        public static readonly string ConnectionFactoryDlc = "Siemens.Welrator.Safety.Tia.OnlineService.Factories.ConnectionFactoryDlc";//v1900/status OK v1900
        public static readonly string SafetySwUnitService = "Siemens.Welrator.Safety.Tia.SwUnit.SafetySwUnitService";//v1900/status OK v1900
        /// <summary>
        /// This value lies under Siemens.Automation.Umac rather than the Safety tree, though it is
        /// declared among Safety names.
        /// </summary>
        public static readonly string EditorBannerManager = "Siemens.Automation.Umac.Impl.UI.EditorReadonlySupport.EditorBannerManager";//v1900/status OK v1900
        public static readonly string InstructionProfileService = "Siemens.Welrator.Safety.Tia.BlockLogic.InstructionProfile.InstructionProfileService";//v1900/status OK v1900
        public static readonly string OmspConnectionHandler = "Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oms.OmspConnectionHandler";//v1900/status OK v1900
        /// <summary>
        /// The field name speaks of a project data mediator, but the value names
        /// FailsafeMuSessionTunnelDataProvider in a Multiuser.SessionTunnel namespace.
        /// </summary>
        public readonly static string FailsafeMuProjectDataMediator = "Siemens.Welrator.Safety.Tia.Multiuser.SessionTunnel.FailsafeMuSessionTunnelDataProvider"; //v1900/status OK v1900
        /// <summary>
        /// This and the next value are in the Online branch directly below Safety, not in
        /// Tia.OnlineService like FOnlineDlc.
        /// </summary>
        public static readonly string SafetyModeServiceFactory = "Siemens.Welrator.Safety.Online.SafetyModeService.SafetyModeServiceFactory"; //Dlc Siemens.Welrator.Safety.OnlineService//v1900/status OK v1900
        public static readonly string SafetyOnlineServiceProvider = "Siemens.Welrator.Safety.Online.OnlineService.SafetyOnlineServiceProvider"; //Dlc Siemens.Welrator.Safety.Online //v1900/status OK v1900
        /// <summary>
        /// DLC for Siemens.Welrator.Safety.OpcUa.Base.ChangeHandling.SSVChangeHandler //v1900/status OK v1900
        /// </summary>
        public static readonly string OpcUaSafetySystemVersionChanged = "Siemens.Welrator.Safety.OpcUa.Base.ChangeHandling.SSVChangeHandler";

        /// <summary>
        /// This shares the OpcUa.Base prefix of the field above and differs in the Download branch
        /// and the DownloadExtension type name.
        /// </summary>
        public static readonly string OpcUaSafetyDownloadExtension = "Siemens.Welrator.Safety.OpcUa.Base.Download.DownloadExtension";

        /// <summary>
        /// Welrator.Safety.Editors CompareService
        /// </summary>
        public static readonly string FailsafeCompareService = "Siemens.Welrator.Safety.Editors.CompareService.FailsafeCompareService";//v1900/status OK v1900
        /// <summary>
        /// This is under the Editors branch, the same as FailsafeCompareService just above.
        /// </summary>
        public static readonly string RevalidateFTagOnModuleInfoChanges = "Siemens.Welrator.Safety.Editors.Tag.RevalidateFTagOnModuleInfoChanges";//v1900/status OK v1900
        /// <summary>
        /// Used by dll='Siemens.Welrator.Safety.Tia.dll';
        /// dll="Siemens.Welrator.Safety.Core.dll"
        /// </summary>
        public static readonly string RuntimegroupChangeConsumer = "Siemens.Welrator.Safety.Tia.ChangeConsumer.RuntimegroupChangeConsumer";//v1900/status OK v1900
        /// <summary>
        /// Welrator.Safety.Editors Library Environment
        /// FailsafeConnectionRulesFBD:General class for handling the connection rules
        /// </summary>
        public static readonly string FailsafeConnectionRulesFBD = "Siemens.Welrator.Safety.Editors.KopFup.ConnectionRules.FailsafeConnectionRulesFBD";//v1900/status OK v1900
        /// <summary>
        /// This is the LAD counterpart of the FBD field above. The two differ only in the last
        /// three letters of the type name.
        /// </summary>
        public static readonly string FailsafeConnectionRulesLAD = "Siemens.Welrator.Safety.Editors.KopFup.ConnectionRules.FailsafeConnectionRulesLAD";//v1900/status OK v1900
        /// <summary>
        /// This and the next field share the Editors.KopFup namespace and differ only in the
        /// Failsafe and Extension words of the type name.
        /// </summary>
        public static readonly string SyntaxCheckFailsafeImplementation = "Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheckFailsafeImplementation";//v1900/status OK v1900 Moved in ยง148 easier?
        public static readonly string SyntaxCheckExtensionImplementation = "Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheckExtensionImplementation";//v1900/status OK v1900 Moved in ยง148 easier? Siemens.Welrator.Safety.Editors
        /// <summary>
        /// The type name ends in Dlc and lies in Tia.Lang. It is a separate name from
        /// SyntaxCheckExtensionImplementation above, which is in Editors.KopFup.
        /// </summary>
        public static readonly string SyntaxCheckExtensionDlc = "Siemens.Welrator.Safety.Tia.Lang.SyntaxCheckExtensionDlc";
        public static readonly string FailsafeBlockInterfaceExtensionFactoryImpl = "Siemens.Welrator.Safety.Editors.KopFup.BlockInterface.FailsafeBlockInterfaceExtensionFactoryImpl";
        public static readonly string FailsafeLanguageEditorSupportImplementation = "Siemens.Welrator.Safety.Editors.KopFup.EditorSupport.FailsafeLanguageEditorSupportImplementation";//v1900/status OK v1900
        /// <summary>
        /// This value lies under Siemens.Automation.DomainServices. It is declared in the region
        /// with the Safety names, though it has the same root as the Tia region names below.
        /// </summary>
        public static readonly string OnlineTreeService = "Siemens.Automation.DomainServices.OnlineTreeService";//v1900/status OK v1900
        #endregion
        /// <summary>
        /// From here until the next region, fields are declared outside any region. The class
        /// compiles the same either way.
        /// </summary>
        public static readonly string SafetyUmacUIServiceDlc = "Siemens.Welrator.Safety.UI.AccessControl.UMAC.SafetyUmacUIServiceDlc";
        /// <summary>
        /// The field name adds a Dlc suffix that the value's type name, SyncActionsBehavior, does
        /// not carry.
        /// </summary>
        public static readonly string SyncActionsBehaviorDlc = "Siemens.Welrator.Safety.Editors.CompareService.HighLevelComparison.SyncActionsBehavior";
        /// <summary>
        /// This and the next value share the Facade namespace, and the next one goes one level
        /// deeper into Workarounds.
        /// </summary>
        public static readonly string FEngineFacadeDlc = "Siemens.Welrator.Safety.Facade.FEngineFacadeDlc";
        public static readonly string AdditionalHwcnStatusBlContext = "Siemens.Welrator.Safety.Facade.Workarounds.AdditionalHwcnStatusBlContext";
        /// <summary>
        /// This and the three names that follow are in the Printing branch. Two of them sit one
        /// level deeper in Printing.FHwcn.
        /// </summary>
        public static readonly string FailsafeContentExtractor = "Siemens.Welrator.Safety.Printing.FailsafeContentExtractor";
        /// <summary>
        /// inBetween Siemens.Welrator.Safety.Printing.FHwcn
        /// </summary>
        public static readonly string FailsafePrintServer = "Siemens.Welrator.Safety.Printing.FHwcn.FailsafePrintServer";
        /// <summary>
        /// inBetween Siemens.Welrator.Safety.Printing.FHwcn
        /// </summary>
        public static readonly string FailsafePrintClient = "Siemens.Welrator.Safety.Printing.FHwcn.FailsafePrintClient";
        /// <summary>
        /// dll Siemens.Welrator.Safety.Printing
        /// </summary>
        public static readonly string DocumentSelectionCommandTarget = "Siemens.Welrator.Safety.Printing.DocumentSelectionCommandTarget";

		/// <summary>
		/// This value and the ones after it in the UI branch name types directly or in the
		/// DomainGrid and CommandTarget sub-namespaces.
		/// </summary>
		public static readonly string SafetyEditor = "Siemens.Welrator.Safety.UI.SafetyEditor";
        public static readonly string ProtectionDialogManager = "Siemens.Welrator.Safety.UI.ProtectionDialogManager";
        public static readonly string BlockTableObjectFactory = "Siemens.Welrator.Safety.UI.DomainGrid.BlockTableObjectFactory";
        /// <summary>
        /// This name lies in the Automation CommonServices tree. It shares its type name with, but
        /// is a different string from, the value's neighbours in the Tia region further down.
        /// </summary>
        public static readonly string ReleaseManagementService = "Siemens.Automation.CommonServices.ReleaseManagement.ReleaseManagementService";
        public static readonly string WebUserObjectFactory = "Siemens.Welrator.Safety.UI.DomainGrid.WebUserObjectFactory";
        /// <summary>
        /// This and the next value are in the same CommandTarget namespace and differ only by the
        /// FCommunication and DisabledCommon prefixes.
        /// </summary>
        public static readonly string FCommunicationCommandTargetUI = "Siemens.Welrator.Safety.UI.CommandTarget.FCommunicationCommandTargetUI";
        public static readonly string DisabledCommonCommandTargetUI = "Siemens.Welrator.Safety.UI.CommandTarget.DisabledCommonCommandTargetUI";
        /// <summary>
        /// The value's type name is just FlagValidator under a Dlc namespace. The ReleaseCompanion
        /// part of the field name comes from the namespace.
        /// </summary>
        public static readonly string ReleaseCompanionFlagValidator = "Siemens.Welrator.Safety.ReleaseCompanion.Dlc.FlagValidator";
        public static readonly string FPluginMethodInvocation = "Siemens.Welrator.Safety.FPlugin.Integration.Invocation.MethodInvocation";
        /// <summary>
        /// The value names a Proxy type, a suffix the field name omits. The matching V13 name two
        /// fields down has the same type name in a Convert namespace.
        /// </summary>
        public static readonly string FProgramFETreeSerializerDlc = "Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization.FProgramFETreeSerializerDlcProxy";
        public static readonly string CompileProxy = "Siemens.Welrator.Safety.FPlugin.Compile.CompileProxy";
        public static readonly string SafetyExportImportImplementation = "Siemens.Welrator.Safety.FPlugin.ExportImport.SafetyExportImportImplementation";
        /// <summary>
        /// Another field further down holds a value with the same final type name. Only the
        /// Visualization namespace segment here tells the two apart.
        /// </summary>
        public static readonly string FunctionalSignatureElementViewProvider = "Siemens.Welrator.Safety.FPlugin.Visualization.PartDecorators.FunctionalSignatureElementViewProvider";
        // The V13 signature calculation the convert (053) runs: its own tree serializer proxy and the V13 view provider of 060.
        public static readonly string FProgramFETreeSerializerDlcForV13InConvert = "Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Visualization.FProgramFETreeSerializerDlcProxy";
        /// <summary>
        /// Same type name as FunctionalSignatureElementViewProvider above. Only the
        /// VisualizationV13 namespace segment distinguishes the two strings.
        /// </summary>
        public static readonly string FunctionalSignatureElementViewProviderForV13InConvert = "Siemens.Welrator.Safety.FPlugin.VisualizationV13.PartDecorators.FunctionalSignatureElementViewProvider";
        public static readonly string MockFactory = "Siemens.Welrator.Safety.FPlugin.Injection.MockFactory";
        /// <summary>
        /// The field name reads LogicDevSupport, while the type name reads DevLogicSupport. The
        /// value, not the field name, gives the exact spelling.
        /// </summary>
        public static readonly string BlockWriterProcessorLogicDevSupport = "Siemens.Welrator.Safety.FPlugin.CodedGeneration.BlockWriterProcessorDevLogicSupport";
        /// <summary>
        /// As with the field above, the word order in the field name differs from the type name,
        /// which ends in DevLogicSupport.
        /// </summary>
        public static readonly string BlockBrivobexCodeProcessorLogicDevSupport = "Siemens.Welrator.Safety.FPlugin.CodedGeneration.BlockBrivobexCodeProcessorDevLogicSupport";
        public static readonly string RuntimeGroupManagerDevSupport = "Siemens.Welrator.Safety.FPlugin.Compile.RuntimeGroupManagerDevSupport";
        public static readonly string ProtectionWorkerDevSupport = "Siemens.Welrator.Safety.FPlugin.Compile.ProtectionWorkerDevSupport";
        public static readonly string ShsDebugOptions = "Siemens.Welrator.Safety.FPlugin.SignatureService.ShsDebugOptions";
        /// <summary>
        /// The type name ends in DevLogicSupport, while the field name ends in just DevSupport.
        /// </summary>
        public static readonly string UploadSignatureDevSupport = "Siemens.Welrator.Safety.FPlugin.ConsistentStationUpload.UploadSignatureDevLogicSupport";
        /// <summary>
        /// The type name carries DevLogic between LoadManager and FeedbackSupport, which the field
        /// name leaves out.
        /// </summary>
        public static readonly string LoadManagerFeedbackSupport = "Siemens.Welrator.Safety.FPlugin.LoadService.LoadManagerDevLogicFeedbackSupport";
        public static readonly string IxrorioNeoEnvironmentDevLogic = "Siemens.Welrator.Safety.FPlugin.IxrorioNeo.IxrorioNeoEnvironmentDevLogic";

        #region PLLInModern
        /// <summary>
        /// The values in this region don't share one root. Some start with Siemens.Welrator, some
        /// with Welrator or Siemens.Automation, and some directly with PlcLanguages or SPL. Each
        /// string must be kept exactly as written.
        /// </summary>
        public static readonly string LibraryVersionService = "Siemens.Welrator.PlcLanguages.BlockLogic.LibraryVersionService";//v1900/status OK v1900
        /// <summary>
        /// This value and the next one start directly with PlcLanguages and have no
        /// Siemens.Welrator prefix.
        /// </summary>
        public static readonly string IdentDepository = "PlcLanguages.IdentManager.IdentDepository";
        public static readonly string BlockService = "PlcLanguages.BlockLogic.BlockService";
        /// <summary>
        /// The field name adds Iecpl and Service. The value's type name is XRefInformation in the
        /// PLCrossRef namespace.
        /// </summary>
        public static readonly string IecplXrefInformationService = "Siemens.Welrator.PlcLanguages.PLCrossRef.XRefInformation";
        /// <summary>
        /// This value starts with Welrator, without the Siemens prefix, and its type name contains
        /// an underscore.
        /// </summary>
        public static readonly string XRefDataBaseSynchronization = "Welrator.Lang.CrossReference.IECPL_XRefDataBaseSynchronization";
        public static readonly string SettingsService = "Siemens.Automation.CommonServices.SettingsService";
        /// <summary>
        /// The field name calls it an importer. The value's type name is BRIVOBEXImport in an
        /// AsciiImportExport namespace.
        /// </summary>
        public static readonly string IecplBodyImporter = "Siemens.Welrator.PlcLanguages.BrivobexPLL.AsciiImportExport.BRIVOBEXImport";
        public static readonly string DeviceSupportProvider = "Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes.DeviceSupportProvider";
        public static readonly string IecplUtilities = "Siemens.Welrator.Lang.Utilities.IecplUtilities";
        /// <summary>
        /// The value starts with SPL and ends in RidServiceFactory, while the field name ends in
        /// RidService.
        /// </summary>
        public static readonly string SplOnlineRidService = "SPL.Online.RidServiceFactory";
        public static readonly string OBManager = "Siemens.Welrator.Lang.BlockHandling.DOL.Services.HwcnSupport.OBManager";
        /// <summary>
        /// This is the second value here with the short SPL root.
        /// </summary>
        public static readonly string BlockPatcher = "SPL.Make.BlockPatcher";
        /// <summary>
        /// The value's type name ends in Dlc after Factory. The field name stops at Factory.
        /// </summary>
        public static readonly string NamedValueTypesServiceFactory = "Siemens.Welrator.Lang.NamedValueTypes.DOL.Service.NamedValueTypesServiceFactoryDlc";
        #endregion PLLInModern
        #region Hwcn

        /// <summary>
        /// This region's values share the Siemens.Welrator.HwConfiguration root. This field's value
        /// ends in FrameGroupManager, not FrameGroup.
        /// </summary>
        public static readonly string HwConfigurationFrameGroup = "Siemens.Welrator.HwConfiguration.Application.UserInterface.Basics.ViewManagement.FrameGroupManager";
        public static readonly string HwcnBasicsFacade = "Siemens.Welrator.HwConfiguration.Basics.Basics.HwcnBasicsFacade";
        public static readonly string HwcnChangeObserver = "Siemens.Welrator.HwConfiguration.Basics.Services.ChangeObserver.HwcnChangeObserver";

        /// <summary>
        /// The field name abbreviates the type name SystemDataBlockFactory as SdbFactory.
        /// </summary>
        public static readonly string HwcnSdbFactory = "Siemens.Welrator.HwConfiguration.Basics.SystemData.SystemDataBlockFactory";//v1900/status OK v1900
        public static readonly string HSystemInformation = "Siemens.Welrator.HwConfiguration.BusinessLogic.HSystemInformation";
        /// <summary>
        /// This is the deepest name in the region, under
        /// BusinessLogic.PkiContainer.UserStoreConfiguration.
        /// </summary>
        public static readonly string UmacModeProviderFactory = "Siemens.Welrator.HwConfiguration.BusinessLogic.PkiContainer.UserStoreConfiguration.UmacModeProviderFactory";
        public static readonly string HwTargetProvider = "Siemens.Welrator.HwConfiguration.Basics.Services.DomainObject.HwTargetProvider";
        #endregion Hwcn
        #region Tia

        /// <summary>
        /// Every value in this region starts with Siemens.Automation. They are spread over the
        /// CommonServices, DomainServices, ObjectFrame, Basics, FrameApplication, Openness, Umac
        /// and Security branches.
        /// </summary>
        public static readonly string CommandProcessor = "Siemens.Automation.CommonServices.CommandProcessor";
        public static readonly string FeedbackService = "Siemens.Automation.CommonServices.FeedbackService";
        /// <summary>
        /// The value's type name is PrimaryProjectManager. The field name drops the Primary prefix.
        /// </summary>
        public static readonly string ProjectManager = "Siemens.Automation.UserProjectManagement.BL.PrimaryProject.PrimaryProjectManager";
        public static readonly string IconService = "Siemens.Automation.CommonServices.IconService";
        public static readonly string ProductVersionService = "Siemens.Automation.CommonServices.ReleaseManagement.ProductVersionService";
        public static readonly string PackageContainerService = "Siemens.Automation.CommonServices.ReleaseManagement.PackageContainerService";
        public static readonly string ServicePackProjectCompatibilityService = "Siemens.Automation.CommonServices.ReleaseManagement.ServicePackProjectCompatibilityService";
        public static readonly string GenericBrowser = "Siemens.Automation.CommonServices.GenericBrowser";
        public static readonly string ClipboardService = "Siemens.Automation.CommonServices.ClipboardService.Clipboard";
        public static readonly string UndoManager = "Siemens.Automation.CommonServices.UndoManager";
        /// <summary>
        /// The field name here and the next one spell PersistensLoggin as they stand, while the
        /// values use PersistentLogging.
        /// </summary>
        public static readonly string PersistensLogginLogCreator = "Siemens.Automation.CommonServices.PersistentLogging.LogCreator";
        public static readonly string PersistensLogginLogListProvider = "Siemens.Automation.CommonServices.PersistentLogging.LogListProvider";
        public static readonly string ProgressService = "Siemens.Automation.CommonServices.ProgressService.ProgressService";
        public static readonly string TagService = "Siemens.Automation.DomainServices.TagService";
        public static readonly string AddressService = "Siemens.Automation.DomainServices.AddressService";
        public static readonly string CardReaderService = "Siemens.Automation.DomainServices.CardReaderService";
        public static readonly string LoadConditionService = "Siemens.Automation.DomainServices.LoadConditionService";
        /// <summary>
        /// The next field's value is exactly the leading part of this one. The two strings are
        /// distinct, but one begins with the other.
        /// </summary>
        public static readonly string OnlineCommandInvoke = "Siemens.Automation.DomainServices.OnlineService.OnlineCommandInvoke";
        /// <summary>
        /// The value ends in OnlineService, which is also a namespace segment inside the
        /// OnlineCommandInvoke value above.
        /// </summary>
        public static readonly string PEOnlineService = "Siemens.Automation.DomainServices.OnlineService";
        public static readonly string LegitimationService = "Siemens.Automation.DomainServices.LegitimationService";
        public static readonly string FolderService = "Siemens.Automation.DomainServices.FolderService";
        /// <summary>
        /// The value's type name is CompileLoadTypeService. The field name leaves out the Compile
        /// prefix.
        /// </summary>
        public static readonly string LoadTypeService = "Siemens.Automation.DomainServices.CompileLoadTypeService";//v1900/status OK v1900
        /// <summary>
        /// The field name speaks of compile load attributes, but the value names LoadCommands in a
        /// LoadService namespace.
        /// </summary>
        public static readonly string CompileLoadAttributes = "Siemens.Automation.DomainServices.LoadService.LoadCommands";//v1900/status OK v1900
        public static readonly string SWTargetResolver = "Siemens.Automation.DomainServices.SWTargetResolver";
        public static readonly string OnlineBackupProvider = "Siemens.Automation.DomainServices.OnlineBackupProvider";//v1900/status OK v1900
        public static readonly string CompileViewLogic = "Siemens.Automation.DomainServices.UI.CompileService.CompileViewLogic";
        /// <summary>
        /// This and the next two values share the ObjectFrame namespace.
        /// </summary>
        public static readonly string CoreContext = "Siemens.Automation.ObjectFrame.CoreContext";
        public static readonly string PEKnowHowProtection = "Siemens.Automation.ObjectFrame.KnowHowProtection";
        public static readonly string CorePersistence = "Siemens.Automation.ObjectFrame.CorePersistence";
        public static readonly string BulkService = "Siemens.Automation.Basics.BulkService";
        public static readonly string ThreadSynchronizer = "Siemens.Automation.Basics.Synchronizer.ThreadSynchronizer";
        public static readonly string LicenseManager = "Siemens.Automation.Basics.LicenseManager";
        public static readonly string ResourceResolver = "Siemens.Automation.Basics.Resources.IResourceResolver";
        public static readonly string ViewManager = "Siemens.Automation.FrameApplication.ViewManager";
        public static readonly string ActiveViewService = "Siemens.Automation.FrameApplication.ActiveViewService";
        public static readonly string FindReplaceService = "Siemens.Automation.FrameApplication.FindReplace.FindReplaceService";
        public static readonly string EngineeringAccess = "Siemens.Automation.Openness.Mapper.Transaction.EngineeringAccess";
        /// <summary>
        /// This and the following Umac values sit under Siemens.Automation.Umac. Most go through an
        /// Impl.BL namespace, while AccessControlCheckFacade goes through BL directly.
        /// </summary>
        public static readonly string ProjectProtectionService = "Siemens.Automation.Umac.Impl.BL.ProjectProtection.ProjectProtectionService";//v1900/status OK v1900
        public static readonly string UmacConvertState = "Siemens.Automation.Umac.Impl.BL.ProjectUpgrade.ToVersion15_1.UmacConvertState";
        public static readonly string AccessControlCheckFacade = "Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlCheckFacade";
        /// <summary>
        /// The field name is ConfigurationManager, while the value's type name is
        /// AccessProtectedConfigurationManager.
        /// </summary>
        public static readonly string ConfigurationManager = "Siemens.Automation.Umac.Impl.BL.ConfigurationFacade.AccessProtectedConfigurationManager";
        /// <summary>
        /// The field name adds the Umac prefix. The type name is FeedbackMessageFactory in the Acp
        /// namespace.
        /// </summary>
        public static readonly string UmacFeedbackMessageFactory = "Siemens.Automation.Umac.Impl.BL.AccessControl.Authorization.Acp.FeedbackMessageFactory";
        public static readonly string UmacLogonServiceFacade = "Siemens.Automation.Umac.Impl.BL.UserManagement.Authentication.LogonServiceFacade";
        /// <summary>
        /// This and the last field share the Siemens.Automation.Security root and branch into
        /// AccessControl and AuditLog.
        /// </summary>
        public static readonly string AccessCheck = "Siemens.Automation.Security.AccessControl.AccessCheck";
        public static readonly string AuditLogWriter = "Siemens.Automation.Security.AuditLog.AuditLogWriter";
        #endregion
    }
}
