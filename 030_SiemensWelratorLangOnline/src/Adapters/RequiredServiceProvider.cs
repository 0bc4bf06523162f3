/*
 * Acts as the DLC entry point that builds the adapters this online layer needs from a working
 * context or a controller target. The constructor creates one block factory, one controller target
 * factory and one block info provider, and these are shared by every adapter handed out later.
 * Most Load and Get methods construct a new adapter on each call. Platform services are reached by
 * DLC id through the context's DlcManager, by type through its DlcResolver, or through the
 * core-object and working-context extension facades. Targets are unwrapped to their core object
 * via ICoreObjectConvertible, and that is also how their working context is found.
 */
namespace Siemens.Welrator.Lang.Online.Adapters
{
    using System;
    using Siemens.Automation.Basics;
    using Siemens.Automation.DomainServices;
    using Siemens.Automation.DomainServices.FolderService;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Notification;
    using Siemens.Welrator.Lang.Online.Adapters.CardReaders;
    using Siemens.Welrator.Lang.Online.Adapters.CardReaders.FileSystemWatcher;
    using Siemens.Welrator.Lang.Online.Adapters.Connectivity;
    using Siemens.Welrator.Lang.Online.Adapters.Connectivity.Oms;
    using Siemens.Welrator.Lang.Online.DomainModel;
    using Siemens.Welrator.Lang.Online.RequiredServices;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.BlockLogic.BlockCompare;
    using Siemens.Welrator.PlcLanguages.Online;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
    using ITargetInfoProvider = Siemens.Welrator.Lang.Online.RequiredServices.ITargetInfoProvider;

    [DlcServiceId("Siemens.Welrator.Lang.Online.RequiredServices.IRequiredServiceProvider")]
    internal class RequiredServiceProvider : DlcBase, IRequiredServiceProvider, IModelChangeObserverFactory, ICardReaderServiceFactory, ITargetInfoProvider
    {
        /// <summary>
        /// DLC id of the platform card reader service that CreateCardReaderService loads.
        /// </summary>
        private const string CardReaderServiceDlcId = "Siemens.Automation.DomainServices.CardReaderService";

        /// <summary>
        /// Shared by the block service, the change observers and the card reader proxies, so all of
        /// them use one block factory.
        /// </summary>
        private readonly BlockFactory m_blockFactory;
        /// <summary>
        /// Wraps core objects as controller targets for the online and state services, and is also
        /// the IBrowsableConverter returned by GetBrowsableConverter.
        /// </summary>
        private readonly SwControllerTargetFactory m_controllerTargetFactory;
        private readonly IBlockInfoProvider m_blockInfoProvider;

        public RequiredServiceProvider()
        {
            m_blockFactory = new BlockFactory();
            m_controllerTargetFactory = new SwControllerTargetFactory();
            m_blockInfoProvider = new BlockInfoProvider();
        }

        /// <summary>
        /// Loads the provider DLC and asks it for ISplOnlineService. If the loaded object is not an
        /// IServiceProvider, the null-conditional passes null on and the OnlineService constructor
        /// throws ArgumentNullException. A new instance is built per call, so LoadOnlineService and
        /// LoadOfflineOnlineMatchService never return the same object.
        /// </summary>
        private OnlineService InternalLoadOnlineService(IWorkingContext onlineContext)
        {
            return new OnlineService(
                (ISplOnlineService)(onlineContext.DlcManager.Load("Siemens.Simatic.Lang.Online.Adapters.OfferedServices.SplOnlineServiceProvider") as IServiceProvider)?.GetService(typeof(ISplOnlineService)),
                m_controllerTargetFactory);
        }

        public Siemens.Welrator.Lang.Online.RequiredServices.IOnlineService LoadOnlineService(IWorkingContext onlineContext)
        {
            return InternalLoadOnlineService(onlineContext);
        }

