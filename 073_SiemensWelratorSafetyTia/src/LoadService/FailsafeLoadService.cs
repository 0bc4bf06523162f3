/*
 * Plugs fail-safe handling into the platform's load services by implementing the
 * check-before-download, pre-download, download, post-download, check-before-upload, upload,
 * online-extension and quick-compare hook interfaces, and relays each call to a helper object.
 * OnPostAttach must run before any hook is called: it registers the factory, creates the download
 * and upload managers from it, and registers the software-target resolver. Download phases go to
 * the download manager, upload phases and upload-block completion go to the upload manager, and
 * the remaining online-extension and compare queries go to an SPL online extension handler that is
 * created from the factory on first use. Each Init wraps the platform's load connection in a new
 * LoadConnectionDecorator, so the managers see a software target wherever the platform reports a
 * PLC. The integer id is passed through unchanged, leaving the managers to tie together the Init,
 * action and Dispose calls of one load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Tia.LoadService.Factories;
using Siemens.Automation.ReleaseManagement;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.CommonServices;
using ClientSession = Siemens.Automation.OMSPlus.Managed.ClientSession;
using Siemens.Welrator.Safety.Tia.OnlineService.Connections;
using Error = Siemens.Automation.OMSPlus.Managed.Error;
using ICheckBeforeUpload = global::Siemens.Welrator.Lang.BlockLogic.DOL.Online.Upload.ICheckBeforeUpload;
using IPreDownload = global::Siemens.Welrator.Lang.Platform.Implementation.IPreDownload;


namespace Siemens.Welrator.Safety.Tia.LoadService
{
    /// <summary>
    /// This class represents the DLC (Downloadable Custom)
    /// This is the entry point for the Extensions defined
    /// by an instance of the Extension Interface
    /// in order to plug the functionality provided by the DLC
    /// into various services (Compile, Load) provided by PCE/TIA.
    /// </summary>
    internal class FailsafeLoadService : AbstractDlc, ILoadServiceNotifications, ICheckBeforeDownload, IPreDownload, 
        IPostDownload, IIECPLOnlineExtensionHook, IIECPLQuickCompareHook, IUpload, ICheckBeforeUpload, IDownload
    {
        /// <summary>
        /// Stays null until OnPostAttach assigns it, and every download hook dereferences it, so no
        /// download hook may run before attachment.
        /// </summary>
        internal IDownloadManager DownloadManager { get; private set; }
        public const string MessageServiceId = "Siemens.Simatic.Safety.Tia.FailsafeLoadService";
        /// <summary>The namespace of the load service's feedback messages, as its downloads log them ("FeedbackFLoadService").</summary>
        internal const string MessageNamespace = "FeedbackFLoadService";
        /// <summary>
        /// Created in OnPostAttach; serves the upload and check-before-upload hooks and
        /// CompleteUploadBlock.
        /// </summary>
        private IUploadManager m_UploadManager;
        /// <summary>
        /// Backing field for SplOnlineExtensionHandler; stays null until the first online-extension
        /// or compare query needs the handler.
        /// </summary>
        private ISPLOnlineExtensionHandler m_SPLOnlineExtensionHandler;

        /// <summary>
        /// Does no setup; the factory, managers and resolver are created and registered in
        /// OnPostAttach instead.
        /// </summary>
        private FailsafeLoadService()
        {
        }

        /// <summary>
        /// The explicit cast throws InvalidCastException if the created manager does not also
        /// implement IFLoadServiceNotifications, and yields null before OnPostAttach has run.
        /// </summary>
        IFLoadServiceNotifications ILoadServiceNotifications.DownloadServiceNotifications => (IFLoadServiceNotifications)DownloadManager;
        IFLoadServiceNotifications ILoadServiceNotifications.UploadServiceNotifications => (IFLoadServiceNotifications)m_UploadManager;
        /// <summary>
        /// Resolved from the service container on every access, so it works only after OnPostAttach
        /// has registered the factory.
        /// </summary>
        private ILoadServiceBLFactory LoadServiceBlFactory => ServiceContainer.Resolve<ILoadServiceBLFactory>();
        /// <summary>
        /// The null-coalescing assignment creates the handler once on first access and returns the
        /// same instance afterwards.
        /// </summary>
        private ISPLOnlineExtensionHandler SplOnlineExtensionHandler => m_SPLOnlineExtensionHandler
                                                                        ?? (m_SPLOnlineExtensionHandler = LoadServiceBlFactory.CreateSPLOnlineExtensionHandler());

        #region Implemenation of ICheckBeforeDownload
      
        void ICheckBeforeDownload.CheckBeforeDownload(int id)
        {
            DownloadManager.CheckBeforeDownload(id);
        }

        /// <summary>
        /// The caller's list goes straight to the manager, which decides both its contents and the
        /// returned flag.
        /// </summary>
        bool ICheckBeforeDownload.CheckForNeedCompile(int id, IList<NeedCompile> objectsToCompileList)
        {
            return DownloadManager.CheckForNeedCompile(id, objectsToCompileList);
        }

        /// <summary>
        /// Ends only the check-before-download phase in the manager; the service itself and its
        /// managers stay alive for later loads.
        /// </summary>
        void ICheckBeforeDownload.Dispose()
        {
            DownloadManager.DisposeCheckBeforeDownload();
        }

        /// <summary>
        /// The hook's ExpandDownload name maps to the manager's ExpandCheckBeforeDownload, keeping
        /// it apart from the other phases' methods.
        /// </summary>
        bool ICheckBeforeDownload.ExpandDownload(int id, IList<ExpandDownload> additionalObjectsToDownloadList)
        {
            return DownloadManager.ExpandCheckBeforeDownload(id, additionalObjectsToDownloadList);
        }

        void ICheckBeforeDownload.Init(int id, ICommand command, IMessagePathFactory messagePathFactory, ILoadMessageHeadline loadMessageHeadline,
            ILoadConnection loadConnection, ILoadData loadData, ILoadCommonData loadCommonData)
        {
            // A new decorator is built for each Init, so each phase gets its own wrapper around
            // the connection it was given.
            DownloadManager.InitCheckBeforeDownload(id, command, messagePathFactory, loadMessageHeadline, GetLoadConnectionDecorator(loadConnection), loadData);
        }
        #endregion //Implemenation of ICheckBeforeDownload

        #region Implemenation of IPreDownload

        void IPreDownload.Dispose()
        {
            DownloadManager.DisposePreDownload();
        }

        void IPreDownload.Init(int id, ICommand command, IMessagePathFactory messagePathFactory, ILoadMessageHeadline loadMessageHeadline, 
            ILoadConnection loadConnection, IDomainServiceProcessState domainServiceProcessState, ILoadData loadData, ILoadCommonData loadCommonData)
        {
            DownloadManager.InitPreDownload(id, command, messagePathFactory, loadMessageHeadline, GetLoadConnectionDecorator(loadConnection), loadData);
        }

        /// <summary>
        /// These void pre-download hooks map to PreDeviceDownload and PreTargetDownload, while the
        /// bool hooks of IDownload map to separate Download-prefixed manager methods; the two must
        /// not be swapped.
        /// </summary>
        void IPreDownload.PreDeviceDownload(int id)
        {
            DownloadManager.PreDeviceDownload(id);
        }

        void IPreDownload.PreTargetDownload(int id)
        {
            DownloadManager.PreTargetDownload(id);
        }
        #endregion Implemenation of IPreDownload

        #region Implemenation of IPostDownload

        /// <summary>
        /// The post-download hooks route to post-specific manager methods: CheckPostDownload here
        /// and DoActionPostDownload below.
        /// </summary>
        bool IPostDownload.Check(int id)
        {
            return DownloadManager.CheckPostDownload(id);
        }

        void IPostDownload.Dispose()
        {
            DownloadManager.DisposePostDownload();
        }

        bool IPostDownload.DoAction(int id)
        {
            return DownloadManager.DoActionPostDownload(id);
        }

        void IPostDownload.Init(int id, ICommand command, IMessagePathFactory messagePathFactory, ILoadMessageHeadline loadMessageHeadline, 
            ILoadConnection loadConnection, IDomainServiceProcessState domainServiceProcessState, ILoadData loadData, ILoadCommonData loadCommonData)
        {
            DownloadManager.InitPostDownload(id, command, messagePathFactory, loadMessageHeadline, GetLoadConnectionDecorator(loadConnection), loadData);
        }
        #endregion Implemenation of IPostDownload

        #region Implemenation of IIECPLOnlineExtensionHook

        Error IIECPLOnlineExtensionHook.CompleteDownloadBlock(IClientSession clientSession,
            Rid onlineBlock, ICoreObject offlineBlock,
            out IList<HookDownloadAction> additionalEntries)
        {
            // The out list of extra download actions is produced by the download manager, and its
            // Error result is returned to the platform unchanged.
            return DownloadManager.CompleteDownloadBlock(clientSession, onlineBlock, offlineBlock, out additionalEntries);
        }

        bool IIECPLOnlineExtensionHook.RequireDownloadInStop(ICoreObject offlineTarget,
            IClientSession clientSession)
        {
            return DownloadManager.RequireDownloadInStop();
        }

        /// <summary>
        /// Although it belongs to the online-extension hook, upload completion goes to the upload
        /// manager, and only the rid and offline object are passed on.
        /// </summary>
        Error IIECPLOnlineExtensionHook.CompleteUploadBlock(IClientSession clientSession, Rid onlineObjectRid, ICoreObject offlineCoreObject)
        {
            return m_UploadManager.CompleteUploadBlock(onlineObjectRid, offlineCoreObject);
        }

        Error IIECPLOnlineExtensionHook.ExpandExplore(out IList filterObjects, out IList trimAttributes)
        {
            // Both out lists come from the lazily created handler, which is built here if no
            // earlier query has done so.
            return SplOnlineExtensionHandler.ExpandExplore(out filterObjects, out trimAttributes);
        }

        Error IIECPLOnlineExtensionHook.ExtendOnlineCacheObject(IClientSession clientSession, Rid onlineBlock, ICoreObject onlineCacheBlock)
        {
            return SplOnlineExtensionHandler.ExtendOnlineCacheObject();
        }

        Error IIECPLOnlineExtensionHook.GetClassRidForBlock(ICoreObject offlineBlock, out Rid onlineClassRid)
        {
            return SplOnlineExtensionHandler.GetClassRidForBlock(offlineBlock, out onlineClassRid);
        }

        Error IIECPLOnlineExtensionHook.GetInstanceRidForBlock(ICoreObject offlineBlock, out Rid onlineInstanceRid)
        {
            return SplOnlineExtensionHandler.GetInstanceRidForBlock(out onlineInstanceRid);
        }

        Error IIECPLOnlineExtensionHook.GetObjectTypeName(IClientSession clientSession, Rid onlineBlock, out string objectTypeName)
        {
            return SplOnlineExtensionHandler.GetObjectTypeName(out objectTypeName);
        }

        #endregion Implemenation of IIECPLOnlineExtensionHook

        #region Implemenation of IIECPLQuickCompareHook

        bool IIECPLQuickCompareHook.CompareBlock(IOMSConnection omsConnection, Rid onlineBlock, ICoreObject offlineBlock)
        {
            // Rejecting a null connection here happens before the lazy handler is touched, so a
            // bad call never creates it.
            if (omsConnection == null)
            {
                throw new ArgumentNullException(nameof(omsConnection));
            }
            return SplOnlineExtensionHandler.CompareBlock(omsConnection, onlineBlock, offlineBlock);
        }

        #endregion Implemenation of IIECPLQuickCompareHook

        /// <summary>
        /// The order matters: the factory must be registered before LoadServiceBlFactory resolves
        /// it to create the managers, and the resolver must be registered before any Init, because
        /// GetLoadConnectionDecorator resolves it then.
        /// </summary>
        protected override void OnPostAttach()
        {
            Register<ILoadServiceBLFactory, LoadServiceBLFactory>();
            DownloadManager = LoadServiceBlFactory.CreateDownloadManager();
            m_UploadManager = LoadServiceBlFactory.CreateUploadManager();
            Register<ISWTargetResolver>(Dlcs.SWTargetResolver);
        }

        #region Implemenation of ICheckBeforeUpload

        void ICheckBeforeUpload.CheckBeforeUpload(int id)
        {
            m_UploadManager.CheckBeforeUpload(id);
        }

        void ICheckBeforeUpload.Dispose()
        {
            m_UploadManager.CheckBeforeUploadDispose();
        }

        void ICheckBeforeUpload.Init(int id, ICommand command, IMessagePathFactory messagePathFactory, ILoadMessageHeadline loadMessageHeadline, 
            ILoadConnection loadConnection, IDomainServiceProcessState domainServiceProcessState, ILoadData loadData)
        {
            // Upload phases use the same decorator wrapping as the download phases, so upload code
            // also receives a software target in place of a PLC.
            m_UploadManager.CheckBeforeUploadInit(id, command, messagePathFactory, loadMessageHeadline, GetLoadConnectionDecorator(loadConnection), loadData);
        }
        #endregion Implemenation of ICheckBeforeUpload

        #region Implemenation of IDownload

        void IDownload.Init(int id, ICommand command, IMessagePathFactory messagePathFactory, ILoadMessageHeadline loadMessageHeadline,
            ILoadConnection loadConnection, IDomainServiceProcessState domainServiceProcessState, ILoadData loadData, ILoadCommonData loadCommonData)
        {
            DownloadManager.InitDownload(id, command, messagePathFactory, loadMessageHeadline, GetLoadConnectionDecorator(loadConnection), loadData);
        }

        /// <summary>
        /// Unlike the void IPreDownload hooks, these return the manager's bool result to the
        /// platform.
        /// </summary>
        bool IDownload.PreDeviceDownload(int id)
        {
            return DownloadManager.DownloadPreDeviceDownload(id);
        }

        bool IDownload.PreTargetDownload(int id)
        {
            return DownloadManager.DownloadPreTargetDownload(id);
        }

        /// <summary>
        /// The platform can ask CanCalculateTotalDownloadSize first; both answers come from the
        /// download manager.
        /// </summary>
        long IDownload.CalculateTotalDownloadSize(int id)
        {
            return DownloadManager.CalculateTotalDownloadSize(id);
        }

        bool IDownload.CanCalculateTotalDownloadSize(int id)
        {
            return DownloadManager.CanCalculateTotalDownloadSize(id);
        }

        bool IDownload.Download(int id)
        {
            return DownloadManager.Download(id);
        }

        bool IDownload.PostDeviceDownload(int id)
        {
            return DownloadManager.PostDeviceDownload(id);
        }

        bool IDownload.PostTargetDownload(int id)
        {
            return DownloadManager.PostTargetDownload(id);
        }

        void IDownload.Dispose()
        {
            DownloadManager.DisposeDownload();
        }
        #endregion Implemenation of IDownload

        #region Implementation of IUpload

        /// <summary>
        /// The platform's process state is not passed on; the upload manager receives only the id,
        /// command, message objects, decorated connection and load data.
        /// </summary>
        void IUpload.Init(int id, ICommand command, IMessagePathFactory messagePathFactory, ILoadMessageHeadline loadMessageHeadline, 
            ILoadConnection loadConnection, IDomainServiceProcessState domainServiceProcessState, ILoadData loadData)
        {
            m_UploadManager.UploadInit(id,command,messagePathFactory,loadMessageHeadline, GetLoadConnectionDecorator(loadConnection), loadData);
        }

        long IUpload.CalculateTotalUploadSize(int id)
        {
            return m_UploadManager.CalculateTotalUploadSize(id);
        }

        bool IUpload.CanCalculateTotalUploadSize(int id)
        {
            return m_UploadManager.CanCalculateTotalUploadSize(id);
        }

        void IUpload.Dispose()
        {
            m_UploadManager.UploadDispose();
        }

        bool IUpload.PostUploadAction(int id)
        {
            return m_UploadManager.PostUploadAction(id);
        }

        bool IUpload.Upload(int id)
        {
            return m_UploadManager.Upload(id);
        }

        #endregion Implementation of IUpload

        private ILoadConnectionDecorator GetLoadConnectionDecorator(ILoadConnection domainServiceLoadConnection)
        {
            // Depends on the resolver registered in OnPostAttach; if the connection passed in or
            // the resolved value is null, the decorator constructor throws ArgumentNullException.
            return new LoadConnectionDecorator(domainServiceLoadConnection, Resolve<ISWTargetResolver>());
        }
    }
}
