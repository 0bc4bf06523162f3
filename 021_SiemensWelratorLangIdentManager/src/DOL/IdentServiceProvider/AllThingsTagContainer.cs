/*
 * Collects the services that tag, structured tag and constant idents rely on, and exposes them
 * through four required-services interfaces at once, so the same instance can be handed to each
 * kind of ident creation. The constructor stores every argument as given, with no null checks. The
 * private setters are written only there, so the set of dependencies is fixed once built. Several
 * dependencies arrive as delegates rather than instances; consumers invoke them when they need the
 * value and see whatever the delegate returns at that moment. The constant data extractor is the
 * only member created here instead of passed in.
 */
using System;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory.Interfaces;
using static Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Safety.SafetySubsystem;
using static Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag.TagServiceEncapsulatingModule;
using static Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.GlobalConstant.ConstantsSubsystem;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Target.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Block.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction;
using static Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.GlobalConstant.ConstantDataExtractor;
using Siemens.Welrator.Lang.IdentManager.DOL.Notification.Manager.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Unit.Interfaces;
using Ident = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentServiceProvider
{
    /// <summary>
    /// Provides dependencies which are required in nearly all calls
    /// that are placed against a TagIdent, StructuredTagIdent or a ConstantIdent.
    /// </summary>
    internal sealed class AllThingsTagContainer : IRequiredServicesForStructuredTagCreation,
                                                  IRequiredServicesForSimpleTagCreation,
                                                  IRequiredServicesForTagCreation,
                                                  IRequiredServicesForConstantCreation
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public AllThingsTagContainer(
            ISafetySubsystem safetySubsystem,
            IBlockIdentFactory blockIdentFactory,
            IInterfaceIdentFactory interfaceIdentFactory,
            Func<IConstantIdentFactory> constantIdentFactory,
            Action<IIdentPrivate> announceIdentCreation,
            ITargetInfo targetInfo,
            IBlockInfo blockInfo,
            IRefIdProvider persRefIdProvider,
            IRefIdProvider tempRefIdProvider,
            IIdentRepository identRepository,
            Func<MddTagInfo> getMddTagInfo,
            Func<bool> getMunichMode,
            Func<bool> isEventingActive,
            IIMTagServiceSubsystem tagServiceSubsystem,
            IIMConstantsSubsystem constantsSystem,
            Func<ISimpleTagIdentFactory> simpleTagAccessIdentFactory,
            Func<IStructuredTagIdentFactory> structuredTagAccessIdentFactory,
            Func<string, TypeClass, IInitInfo> parseValueFunc,
            IParserUtilities parserUtilities, 
            Func<TypeClass, IInitInfo, DOLExternal.Ident.IdentStates> checkAbsAnyPointerFunc, ITagDataExtractor tagDataExtractor, IEamtzTagFeatureSet tagFeatures,
            IEamtzTagRepository tagRepository,
            IImUnitService unitService,
            IParseConstants parseConstants,
            Func<IIdentNotificationHandler> getNotificationHandler)
        {
            // Arguments are only stored. A null one is accepted and first shows up when a consumer
            // uses the matching property.
            SafetySubsystem = safetySubsystem;
            BlockIdentFactory = blockIdentFactory;
            InterfaceIdentFactory = interfaceIdentFactory;
            // The constant, simple tag and structured tag factories are kept as Func delegates, so
            // each consumer call resolves the factory at that time rather than at construction.
            ConstantIdentFactory = constantIdentFactory;
            AnnounceIdentCreation = announceIdentCreation;
            TargetInfo = targetInfo;
            BlockInfo = blockInfo;
            // Both ref-id providers share one interface type, so swapping these two constructor
            // arguments compiles silently; keep the parameter order when editing calls.
            PersRefIdProvider = persRefIdProvider;
            TempRefIdProvider = tempRefIdProvider;
            IdentRepository = identRepository;
            GetMddTagInfo = getMddTagInfo;
            // GetMunichMode and IsEventingActive are Func<bool>, so each caller reads the current
            // flag value instead of one frozen when the container was built.
            GetMunichMode = getMunichMode;
            IsEventingActive = isEventingActive;
            // The tag service subsystem is published as TagSystem, not under its parameter name.
            TagSystem = tagServiceSubsystem;
            ConstantsSystem = constantsSystem;
            SimpleTagAccessIdentFactory = simpleTagAccessIdentFactory;
            StructuredTagAccessIdentFactory = structuredTagAccessIdentFactory;
            ParseValueFunc = parseValueFunc;
            ParserUtilities = parserUtilities;
            CheckAbsAnyPointerFunc = checkAbsAnyPointerFunc;
            TagDataExtractor = tagDataExtractor;
            TagFeatures = tagFeatures;
            TagRepository = tagRepository;
            // Obtained from the static Create factory rather than a parameter, so callers cannot
            // substitute it through this constructor. The fully qualified name is needed because
            // the property ConstantDataExtractor would otherwise shadow the type name here.
            ConstantDataExtractor = DependencyAbstraction.GlobalConstant.ConstantDataExtractor.Create();
            UnitService = unitService;
            ParseConstants = parseConstants;
            GetNotificationHandler = getNotificationHandler;
        }

        /// <summary>
        /// Every property has a private setter assigned only in the constructor, so values never
        /// change after construction; delegate-typed ones can still return different results over
        /// time.
        /// </summary>
        public Func<bool> GetMunichMode { get; private set; }
        public ISafetySubsystem SafetySubsystem { get; private set; }
        public IBlockIdentFactory BlockIdentFactory { get; private set; }
        /// <summary>
        /// ParseValueFunc turns a string and a TypeClass into IInitInfo; CheckAbsAnyPointerFunc
        /// below takes a TypeClass with such an IInitInfo and yields IdentStates.
        /// </summary>
        public Func<string, TypeClass, IInitInfo> ParseValueFunc { get; private set; }
        public IParserUtilities ParserUtilities { get; private set; }
        public IInterfaceIdentFactory InterfaceIdentFactory { get; private set; }
        public Func<IStructuredTagIdentFactory> StructuredTagAccessIdentFactory { get; private set; }
        public Func<ISimpleTagIdentFactory> SimpleTagAccessIdentFactory { get; private set; }
        public Func<IConstantIdentFactory> ConstantIdentFactory { get; private set; }
        public IIMTagServiceSubsystem TagSystem { get; private set; }
        public IEamtzTagRepository TagRepository { get; private set; }
        public IIMConstantsSubsystem ConstantsSystem { get; private set; }
        public Action<IIdentPrivate> AnnounceIdentCreation { get; private set; }
        public Func<bool> IsEventingActive { get; private set; }
        public ITargetInfo TargetInfo { get; private set; }
        public IBlockInfo BlockInfo { get; private set; }
        public IRefIdProvider PersRefIdProvider { get; private set; }
        public IRefIdProvider TempRefIdProvider { get; private set; }
        public IIdentRepository IdentRepository { get; private set; }

        public Func<TypeClass, IInitInfo, DOLExternal.Ident.IdentStates> CheckAbsAnyPointerFunc { get; private set; }

        public IConstantDataExtractor ConstantDataExtractor { get; private set; }
        public ITagDataExtractor TagDataExtractor { get; private set; }
        public IEamtzTagFeatureSet TagFeatures { get; private set; }
        public Func<MddTagInfo> GetMddTagInfo { get; private set; }
        public IImUnitService UnitService { get; private set; }
        public IParseConstants ParseConstants { get; private set; }
        /// <summary>
        /// Kept as a delegate, so the notification handler is fetched when a consumer asks for it,
        /// not when the container is built.
        /// </summary>
        public Func<IIdentNotificationHandler> GetNotificationHandler { get; private set; }
    }
}
