/*
 * Builds the safety classifiers and domain property objects that describe core objects, using
 * services it resolves from its container. A table holds one lazily built internal classifier per
 * classifier kind, and DetermineClassifierType maps a core object's data type to one of those
 * kinds. The string-keyed switches build a new domain property object on each call and pass it the
 * matching classifiers and resolved services. Know-how objects and compiler selector idents are
 * cached in fields the first time they are read. Every Resolve call depends on the entries made in
 * RegisterServices.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.CommonServices.SettingsService;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Common.SafetyClient;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Tia.FClassifier.AuthorizationChecks;
using Siemens.Welrator.Safety.Tia.FClassifier.DomainProperties;
using Siemens.Welrator.Safety.Tia.FClassifier.InternalClassifier;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical;
using Siemens.Welrator.HwConfiguration;
using DeviceItemData = Siemens.Automation.DomainModel.DeviceItemData;
using IsTypeLibElementWithCodedDomainProperty = global::Siemens.Welrator.Safety.Rallalia.FClassifier.DomainProperties.IsTypeLibElementWithCodedDomainProperty;
using IxrorioNeoSafetyPlcDomainProperty = global::Siemens.Welrator.Safety.Rallalia.FClassifier.DomainProperties.IxrorioNeoSafetyPlcDomainProperty;
using KnowHowProtectionLevelDomainProperty = global::Siemens.Welrator.Safety.Rallalia.FClassifier.DomainProperties.KnowHowProtectionLevelDomainProperty;
using OnlineDeviceItemData = global::Siemens.Welrator.HwConfiguration.Online.Model.OnlineDeviceItemData;
using OpnsExportImportIsAllowedDomainProperty = global::Siemens.Welrator.Safety.Rallalia.FClassifier.DomainProperties.OpnsExportImportIsAllowedDomainProperty;
using PlcSupportedDomainProperty = global::Siemens.Welrator.Safety.Rallalia.FClassifier.DomainProperties.PlcSupportedDomainProperty;
using RenamedCodedPartNameDomainProperty = global::Siemens.Welrator.Safety.Rallalia.FClassifier.DomainProperties.RenamedCodedPartNameDomainProperty;
using SystemKhpDomainProperty = global::Siemens.Welrator.Safety.Rallalia.FClassifier.DomainProperties.SystemKhpDomainProperty;
using UnhandledCoreObjectDomainProperty = global::Siemens.Welrator.Safety.Rallalia.FClassifier.DomainProperties.UnhandledCoreObjectDomainProperty;
using UnhandledIdentDomainProperty = global::Siemens.Welrator.Safety.Rallalia.FClassifier.DomainProperties.UnhandledIdentDomainProperty;
using UpdateDbDomainProperty = global::Siemens.Welrator.Safety.Rallalia.FClassifier.DomainProperties.UpdateDbDomainProperty;

namespace Siemens.Welrator.Safety.Tia.FClassifier
{
    /// <summary>
    /// Classifiers are built once and reused for the lifetime of the factory, but domain
    /// properties, the CPU classifier and authorization checks are built anew on each request.
    /// </summary>
    internal class FClassifierFactory : AbstractFactory, IFClassifierFactory
    {
        /// <summary>
        /// Holds exactly one entry per kind added in InitializeClassifier. Each Lazy is created
        /// with isThreadSafe false, so its classifier is built on the first Value read and then
        /// returned again, without locking.
        /// </summary>
        private readonly IDictionary<InternalClassifier.InternalClassifierType, Lazy<IInternalClassifier>> m_Classifiers;
        /// <summary>
        /// Stays null until CompilerSelectorIdents is first read; after that, every compiler
        /// selector property shares the same list.
        /// </summary>
        private List<ICompilerSelectorIdent> m_CompilerSelectorIdents;
        /// <summary>
        /// Cache behind the LibraryKnowHow property; null means it has not been resolved yet.
        /// </summary>
        private ILibraryKnowHow m_LibraryKnowHow;
        /// <summary>
        /// Cache behind the FailsafeKnowHow property; it is shared by the compile unit, F-block,
        /// FLG and OAM classifiers and by two domain properties.
        /// </summary>
        private IFailsafeKnowHow m_FailsafeKnowHow;

        public FClassifierFactory(IServiceContainer serviceContainer) 
            : base(serviceContainer)
        {
            // The dictionary must exist before InitializeClassifier adds to it; only the Lazy
            // wrappers are created here, so no service is resolved during construction.
            m_Classifiers = new Dictionary<InternalClassifierType, Lazy<IInternalClassifier>>();
            InitializeClassifier();
        }

        /// <summary>
        /// A null subject maps to None, so the caller gets the NotDeterminableClassifier instead of
        /// an exception.
        /// </summary>
        public IInternalClassifier GetInternalClassifier(ICoreObject coreObject)
        {
            return GetInternalClassifier(DetermineClassifierType(coreObject));
        }

        /// <summary>
        /// A kind that has no entry from InitializeClassifier makes the indexer throw
        /// KeyNotFoundException. The first call for a kind runs its factory lambda, which is when
        /// that classifier's services are resolved.
        /// </summary>
        public IInternalClassifier GetInternalClassifier(InternalClassifierType type)
        {            return m_Classifiers[type].Value;
        }
        /// <summary>
        /// propertyId is matched exactly and case-sensitively. An unknown id returns an
        /// UnhandledIdentDomainProperty, never null.
        /// </summary>
        public IDomainProperty<Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent> GetIdentDomainProperty(string propertyId)
        {
            switch (propertyId)
            {

                case "CompilerSelector":
                    // Passes the cached ident list, so the DB-block and multi-instance idents are
                    // created at most once per factory.
                    return new CompilerSelectorDomainProperty(CompilerSelectorIdents);
                case "FHACK_IgnoreTemplateParameterCheckForInstances":
                    // Resolves the know-how factory and both block factories again on each call;
                    // only the property object itself is new.
                    return new FHackIgnoreTemplateParameterCheckForInstances(Resolve<IFailsafeKnowHowFactory>().LibraryKnowHowPlus, Resolve<IFomTechnicalCoreObjectsBlFactory>(), Resolve<IBlCommonFactory>());
                default:
                    return new UnhandledIdentDomainProperty();
            }
        }

        /// <summary>
        /// Most cases pick the classifier from the subject's own data type. Cases that also call
        /// subject.GetTarget() use the IecplBlock classifier together with the classifier chosen
        /// for the subject's target. An unknown id returns an UnhandledCoreObjectDomainProperty,
        /// never null.
        /// </summary>
        public IDomainProperty<ICoreObject> GetCoreObjectDomainProperty(string propertyId, ICoreObject subject)
        {
            switch (propertyId)
            {
                case "IsBlockNameReadOnly":
                    return new IsBlockNameReadonlyDomainProperty(Resolve<IFailsafeDevSetting>(), Resolve<IFailsafeObjectFactory>(), GetInternalClassifier(subject));
                case "IsFailsafeSystemObject":
                    return new IsFailsafeSystemObjectDomainProperty(GetInternalClassifier(subject), LibraryKnowHow);
                case "IsFailsafeCapable":
                    // Always uses the DeviceItem classifier, whatever the subject is.
                    return new FailsafeCapableDomainProperty(GetInternalClassifier(InternalClassifierType.DeviceItem));
                case "IsBlockNumberReadOnly":
                    // Uses the cached failsafe know-how, so repeated requests share one know-how
                    // instance.
                    return new IsBlockNumberReadOnlyDomainProperty(FailsafeKnowHow);
                case "IsFailsafeLanguage":
                    return new FailsafeLanguageDomainProperty(FailsafeKnowHow, Resolve<IFailsafeObjectFactory>());            
                case "CanBecomeLibraryType":
                    return new CanBecomeLibraryTypeDomainProperty(GetInternalClassifier(subject), Resolve<IFailsafeObjectFactory>());
                case "IsOptimizedAccessReadOnly":
                    return new IsOptimizedAccessReadOnlyDomainProperty(GetInternalClassifier(subject));
                case "IsIfrNecessary":
                    return new IsIfrNecessaryDomainProperty(GetInternalClassifier(subject), Resolve<IFailsafeCoreObjectFactory>());
                case "WorkMemoryReducingFactor":
                    // Reads FailsafeKnowHow straight from the factory rather than through the
                    // cached property, so this case resolves the know-how factory each time.
                    return new WorkMemoryReducingFactorDomainProperty(GetInternalClassifier(subject), Resolve<IFailsafeCoreObjectFactory>(), Resolve<IFailsafeKnowHowFactory>().FailsafeKnowHow);
                case "Callees":
                    return new CalleesDomainProperty(Resolve<IFailsafeCoreObjectFactory>());
                case "IsHiddenFromUser":
                    return new HiddenFromUserDomainProperty(Resolve<IFailsafeCoreObjectFactory>());
                case "OpnsExportImportIsAllowed":
                    return new OpnsExportImportIsAllowedDomainProperty();
                case "FailsafeCompliant":
                    return new FailsafeCompliantDomainProperty(Resolve<IFailsafeObjectFactory>());
                case "FolderWithFContent":
                    // The recursive call builds a separate FailsafeCompliant property for this
                    // folder property to use; it is not shared with other callers.
                    return new FolderWithFContentDomainProperty(GetInternalClassifier(InternalClassifierType.IecplBlock), GetCoreObjectDomainProperty("FailsafeCompliant", subject), Resolve<IFailsafeObjectFactory>());
                case "CodedFBlock":
                    // For a code block subject whose target is a controller, this combines the
                    // F-block classifier with the classifier that DetermineClassifierType picks
                    // for that target.
                    return new CodedFBlockDomainProperty(GetInternalClassifier(InternalClassifierType.IecplBlock), GetInternalClassifier(subject.GetTarget()), Resolve<IFailsafeCoreObjectFactory>());
                case "ImageFBlock":
                    return new ImageFBlockDomainProperty(GetInternalClassifier(InternalClassifierType.IecplBlock), GetInternalClassifier(subject.GetTarget()), Resolve<IFailsafeCoreObjectFactory>());
                case "IsSupervisionAvailable":
                    return new IsSupervisionAvailableDomainProperty(GetInternalClassifier(InternalClassifierType.IecplBlock), GetInternalClassifier(subject.GetTarget()), Resolve<IFailsafeCoreObjectFactory>());
                case "HmiRelevantFBlock":
                    return new HmiRelevantFBlockDomainProperty(GetInternalClassifier(InternalClassifierType.IecplBlock), GetInternalClassifier(subject.GetTarget()), Resolve<IFailsafeCoreObjectFactory>());
                case "XRefDataBaseSynchronizationSuppression":
                    return new XRefDataBaseSyncFBlockDomainProperty(
                                                            GetInternalClassifier(InternalClassifierType.IecplBlock), 
                                                            GetInternalClassifier(subject.GetTarget()), 
                                                            Resolve<IFailsafeCoreObjectFactory>());
                case "SystemKHP":
                    // Does not use the subject; it depends only on the F-block classifier, block
                    // identity storage and developer settings.
                    return new SystemKhpDomainProperty(GetInternalClassifier(InternalClassifierType.IecplBlock), Resolve<IFailsafeBlockIdentityStorage>(), Resolve<IFailsafeDevSetting>());
                case "UpdateDB":
                    return new UpdateDbDomainProperty(GetInternalClassifier(subject), Resolve<IFailsafeCoreObjectFactory>());
                case "HasFailsafeIntent":
                    return new FailsafeIntentDomainProperty(Resolve<IFailsafeObjectFactory>());
                case "KHProtectionLevel":
                    return new KnowHowProtectionLevelDomainProperty(GetInternalClassifier(subject), Resolve<IFailsafeObjectFactory>());
                case "PlcSupported":
                    // Combines the subject's classifier, its target's classifier and a freshly
                    // built FailsafeCompliant property.
                    return new PlcSupportedDomainProperty(
                        GetInternalClassifier(subject),
                        GetInternalClassifier(subject.GetTarget()),
                        GetCoreObjectDomainProperty("FailsafeCompliant", subject),
                        Resolve<IFailsafeCoreObjectFactory>()
                        );
                case "IsBlockToExport":
                    return new BlockToExportDomainProperty(Resolve<IFailsafeObjectFactory>(), Resolve<IFailsafeDevSetting>());
                case "IsRelevantForCertification":
                    return new IsCertificationRelevantProperty(Resolve<IFailsafeObjectFactory>());
                // This id is the full dotted name, not a short key. The classifier kind is passed
                // along with the classifier, so DetermineClassifierType runs twice for the same
                // subject here.
                case "Siemens.Welrator.PlcLanguages.MultiUserEditable":
                    return new FailsafeMultiuserAbilityDomainProperty(GetInternalClassifier(subject), DetermineClassifierType(subject), Resolve<IFailsafeObjectFactory>());
                case "IsSafetySubtype":
                    return new IsSafetySubtypeProperty();
                case "IsSafetySystemIOBlock":
                    return new IsSafetySystemIOBlocksProperty();
                case "IsCodedBlockInLibraryContext":
                    // Each request creates a new plain coded link logic through the interface
                    // common factory.
                    return new IsCodedFblockInLibraryContext(Resolve<IFomTechnicalCoreObjectsBlFactory>(), Resolve<IFailsafeBlockIdentityStorage>(), Resolve<IInterfaceCommonFactory>().CreatePlainCodedLinkLogic(), Resolve<IFailsafeObjectFactory>());
                case "RenamedCodedPartName":
                    return new RenamedCodedPartNameDomainProperty(Resolve<IFailsafeObjectFactory>());
                case "NotUserCallableSystemBlock":
                    return new NotUserCallableSystemBlockDomainProperty(
                                                            GetInternalClassifier(InternalClassifierType.IecplBlock), 
                                                            GetInternalClassifier(subject.GetTarget()), 
                                                            Resolve<IFailsafeCoreObjectFactory>()
                                                            );
                case "DependingBlock":
                    // Gets two different link logics (plain and correction) from two separate
                    // resolves of the interface common factory.
                    return new DependingBlockDomainProperty(
                        Resolve<IInterfaceCommonFactory>().CreatePlainCodedLinkLogic(), 
                        Resolve<IFailsafeObjectFactory>(),
                        Resolve<IInterfaceCommonFactory>().CreateCodedCorrectionLinkLogic());
                case "DependingBlockTypelib":
                    return new DependingBlockTypelibDomainProperty(Resolve<IInterfaceCommonFactory>().CreatePlainCodedLinkLogic(), Resolve<IFailsafeObjectFactory>());
                case "ShallBeExcludedFromCopy":
                    return new BlockShallBeExcludedFromCopyDomainProperty(Resolve<IInterfaceCommonFactory>().CreatePlainCodedLinkLogic(),Resolve<IFailsafeObjectFactory>());
                case "IsTypeLibElementWithCoded":
                    return new IsTypeLibElementWithCodedDomainProperty(Resolve<IFailsafeObjectFactory>());
                case "IxrorioNeoSafetyPlc":
                    // Depends only on the global hardware configuration info service, not on the
                    // subject.
                    return new IxrorioNeoSafetyPlcDomainProperty(Resolve<IHwcnInfo>());
                default:
                    // Fallback for ids this factory does not handle.
                    return new UnhandledCoreObjectDomainProperty();
            }
        }

        /// <summary>
        /// Builds a new CPU classifier on each call, from online, settings and object factory
        /// services.
        /// </summary>
        public ISafetyCpuClassifier CreateCpuClassifier()
        {
            return new SafetyCpuClassifierImplementation(Resolve<IFOnlineDlc>(), Resolve<ISettingsService>(), Resolve<IFailsafeObjectFactory>());
        }

        /// <summary>
        /// The runtime group logic is resolved with the subject passed to Resolve, so the check
        /// uses logic tied to that object. It classifies the caller with the F-block classifier.
        /// </summary>
        public IAuthorizationCheck CreateAuthorizationCheck(ICoreObject subject)
        {
            return new HasCallerAuthorizationToCallCheck(Resolve<IFailsafeDevSetting>(),
                GetInternalClassifier(InternalClassifierType.IecplBlock),
                Resolve<IClassifierRuntimegroupLogic>(subject),
                Resolve<IFailsafeObjectFactory>());
        }

        /// <summary>
        /// Register&lt;I, T&gt; maps an interface to an implementation type, while
        /// Register&lt;I&gt;(…) binds an interface to a Dlcs entry. Removing a line here breaks
        /// every Resolve of that interface in this factory.
        /// </summary>
        protected override void RegisterServices()
        {
            Register<IFailsafeObjectFactory, FailsafeObjectFactory>();
            Register<IFailsafeCoreObjectFactory>(Dlcs.FailsafeCoreObjectFactory);
            Register<IFailsafeDevSetting>(Dlcs.DevSettingDispatch);
            Register<IFOnlineDlc>(Dlcs.FOnlineDlc);
            Register<IFailsafeKnowHowFactory>(Dlcs.FailsafeKnowHowFactory);
            Register<ISettingsService>(Dlcs.SettingsService);
            Register<IFailsafeBlockIdentityStorage>(Dlcs.FailsafeBlockIdentityStorage);
            Register<IClassifierRuntimegroupLogic>(Dlcs.ClassifierRuntimegroupLogic);
            Register<ISafetyClientService>(Dlcs.SafetyClientService);
            Register<IFomTechnicalCoreObjectsBlFactory, FomTechnicalCoreObjectsBlFactory>();
            Register<IBlCommonFactory, BlCommonFactory>();
            Register<IHwcnInfo>(Dlcs.GlobalHwcnInfoService);
            Register<IInterfaceCommonFactory, Siemens.Welrator.Safety.Interface.Common.Implementation.InterfaceCommonFactory>();
        }

        /// <summary>
        /// Resolves once and caches the value. If the factory returns null, the ?? test fails each
        /// time and the resolve is repeated on every read.
        /// </summary>
        private ILibraryKnowHow LibraryKnowHow 
        {
            get { return m_LibraryKnowHow ?? (m_LibraryKnowHow = Resolve<IFailsafeKnowHowFactory>().LibraryKnowHow); }
        }

        /// <summary>
        /// Same lazy caching as LibraryKnowHow. Classifier lambdas read this property, so building
        /// those classifiers also fills this cache.
        /// </summary>
        private IFailsafeKnowHow FailsafeKnowHow 
        {
            get { return m_FailsafeKnowHow ?? (m_FailsafeKnowHow = Resolve<IFailsafeKnowHowFactory>().FailsafeKnowHow); }
        }

        /// <summary>
        /// Built on first read with two idents that share one object factory and one
        /// LibraryKnowHowPlus instance. Later reads return the same list.
        /// </summary>
        private IEnumerable<ICompilerSelectorIdent> CompilerSelectorIdents 
        {
            get
            {
                if(m_CompilerSelectorIdents == null)
                {
                    ILibraryKnowHowPlus libraryKnowHowPlus = Resolve<IFailsafeKnowHowFactory>().LibraryKnowHowPlus;
                    IFailsafeObjectFactory objectFactory = Resolve<IFailsafeObjectFactory>();
                    m_CompilerSelectorIdents = new List<ICompilerSelectorIdent>
                    {
                        new CompilerSelectorDBBlockIdent(objectFactory, libraryKnowHowPlus),
                        new CompilerSelectorMultInstAccessIdent(objectFactory, libraryKnowHowPlus),
                    };
                }
                return m_CompilerSelectorIdents;
            }
        }


        /// <summary>
        /// Each lambda defers its Resolve calls until the first Value read, so a classifier whose
        /// services are never needed is never built. Dictionary.Add throws on a duplicate key, so
        /// each kind may be added only once.
        /// </summary>
        private void InitializeClassifier() 
        {
            m_Classifiers.Add(InternalClassifierType.ControllerTarget, new Lazy<IInternalClassifier>(() => new ControllerTargetClassifier(Resolve<ISafetyClientService>()), false));
            m_Classifiers.Add(InternalClassifierType.DeviceItem, new Lazy<IInternalClassifier>(() => new DeviceItemClassifier(Resolve<IHwcnInfo>()), false));
            m_Classifiers.Add(InternalClassifierType.CardReader, new Lazy<IInternalClassifier>(() => new CardReaderClassifier(Resolve<IFOnlineDlc>()), false));
            m_Classifiers.Add(InternalClassifierType.Tag, new Lazy<IInternalClassifier>(() => new TagClassifier(Resolve<IFailsafeObjectFactory>()), false));
            // Several classifiers read FailsafeKnowHow inside their lambdas, so the know-how
            // factory is resolved the first time any of them is built.
            m_Classifiers.Add(InternalClassifierType.CompileUnit, new Lazy<IInternalClassifier>(() => new CompileUnitClassifier(FailsafeKnowHow), false));
            m_Classifiers.Add(InternalClassifierType.IecplBlock, new Lazy<IInternalClassifier>(() => new FBlockClassifier(FailsafeKnowHow, Resolve<IFailsafeDevSetting>(), Resolve<IFailsafeObjectFactory>()), false));
            // The Ident, FlgObject, OamBlock and OmsBlock kinds are never returned by
            // DetermineClassifierType; they are reached only by asking GetInternalClassifier for
            // the kind directly.
            m_Classifiers.Add(InternalClassifierType.Ident, new Lazy<IInternalClassifier>(() => new IdentClassifier(), false));
            m_Classifiers.Add(InternalClassifierType.FlgObject, new Lazy<IInternalClassifier>(() => new FlgObjectClassifier(FailsafeKnowHow), false));
            m_Classifiers.Add(InternalClassifierType.OamBlock, new Lazy<IInternalClassifier>(() => new OamBlockClassifier(FailsafeKnowHow), false));
            m_Classifiers.Add(InternalClassifierType.OmsBlock, new Lazy<IInternalClassifier>(() => new OmsBlockClassifier(), false));
            // Target for null subjects and for any core object that matches none of the type
            // checks.
            m_Classifiers.Add(InternalClassifierType.None, new Lazy<IInternalClassifier>(() => new NotDeterminableClassifier(), false));
        }

        /// <summary>
        /// The checks run in a fixed order and the first match wins. For example, an object that is
        /// an OnlineDeviceItemData returns ControllerTarget before the DeviceItemData test is
        /// reached. Reordering the checks can change which classifier a subject gets.
        /// </summary>
        private InternalClassifierType DetermineClassifierType(ICoreObject subject)
        {
            if(subject == null)
            {
                return InternalClassifierType.None;
            }
            // Both the reader and its slot map to the same card reader classifier.
            if (subject.IsTypeOf(typeof(CardReaderData)) || subject.IsTypeOf(typeof(CardReaderSlotData)))
            {
                return InternalClassifierType.CardReader;
            }
            if (subject.IsTypeOf(typeof(CompileUnitData)))
            {
                return InternalClassifierType.CompileUnit;
            }
            // Online device items are handled as controller targets, not as device items.
            if (subject.IsTypeOf(typeof(ControllerTargetData)) || subject.IsTypeOf(typeof(OnlineDeviceItemData)))
            {
                return InternalClassifierType.ControllerTarget;
            }
            if (subject.IsTypeOf(typeof(DeviceItemData)))
            {
                return InternalClassifierType.DeviceItem;
            }
            // Offline code or data blocks, online code or data blocks, and any object of type
            // IBlock all map to the F-block classifier.
            if (IsOfflineBlock(subject) || IsOnlineBlock(subject) || subject.IsTypeOf(typeof(IBlock)))
            {
                return InternalClassifierType.IecplBlock;
            }
            // Covers both tag data and block-logic tag objects.
            if (subject.IsTypeOf(typeof(EAMTZTagData)) || subject.IsTypeOf(typeof(IBLTag)))
            {
                return InternalClassifierType.Tag;
            }
            // Any unmatched type falls through to None instead of throwing.
            return InternalClassifierType.None;
        }

        /// <summary>
        /// True for online code blocks and online data blocks; used only by
        /// DetermineClassifierType.
        /// </summary>
        private bool IsOnlineBlock(ICoreObject subject)
        {
            return subject.IsTypeOf(typeof(OnlineCodeBlockData)) || subject.IsTypeOf(typeof(OnlineDataBlockData));
        }

        /// <summary>
        /// True for offline code blocks and offline data blocks; it is tested before the online
        /// check.
        /// </summary>
        private bool IsOfflineBlock(ICoreObject subject)
        {
            return subject.IsTypeOf(typeof(CodeBlockData)) || subject.IsTypeOf(typeof(DataBlockData));
        }
    }
}