        /// <summary>
        /// Unlike the online path, this uses a direct cast and passes true as the second Load
        /// argument. A provider that is not an IServiceProvider therefore fails here with
        /// InvalidCastException.
        /// </summary>
        public IOfflineService LoadOfflineService(IWorkingContext offlineContext)
        {
            return new OfflineService(
                (ISplOnlineService)((IServiceProvider)offlineContext.DlcManager.Load("Siemens.Simatic.Lang.Online.Adapters.OfferedServices.SplOnlineServiceProvider", true))
                    .GetService(typeof(ISplOnlineService)));
        }

        /// <summary>
        /// Each call creates a separate state service, and each of them attaches its own
        /// subscription to the platform online service once it gets a handler.
        /// </summary>
        public IOnlineTargetOnlineStateService LoadOnlineTargetOnlineStateService(IWorkingContext onlineContext)
        {
            return new PEBasedOnlineStateService((Siemens.Automation.DomainServices.IOnlineService)onlineContext.DlcManager.Load("Siemens.Automation.DomainServices.OnlineService"), m_controllerTargetFactory);
        }

        public IOfflineOnlineMatchService LoadOfflineOnlineMatchService(IWorkingContext onlineContext)
        {
            return InternalLoadOnlineService(onlineContext);
        }

        /// <summary>
        /// The optimized compare manager is resolved by type from the working context. The two
        /// delegates let the wrapper turn offline and online items of any type into core objects.
        /// </summary>
        public IIECPLCompareManager<TOffline, TOnline> LoadIECPLCompareManager<TOffline, TOnline>(IWorkingContext workingContext, Func<TOffline, ICoreObject> getOfflineCoreObject, Func<TOnline, ICoreObject> getOnlineCoreObject)
        {
            IIECPLOptimizedCompareManager optimizedCompareManager = workingContext.DlcResolver.Get<IIECPLOptimizedCompareManager>();
            return new IECPLCompareManager<TOffline, TOnline>(optimizedCompareManager, getOfflineCoreObject, getOnlineCoreObject);
        }

        /// <summary>
        /// The as cast hands null to BlockService when the loaded DLC is not the PlcLanguages block
        /// service.
        /// </summary>
        public Siemens.Welrator.Lang.Online.RequiredServices.IBlockService LoadBlockService(IWorkingContext offlineContext)
        {
            return new BlockService(
                offlineContext.DlcManager.Load("PlcLanguages.BlockLogic.BlockService") as Siemens.Welrator.PlcLanguages.BlockLogic.IBlockService,
                m_blockFactory);
        }

        /// <summary>
        /// The context argument is not used, and every caller gets the instance created in the
        /// constructor.
        /// </summary>
        public IBlockInfoProvider GetBlockInfoProvider(IWorkingContext workingContext)
        {
            return m_blockInfoProvider;
        }

        /// <summary>
        /// Gets the notification service for the core object behind the target from the core
        /// extension facade singleton. The observers below subscribe through it.
        /// </summary>
        private static INotificationService GetObjectFrameNotificationService(ISwControllerTarget controllerTarget)
        {
            ICoreObject coreObject = ((ICoreObjectConvertible)controllerTarget).ToCoreObject();
            ICoreExtensionNotificationFacade extensionFacade = CoreExtensionFacade.Instance;
            return extensionFacade.GetNotificationService(coreObject);
        }

        /// <summary>
        /// Block fingerprint changes under the target are picked out by
        /// BlockFingerprintModelChangeFilter, which is given the shared block factory.
        /// </summary>
        public IOfflineModelChangeObserver<ISoftwareBlock> GetFingerprintChangeObserver(ISwControllerTarget offlineTarget)
        {
            INotificationService notificationService = GetObjectFrameNotificationService(offlineTarget);

            var filter = new BlockFingerprintModelChangeFilter(offlineTarget, m_blockFactory);

            return new OfflineModelChangeObserver<ISoftwareBlock>(notificationService, filter);
        }

