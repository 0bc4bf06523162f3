/*
 * Central catalogue of typed service identifiers: each static readonly field pairs an interface
 * type, given as the DlcId type argument, with a fixed key string, so code that needs a service
 * names the field instead of repeating the string and its expected type. The nested static classes
 * only group these fields by area (the Iecpl language services with their editor, logic,
 * cross-reference, debug and Cem parts, then Hwcn, shared Platform services and Failsafe) and hold
 * no other state or behaviour. Each field is assigned once by its class's static initialization,
 * before first use, and cannot be reassigned afterwards, so every pairing is fixed for the life of
 * the process. Most type arguments are partial namespace paths that C# resolves by searching
 * outward from this file's namespace, and the class nesting affects that lookup, as noted on the
 * classes below.
 */
using System;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.Utilities
{
    /// <summary>
    /// Static, so it is never instantiated. Each nested class is a separate type with its own
    /// static initialization, so using a field of one group does not depend on the fields of
    /// another group having been created. Moving this file to a different namespace can change or
    /// break what the partial namespace paths in the type arguments refer to.
    /// </summary>
    public static class DlcIds
    {
        #region IecPL

        /// <summary>
        /// The first field's type argument is the unqualified IServiceProvider, which comes from
        /// the System using at the top. The Lang prefix on the next two type arguments is found by
        /// searching outward through the enclosing namespaces rather than through this class. The
        /// key strings are plain literals that the compiler does not check, so a typo in one is not
        /// caught at build time. A type argument, by contrast, must name an existing interface or
        /// the file does not compile.
        /// </summary>
        public static class Iecpl
        {
            /// <summary>
            /// Provides the local IServiceProvider for the plc online service
            /// </summary>
            public static readonly DlcId<IServiceProvider> SplOnlineServiceProvider = new DlcId<IServiceProvider>("Siemens.Simatic.Lang.Online.Adapters.OfferedServices.SplOnlineServiceProvider");

            /// <summary>
            /// Provides the IdentManagerProgramXRef service
            /// </summary>
            public static readonly DlcId<Lang.IdentManager.DOLInternal.DependencyStructures.IIdentManagerProgramXRef> IdentManagerProgramXRef = new DlcId<Lang.IdentManager.DOLInternal.DependencyStructures.IIdentManagerProgramXRef>("PlcLanguages.IdentManager.ProgramXRefService");

            /// <summary>
            /// Provides the  SplTransactionManager class
            /// </summary>
            public static readonly DlcId<Lang.SharedServices.Transactions.ISplTransactionManager> SplTransactionManager = new DlcId<Lang.SharedServices.Transactions.ISplTransactionManager>("Siemens.Simatic.Lang.SharedServices.Transactions.SplTransactionManager");

            #region Frame DLCs

            /// <summary>
            /// Groups the block editor identifiers, reached as DlcIds.Iecpl.Frame plus the field
            /// name. The type arguments start with BlockEditorFrame, PLInterface or Automation.
            /// None of these matches a class nested here, so each one is resolved through the
            /// enclosing namespaces. IntellisenseSupport and IntellisenseSupportFactory are
            /// separate entries with distinct keys and distinct interfaces.
            /// </summary>
            public static class Frame
            {
                /// <summary>
                /// Provides the IdentConsistencyManager
                /// </summary>
                public static readonly DlcId<BlockEditorFrame.IIdentConsistencyManager> IdentConsistencyManager = new DlcId<BlockEditorFrame.IIdentConsistencyManager>("Siemens.Simatic.PlcLanguages.BlockEditorFrame.Services.IdentConsistency.IdentConsistencyManager");

                /// <summary>
                /// Provides the IIntellisenseSupport for the PLC languages
                /// </summary>
                public static readonly DlcId<PLInterface.IIntellisenseSupport> IntellisenseSupport = new DlcId<PLInterface.IIntellisenseSupport>("Siemens.Simatic.PlcLanguages.BlockEditorFrame.Services.Intellisense.IntellisenseSupport");

                /// <summary>
                /// Provides the IIntellisenseSupportFactory for the PLC language
                /// </summary>
                public static readonly DlcId<PLInterface.IIntellisenseSupportFactory> IntellisenseSupportFactory = new DlcId<PLInterface.IIntellisenseSupportFactory>("Siemens.Simatic.PlcLanguages.BlockEditorFrame.Services.Intellisense.IntellisenseSupportFactory");

                /// <summary>
                /// DLC for the property container of the block editor
                /// </summary>
                public static readonly DlcId<Automation.Basics.DataBinding.IPropertyContainer> FramePropertyContainer = new DlcId<Automation.Basics.DataBinding.IPropertyContainer>("Siemens.Simatic.PlcLanguages.BlockEditorFrame.Services.Settings.BlockEditorFramePropertyContainer");

                /// <summary>
                /// PLC implementation for taskcard searching
                /// </summary>
                public static readonly DlcId<BlockEditorFrame.Taskcards.Searching.ISearchableFactory> TaskcardSearchFactory = new DlcId<BlockEditorFrame.Taskcards.Searching.ISearchableFactory>("Siemens.Simatic.PlcLanguages.BlockEditorFrame.Taskcards.Instruction.Searching.Factory");

                /// <summary>
                /// Provides the SIVArc selection listener for the PLC languages
                /// </summary>
                public static readonly DlcId<Automation.FrameApplication.ViewManager.IEditorSelectionListener> SiVArcSelectionListener = new DlcId<Automation.FrameApplication.ViewManager.IEditorSelectionListener>("Siemens.Simatic.PlcLanguages.BlockEditorFrame.Services.SiVArcSelectionListener");

                #region AutoCompletion

                /// <summary>
                /// Nested one level below Frame, so callers reach its field as
                /// DlcIds.Iecpl.Frame.AutoCompletion.SupportFactory. The type argument begins with
                /// Services and not with AutoCompletion. Because of that it is resolved through the
                /// enclosing namespaces and cannot collide with the name of this class.
                /// </summary>
                public static class AutoCompletion
                {
                    /// <summary>
                    /// Provides the IAutoCompletionSupport factory
                    /// </summary>
                    public static readonly DlcId<Services.AutoCompletion.IAutoCompletionSupportInternalFactory> SupportFactory = new DlcId<Services.AutoCompletion.IAutoCompletionSupportInternalFactory>("Siemens.Simatic.PlcLanguages.Services.AutoCompletion.SupportFactory");
                }

                #endregion AutoCompletion
            }

            #endregion Frame DLCs

            #region Graph DLCs

            /// <summary>
            /// Holds a single identifier, used for the texts property page logic of the graph
            /// editor.
            /// </summary>
            public static class Graph
            {
                /// <summary>
                /// Typed to the initiable variant of the texts tool window text provider from the
                /// GraphEditor namespace.
                /// Platform.FrameApplication.ProjectTextsToolWindowDomainLogic below is a separate
                /// entry typed to the plain ITextsToolWindowTextProvider, and the two fields have
                /// different keys.
                /// </summary>
                public static readonly DlcId<GraphEditor.InitiableTextsToolWindowTextProvider.IInitiableTextsToolWindowTextProvider> GraphTextsPropertyPageDomainLogicDlc = new DlcId<GraphEditor.InitiableTextsToolWindowTextProvider.IInitiableTextsToolWindowTextProvider>("Siemens.Simatic.PlcLanguages.GraphEditor.View.TextsPropertyPage.GraphTextsPropertyPageDomainLogicDlc");
            }

            #endregion Graph DLCs

            #region BlockLogic DLCs

            /// <summary>
            /// Inside this class the simple name BlockLogic binds to the class itself and not to
            /// the namespace of the same name. That is why the MddPersistentCache type argument is
            /// written as PlcLanguages.BlockLogic, which reaches the namespace through the
            /// enclosing ones. Unqualified interfaces such as IParserUtilities, IBlockService,
            /// IBatch and ITargetInfoCacheInternal must be found through the usings or the
            /// enclosing namespaces. STLEOMCompilerFactory and the FLDiagram field are typed only
            /// as the general Automation.Basics.IDlc, not as a specific service interface.
            /// </summary>
            public static class BlockLogic
            {
                /// <summary>
                /// Provides information about the DLC for the STL-EOM CompilerFactory.
                /// </summary>
                public static readonly DlcId<Automation.Basics.IDlc> STLEOMCompilerFactory = new DlcId<Automation.Basics.IDlc>("Siemens.Simatic.PlcLanguages.BlockLogic.STL.EOM.Implementation.STLEOMCompilerFactory");

                /// <summary>
                /// Provides the parser utilities service
                /// </summary>
                public static readonly DlcId<IParserUtilities> ParserUtilities = new DlcId<IParserUtilities>("BlockLogic.ParserUtilities");

                /// <summary>
                /// Provides BlockService
                /// </summary>
                public static readonly DlcId<IBlockService> BlockService = new DlcId<IBlockService>("PlcLanguages.BlockLogic.BlockService");

                /// <summary>
                /// Provides the PLCLibraryService
                /// </summary>
                public static readonly DlcId<PLInternal.VELVOTROLibraryServiceInternal> PlcLibraryService = new DlcId<PLInternal.VELVOTROLibraryServiceInternal>("BlockLogic.PLCLibraryService");

                /// <summary>
                /// Provides the ILibraryContentService
                /// </summary>
                public static readonly DlcId<ILibraryContentService> LibraryContentService = new DlcId<ILibraryContentService>("Siemens.Simatic.PlcLanguages.BlockLogic.LibraryContentService");

                /// <summary>
                /// Provides the ILibraryVersionServiceInternal
                /// </summary>
                public static readonly DlcId<ILibraryVersionServiceInternal> LibraryVersionService = new DlcId<ILibraryVersionServiceInternal>("Siemens.Simatic.PlcLanguages.BlockLogic.LibraryVersionService");

                /// <summary>
                /// Provides the Batch
                /// </summary>
                public static readonly DlcId<IBatch> Batch = new DlcId<IBatch>("BlockLogic.Batch");

                /// <summary>
                /// Provides the platform related target info cache
                /// </summary>
                public static readonly DlcId<ITargetInfoCacheInternal> TargetInfoCache = new DlcId<ITargetInfoCacheInternal>("Siemens.Simatic.PlcLanguages.BlockLogic.TargetInfoCache");

                /// <summary>
                /// Provides the IOfflineTargetInfoDataProviderFactory
                /// </summary>
                public static readonly DlcId<IOfflineTargetInfoDataProviderFactory> OfflineTargetInfoDataProviderFactory = new DlcId<IOfflineTargetInfoDataProviderFactory>("Siemens.Simatic.PlcLanguages.BlockLogic.OfflineTargetInfoDataProviderFactory");

                /// <summary>
                /// Provides the IOnlineTargetInfoDataProviderFactory
                /// </summary>
                public static readonly DlcId<IOnlineTargetInfoDataProviderFactory> OnlineTargetInfoDataProviderFactory = new DlcId<IOnlineTargetInfoDataProviderFactory>("Siemens.Simatic.PlcLanguages.BlockLogic.OnlineTargetInfoDataProviderFactory");

                /// <summary>
                /// Provides the MDD factory
                /// </summary>
                public static readonly DlcId<IMDDServiceFactoryInternal> MddServiceFactory = new DlcId<IMDDServiceFactoryInternal>("Siemens.Simatic.PlcLanguages.BlockLogic.MDDServiceFactory");

                /// <summary>
                /// Provides the MDD persistent cache
                /// </summary>
                public static readonly DlcId<PlcLanguages.BlockLogic.MddPersistentCache.IMddPersistentCache> MddPersistentCache = new DlcId<PlcLanguages.BlockLogic.MddPersistentCache.IMddPersistentCache>("Siemens.Simatic.PlcLanguages.BlockLogic.MddPersistentCache");

                /// <summary>
                /// Provides the INotification
                /// </summary>
                public static readonly DlcId<Online.INotification> OnlineNotification = new DlcId<Online.INotification>("Siemens.Simatic.PlcLanguages.GlobalOnlineNotificationBroker");

                /// <summary>
                /// Provides the debugService
                /// </summary>
                public static readonly DlcId<PLInterface.PLDebug.IDebugService> DebugService = new DlcId<PLInterface.PLDebug.IDebugService>("PlcLanguages.BlockLogic.DebugService");

                /// <summary>
                /// Provides the ISyntaxCheck
                /// </summary>
                public static readonly DlcId<PLInterface.ISyntaxCheck> SyntaxCheck = new DlcId<PLInterface.ISyntaxCheck>("BlockLogic.SyntaxCheck");

                /// <summary>
                /// Provides a notification if a source file has been imported
                /// </summary>
                public static readonly DlcId<Compiler.ISourceImportNotification> SourceImportNotification = new DlcId<Compiler.ISourceImportNotification>("Siemens.Simatic.PlcLanguages.GenerateBlocksNotificationBroker");

                #region FLDiagram DLCs

                /// <summary>
                /// Provides the FLDServiceProvider implementation
                /// </summary>
                public static class FLDiagram
                {
                    /// <summary>
                    /// DLC for the provider of all FLD services
                    /// </summary>
                    public static readonly DlcId<Automation.Basics.IDlc> FLDServiceProviderDlc = new DlcId<Automation.Basics.IDlc>("Siemens.Simatic.Lang.FLDiagram.Dlc.FLDServiceProviderDlc");
                }

                #endregion FLDiagram DLCs
            }

            #endregion BlockLogic DLCs

            #region Crossreference DLCs

            /// <summary>
            /// C# is case sensitive, so the type-argument prefixes Crossreference and
            /// CrossReference are different names, and each is resolved on its own through the
            /// enclosing namespaces. The same holds for CrossReference written alone and
            /// Lang.CrossReference. Most key strings here follow one pattern, while XRefService's
            /// key and type argument go through the Automation.XRef namespaces instead.
            /// </summary>
            public static class CrossRef
            {
                /// <summary>
                /// Provides the cross reference information for inspection purposes
                /// </summary>
                public static readonly DlcId<PLCrossRef.IXRefInformation> XRefInformation = new DlcId<PLCrossRef.IXRefInformation>("Siemens.Simatic.PlcLanguages.PLCrossRef.XRefInformation");

                /// <summary>
                /// Provides the role of the MakeService
                /// </summary>
                public static readonly DlcId<PLCrossRef.IMakeService> MakeService = new DlcId<PLCrossRef.IMakeService>("Siemens.Simatic.PlcLanguages.PLCrossRef.MakeService");

                /// <summary>
                /// Provides role of the XRefConsistencyService
                /// </summary>
                public static readonly DlcId<PLCrossRef.IXRefConsistencyService> ConsistencyService = new DlcId<PLCrossRef.IXRefConsistencyService>("Siemens.Simatic.PlcLanguages.PLCrossRef.XRefConsistencyService");

                /// <summary>
                /// Provider of XRef data source
                /// </summary>
                public static readonly DlcId<Lang.CrossReference.IIECPL_XRefDataSourceService> XRefDataSource = new DlcId<Lang.CrossReference.IIECPL_XRefDataSourceService>("Simatic.Lang.CrossReference.IECPL_XRefDataSource");

                /// <summary>
                /// Interface to synchrnonize data to XRef backend
                /// </summary>
                public static readonly DlcId<Crossreference.IXRefDataBaseSynchronization> XRefDataBaseSynchronization = new DlcId<Crossreference.IXRefDataBaseSynchronization>("Simatic.Lang.CrossReference.IECPL_XRefDataBaseSynchronization");

                /// <summary>
                /// Its key string is identical to the one used by XRefDataSource above, and the two
                /// fields differ only in their interface type argument. Editing either string
                /// therefore makes the two keys unequal. This type argument uses the unqualified
                /// CrossReference prefix, unlike XRefDataSource, which uses Lang.CrossReference.
                /// </summary>
                public static readonly DlcId<CrossReference.IIECPL_XRefPerformanceTrace> IecplMenuPerformanceTrace = new DlcId<CrossReference.IIECPL_XRefPerformanceTrace>("Simatic.Lang.CrossReference.IECPL_XRefDataSource");

                /// <summary>
                /// Provides the IXRefSupportFactory
                /// </summary>
                public static readonly DlcId<Automation.XRef.ExtensionContract.XRefSupport.IXRefSupportFactory> XRefSupportFactory = new DlcId<Automation.XRef.ExtensionContract.XRefSupport.IXRefSupportFactory>("Simatic.Lang.CrossReference.IECPL_XRefSupportFactory");

                /// <summary>
                /// Provides IXrefService class
                /// </summary>
                public static readonly DlcId<Automation.XRef.ServiceContract.IXRefService> XRefService = new DlcId<Automation.XRef.ServiceContract.IXRefService>("Siemens.Automation.XRef.XRefService");

                /// <summary>
                /// Provides LocationTextService class
                /// </summary>
                public static readonly DlcId<Lang.CrossReference.ILocationTextService> LocationTextService = new DlcId<Lang.CrossReference.ILocationTextService>("Simatic.Lang.CrossReference.LocationTextService");

                /// <summary>
                /// Provides ObjectLookup class
                /// </summary>
                public static readonly DlcId<Lang.CrossReference.IObjectLookup> ObjectLookup = new DlcId<Lang.CrossReference.IObjectLookup>("Siemens.Simatic.Lang.CrossReference.ObjectLookup");

                /// <summary>
                /// Provides XRefBrowsableProvider class
                /// </summary>
                public static readonly DlcId<CrossReference.IXRefBrowsableProvider> XRefBrowsableProvider = new DlcId<CrossReference.IXRefBrowsableProvider>("Siemens.Simatic.Lang.CrossReference.XRefBrowsableProvider");
            }

            #endregion Crossreference DLCs

            #region ControlService DLCs

            /// <summary>
            /// Sits in the ControlService region but is named Debug. A type name in this class must
            /// not start with Debug unless it is meant to bind to this class. The field named
            /// VatService does not interfere with the type arguments starting VatService, because
            /// C# looks only at nested types, not fields, when it resolves a namespace or type
            /// name. Those arguments therefore reach the VatService namespace through the enclosing
            /// ones. VatMonitorServiceFactory instead uses the Lang.VatService path.
            /// </summary>
            public static class Debug
            {
                /// <summary>
                /// Provides a breakpoint service for IECPL specific types.
                /// </summary>
                public static readonly DlcId<PLInterface.PLDebug.IBreakpointServiceBasic> BreakPointServiceFactory = new DlcId<PLInterface.PLDebug.IBreakpointServiceBasic>("PlcLanguages.BlockLogic.BreakpointService");

                /// <summary>
                /// Provides the IModifyHandler
                /// </summary>
                public static readonly DlcId<VatService.IModifyHandler> ModifyHandler = new DlcId<VatService.IModifyHandler>("PlcLanguages.ModifyHandler");

                /// <summary>
                /// Provides the IForceHandler
                /// </summary>
                public static readonly DlcId<VatService.IForceHandler> ForceHandler = new DlcId<VatService.IForceHandler>("PlcLanguages.ForceHandler");

                /// <summary>
                /// Provides the IMonitorHandler
                /// </summary>
                public static readonly DlcId<VatService.IMonitorHandler> MonitorHandler = new DlcId<VatService.IMonitorHandler>("PlcLanguages.MonitorHandler");

                /// <summary>
                /// Provides the IVatService
                /// </summary>
                public static readonly DlcId<VatService.IVatService> VatService = new DlcId<VatService.IVatService>("PlcLanguages.VatService");

                /// <summary>
                /// Provides the IVatMonitorServiceFactory
                /// </summary>
                public static readonly DlcId<Lang.VatService.VatMonitoring.IVatMonitorServiceFactory> VatMonitorServiceFactory = new DlcId<Lang.VatService.VatMonitoring.IVatMonitorServiceFactory>("PlcLanguages.VatMonitorServiceFactory");
            }

            #endregion ControlService DLCs

            #region CEM DLCs

            /// <summary>
            /// The type arguments use the prefix Lang.CEM. Because names are case sensitive, CEM
            /// does not clash with this class named Cem. All three interfaces come from the
            /// CEM.Logic.DOLInternal namespace or from its Monitoring child namespace.
            /// </summary>
            public static class Cem
            {
                /// <summary>
                /// Provides the CemLogicService
                /// </summary>
                public static readonly DlcId<Lang.CEM.Logic.DOLInternal.ICemLogicService> CemLogicService = new DlcId<Lang.CEM.Logic.DOLInternal.ICemLogicService>("Siemens.Simatic.Lang.Cem.Logic.DOL.CemLogicService");

                /// <summary>
                /// Provides the CemBlockInitService
                /// </summary>
                public static readonly DlcId<Lang.CEM.Logic.DOLInternal.ICemBlockInitService> CemBlockInitService = new DlcId<Lang.CEM.Logic.DOLInternal.ICemBlockInitService>("Siemens.Simatic.Lang.Cem.Logic.DOL.CemBlockInitService");

                /// <summary>
                /// Provides the ICemMonitoringServiceFactory
                /// </summary>
                public static readonly DlcId<Lang.CEM.Logic.DOLInternal.Monitoring.ICemMonitoringServiceFactory> CemMonitoringServiceFactory = new DlcId<Lang.CEM.Logic.DOLInternal.Monitoring.ICemMonitoringServiceFactory>("Siemens.Simatic.Lang.Cem.Logic.DOL.CemMonitoringServiceFactory");
            }

            #endregion CEM DLCs
        }

        #endregion IecPL

        #region Hwcn

        /// <summary>
        /// A direct child of DlcIds beside Iecpl, so callers reach it as DlcIds.Hwcn. Its three
        /// type arguments begin with HwConfiguration and are resolved through the enclosing
        /// namespaces.
        /// </summary>
        public static class Hwcn
        {
            /// <summary>
            /// Provides the IAddressServiceProvider
            /// </summary>
            public static readonly DlcId<HwConfiguration.BusinessLogic.Addresses.IAddressServiceProvider> AddressServiceProvider = new DlcId<HwConfiguration.BusinessLogic.Addresses.IAddressServiceProvider>("Siemens.Simatic.HwConfiguration.BusinessLogic.Addresses.AddressServiceProvider");

            /// <summary>
            /// Provides the IHwcnMetaService
            /// </summary>
            public static readonly DlcId<HwConfiguration.Basics.Meta.IHwcnMetaService> HwcnMetaService = new DlcId<HwConfiguration.Basics.Meta.IHwcnMetaService>("Siemens.Simatic.HwConfiguration.Basics.Meta.HwcnMetaService");

            /// <summary>
            /// Provides the IHwcnBasicsFacade
            /// </summary>
            public static readonly DlcId<HwConfiguration.Basics.Basics.IHwcnBasicsFacade> HwcnBasicsFacade = new DlcId<HwConfiguration.Basics.Basics.IHwcnBasicsFacade>("Siemens.Simatic.HwConfiguration.Basics.Basics.HwcnBasicsFacade");
        }

        #endregion Hwcn

        #region Platform

        /// <summary>
        /// Several nested classes here (ObjectFrame, FrameApplication, CommonServices, Basics,
        /// XRef) share their names with namespace segments in their own type arguments. Inside such
        /// a class, a path that began with that segment would bind to the class itself. For
        /// example, FrameApplication.IMenuService inside class FrameApplication would look for a
        /// nested type and fail. The type arguments therefore start one level higher, with
        /// Automation.
        /// </summary>
        public static class Platform
        {
            /// <summary>
            /// AddressService and AddressFinder use the same key string but are typed to different
            /// interfaces, IAddressService and IAddressFinder. Changing one string without the
            /// other separates them. OnlineCommandInvoke's key goes one namespace level deeper than
            /// its neighbours.
            /// </summary>
            public static class DomainServices
            {
                /// <summary>
                /// Provides the TagService
                /// </summary>
                public static readonly DlcId<Automation.DomainServices.ITagService> TagService = new DlcId<Automation.DomainServices.ITagService>("Siemens.Automation.DomainServices.TagService");

                /// <summary>
                /// Provides the ElementaryDataTypeService
                /// </summary>
                public static readonly DlcId<Automation.DomainServices.IElementaryDataTypeService> ElementaryDataTypeService = new DlcId<Automation.DomainServices.IElementaryDataTypeService>("Siemens.Automation.DomainServices.ElementaryDataTypeService");

                /// <summary>
                /// Provides the AddressService
                /// </summary>
                public static readonly DlcId<Automation.DomainServices.IAddressService> AddressService = new DlcId<Automation.DomainServices.IAddressService>("Siemens.Automation.DomainServices.AddressService");

                /// <summary>
                /// Provides the AddressFinder
                /// </summary>
                public static readonly DlcId<Automation.DomainServices.IAddressFinder> AddressFinder = new DlcId<Automation.DomainServices.IAddressFinder>("Siemens.Automation.DomainServices.AddressService");

                /// <summary>
                /// Provides the FolderService
                /// </summary>
                public static readonly DlcId<Automation.DomainServices.FolderService.IFolderService> FolderService = new DlcId<Automation.DomainServices.FolderService.IFolderService>("Siemens.Automation.DomainServices.FolderService");

                /// <summary>
                /// Provides the ValidationChecker
                /// </summary>
                public static readonly DlcId<Automation.DomainServices.IValidationChecker> ValidationChecker = new DlcId<Automation.DomainServices.IValidationChecker>("Siemens.Automation.DomainServices.ValidationChecker");

                /// <summary>
                /// Provides the OnlineCommandInvoke service
                /// </summary>
                public static readonly DlcId<Automation.DomainServices.IOnlineCommandInvoke> OnlineCommandInvoke = new DlcId<Automation.DomainServices.IOnlineCommandInvoke>("Siemens.Automation.DomainServices.OnlineService.OnlineCommandInvoke");
            }

            /// <summary>
            /// Every type argument starts with Automation.ObjectFrame, per the rule on Platform.
            /// NameService and KnowHowProtectionService reach interfaces in child namespaces below
            /// ObjectFrame.
            /// </summary>
            public static class ObjectFrame
            {
                /// <summary>
                /// Provides the ICoreContext
                /// </summary>
                public static readonly DlcId<Automation.ObjectFrame.ICoreContext> CoreContext = new DlcId<Automation.ObjectFrame.ICoreContext>("Siemens.Automation.ObjectFrame.CoreContext");

                /// <summary>
                /// Provides the CorePersistence dlc
                /// </summary>
                public static readonly DlcId<Automation.ObjectFrame.ICorePersistence> CorePersistence = new DlcId<Automation.ObjectFrame.ICorePersistence>("Siemens.Automation.ObjectFrame.CorePersistence");

                /// <summary>
                /// Provides the NameService
                /// </summary>
                public static readonly DlcId<Automation.ObjectFrame.NameService.INameService> NameService = new DlcId<Automation.ObjectFrame.NameService.INameService>("Siemens.Automation.ObjectFrame.NameService");

                /// <summary>
                /// Provides the IKnowHowProtectionService.
                /// </summary>
                public static readonly DlcId<Automation.ObjectFrame.KnowHowProtection.IKnowHowProtectionService> KnowHowProtectionService = new DlcId<Automation.ObjectFrame.KnowHowProtection.IKnowHowProtectionService>("Siemens.Automation.ObjectFrame.KnowHowProtection");
            }

            /// <summary>
            /// Its field named ViewManager does not affect Iecpl.Frame.SiVArcSelectionListener,
            /// whose type argument uses the Automation.FrameApplication.ViewManager namespace path.
            /// That path is resolved by namespace lookup from a different class. TaskCardManager
            /// and ProjectTextsToolWindowDomainLogic reach interfaces in the TaskCards and
            /// Localization.TextsToolWindow child namespaces.
            /// </summary>
            public static class FrameApplication
            {
                /// <summary>
                /// Provides the menu service
                /// </summary>
                public static readonly DlcId<Automation.FrameApplication.IMenuService> MenuService = new DlcId<Automation.FrameApplication.IMenuService>("Siemens.Automation.FrameApplication.Menu.MenuService");

                /// <summary>
                /// Provides the ActiveEditorService
                /// </summary>
                public static readonly DlcId<Automation.FrameApplication.IActiveEditorService> ActiveEditorService = new DlcId<Automation.FrameApplication.IActiveEditorService>("Siemens.Automation.FrameApplication.ActiveEditorService");

                /// <summary>
                /// Provides the FindReplaceMessageBoxHelper singleton for domain logic access
                /// </summary>
                public static readonly DlcId<Automation.FrameApplication.FindReplace.IFindReplaceMessageBoxHelper> FindReplaceMessageBoxHelper = new DlcId<Automation.FrameApplication.FindReplace.IFindReplaceMessageBoxHelper>("Siemens.Automation.FrameApplication.FindReplace.FindReplaceService");

                /// <summary>
                /// Provides the IViewManager singleton for domain logic access
                /// </summary>
                public static readonly DlcId<Automation.FrameApplication.IViewManager> ViewManager = new DlcId<Automation.FrameApplication.IViewManager>("Siemens.Automation.FrameApplication.ViewManager");

                /// <summary>
                /// Provides the IWindowManager
                /// </summary>
                public static readonly DlcId<Automation.FrameApplication.IWindowManager> WindowManager = new DlcId<Automation.FrameApplication.IWindowManager>("Siemens.Automation.FrameApplication.WindowManager");

                /// <summary>
                /// Provides the TaskCardManager
                /// </summary>
                public static readonly DlcId<Automation.FrameApplication.TaskCards.ITaskCardManager> TaskCardManager = new DlcId<Automation.FrameApplication.TaskCards.ITaskCardManager>("Siemens.Automation.FrameApplication.TaskCardManager");

                /// <summary>
                /// Provides the project texts text provider
                /// </summary>
                public static readonly DlcId<Automation.FrameApplication.Localization.TextsToolWindow.ITextsToolWindowTextProvider> ProjectTextsToolWindowDomainLogic = new DlcId<Automation.FrameApplication.Localization.TextsToolWindow.ITextsToolWindowTextProvider>("Siemens.Automation.FrameApplication.Localization.TextsToolWindow.ProjectTextsToolWindowDomainLogicDlc");
            }

            /// <summary>
            /// Holds nine fields directly and one nested class, ReleaseManagement. Inside that
            /// nested class, type arguments from the ReleaseManagement namespace must start with
            /// Automation.CommonServices, because a path starting with ReleaseManagement would bind
            /// to the nested class itself.
            /// </summary>
            public static class CommonServices
            {
                /// <summary>
                /// Provides the selection provider service
                /// </summary>
                public static readonly DlcId<Automation.CommonServices.ISelectionProvider> SelectionProvider = new DlcId<Automation.CommonServices.ISelectionProvider>("Siemens.Automation.CommonServices.SelectionProvider");

                /// <summary>
                /// Provides the undomanager service
                /// </summary>
                public static readonly DlcId<Automation.CommonServices.Undo.IUndoManager> UndoManager = new DlcId<Automation.CommonServices.Undo.IUndoManager>("Siemens.Automation.CommonServices.UndoManager");

                /// <summary>
                /// Provides the command processor service
                /// </summary>
                public static readonly DlcId<Automation.CommonServices.ICommandProcessor> CommandProcessor = new DlcId<Automation.CommonServices.ICommandProcessor>("Siemens.Automation.CommonServices.CommandProcessor");

                /// <summary>
                /// Provides the clipboard service
                /// </summary>
                public static readonly DlcId<Automation.CommonServices.ClipboardService.IClipboardService> ClipboardService = new DlcId<Automation.CommonServices.ClipboardService.IClipboardService>("Siemens.Automation.CommonServices.ClipboardService.Clipboard");

                /// <summary>
                /// Provides an status bar feedback service
                /// </summary>
                public static readonly DlcId<Automation.CommonServices.IFeedbackService> FeedbackService = new DlcId<Automation.CommonServices.IFeedbackService>("Siemens.Automation.CommonServices.FeedbackService");

                /// <summary>
                /// Provides the IUndoUISupport
                /// </summary>
                public static readonly DlcId<Automation.CommonServices.Undo.IUndoUISupport> UndoUISupport = new DlcId<Automation.CommonServices.Undo.IUndoUISupport>("Siemens.Automation.CommonServices.Undo.UndoUISupport");

                /// <summary>
                /// Provides the SettingsService
                /// </summary>
                public static readonly DlcId<Automation.CommonServices.SettingsService.ISettingsService> SettingsService = new DlcId<Automation.CommonServices.SettingsService.ISettingsService>("Siemens.Automation.CommonServices.SettingsService");

                /// <summary>
                /// Provides the IGenericBrowser
                /// </summary>
                public static readonly DlcId<Automation.CommonServices.IGenericBrowser> GenericBrowser = new DlcId<Automation.CommonServices.IGenericBrowser>("Siemens.Automation.CommonServices.GenericBrowser");

                /// <summary>
                /// Typed directly to IIconService and reached as
                /// DlcIds.Platform.CommonServices.IconService. Its key follows the same
                /// namespace-plus-type pattern as the fields above it.
                /// </summary>
                public static readonly DlcId<Automation.CommonServices.IIconService> IconService = new DlcId<Automation.CommonServices.IIconService>("Siemens.Automation.CommonServices.IconService");

                /// <summary>
                /// Typed to IViewPathService in the same Automation.CommonServices namespace as
                /// IconService.
                /// </summary>
                public static readonly DlcId<Automation.CommonServices.IViewPathService> ViewPathService = new DlcId<Automation.CommonServices.IViewPathService>("Siemens.Automation.CommonServices.ViewPathService");

                /// <summary>
                /// Its interface lives in the ReleaseManagement namespace, but the field sits
                /// outside the nested ReleaseManagement class. Callers therefore reach it as
                /// DlcIds.Platform.CommonServices.ProjectCompatibilityForServicePack, not through
                /// DlcIds.Platform.CommonServices.ReleaseManagement.
                /// </summary>
                public static readonly DlcId<Automation.CommonServices.ReleaseManagement.IProjectCompatibilityForServicePack> ProjectCompatibilityForServicePack = new DlcId<Automation.CommonServices.ReleaseManagement.IProjectCompatibilityForServicePack>("Siemens.Automation.CommonServices.ReleaseManagement.ServicePackProjectCompatibilityService");

                #region Release Management service

                /// <summary>
                /// Contains dlcs related to Release Management
                /// </summary>
                public static class ReleaseManagement
                {
                    /// <summary>
                    /// Provides access to the IReleaseManagementService
                    /// </summary>
                    public static readonly DlcId<Automation.CommonServices.ReleaseManagement.IReleaseManagementService> ReleaseManagementService = new DlcId<Automation.CommonServices.ReleaseManagement.IReleaseManagementService>("Siemens.Automation.CommonServices.ReleaseManagement.ReleaseManagementService");

                    /// <summary>
                    /// Provides access to the IPackageContainerService
                    /// </summary>
                    public static readonly DlcId<Automation.CommonServices.ReleaseManagement.IPackageContainerService> PackageContainerService = new DlcId<Automation.CommonServices.ReleaseManagement.IPackageContainerService>("Siemens.Automation.CommonServices.ReleaseManagement.PackageContainerService");

                    /// <summary>
                    /// Provides access to the IProductVersionService
                    /// </summary>
                    public static readonly DlcId<Automation.CommonServices.ReleaseManagement.IProductVersionService> ProductVersionService = new DlcId<Automation.CommonServices.ReleaseManagement.IProductVersionService>("Siemens.Automation.CommonServices.ReleaseManagement.ProductVersionService");
                }

                #endregion Release Management service
            }

            /// <summary>
            /// BulkService's type argument needs the Automation prefix, because inside this class
            /// the name Basics alone binds to the class. SynchronizerService is typed to the
            /// standard .NET System.ComponentModel.ISynchronizeInvoke, written out from System. The
            /// System using alone would not bring in that interface, since it lives in the
            /// System.ComponentModel namespace.
            /// </summary>
            public static class Basics
            {
                /// <summary>
                /// Provides the BulkService
                /// </summary>
                public static readonly DlcId<Automation.Basics.IBulkService> BulkService = new DlcId<Automation.Basics.IBulkService>("Siemens.Automation.Basics.BulkService");

                /// <summary>
                /// Provides the SynchronizerService
                /// </summary>
                public static readonly DlcId<System.ComponentModel.ISynchronizeInvoke> SynchronizerService = new DlcId<System.ComponentModel.ISynchronizeInvoke>("Siemens.Automation.Basics.Synchronizer.ThreadSynchronizer");
            }

            /// <summary>
            /// A separate class from Iecpl.CrossRef, holding one identifier whose interface comes
            /// from Automation.XRef.ExtensionContract.DataSource. Iecpl.CrossRef.XRefSupportFactory
            /// also uses the ExtensionContract namespace, under XRefSupport.
            /// </summary>
            public static class XRef
            {
                /// <summary>
                /// Provides the dlc for the cross reference collector.
                /// </summary>
                public static readonly DlcId<Automation.XRef.ExtensionContract.DataSource.IXRefDataCollector> XRefDataCollector = new DlcId<Automation.XRef.ExtensionContract.DataSource.IXRefDataCollector>("Siemens.Automation.XRef.Dlcs.XRefDataManagementDlc");
            }
        }

        #endregion Platform

        #region Failsafe

        /// <summary>
        /// A direct child of DlcIds, with two nested classes that each hold one identifier.
        /// </summary>
        public static class Failsafe
        {
            /// <summary>
            /// The type argument begins with Safety and is resolved through the enclosing
            /// namespaces.
            /// </summary>
            public static class GlobalServices
            {
                /// <summary>
                /// Provides the classifier domain logic service.
                /// </summary>
                public static readonly DlcId<Safety.Interfaces.IClassifier> FailsafeClassifierService = new DlcId<Safety.Interfaces.IClassifier>("Siemens.Simatic.Safety.Tia.FClassifier.FailsafeClassifierService");
            }

            /// <summary>
            /// The type argument starts with Automation.CommonServices.Printing.Content. Because it
            /// starts with Automation, the namespace segment Printing cannot bind to this class of
            /// the same name.
            /// </summary>
            public static class Printing
            {
                /// <summary>
                /// Provides the service for the content extraction of documentation
                /// </summary>
                public static readonly DlcId<Automation.CommonServices.Printing.Content.IDocumentationContentExtractor> FailsafeContextExtractor = new DlcId<Automation.CommonServices.Printing.Content.IDocumentationContentExtractor>("Siemens.Simatic.Safety.Printing.FailsafeContentExtractor");
            }
        }

        #endregion Failsafe
    }
}
