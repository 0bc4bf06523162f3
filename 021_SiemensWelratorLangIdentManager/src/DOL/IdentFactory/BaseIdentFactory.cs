/*
 * Builds and holds the set of sub-factories that create idents for one parent ident manager, and
 * forwards the public creation calls to them. The constructor checks its arguments and creates the
 * persistent reference-id provider once. It then calls Init, which builds the temporary-id
 * provider, the tag and constants services, the core implementation, and the block, library,
 * interface and named-value sub-factories. Init ends with a shared tag container from which the
 * constant, structured, simple and tag ident factories are made. ResetTempRefIdProvider reruns
 * Init, replacing every sub-factory while keeping the persistent provider. The container is handed
 * OnIdentCreation as a callback that registers temporary idents directly and raises creation
 * events for persistent ones.
 */
using IRefIdProvider = Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory.Interfaces.IRefIdProvider;
using IIdentFactoryImplPrivate = Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory.Interfaces.IIdentFactoryImplPrivate;
using IBaseIdentFactoryPrivate = Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory.Interfaces.IBaseIdentFactoryPrivate;
using IConstantIdentFactory = Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory.Interfaces.IConstantIdentFactory;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory.Interfaces;
namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory {
  using PLInterface;
  using IdentBl;
  using IdentBl.Interfaces;
  using System;
  using System.Collections.Generic;
  using System.Diagnostics;
  using System.Linq;
  using DOL.Administration;
  using DOL.Administration.Interfaces;
  using IdentManager.DOL.Workflow;

  using DOL.DependencyAbstraction;
  using static DOL.DependencyAbstraction.Alarming.AlarmSubsystem;
  using DOL.DependencyAbstraction.Block;
  using DOL.DependencyAbstraction.Safety;
  using static DOL.DependencyAbstraction.Safety.SafetySubsystem;
  using DOL.DependencyAbstraction.Tag;
  using static DOL.DependencyAbstraction.Tag.TagServiceEncapsulatingModule;
  using DOL.DependencyAbstraction.Target.Interfaces;
  using DOL.DependencyAbstraction.TargetArchive.Naming;
  using DOL.DependencyAbstraction.TargetArchive.Naming.Extensions;
  using DOL.DependencyAbstraction.TargetArchive.Naming.Interfaces;
  using DOL.DependencyAbstraction.TargetArchive.Naming.Naming;
  using DOL.DependencyAbstraction.GlobalConstant;
  using static DOL.DependencyAbstraction.GlobalConstant.ConstantsSubsystem;
  using DOL.IdentServiceProvider;
  using DOL.IdentServiceProvider.Interfaces;
  using DOL.IdentServiceProvider.RequiredServicesInterfaces;
  using DOL.Utilities;
  using DOLExternal.Ident;
  using DOLInternal.Workflow;
  using System.Diagnostics.CodeAnalysis;
  using Siemens.Welrator.PlcLanguages.BlockLogic;
  using Siemens.Welrator.Lang.MC7plus;
  using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
  using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
  using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
  using Siemens.Welrator.Lang.Types.TypeCreationNS;

  
  using Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory.Interfaces;
  using Notification.Broker.Interfaces;
  using DOL.DependencyAbstraction.Tag.TagDataHandling;
  using DOL.IdentServiceProvider.TagServiceSubsystem;
  using DOL.Notification.Manager.Interfaces;
  using CrossReference.DOLInternal.XRefLocationManager.CompatibilityApi;
  using Siemens.Welrator.PlcLanguages.PLInternal;

    /// <summary>
    /// Abstract, so a derived class supplies the construction; each interface member below does no
    /// work itself and delegates to one sub-factory or to Impl, all built in Init.
    /// </summary>
    internal abstract class BaseIdentFactory : DOLExternal.Factory.IBaseIdentFactory, IBaseIdentFactoryPrivate, DOLInternal.Factory.IBaseIdentFactoryInternal {
        /// <summary>
        /// Kept only so that each Init run can hand it to a new IdentFactoryImpl.
        /// </summary>
        private readonly IIdentManagerAlarmService m_AlarmService;

        public Workflow.Interfaces.IBaseIdentManagerPrivate MyBaseIdentManager { get; }

        /// <summary>
        /// Uses an as-cast, so this is null when the parent does not implement
        /// IIdentManagerPrivate; OnIdentCreation for persistent idents and IsEventingActive
        /// dereference it without a check.
        /// </summary>
        public Workflow.Interfaces.IIdentManagerPrivate MyIdentManager {
              get { return MyBaseIdentManager as Workflow.Interfaces.IIdentManagerPrivate; }
        }

        /// <summary>
        /// Assigned once in the constructor before Init, because Init hands it to every
        /// sub-factory; since Init never replaces it, persistent ids are unaffected by
        /// ResetTempRefIdProvider.
        /// </summary>
        public IRefIdProvider RefIdProvider_PersIdents { get; }
        /// <summary>
        /// Replaced by a new provider on every Init call.
        /// </summary>
        public IRefIdProvider RefIdProvider_TempIdents { get; private set; }

        /// <summary>
        /// Rebuilds every sub-factory, not only the temporary provider, because they all hold the
        /// provider Init creates. The id is set after Init: setting it first would be lost, as Init
        /// discards that provider. For example, passing 100 sets ActRefId on the fresh provider
        /// that all new sub-factories share.
        /// </summary>
        internal void ResetTempRefIdProvider(int actRefId) {
            Init();
            RefIdProvider_TempIdents.ActRefId = actRefId;
        }

        /// <summary>
        /// Created in the constructor; the public setter lets callers replace it.
        /// </summary>
        public DereferenceValidator DerefValidator { get; set; }

        private IIdentFactoryImplPrivate gf;

        /// <summary>
        /// DebuggerStepThrough keeps the debugger from stepping into this getter.
        /// </summary>
        public IIdentFactoryImplPrivate Impl { [DebuggerStepThrough] get { return gf; } private set { gf = value; } }

        public ILibraryIdentFactory LibrarySubsystem { get; private set; }

        public BlockIdentFactoryImpl BlockSubsystem { get; private set; }

        public ISimpleTagIdentFactory SimpleTagIdentFactory { get; private set; }

        public ITagIdentFactory TagIdentSubsystem { get; private set; }

        public IIMTagServiceSubsystem TagServiceSubsystem { get; private set; }

        public IIMConstantsSubsystem ConstantServiceSubsystem { get; private set; }

        public IStructuredTagIdentFactory StructuredTagIdentSubsystem { get; private set; }

        public IConstantIdentFactory ConstantIdentFactory { get; private set; }

        public ReferenceOperandCreation ReferenceOperandCreation  { get; private set; }

        public IInterfaceIdentFactory InterfaceSubsystem { get; private set; }

        public INamedValueIdentsFactory NamedValueIdentsSubsystem { get; private set; }

        //
        // Summary:
        //     Connection to the external xref manager system, if any, for the
        //     IdentManager Owner. The type of the connection depends on the IdentManager.
        //     The IdentManager calling the api of the xref manager system must live in the
        //     same project domain. For furter information see XRefLocationManagerCompatibilityApi.
        public IIdentCompatibleXRefLocationManager ExternalXRefLocationManager { get; private set; }


        /// <summary>
        /// Order matters. The temporary provider must exist before IdentFactoryImpl and the
        /// sub-factories receive it, and TagServiceSubsystem must exist before its Repository is
        /// read. BlockSubsystem and InterfaceSubsystem are needed by ReferenceOperandCreation and
        /// CreateContainer, and the container by the last four factories.
        /// </summary>
        private void Init() {
            // Null when MyIdentManager is null or does not implement
            // IExternalXRefLocationManagerSupport.
            ExternalXRefLocationManager = (MyIdentManager as Workflow.Interfaces.IExternalXRefLocationManagerSupport)?.ExternalXRefLocationManager;
            RefIdProvider_TempIdents = RefIdProvider.ForTemporaryIdents(MyBaseIdentManager.IdentExists);
            // The parent's Context is cast to ITagContextProvider, which throws
            // InvalidCastException if it does not implement it.
            TagServiceSubsystem = TagServiceSubsystem = TagServiceEncapsulatingModule.Create(MyBaseIdentManager.WorkingContext, MyBaseIdentManager.Context.Target, (ITagContextProvider)MyBaseIdentManager.Context, null);
            IEamtzTagRepository tagRepo = TagServiceSubsystem.Repository;
            // The ConstantsContainer is passed as a lambda, leaving when to construct it to
            // ConstantsSubsystem.
            ConstantServiceSubsystem = ConstantsSubsystem.Create(() => new ConstantsContainer(MyBaseIdentManager.WorkingContext, MyBaseIdentManager.Context));

            // The cast of the parent to IIdentRepositoryProvider throws if the parent does not
            // implement it.
            Impl = new IdentFactoryImpl(this, RefIdProvider_PersIdents, RefIdProvider_TempIdents, m_AlarmService, tagRepo, (IIdentRepositoryProvider)MyBaseIdentManager);
            
            BlockSubsystem = new BlockIdentFactoryImpl(this, RefIdProvider_PersIdents, RefIdProvider_TempIdents);
            LibrarySubsystem = new LibraryIdentFactoryImpl(this, RefIdProvider_PersIdents, RefIdProvider_TempIdents);
            InterfaceSubsystem = new InterfaceIdentFactoryImpl(this, RefIdProvider_PersIdents, RefIdProvider_TempIdents);
            NamedValueIdentsSubsystem = new NamedValueIdentsFactoryImpl(this, RefIdProvider_PersIdents, RefIdProvider_TempIdents);
            ReferenceOperandCreation = new ReferenceOperandCreation(Impl, BlockSubsystem, InterfaceSubsystem);

            // IdentDictionaryFacade is wrapped in a lambda, so each call reads it through the
            // manager rather than a copy taken here.
            var ir = IdentRepository.Create(() => new IdentRepositoryContainer(MyBaseIdentManager.Get, () => MyBaseIdentManager.IdentDictionaryFacade, MyBaseIdentManager.ExtractionInterface, MyBaseIdentManager.SymbolKeyFactory ));

            // This one container is shared by the four factories created below.
            var tagContainer = CreateContainer(ir, TagServiceSubsystem, ConstantServiceSubsystem, tagRepo);
            
            // CreateContainer was given () => ConstantIdentFactory before this property was
            // assigned in the current run. The lambda reads the property only when it is invoked,
            // which breaks the circular dependency between the container and these factories. The
            // lambdas for SimpleTagIdentFactory and StructuredTagIdentSubsystem work the same way.
            ConstantIdentFactory = DOL.IdentFactory.ConstantIdentFactory.Create(() => tagContainer);
            StructuredTagIdentSubsystem = StructuredTagIdentFactory.Create(tagContainer);
            SimpleTagIdentFactory = DOL.IdentFactory.SimpleTagIdentFactory.Create(tagContainer);
            TagIdentSubsystem = TagIdentFactory.Create(tagContainer);
        }

        public IIdentAdministrationFacade IdentDictionaryFacade {
            get { return MyBaseIdentManager.IdentDictionaryFacade; }
        }


        /// <summary>
        /// Most manager-dependent arguments are lambdas that read MyBaseIdentManager when they are
        /// called. BlockSubsystem, InterfaceSubsystem and the two providers are passed as the
        /// instances current at this point.
        /// </summary>
        private AllThingsTagContainer CreateContainer(IIdentRepository ir, IIMTagServiceSubsystem tagSubsystem, IIMConstantsSubsystem constantSubsystem, IEamtzTagRepository tagRepo) {
            // ti and bi are captured by the CheckAbsAnyPointerConstant lambda, so it keeps using
            // the Target and Block read here even if the manager's context later changes.
            var ti = MyBaseIdentManager.Context.Target;
            var bi = MyBaseIdentManager.Context.Block;
            return new AllThingsTagContainer(SafetySubsystem.Create(
                () => new SafetyContainer(MyBaseIdentManager.WorkingContext)
                ),
                BlockSubsystem,
                InterfaceSubsystem,
                () => ConstantIdentFactory,
                OnIdentCreation,

                MyBaseIdentManager.Context.Target,
                MyBaseIdentManager.Context.Block,
                RefIdProvider_PersIdents,
                RefIdProvider_TempIdents,
                ir,
                () => MddTagInfo.FromMddService(MyBaseIdentManager.MddService),
                () => MyBaseIdentManager.MunichMode,
                IsEventingActive,
                tagSubsystem,
                constantSubsystem,
                () => SimpleTagIdentFactory,
                () => StructuredTagIdentSubsystem,
                (value, type) => IdentBl.Constant.ParseInitValue(value, type, MyBaseIdentManager.WorkingContext ),

                ((IWorkingContextServiceFacade)WorkingContextExtensionFacade.Instance).GetCommonService<IParserUtilities>(MyBaseIdentManager.WorkingContext),
                (ot, initInfo) => DOL.Utilities.IdentManagerInternalHelper.CheckAbsAnyPointerConstant(ot, initInfo, ti.TargetCoreObject, bi.IsOnlineOrTransient),

                TagDataExtractor.Create(),
                new TargetEamtzTagFeatureSetImpl( ti, MyBaseIdentManager.Context.UnitService, MyBaseIdentManager.MddService ),
                tagRepo,
                MyBaseIdentManager.Context.UnitService,
                MyBaseIdentManager.ExtractionInterface,
                () => MyBaseIdentManager.NotificationHandler);
        }

        /// <summary>
        /// Both arguments are required; a null throws ArgumentNullException before any state is
        /// set.
        /// </summary>
        protected BaseIdentFactory(BaseIdentManager parentManager, IIdentManagerAlarmService alarmService) {
            if(parentManager == null) {
                throw new ArgumentNullException(nameof(parentManager));
            }

            if(alarmService == null) {
                throw new ArgumentNullException(nameof(alarmService));
            }

            MyBaseIdentManager = parentManager;
            m_AlarmService = alarmService;
            DerefValidator = new DereferenceValidator();


            // Receives the manager's IdentExists check, as the temporary provider does in Init.
            RefIdProvider_PersIdents = RefIdProvider.ForPersistentIdents(MyBaseIdentManager.IdentExists);

            // Called last, since Init needs MyBaseIdentManager, m_AlarmService and
            // RefIdProvider_PersIdents already set.
            Init();
        }

        /// <summary>
        /// Enrolls an Ident at the Identmanger when registered to self and
        /// dispatches events concerning ident creation.
        /// </summary>
        /// <param name="ident"></param>
        private void OnIdentCreation(IIdentPrivate ident) {
            
            // The manager is attached first, so the visitor and the registration steps below see
            // an ident that already belongs to it.
            ident.SetIdentManager( MyBaseIdentManager );

            ident.Accept(new PostProcessCreateIdents());

            // Temporary idents only go into the dictionary, with no events or xref entry.
            // Persistent ones raise creation events and then record their first location in the
            // xref database. First() throws InvalidOperationException when Locations is empty.
            if(ident.IsTemporary()) {
                MyBaseIdentManager.IdentDictionaryFacade.Add(ident);
            } else {
                // The using block disposes the transaction once the events are appended to the
                // active dispatcher.
                using(MyIdentManager.Transaction()) {
                    var identevents = MyIdentManager.OnIdentCreated(Siemens.Automation.ObjectFrame.Notification.NotificationType.Notify, ident);
                    MyIdentManager.ActiveEventDispatcher.AppendEvents(identevents);
                }
                ((Ident) ident).AddLocationToXrefDataBase(ident.Locations.First());
            }
        }

        /// <summary>
        /// Returns true when the notification manager has no subscription or is disabled. It
        /// returns false only when it is subscribed and enabled; for example, subscribed and not
        /// disabled gives !true || false, which is false.
        /// </summary>
        private bool IsEventingActive() {
            return !MyIdentManager.MyNotificationManager.IsSubscribed || MyIdentManager.MyNotificationManager.IsDisabled;
        }
        #region IIdentFactory implementation

        /// <summary>
        /// Passed through unchanged to the block sub-factory.
        /// </summary>
        public IBlockInterfaceInfo CreateBlockInterfaceInfo(IInstruction instruction, List<string> paramName, List<ISplSwType> paramType,
            IList<string> operationName, IList<string> operationType, string typeOfCompiler) {
            return BlockSubsystem.CreateBlockInterfaceInfo(instruction, paramName, paramType, operationName, operationType, typeOfCompiler);
        }

        public IGlobalAccess CreateGlobalAccess(int dbNumber, uint absOffset,
            OperandWidth width, ParameterArea paramArea) {
            return InterfaceSubsystem.CreateGlobalAccess(dbNumber, absOffset, width, paramArea);
        }

        /// <summary>
        /// Unlike the shorter overload above, this one passes a fixed true as the final argument to
        /// InterfaceSubsystem.
        /// </summary>
        public IGlobalAccess CreateGlobalAccess(int dbNumber, uint absOffset, uint bitSize,
            ParameterArea dbArea, TypeClass accessedType, AccessModifier modifier, bool isByteBoolAccess) {
            return InterfaceSubsystem.CreateGlobalAccess(dbNumber, absOffset, bitSize, dbArea, accessedType, modifier,
                isByteBoolAccess, true);
        }

        /// <summary>
        /// Goes to Impl rather than to a sub-factory, unlike the other creation calls.
        /// </summary>
        public DOLInternal.Ident.ITriggerGlobalBytes CreateTriggerGlobalBytes( uint tisJobNo, uint offset, uint bitSize){
            return Impl.CreateTriggerGlobalBytes( tisJobNo, offset, bitSize );
        }
        
        public IInstruction CreateTempBuiltInInstruction(string instructionString) {
            return LibrarySubsystem.CreateTempBuiltInInstruction(instructionString);
        }
        #endregion

        /// <summary>
        /// Omitting lStackType passes the enum's default, its zero value.
        /// </summary>
        public IInterfaceAccess CreateLStackAccess(ISplSwType swType, uint bitSize,
            uint widestMemberSize, LocalStackStorageType lStackType = default(LocalStackStorageType)) {
            return InterfaceSubsystem.CreateLStackAccess(swType, bitSize, widestMemberSize, lStackType);
        }
    }
}