        /// <summary>
        /// Follows the same pattern as the block observer. The filter is given document handles
        /// resolved from the target's own working context instead of the block factory.
        /// </summary>
        public IOfflineModelChangeObserver<Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService.SplDocument> GetDocumentFingerprintChangeObserver(ISwControllerTarget offlineTarget)
        {
            INotificationService notificationService = GetObjectFrameNotificationService(offlineTarget);

            var handleService = GetWorkingContextOf(offlineTarget).DlcResolver.Get<Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService.Handles.ISplDocumentHandleService>();

            var filter = new DocumentFingerprintModelChangeFilter(offlineTarget, handleService);

            return new OfflineModelChangeObserver<Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService.SplDocument>(notificationService, filter);
        }

        /// <summary>
        /// OB event changes use the same notification service and block factory as fingerprint
        /// changes, and only the filter differs.
        /// </summary>
        public IOfflineModelChangeObserver<ISoftwareBlock> GetOBEventChangeObserver(ISwControllerTarget offlineTarget)
        {
            INotificationService notificationService = GetObjectFrameNotificationService(offlineTarget);

            var filter = new OBEventModelChangeFilter(offlineTarget, m_blockFactory);

            return new OfflineModelChangeObserver<ISoftwareBlock>(notificationService, filter);
        }

        public IOfflineTargetTagObserver GetOfflineTargetTagObserver(ISwControllerTarget offlineTarget)
        {
            var notificationService = GetObjectFrameNotificationService(offlineTarget);

            return new OfflineTargetTagObserver(notificationService, offlineTarget);
        }

        public IBlockFactory GetBlockFactory()
        {
            return m_blockFactory;
        }

        /// <summary>
        /// This notification service comes from the target's working context through the working
        /// context facade, unlike the observers above, which get theirs from the core object.
        /// </summary>
        private IIecplObjectNotificationService GetIecplNotificationService(ISwControllerTarget offlineTarget)
        {
            IWorkingContext workingContext = GetWorkingContextOf(offlineTarget);
            IWorkingContextServiceFacade serviceFacade = WorkingContextExtensionFacade.Instance;
            return serviceFacade.GetCommonService<IIecplObjectNotificationService>(workingContext);
        }

        public IOfflineSwBlockChangeObserver GetOfflineSwBlockChangeObserver(ISwControllerTarget offlineTarget)
        {
            IIecplObjectNotificationService swNotificationService = GetIecplNotificationService(offlineTarget);
            return new OfflineSwBlockChangeObserver(offlineTarget, swNotificationService, m_blockFactory);
        }

        /// <summary>
        /// Assembles a card reader proxy in a fixed order: thread synchronization context, platform
        /// card reader, slot info for the target's core object, then a file watcher over that slot.
        /// Plus targets are tested first, so a target implementing both interfaces gets the Plus
        /// proxy. A target of neither kind throws ArgumentException.
        /// </summary>
        Siemens.Welrator.Lang.Online.RequiredServices.ICardReaderService ICardReaderServiceFactory.CreateCardReaderService(ISwControllerTarget onlineTarget)
        {
            if (onlineTarget == null) throw new ArgumentNullException(nameof(onlineTarget));

            IWorkingContext workingContext = GetWorkingContextOf(onlineTarget);

            ISynchronizeContext syncContext = (ISynchronizeContext)workingContext.DlcManager.Load("Siemens.Simatic.Lang.Online.RequiredServices.ThreadSynchronizerContext");

            var cardReader = (Siemens.Automation.DomainServices.ICardReaderService)workingContext.DlcManager.Load(CardReaderServiceDlcId);
            ICardReaderSlotInfo slotInfo = cardReader.GetSlotInfo(((ICoreObjectConvertible)onlineTarget).ToCoreObject());

            var fileWatcher = new CardReaderFileWatcher(cardReader, slotInfo, syncContext);

            if (onlineTarget is ISwControllerPlusTarget sysPlusTarget)
            {
                return new PlusCardReaderProxy(cardReader, sysPlusTarget, fileWatcher);
            }
            if (onlineTarget is ISwControllerClassicTarget sysClassicTarget)
            {
                IWorkingContextServiceFacade serviceFacade = WorkingContextExtensionFacade.Instance;
                // The block service is cast to IBlockEventsLegacy, so a service that does not
                // implement it fails here with InvalidCastException.
                var blockEventService = (IBlockEventsLegacy)serviceFacade.GetCommonService<Siemens.Welrator.PlcLanguages.BlockLogic.IBlockService>(workingContext);
                return new ClassicCardReaderProxy(cardReader, blockEventService, m_blockFactory, sysClassicTarget, fileWatcher);
            }

            throw new ArgumentException($"Unknown controller target type : {onlineTarget.GetType().Name}", nameof(onlineTarget));
        }

        private Siemens.Welrator.Lang.Online.RequiredServices.IFolderService LoadFolderService(IWorkingContext workingContext, ISwControllerTarget onlineTarget)
        {
            IWorkingContextServiceFacade serviceFacade = WorkingContextExtensionFacade.Instance;
            var folderService = serviceFacade.GetCommonService<Siemens.Automation.DomainServices.FolderService.IFolderService>(workingContext);
            // The meta information is read from the context of the target's core object, not from
            // the working context passed in.
            IMetaInfo metaSystem = ((ICoreObjectConvertible)onlineTarget).ToCoreObject().Context.Meta;
            return new FolderService(folderService, metaSystem, onlineTarget);
        }

        public Siemens.Welrator.Lang.Online.RequiredServices.IFolderService LoadFolderService(ISwControllerTarget onlineTarget)
        {
            IWorkingContext workingContext = GetWorkingContextOf(onlineTarget);
            return LoadFolderService(workingContext, onlineTarget);
        }

        public IConnectivityFactory GetConnectivityFactory(IWorkingContext onlineContext)
        {
            // The as casts yield null when the feedback DLC is missing or is not an
            // IOmsFeedbackContext, and ConnectivityFactory then receives null.
            IOmsFeedbackContext feedbackContext = LoadOnlineFeedbackContext(onlineContext) as IOmsFeedbackContext;
            return new ConnectivityFactory(onlineContext, feedbackContext);
        }

        private IDlc LoadOnlineFeedbackContext(IWorkingContext workingContext)
        {
            return workingContext.DlcManager.Load("PlcLanguages.BlockLogic.Online.OnlineFeedbackContextService") as IDlc;
        }

        public IBrowsableConverter GetBrowsableConverter()
        {
            return m_controllerTargetFactory;
        }

        /// <summary>
        /// Resolves the context through the target's core object. BelongsToWorkingContext compares
        /// this result with Equals.
        /// </summary>
        public IWorkingContext GetWorkingContextOf(ISwControllerTarget target)
        {
            if (target == null) throw new ArgumentNullException(nameof(target));

            return CoreExtensions.GetWorkingContext(((ICoreObjectConvertible)target).ToCoreObject());
        }

        public bool BelongsToWorkingContext(IWorkingContext workingContext, ISwControllerTarget target)
        {
            if (workingContext == null) throw new ArgumentNullException(nameof(workingContext));
            if (target == null) throw new ArgumentNullException(nameof(target));
            IWorkingContext targetWorkingContext = GetWorkingContextOf(target);
            return workingContext.Equals(targetWorkingContext);
        }

        public bool IsIECPLDisabledFor(ISwControllerTarget target)
        {
            return Siemens.Welrator.PlcLanguages.BlockLogic.InternalUtilities.IsIECPLDisabled(((ICoreObjectConvertible)target).ToCoreObject());
        }

        /// <summary>
        /// Resolves the target info through the IECPL utilities facade singleton and reads its
        /// feature set provider.
        /// </summary>
        public IFeatureSetProvider GetFeatureSetProvider(ISwControllerTarget target)
        {
            ICoreObject targetCoreObj = ((ICoreObjectConvertible)target).ToCoreObject();
            Siemens.Welrator.PlcLanguages.Utilities.IIecplTargetFacade targetFacade = Siemens.Welrator.PlcLanguages.Utilities.IecplUtilitiesFacade.Instance;
            // Returns null when the target info is missing; the cast throws if the info is not an
            // VELVOTROInfo.
            return ((VELVOTROInfo)targetFacade.GetTargetInfo(targetCoreObj))?.FeatureSetProvider;
        }
    }
}
