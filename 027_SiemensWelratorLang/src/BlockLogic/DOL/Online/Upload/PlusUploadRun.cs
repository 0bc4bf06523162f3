/*
 * Copies a controller's program from an online connection or a card reader into the offline
 * project, in calls that share the state held on this instance. IUpload_Init sorts the selected
 * online objects into user types, technology data blocks, code blocks and data blocks, plus
 * documents and tag tables, legitimates the connection and reads them from the device.
 * IUpload_Upload deletes or reserves the offline counterparts, then turns each online object into
 * a new offline object and records each pair in m_EsObjectPairs. IUpload_PostUploadAction uses
 * those pairs to repair links, interfaces, idents, timestamps and library links and to log
 * results; IUpload_Dispose drops the state.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainObject;
using Siemens.Automation.DomainObject.ObjectFrameLegacy;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.FolderService;
using Siemens.Automation.DomainServices.ProgUnit;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOL.Services.MemoryLayoutSignature;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Online;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Upload;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOLInternal;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Upload.Transform.Transformator;
using Siemens.Welrator.Lang.Load.DOLInternal.GroupStructure.UploadRunIntegration;
using Siemens.Welrator.Lang.Load.ProgUnit.Online.PlcEntity;
using Siemens.Welrator.Lang.Load.ProgUnit.Online.PlcEntity.PlcContent;
using Siemens.Welrator.Lang.Load.UILInternal;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Documents;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.Model.Online.Documents;
using Siemens.Welrator.Lang.Model.ProDiag;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.Notification;
using Siemens.Welrator.Lang.Online;
using Siemens.Welrator.Lang.Platform.DOLExternal.Extensions;
using Siemens.Welrator.Lang.Platform.DOLInternal;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.ProDiagSv.DOLInternal.Services;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration.NamedValues;
using Siemens.Welrator.Lang.SwTarget.DOLExternal;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Types.DOLExternal.RuntimeId;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.UserLibrary.DOL;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.LibraryTypes;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.OnlineReader;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus;
using Siemens.Welrator.PlcLanguages.Consistency;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.Online.RidService;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.SplTagService;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using IDownloadSetService = Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.IDownloadSetService;
using DatablockType = Siemens.Welrator.Lang.Model.Blocks.DatablockType;
using TimestampType = Siemens.Welrator.PlcLanguages.BlockLogic.TimestampType;
using Action = System.Action;
using IDownloadSetServiceFactory = Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.IDownloadSetServiceFactory;
using LoadReadyForLoadState = Siemens.Automation.DomainServices.LoadMessageStatus;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Upload
{
    internal sealed class PlusUploadRun
    {
        #region Nested Types

        /// <summary>
        /// Load-relevant modification times of tag areas. In this class only GlobalConstants and
        /// DefaultTagTable are filled directly, in DeleteOfflineObjects; the whole struct is copied
        /// into DoIUploadUpload, passed by ref to the tag table upload, stored back after it
        /// succeeds and finally handed to UpdateOfflineLoadRelevantModifiedTimes.
        /// </summary>
        internal struct TagModifiedTime {
            internal DateTime GlobalConstants;
            internal DateTime Input;
            internal DateTime Output;
            internal DateTime Marker;
            internal DateTime Counter;
            internal DateTime Timer;
            internal DateTime DefaultTagTable;
        }

        /// <summary>
        /// Block class and number read from an object's initialization data before its name is
        /// changed. CPU data blocks are named from these values, and existing offline blocks at
        /// this address are marked for renumbering.
        /// </summary>
        private struct TypeAndNumber
        {
            #region Public Properties

            public int Number { get; set; }
            public BlockClass BlockType { get; set; }

            #endregion
        }

        #endregion

        #region Private properties

        /// <summary>
        /// Created at the end of IUpload_Init. ReadPlcFromOnline, IUpload_Upload and
        /// DoIUploadUpload use it directly, so they need Init to have reached that point.
        /// </summary>
        private DocumentUploader DocumentUploader { get; set; } = null;
        /// <summary>
        /// Document handles that Init moves out of LoadData.ObjectsToLoad. The same list instance
        /// is handed to DocumentUploader; PostUploadAction and Dispose set it to null.
        /// </summary>
        private List<ICoreObject> m_OnlineDocumentsToLoad = new List<ICoreObject>();
        /// <summary>
        /// Offline documents returned by DocumentUploader.UploadDocuments. A null result there ends
        /// the upload with false; in PostUploadAction these join the blocks only for library
        /// linking, not for target adaptation.
        /// </summary>
        private List<ICoreObject> m_UploadedDocuments = new List<ICoreObject>();

        #endregion

        #region Constants

        /// <summary>
        /// Message identifiers passed to the feedback context. s_LoadServiceServiceId is the
        /// service id used for every message this class logs.
        /// </summary>
        private const string s_LoadServiceServiceId = "Automation-DomainServices-LoadService";
        private const string s_LoadSuccessfullSuccessId = "S7BlockSuccessfulLoaded";
        private const string s_LoadFailedWarningId = "NothingToUpload1";
        private const string s_NothingLoadedInformationId = "S7BlocksNothingLoaded";

        /// <summary>
        /// The three ids below form a message tree: one info header, one group line per uploaded
        /// object and one warning line per differing type name, built by
        /// CreateSystemNamedValueTypeVersionDifferenceWarningMessage.
        /// </summary>
        private const string s_SystemNamedValueTypeDifferentLibraryVersionWarningId =
            "S7SystemNamedValueTypeDifferentLibraryVersionWarning";

        private const string s_SystemNamedValueTypeDifferentLibraryVersionGroupId =
            "S7SystemNamedValueTypeDifferentLibraryVersionGroup";

        private const string s_SystemNamedValueTypeDifferentLibraryVersionInfoId =
            "S7SystemNamedValueTypeDifferentLibraryVersionInfo";

        private const string s_UploadAbortedWhileUploadWithReasonErrorId = "UploadAbortedWhileUploadWithReason";

        /// <summary>
        /// Ids for the online client session: s_PlcProgramRid is wrapped in Rid to fetch the
        /// program object, s_GlobalConstantsExid is passed to GetGlobalConstantsRid, and
        /// s_PlcContentAid selects the variable that holds the plc content store.
        /// </summary>
        private const uint s_PlcProgramRid = 3;
        private const uint s_GlobalConstantsExid = 4273;
        private const uint s_PlcContentAid = 4275;

        #endregion Constants

        #region Private fields

        /// <summary>
        /// Four lists in a fixed order: user types, technology data blocks, code blocks, data
        /// blocks. Every phase of the upload and the post-upload walk them in this order, and the
        /// empty-upload check reads positions 0 to 3.
        /// </summary>
        private List<List<ICoreObject>> m_OnlineEsBlocksAndUdtsToLoad;
        /// <summary>
        /// Maps each online object to the offline object created for it in TransformAndCreate. The
        /// later phases skip online objects that have no entry, and CollectBLs builds the block
        /// lookup from its values.
        /// </summary>
        private readonly PEDictionary<ICoreObject, ICoreObject> m_EsObjectPairs = new PEDictionary<ICoreObject, ICoreObject>(); // OnlineEs -> offlineEs
        /// <summary>
        /// One message id per online object, written by RegenerateBlocksAndUdts and merged from the
        /// tag table upload, then logged in PostUploadAction once library linking has run.
        /// </summary>
        private readonly PEDictionary<ICoreObject, string> m_LogUploadMessagesDictionary = new PEDictionary<ICoreObject, string>();

        /// <summary>
        /// Lookup from packed block class and number to business logic object, built on first use
        /// by FindCurrentUploadedBlock. Its first use is in the interface phase, after
        /// TransformAndCreate has run for all four lists, so it covers every pair; Init,
        /// PostUploadAction and Dispose reset it to null.
        /// </summary>
        private PEDictionary<uint, Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject> m_UploadedBLs;

        /// <summary>
        /// Names logged as successful in PostUploadAction, and only if library linking succeeded.
        /// During the upload the list is replaced by the names DocumentUploader reports for
        /// uploaded documents.
        /// </summary>
        private PEList<string> m_NamesToLogForSuccessfulUpload = new PEList<string>();
        /// <summary>
        /// Cache for GetOrCreatePlcContentInfo. Only a result built by the factory is stored; the
        /// empty PlcContent fallbacks are returned without caching, so a failed read is tried again
        /// on the next call.
        /// </summary>
        private VelvoTroContentInfo m_PlcContentInfo;
        /// <summary>
        /// Working context of the offline target, set near the end of Init. TagService and
        /// VELVOTROLibraryService resolve from it, so they give nothing useful before Init gets
        /// that far.
        /// </summary>
        private IWorkingContext m_ProjectWorkingContext;
        private IDownloadSetService m_DownloadSetService;
        private ISplTagService m_TagService;
        private ILegitimationService m_LegitimationService;
        /// <summary>
        /// Runs the tag table part of the upload next to the blocks. It is created in Init before
        /// legitimation, so it exists even when Init returns after that point.
        /// </summary>
        private TagTableUploadRun m_TagTableUpload;

        #endregion Private fields

        #region Internal Properties

        /// <summary>
        /// Read from the upload context. SwComplete takes every unit of the device and deletes all
        /// offline content, Unit restricts document and unit handling to the units named in the
        /// command, and OverwriteBlocks and RenameBlocks differ in DeleteOfflineObjects.
        /// </summary>
        internal PlusBlockConsistencyService.UploadActionEnum UploadAction => PlusUploadContext.UploadAction;

        internal IDlc ParentDlc { get; set; }
        internal IWorkingContext WorkingContext => ParentDlc.WorkingContext;

        private ISplTagService TagService
        {
            get
            {
                // Loaded once and then reused. It stays null before Init sets
                // m_ProjectWorkingContext and while that context is detached; in both cases the
                // load is tried again on the next access.
                if (m_TagService == null && m_ProjectWorkingContext != null && !m_ProjectWorkingContext.IsDetached)
                {
                    m_TagService = (ISplTagService)m_ProjectWorkingContext.DlcManager.Load("Siemens.Simatic.PlcLanguages.SplTagService");
                }
                return m_TagService;
            }
        }

        private TagModifiedTime TagModifiedTimeCache { get; set; }
        /// <summary>
        /// Both of these services are resolved again on every access. SplOnlineService is null when
        /// the loaded provider is not an IServiceProvider, which IsOnlineModeActive treats as not
        /// online.
        /// </summary>
        private IFolderService FolderService => WorkingContextExtensionFacade.Instance.GetCommonService<IFolderService>(WorkingContext);

        private ISplOnlineService SplOnlineService =>
            (ISplOnlineService)(WorkingContext.DlcManager.Load("Siemens.Simatic.Lang.Online.Adapters.OfferedServices.SplOnlineServiceProvider") as IServiceProvider)
            ?.GetService(typeof(ISplOnlineService));

        private IPlusUploadContext PlusUploadContext { get; set; }

        /// <summary>
        /// Resolved from the dependency resolver on every access; used only in
        /// SetupGroupStructureFolderProvider.
        /// </summary>
        private IGroupStructureUploadRunTaskFactory GroupStructureUploadTaskFactory =>
            WorkingContext.DlcResolver.Get<IGroupStructureUploadRunTaskFactory>();

        #endregion

        #region Public properties

        internal IPlusLoadContext PlusLoadContext { get; set; }
        /// <summary>
        /// Both targets come from the load connection. OfflineTarget is the project-side controller
        /// into which all uploaded objects are created.
        /// </summary>
        internal ILoadConnectionDecorator LoadConnection => PlusLoadContext.LoadConnection;
        internal ICoreObject OfflineTarget => LoadConnection.OfflineTarget;

        internal ICoreObject OnlineTarget
        {
            get
            {
                // The live online target wins and the card reader slot is the fallback. When both
                // are missing every access throws, so code that reads OnlineTarget can rely on a
                // non-null value.
                ICoreObject onlineTarget = LoadConnection.OnlineTarget ?? LoadConnection.CardReaderSlot;
                if (onlineTarget == null)
                {
                    throw new BlockLogicException("Don't know from where to upload !!!");
                }
                return onlineTarget;
            }
        }

        internal ICommand LoadCommand => PlusLoadContext.Command;

        private IDownloadSetService DownloadSetService
        {
            get
            {
                if (m_DownloadSetService == null)
                {
                    // The factory is loaded from the offline target's working context and returns
                    // the service bound to OfflineTarget. Because the result is cached, the
                    // clearing in a complete upload and every later Add work on the same download
                    // set.
                    IDownloadSetServiceFactory serviceFactory = (IDownloadSetServiceFactory)OfflineTarget.GetWorkingContext().DlcManager.Load("Simatic.PlcLanguages.BlockLogic.Online.Plus.DownloadSetServiceFactory");
                    m_DownloadSetService = serviceFactory.GetOrCreateDownloadSetService(OfflineTarget);
                }
                return m_DownloadSetService;
            }
        }

        internal ILoadData LoadData => PlusLoadContext.LoadData;

        /// <summary>
        /// Resolved from the offline project's context each time, so it needs
        /// m_ProjectWorkingContext from Init.
        /// </summary>
        private VELVOTROLibraryService VELVOTROLibraryService => WorkingContextExtensionFacade.Instance.GetCommonService<VELVOTROLibraryService>(m_ProjectWorkingContext);

        private IPlusUploadErrorReporter ErrorReporter => PlusUploadContext.ErrorReporter;

        /// <summary>
        /// Null when the upload context has no MDD service or its download attributes are of
        /// another type. InitBaseUnitData reads UDTSupport and DoIUploadUpload reads
        /// CultureAttribute from it.
        /// </summary>
        private IMDDPlusServiceDownload MddPlusServiceDownload => PlusUploadContext.MddService?.DownloadAttributes as IMDDPlusServiceDownload;

        internal IMessageCell ParentMessageCell { get; set; }
        internal IFeedbackContext LoadFeedbackContext { get; set; }

        internal ILegitimationService LegitimationService
        {
            get
            {
                if (m_LegitimationService == null)
                {
                    // Loaded on first access unless a value was set through the setter. A null
                    // result makes EnsureLegitimation return false unless the upload comes from a
                    // card reader.
                    m_LegitimationService = WorkingContext.DlcManager.Load("Siemens.Automation.DomainServices.LegitimationService") as ILegitimationService;
                }
                return m_LegitimationService;
            }
            set { m_LegitimationService = value; }
        }

        #endregion

        /// <summary>
        /// Drops the per-run state. PlusUploadContext is disposed first and must have been set by
        /// Init; tag table state is cleared only if the tag table run was created.
        /// </summary>
        internal void IUpload_Dispose()
        {
            PlusUploadContext.Dispose();

            ParentMessageCell = null;
            LoadFeedbackContext = null;
            m_EsObjectPairs.Clear();
            m_UploadedBLs = null;
            m_OnlineEsBlocksAndUdtsToLoad = null;
            m_OnlineDocumentsToLoad = null;
            m_DownloadSetService = null;
            m_TagService = null;

            m_TagTableUpload?.Clear();

        }

        /// <summary>
        /// Prepares one upload: builds the load context, legitimates the connection, sorts the
        /// selection into the four block lists, documents and tag tables, then reads them from the
        /// device. It returns early, with the run only partly prepared, when there is no MDD
        /// service, no load context can be created or legitimation fails; a missing message path
        /// factory throws.
        /// </summary>
        internal void IUpload_Init(
            IDlc parentDlc,
            IPlusUploadContext plusUploadContext,
            ICommand command,
            IMessagePathFactory messagePathFactory,
            ILoadMessageHeadline loadMessageHeadline,
            ILoadConnection loadConnection,
            IDomainServiceProcessState domainServiceProcessState,
            ILoadData loadData)
        {
            if (messagePathFactory == null)
            {
                throw new ArgumentNullException(nameof(messagePathFactory));
            }

            // Stored before the early returns, so IUpload_Upload can still see a missing MDD
            // service and return false.
            PlusUploadContext = plusUploadContext;

            if (PlusUploadContext.MddService == null)
            {
                return;
            }

            //
            // Prepare common Data
            //
            PlusLoadContext = PlusUploadContext.CreatePlusLoadContext(
                                 parentDlc,
                                 command,
                                 messagePathFactory,
                                 loadMessageHeadline,
                                 loadConnection,
                                 domainServiceProcessState,
                                 loadData);

            // Without a load context nothing else is prepared, including the tag table run and the
            // document uploader.
            if (PlusLoadContext == null)
            {
                return;
            }

            // Created before legitimation so that tag table state exists, and is cleared by
            // Dispose, even when legitimation fails.
            m_TagTableUpload = new TagTableUploadRun(UploadAction, PlusLoadContext, PlusUploadContext, WorkingContext);

            if (!EnsureLegitimation())
            {
                return;
            }

            // The load context shares the upload context's RID service, so block, global constants
            // and event RIDs computed through either of them agree.
            PlusLoadContext.RidService = PlusUploadContext.RidService;

            // The message cell and feedback context receive every message this run logs.
            ParentMessageCell = messagePathFactory.GetMessageCell((IBrowsable)OfflineTarget);
            LoadFeedbackContext = messagePathFactory.FeedbackContext;

            // Clears collections that survive on the instance, so pairs and messages of an earlier
            // run do not leak into this one.
            m_EsObjectPairs.Clear();
            m_LogUploadMessagesDictionary.Clear();
            m_NamesToLogForSuccessfulUpload.Clear();

            m_UploadedBLs = null;

            // Announces that OfflineTarget is being uploaded. PostUploadAction sends the matching
            // false notification, and IUpload_Upload sends it itself when the upload fails.
            var globalNotificationService = (IUploadNotificationPublisher)WorkingContext.DlcManager.Load("Siemens.Simatic.PlcLanguages.GlobalOnlineNotificationBroker");
            globalNotificationService.NotifyState(OfflineTarget, true);


            // Collected in four groups that become m_OnlineEsBlocksAndUdtsToLoad in a fixed order,
            // plus the tag tables for the tag table upload.
            var baseUnitDatas = new List<ICoreObject>();
            var onlineTechodatas = new List<ICoreObject>();
            var onlineDatablocks = new List<ICoreObject>();
            var onlineCodeBlocks = new List<ICoreObject>();
            var tagTablesToUpload = new List<ICoreObject>();

            // A complete upload ignores the selection and gathers everything from every software
            // unit of the online target, or from the target itself when it has no unit manager.
            if (UploadAction == PlusBlockConsistencyService.UploadActionEnum.SwComplete)
            {
                var onlineBaseUnits = new List<ICoreObject>();

                var unitManager = PlusLoadContext.CoreExtensionFacade.GetUnitService<ISplSwUnitManager>(OnlineTarget);
                if (unitManager == null)
                {
                    onlineBaseUnits.Add(OnlineTarget);
                }
                else
                {
                    foreach (ISplSwUnit swUnit in unitManager.GetUnits(false))
                    {
                        onlineBaseUnits.Add(swUnit.CoreObject);
                    }
                }

                foreach (ICoreObject onlineSwUnit in onlineBaseUnits)
                {
                    InitBaseUnitData(onlineSwUnit, baseUnitDatas, onlineTechodatas, onlineDatablocks, onlineCodeBlocks);
                    // Tag tables are gathered per unit through the load context's tag service, not
                    // through the TagService property.
                    tagTablesToUpload.AddRange(PlusLoadContext.TagService.GetTagTables(onlineSwUnit));
                }
            }
            else
            {
                // Documents are moved out of LoadData.ObjectsToLoad into m_OnlineDocumentsToLoad,
                // so the list later passed to GetOfflineEsObjectsToDelete no longer holds them.
                foreach (ICoreObject objectToLoad in LoadData.ObjectsToLoad.ToList()) // objects can be removed  so make a copy of them
                {
                    // The chain is first match: an object that fits several checks lands only in
                    // the first group it matches, and an object that fits none is ignored here but
                    // stays in ObjectsToLoad.
                    if (IsDocument(objectToLoad))
                    {
                        m_OnlineDocumentsToLoad.Add(objectToLoad);
                        LoadData.ObjectsToLoad.Remove(objectToLoad);
                    }
                    else if (objectToLoad.IsTypeOf(UserTypeData.FullName))
                    {
                        // baseUnitDatas holds user types; it becomes the first of the four lists.
                        baseUnitDatas.Add(objectToLoad);
                    }
                    else if (objectToLoad.IsTypeOf(OnlineTechnologicalDataBlockData.FullName))
                    {
                        onlineTechodatas.Add(objectToLoad);
                    }
                    else if (objectToLoad.IsTypeOf(DataBlockData.FullName))
                    {
                        onlineDatablocks.Add(objectToLoad);
                    }
                    else if (objectToLoad.IsTypeOf(CodeBlockData.FullName))
                    {
                        onlineCodeBlocks.Add(objectToLoad);
                    }
                    else if (objectToLoad.IsTypeOf(BaseUnitData.FullName))
                    {
                        // A selected base unit expands to all of its user types, technology data
                        // blocks and blocks through InitBaseUnitData.
                        InitBaseUnitData(objectToLoad, baseUnitDatas, onlineTechodatas, onlineDatablocks, onlineCodeBlocks);
                    }
                    else if (objectToLoad.IsTypeOf(OnlineEAMTZTagTableData.FullName))
                    {
                        tagTablesToUpload.Add(objectToLoad);
                    }
                }
            }

            // Every later phase iterates these lists in this order: user types, technology data
            // blocks, code blocks, data blocks.
            m_OnlineEsBlocksAndUdtsToLoad = new List<List<ICoreObject>> { baseUnitDatas, onlineTechodatas, onlineCodeBlocks, onlineDatablocks };
            // Set here so TagService, VELVOTROLibraryService and AdaptDataBlockType can resolve
            // services from the offline project.
            m_ProjectWorkingContext = OfflineTarget.GetWorkingContext();

            m_TagTableUpload?.Init(tagTablesToUpload);

            // The uploader shares the load context's RID service and the same document list
            // instance, so it reads and uploads exactly the documents gathered above.
            var documentRidManager = new DocumentRidManager(PlusLoadContext.RidService);
            DocumentUploader = new DocumentUploader(documentRidManager, UploadAction, m_OnlineDocumentsToLoad, PlusLoadContext);

            // Reading comes last because it needs the lists, the RID service and DocumentUploader
            // set above.
            ReadPlcFromOnline();
        }

        /// <summary>
        /// Online and offline document handles both count, so documents are recognised whichever
        /// side the selection came from.
        /// </summary>
        private static bool IsDocument(ICoreObject objectToLoad)
        {
            return objectToLoad.IsTypeOf(typeof(OnlineDocumentHandleData)) || objectToLoad.IsTypeOf(typeof(DocumentHandleData));
        }

        /// <summary>
        /// Tells the online block access which objects to fetch, then lets the document uploader
        /// read documents. Without a live connection, as when reading from a card reader, nothing
        /// is fetched here.
        /// </summary>
        private void ReadPlcFromOnline()
        {
            if (LoadConnection.Connection == null)
            {
                return;
            }

            IOnlinePlusBlockAccess blockAccess = OnlineBlockAccess.GetBlockAccess(OnlineTarget, LoadConnection.ClientSession);

            if (UploadAction == PlusBlockConsistencyService.UploadActionEnum.SwComplete)
            {
                // A complete upload returns right after asking for all blocks, so neither the
                // global constants access nor the document read below runs for it.
                blockAccess.AllBlocks();
                return;
            }
            else
            {
                // Flattens the four lists and maps each object to its block RID through the upload
                // context's RID service; each RID is requested on its own.
                foreach (OnlineRid rid in m_OnlineEsBlocksAndUdtsToLoad.SelectMany(
                                                                            onlineEsObjects =>
                                                                                onlineEsObjects.Select(
                                                                                                       uploadObj =>
                                                                                                           PlusUploadContext.RidService.GetBlockRid(
                                                                                                                                                    uploadObj)))
                        )
                {
                    blockAccess.AccessBlock(rid);
                }
            }

            // Access globalConstants Version 
            blockAccess.AccessBlock(PlusLoadContext.RidService.GetGlobalConstantsRid((OnlineRid)s_GlobalConstantsExid, 0xffffU));

            // GetOrCreatePlcContentInfo reads the plc content from the device here and caches it
            // when the factory can build it. Unit names are passed only for a unit upload; any
            // other action passes an empty list.
            DocumentUploader.ReadDocumentsFromOnline(GetOrCreatePlcContentInfo(), GetUnitsToUpload());
        }

        /// <summary>
        /// Fills the group lists from a base unit's online folders: user types only when the device
        /// supports them, technology data blocks from the technological folder, and data and code
        /// blocks found recursively below the program folder. Contains checks keep each object once
        /// when units overlap or objects were also selected individually, and items with an empty
        /// subtype are skipped.
        /// </summary>
        private void InitBaseUnitData(
            ICoreObject baseUnitData,
            List<ICoreObject> udts,
            List<ICoreObject> tos,
            List<ICoreObject> dataBlocks,
            List<ICoreObject> codeBlocks)
        {
            // Needs the MDD download attributes; UDTSupport decides whether user types are
            // gathered at all.
            if (this.MddPlusServiceDownload.UDTSupport)
            {
                IObjectTypeInfo userTypeData = baseUnitData.Context.Meta.GetObjectType(OnlineUserTypeData.FullName);
                ICoreObject userDataFolder = this.FolderService.GetAppropriateFolder(baseUnitData, userTypeData, false);
                if (userDataFolder != null)
                {
                    IObjectTypeInfo[] objectTypeInfos = [userTypeData];
                    ICoreObjectCollection aggregatedObjects = userDataFolder.GetLinkedObjects(FolderData.AggregatedElements, objectTypeInfos, GetLinkedObjectsFlags.Recursive | GetLinkedObjectsFlags.DisableRids);

                    // In case of a new online project, possibly the UDTs are not read but would be needed. Therefore read them now.
                    bool isUserDataFolderNotEmpty = (aggregatedObjects.Count != 0);
                    // The folder is read again only when it came back empty, the session is
                    // legitimated and the program reports user types; otherwise the first result
                    // is used.
                    bool isConnectionLegitimated = LoadConnection.ClientSession.IsLegitimated;
                    if (!isUserDataFolderNotEmpty && isConnectionLegitimated)
                    {
                        bool udtIsInProgram = this.PlusUploadContext.OmsAccess.PlcProgramContainsUdts();

                        if (udtIsInProgram)
                        {
                            IOnlineObjectProvider onlineObjectProvider = GetOnlineObjectProvider(OnlineTarget);
                            // Refreshes the online objects below the target so the user type
                            // folder gets filled, then the old collection is disposed and the
                            // folder queried again.
                            onlineObjectProvider?.UpdateDependantOnlineObjects(OnlineTarget);

                            aggregatedObjects.Dispose();
                            aggregatedObjects = userDataFolder.GetLinkedObjects(FolderData.AggregatedElements, objectTypeInfos, GetLinkedObjectsFlags.Recursive | GetLinkedObjectsFlags.DisableRids);
                        }
                    }

                    foreach (ICoreObject item in aggregatedObjects)
                    {
                        ICoreAttributes coreAttributes = CoreExtensionFacade.Instance.GetCoreAttributes(item);
                        if (!string.IsNullOrEmpty(coreAttributes.Subtype) && !udts.Contains(item))
                        {
                            udts.Add(item);
                        }
                    }
                    // Disposed by hand, since the variable may be replaced by the second query
                    // above, which a using declaration would not allow.
                    aggregatedObjects.Dispose();
                }
            }

            // Only direct elements of the technological folder are read, without the Recursive
            // flag used for user types.
            ICoreObject technologicalFolder = this.FolderService.GetAppropriateFolder(baseUnitData, TechnologicalFeatureData.FullName, false, false);
            if (technologicalFolder != null)
            {
                IObjectTypeInfo[] objectTypeInfos = [baseUnitData.Context.Meta.GetObjectType(OnlineTechnologicalDataBlockData.FullName)];
                using (ICoreObjectCollection aggregatedObjects = technologicalFolder.GetLinkedObjects(FolderData.AggregatedElements, objectTypeInfos, GetLinkedObjectsFlags.DisableRids))
                {
                    foreach (ICoreObject item in aggregatedObjects)
                    {
                        var attributes = CoreExtensionFacade.Instance.GetCoreAttributes(item);

                        if (!string.IsNullOrEmpty(attributes.Subtype) && !tos.Contains(item))
                        {
                            tos.Add(item);
                        }
                    }
                }
            }

            // The same program folder is searched twice, once per block type; a null folder makes
            // both calls return without adding anything.
            ICoreObject programFolder = this.FolderService.GetAppropriateFolder(baseUnitData, OnlineCodeBlockData.FullName, false, true);

            FindOnlineBlocksInOnlineFolder(programFolder, OnlineDataBlockData.FullName, dataBlocks);
            FindOnlineBlocksInOnlineFolder(programFolder, OnlineCodeBlockData.FullName, codeBlocks);
        }


        /// <summary>
        /// Finishes the upload on the offline side once IUpload_Upload has filled m_EsObjectPairs:
        /// for each pair it repairs links, interfaces and idents, rebuilds binaries and adjusts
        /// timestamps, then completes tag tables, links uploaded objects to library types, logs
        /// messages, refreshes online states and handles system named value type versions. It
        /// returns false only when progress reports cancellation; a pair without a business logic
        /// object throws.
        /// </summary>
        internal bool IUpload_PostUploadAction()
        {
            VELVOTROInfo targetInfo = IecplUtilities.GetTargetInfo(OfflineTarget);
            IInternalFeatureSet internalFeatureSet = targetInfo.GetFeatureSet<IInternalFeatureSet>();

            // fix t-reference pointer
            OnlineUtilities.AdaptOnlineTRefs(
                                             OfflineTarget,
                                             m_EsObjectPairs);

            // update object attributes that are not in the upload stream
            IUploadSupport velvotroLanguage = targetInfo.Services.Get<IUploadSupport>();

            // in case of offline respect the flag from CardReaderSlot
            bool correctDeploymentVersion = (LoadConnection.CardReaderSlot != null)
                                                ? OnlineUtilities.CompareOmsCpuFamilyKeysFromCardReader(OfflineTarget, LoadConnection.ClientSession)
                                                : velvotroLanguage.CompareOmsCpuFamilyKeys(
                                                                                       OfflineTarget,
                                                                                       OnlineTarget);

            // When the CPU family keys differ, an AdditionalLoadInfo argument equal to
            // UPLOAD_TO_SYNCHRONIZE, ignoring case, still marks the deployment version as correct.
            // The flag is later passed to DoTargetDependentAdaptation for every uploaded block and
            // type.
            if (!correctDeploymentVersion)
            {
                string additionalInformation = LoadCommand.Arguments["AdditionalLoadInfo"] as string;

                if (!string.IsNullOrEmpty(additionalInformation) &&
                    additionalInformation.Equals("UPLOAD_TO_SYNCHRONIZE", StringComparison.InvariantCultureIgnoreCase))
                {
                    correctDeploymentVersion = true;
                }
            }

            // Null when the target has no controller target or the service cannot be loaded; the
            // supervision container update below is then skipped.
            var supervisionContainerIdentService = (targetInfo.ControllerTarget?.GetWorkingContext().DlcManager.Load("Siemens.Simatic.Lang.ProDiagSv.DOL.Services.SupervisionContainerIdentManagerUpdateService")) as ISupervisionContainerIdentManagerUpdateService;

            // Capacity covers the block pairs plus the documents that are appended after the
            // target adaptation loop.
            int totalLoadSteps = m_EsObjectPairs.Count + m_UploadedDocuments.Count;
            var uploadOfflineObjects = new List<ICoreObject>(totalLoadSteps);

            foreach (KeyValuePair<ICoreObject, ICoreObject> esObjectPair in m_EsObjectPairs)
            {
                ICoreObject onlineEsObject = esObjectPair.Key;
                ICoreObject uploadedSimaticEsObject = esObjectPair.Value;
                uploadOfflineObjects.Add(uploadedSimaticEsObject);

                // Every pair needs a business logic object; a missing one throws and leaves the
                // remaining pairs unprocessed.
                IIECPLObject uploadedIecplObject = uploadedSimaticEsObject.GetIECPLObject();
                if (uploadedIecplObject == null)
                {
                    throw new BlockLogicException("Couldn't load iecpl business logic object for uploaded block");
                }

                // Everything up to the state invalidation runs inside the timestamp lockout
                // region; the InterfaceHash resets further down in this loop are outside it.
                using (uploadedIecplObject.TimeStamps.LockoutChanges())
                {
                    // Data blocks get their type or template link rebuilt first; user types have
                    // their idents adapted before the shared interface step.
                    if (uploadedIecplObject is IDataBlock)
                    {
                        AdaptDataBlockType(uploadedSimaticEsObject);
                    }
                    else if (uploadedIecplObject is IUserDataType)
                    {
                        using (uploadedIecplObject.IdentManager.Register(IdentManagerRegisterMode.IsAlreadyRegistered))
                        {
                            uploadedIecplObject.IdentManager.AdaptFromOnline(
                                                                             FindCurrentUploadedBlock);
                        }
                    }

                    // restore BlockInterface without local Data
                    IBLBlockInterfaceInternal blockInterfaceInternal = (IBLBlockInterfaceInternal)
                                                                       uploadedIecplObject.BlockInterface;
                    // Ident adaptation sits between the two interface restorations, and both
                    // resolve referenced blocks through FindCurrentUploadedBlock, which finds only
                    // blocks of this upload.
                    using (uploadedIecplObject.IdentManager.Register(IdentManagerRegisterMode.IsAlreadyRegistered))
                    {
                        bool complete = (UploadAction == PlusBlockConsistencyService.UploadActionEnum.SwComplete);
                        blockInterfaceInternal.AdaptFromOnline(false, complete);
                        IIdentManager identManager = (IIdentManager)uploadedIecplObject.IdentManager;
                        identManager.AdaptFromOnline(FindCurrentUploadedBlock);

                        // restore BlockInterface with local Data
                        blockInterfaceInternal.AdaptFromOnline(true, complete);

                        // Update data block in supervisionContainer
                        if (uploadedIecplObject is IDataBlock dataBlock && supervisionContainerIdentService != null)
                        {
                            supervisionContainerIdentService.ProDiagIdentManagerAdaptFromOnline(dataBlock, FindCurrentUploadedBlock);
                        }
                        // Every instruction ident found by type is passed on, so calls into
                        // library implementations can have their parts copied back into the
                        // project.
                        RestoreSFBsAndSFCs(identManager.GetIdentsByType(typeof(IInstruction), false, default(IdentSearchMode)));
                    }

                    // Deferred upgrades run after interface and idents are in place, with both the
                    // online and the new offline object.
                    OnlineUpgradeService.RunDeferredUpgrade(onlineEsObject, WorkingContext, uploadedSimaticEsObject);

                    // Blocks get OMSp struct data regenerated and stored in their loadable binary,
                    // except instance data blocks (IsIDB). A non-instance data block for which no
                    // binaries were generated is marked Offline instead; a code block without
                    // binaries is left as it is.
                    if (uploadedIecplObject is IBlock uploadedBlock)
                    {
                        var dataBlock = uploadedBlock as IDataBlock;
                        if (dataBlock == null || !dataBlock.IsIDB)
                        {
                            var omspBinaries = blockInterfaceInternal.GenerateAndValidateOMSpBinaries();
                            if ((omspBinaries != null) && omspBinaries.Count > 0)
                            {
                                ((IPlusLoadableBinaryBase)uploadedBlock.LoadableBinary).SetOmspStructData(omspBinaries);
                            }
                            else if ((dataBlock != null) && !dataBlock.IsIDB)
                            {
                                uploadedBlock.CurrentChangeState = ChangeState.Offline;
                            }
                        }
                    }
                    else
                    {
                        // User types store their struct data in the plus type binary, and a
                        // LibraryConformance expando attribute, when present, moves onto the
                        // binary and is removed from the type.
                        if (uploadedIecplObject is IInternalUserDataType ltype)
                        {
                            IPlusTypeLoadableBinary plustypeBinary = ltype.GetOrCreateLoadablePlusBinary();
                            if (plustypeBinary != null)
                            {
                                plustypeBinary.SetOmspStructData(blockInterfaceInternal.GenerateAndValidateOMSpBinaries());

                                var conformance = ((IExpandoAttributeAccess)ltype).GetExpandoBlockAttribute("LibraryConformance");
                                if (conformance != null)
                                {
                                    plustypeBinary.LibraryConformance = (LibraryConformanceState)conformance;
                                    ((IExpandoAttributeAccess)ltype).RemoveExpandoBlockAttribute("LibraryConformance");
                                }
                            }
                        }
                    }


                    var iecplDataBlock = uploadedIecplObject as IDataBlock;
                    if (iecplDataBlock != null)
                    {
                        // Called for every uploaded data block with no source data block and an
                        // Undefined type.
                        InstanceDBUtil.CopyKnowHowProtection(iecplDataBlock, null, Siemens.Welrator.Lang.BlockHandling.DOLExternal.DatablockType.Undefined);
                    }


                    // A user type whose number equals the online object's number becomes New, any
                    // other Consistent; for example online and offline number 5 give New.
                    if (uploadedIecplObject.Blocktype == BlockClass.Udt)
                    {
                        var generalBlockSourceData = onlineEsObject.GetAttributeSet<IGeneralBlockSourceData>();
                        uploadedIecplObject.CurrentChangeState = uploadedIecplObject.Number == generalBlockSourceData.Number
                                                                     ? ChangeState.New
                                                                     : ChangeState.Consistent;
                    }

                    // Invalidated after all other changes to this object inside the lockout
                    // region.
                    uploadedIecplObject.ObjectState.Invalidate();
                }
                IGenericAttributeSet uploadedExpandoAttributes = uploadedSimaticEsObject.GetIECPLExpandoData();
                // long.MaxValue is the default returned when BlockLanguageLevel is missing. If it
                // is present and the target's current level is lower than the stored one, compared
                // through its low byte, InterfaceHash is reset except for DB.CPU blocks; if it is
                // missing, the level is filled in instead.
                long uploadedTargetLanguageLevel = uploadedExpandoAttributes.GetAttribute<long>(
                                                                                                "BlockLanguageLevel",
                                                                                                long.MaxValue);

                if (uploadedTargetLanguageLevel != long.MaxValue)
                {
                    if (
                        (int)internalFeatureSet.GetTargetLanguageLevel() <
                        (byte)uploadedTargetLanguageLevel) // Request the current detected LanguageLevel of the target
                    {
                        // delete timestamp if available upgrade is possible
                        if (uploadedIecplObject.Subtype != "DB.CPU")
                        {
                            // A default DateTime clears the InterfaceHash timestamp.
                            uploadedIecplObject.TimeStamps.Set(TimestampType.InterfaceHash, new DateTime());
                        }
                    }
                }
                else
                {
                    // CODE_LEVEL for code blocks, SW_LEVEL for everything else, stored as a long
                    // through uint to match how it is read above.
                    PlcLanguageLevel plcLanguageLevel =
                        (uploadedIecplObject as ICodeBlock) != null
                            ? PlcLanguageLevel.CODE_LEVEL
                            : PlcLanguageLevel.SW_LEVEL;

                    uploadedExpandoAttributes.SetAttribute("BlockLanguageLevel",
                                                           (long)(uint)plcLanguageLevel);
                }

                // A stored TargetFamily that differs from the PLC's scope string also clears
                // InterfaceHash, except for user types and DB.CPU blocks; a missing or empty
                // family leaves the timestamp untouched.
                string uploadedTargetFamily = uploadedExpandoAttributes.GetAttribute<string>(
                                                                                             "TargetFamily",
                                                                                             null);
                if (!string.IsNullOrEmpty(uploadedTargetFamily))
                {
                    if ((uploadedIecplObject.PLC.VersionInfo.PlcScopeAsString !=
                         uploadedTargetFamily) && // PlcVersionInfo is correct for the used device, so no need to set hash to 0
                        (uploadedIecplObject.Blocktype != BlockClass.Udt) && (uploadedIecplObject.Subtype != "DB.CPU")) // can run on all target Plattforms
                    {
                        uploadedIecplObject.TimeStamps.Set(
                                                           TimestampType.InterfaceHash, new DateTime());
                    }
                }
            }

            // TAGTABLE Feature
            m_TagTableUpload.PostUpload(FindCurrentUploadedBlock);

            // Target adaptation covers blocks and types only; documents are appended afterwards,
            // so they take part only in library linking.
            foreach (ICoreObject programUnit in uploadOfflineObjects)
            {
                ((IDoTargetDependentAdaptation)velvotroLanguage).DoTargetDependentAdaptation(programUnit, correctDeploymentVersion);
            }

            uploadOfflineObjects.AddRange(m_UploadedDocuments);


            // Linking sees blocks, types and documents; its result decides which messages are
            // logged next.
            ILinkLibraryTypeToUploadedBlocksResult result = LibraryTypeHelperFacade.Instance.TryLinkUploadedObjectsToLibraryUserElement(
                uploadOfflineObjects,
                WorkingContext,
                LoadFeedbackContext,
                ParentMessageCell);

            // A message is skipped only when linking failed, the key has an offline pair and that
            // pair is among FailedUploadObjects. Keys without a pair are logged whatever the
            // result.
            foreach (KeyValuePair<ICoreObject, string> esObjectPair in m_LogUploadMessagesDictionary)
            {
                if (!(result.Success || !m_EsObjectPairs.TryGetValue(esObjectPair.Key, out ICoreObject objectToSkip) || !result.FailedUploadObjects.Contains(objectToSkip)))
                {
                    continue;
                }

                LogFeedbackMessage(esObjectPair.Value, esObjectPair.Key.GetName());
            }

            // Document success messages depend on the linking result as a whole, not per document.
            if (result.Success)
            {
                foreach (string objectName in m_NamesToLogForSuccessfulUpload)
                {
                    LogFeedbackMessage(s_LoadSuccessfullSuccessId, objectName);
                }
            }

            // Hands back the times cached during deletion and updated by the tag table upload.
            m_TagTableUpload?.UpdateOfflineLoadRelevantModifiedTimes(TagModifiedTimeCache);

            // We are online again now, update objectstates!
            if (IsOnlineModeActive())
            {
                // Dependent online objects are refreshed only when the online service exists,
                // reports online and the target's online data says Online.
                var onlineObjectProvider = GetOnlineObjectProvider(OnlineTarget);

                onlineObjectProvider?.UpdateDependantOnlineObjects(OnlineTarget);
            }

            // Ends the in-progress notification sent in Init.
            IUploadNotificationPublisher globalNotificationService = (IUploadNotificationPublisher)WorkingContext.DlcManager.Load("Siemens.Simatic.PlcLanguages.GlobalOnlineNotificationBroker");
            globalNotificationService.NotifyState(OfflineTarget, false);

            ProgramInformation.FlushData(OfflineTarget);

            // Read from the cached plc content; a missing unit provider gives an empty dictionary,
            // and the version handling below is skipped.
            var systemNamedValueTypes = GetSystemNamedValueTypesFromPlcContent().Values.ToList();

            if (systemNamedValueTypes.Count != 0)
            {
                // In case of "upload with swComplete" we are still downloading and the file in the database is still not up to date and we cant verify the versions.
                // so we just set the correct version for all types
                if (UploadAction == PlusBlockConsistencyService.UploadActionEnum.SwComplete)
                {
                    SetVersionOfUsedSystemNamedValueTypes(systemNamedValueTypes);
                }
                else
                {
                    // Outside a complete upload the project's versions are left alone; each
                    // difference is collected per object and reported as a warning.
                    var libraryDifferences = CheckSystemNamedValueTypeVersionDifference(systemNamedValueTypes);
                    CreateSystemNamedValueTypeVersionDifferenceWarningMessage(libraryDifferences);
                }
            }

            // Per-run lists and the lookup cache are dropped so that the next run starts clean.
            m_EsObjectPairs.Clear();
            m_UploadedBLs = null;
            m_OnlineEsBlocksAndUdtsToLoad = null;
            m_OnlineDocumentsToLoad = null;

            bool ret = UpdateProgressStateAbortCheck();
            return ret;
        }

        /// <summary>
        /// Performs the upload after checking that the load message headline allows it and nothing
        /// was cancelled: deletes or reserves offline objects, opens the program object on the
        /// device and runs DoIUploadUpload through the online command invoker. Cross reference sync
        /// stays off until the finally block, and on a false result the in-progress notification
        /// from Init is ended here.
        /// </summary>
        internal bool IUpload_Upload()
        {
            // Step 1 - Check the prerequisite: the LoadMessageHeadline must be in suited state
            bool ok = LoadMessageHeadlineWasReadyForLoading(PlusLoadContext.LoadMessageHeadline);

            if (!ok)
            {
                return false;
            }

            // Every UpdateProgressStateAbortCheck call adds one progress step and returns false
            // after cancellation, so it serves as a cancel point between steps.
            ok = UpdateProgressStateAbortCheck();
            if (!ok)
            {
                return false;
            }
            GuardedObject guardedObjectPLCProgram = null;

            try
            {
                // Returns false when Init found no MDD service; the finally block still runs.
                if (PlusUploadContext.MddService == null)
                {
                    return false;
                }

                // Disable the cross reference synchronization until the ES-objects are not uploaded and imported successfully.
                XRefDataSourceServiceCoordinator.DisableXRefSync(WorkingContext);

                // Step 2 - delete existing offline objects for this PLC
                IBlockService blockService = WorkingContextExtensionFacade.Instance.GetCommonService<IBlockService>(PlusLoadContext.WorkingContext);

                // Deletion candidates come from the selection, which no longer contains documents;
                // documents are removed separately by DocumentUploader.
                List<ICoreObject> offlineEsObjectsToDelete = PlusUploadContext.GetOfflineEsObjectsToDelete(OfflineTarget, LoadData.ObjectsToLoad, blockService);

                VelvoTroContentInfo unitOfflinePlcContent = GetOrCreatePlcContentInfo();
                IList<string> unitsToUpload = GetUnitsToUpload();

                DocumentUploader.DeleteExistingOfflineDocumentObjects(unitOfflinePlcContent, unitsToUpload);

                // Captures each object's multiuser state by name before it is deleted, so
                // TransformAndCreate can reuse its GUID and check-in mark. ToDictionary throws if
                // two candidates share a name.
                Dictionary<string, MultiuserState> multiUserGuidDictionary = offlineEsObjectsToDelete.ToDictionary<ICoreObject, string, MultiuserState>(
                                                                                                                                                         objectToDelete =>
                                                                                                                                                             objectToDelete.GetName(),
                                                                                                                                                         objectToDelete =>
                                                                                                                                                             new
                                                                                                                                                                       MultiuserState(
                                                                                                                                                                                      objectToDelete));

                // A null result stops the upload before anything is read from the device.
                Dictionary<string, ICoreObject> uploadDestination = DeleteOfflineObjects(offlineEsObjectsToDelete);

                ok = uploadDestination != null;
                if (!ok)
                {
                    return false;
                }

                ok = UpdateProgressStateAbortCheck();
                if (!ok)
                {
                    return false;
                }
                // Step 3 - get OMSLoad-Interface
                Error error = LoadConnection.ClientSession.ProxyObjectRoot.GetObjectFromID(
                                                                                           new Rid(
                                                                                                   s_PlcProgramRid).RID,
                                                                                           ref guardedObjectPLCProgram);
                // The program object is required for the upload phases; without it an error is
                // shown and the upload ends, with the deletions above already done.
                if (error.Failed || (guardedObjectPLCProgram == null))
                {
                    ErrorReporter.ShowError(true);
                    ok = false;
                    return false;
                }

                // Step 4 - Perform all necessary upload actions
                BlockConsistencyServiceCommon.GetOnlineCommandInvoke(OnlineTarget)
                                 .Invoke(
                                         delegate { ok = DoIUploadUpload(guardedObjectPLCProgram, uploadDestination, multiUserGuidDictionary); });
            }
            catch (DataCorruptedException)
            {
                // A DataCorruptedException from any step is logged with an empty object name and
                // turned into false; other exceptions propagate after the finally block has run.
                LogFeedbackMessage("UploadAbortedOnError", string.Empty);
                ok = false;
            }
            finally
            {
                // Re-enabled in every case, including early returns from inside the try.
                XRefDataSourceServiceCoordinator.EnableXRefSync(WorkingContext);

                // Disposed here, after DoIUploadUpload has finished using it.
                guardedObjectPLCProgram?.Dispose();

                // The final check also counts one progress step and can turn a success into false.
                ok &= UpdateProgressStateAbortCheck();

                if (!ok)
                {
                    var offlineNotificationService = (IUploadNotificationPublisher)WorkingContext.DlcManager.Load("Siemens.Simatic.PlcLanguages.GlobalOnlineNotificationBroker");
                    offlineNotificationService.NotifyState(OfflineTarget, false);
                }
            }
            return ok;
        }

        /// <summary>
        /// Card reader uploads need no legitimation. Otherwise a legitimation service must exist,
        /// and with a live connection it must grant full protection; with neither card reader nor
        /// connection the method returns true without legitimating.
        /// </summary>
        private bool EnsureLegitimation()
        {
            if (LoadConnection.CardReaderSlot != null)
            {
                return true;
            }

            if (LegitimationService == null)
            {
                return false;
            }

            //connection is null - read from file...
            if (LoadConnection.Connection != null && !TryLegitimate())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// An OnlineException from legitimation counts as failure instead of escaping IUpload_Init.
        /// </summary>
        private bool TryLegitimate()
        {
            try
            {
                if (!LegitimationService.Legitimate(LoadConnection.Connection, NeededProtectionLevel.Full, true))
                {
                    return false;
                }
            }
            catch (OnlineException)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs all phases inside one notification suspension: creates offline objects, copies plc
        /// content data onto them, records download times, uploads documents, regenerates
        /// interfaces, uploads tag tables, then regenerates block bodies. Any phase stops the run
        /// with false on its first failure, and the finally block recalculates fingerprints of the
        /// created objects in every case.
        /// </summary>
        private bool DoIUploadUpload(
            GuardedObject guardedObjectPLCProgram,
            IDictionary<string, ICoreObject> uploadDestination,
            Dictionary<string, MultiuserState> multiUserGuidDictionary
        )
        {
            // Compare the edit language of the PLC program with the project culture and add the culture if it differs.
            ushort asCulture; // the "n" in LCID which represents a project culture particular edit language
            // The culture check runs only when the device supports the culture attribute and the
            // upload is not from a card reader; CompareEditLanguage throws when the project has no
            // culture.
            if (MddPlusServiceDownload.CultureAttribute && (LoadConnection.CardReaderSlot == null) &&
                (CompareEditLanguage(guardedObjectPLCProgram, OfflineTarget.Context, out asCulture) != 0))

            {
                // Now check on the detected assigned culture
                if (asCulture != 0) // show something outside the zero culture
                {
                    // The culture number read from the device is used as an LCID and added to the
                    // project's cultures.
                    CultureInfo ci = new CultureInfo(asCulture);
                    CommentUtilities.AddCulture(OfflineTarget.Context, ci);
                }
            }

            // Step 1 - upload blocks and user data types
            if (m_OnlineEsBlocksAndUdtsToLoad != null)
            {
                // the suspension is not only useful for notification performance reason but also necessary for fingerprint recalculation
                NotificationSuspensionFactory notificationSuspensionFactory = new(this.PlusLoadContext.LoadConnection.OfflineTarget);
                // Declaration data provider notifications keep flowing; the others collected here
                // are sent explicitly only after the last phase succeeds.
                using (NotificationSuspension notificationSuspension = notificationSuspensionFactory.SuspendExcludingDeclarationDataProvider())
                {
                    try
                    {
                        VelvoTroContentInfo plcContentInfo;
                        IGroupProvider groupStructureFolderProvider = null;

                        // Fingerprint computation is suspended while objects are created and their
                        // plc content data is copied; each later phase opens its own region.
                        using (SuspendFingerprintComputationRegion suspendFingerprintComputationRegion = SuspendFingerprintComputationRegion.CreateInstance(this.PlusLoadContext.LoadConnection.OfflineTarget))
                        {
                            // clears Download-Set in symbol server
                            if (UploadAction == PlusBlockConsistencyService.UploadActionEnum.SwComplete)
                            {
                                // Only a complete upload starts from an empty download set; other
                                // uploads add to the existing one.
                                this.DownloadSetService.Clear();
                            }

                            // update local plc-content meta file
                            IList<string> unitsToUpload = this.GetUnitsToUpload();

                            // Returns the content cached during ReadPlcFromOnline when one was
                            // built; an empty PlcContent fallback also passes the null check
                            // below.
                            plcContentInfo = GetOrCreatePlcContentInfo();

                            if (plcContentInfo != null)
                            {
                                // Offline units are recreated or prepared from the online target
                                // entity before any block is created.
                                this.UpdateUnitCache(plcContentInfo, m_OnlineEsBlocksAndUdtsToLoad);

                                OnlineOnlyIdProvider onlineOnlyIdProvider = new OnlineOnlyIdProvider(this.PlusLoadContext.CoreExtensionFacade, this.SplOnlineService, IecplUtilitiesFacade.Instance);

                                // Ids of objects that exist only online are gathered from the four
                                // lists and the tag tables and passed to the group provider.
                                IEnumerable<OnlineID> onlineOnlyOnlineId = onlineOnlyIdProvider.GetIds(this.m_OnlineEsBlocksAndUdtsToLoad, this.m_TagTableUpload.ObjectsToUpload);

                                // Without plc content no group provider exists, and objects go to
                                // the folders recorded during deletion or to none.
                                groupStructureFolderProvider = this.SetupGroupStructureFolderProvider(plcContentInfo, unitsToUpload, onlineOnlyOnlineId);
                            }

                            // Step 2 - transform ES objects and create iecpl business objects and assign them
                            //          to the link graph
                            if (this.m_OnlineEsBlocksAndUdtsToLoad.Any(
                                                                   onlineEsObjects => !this.TransformAndCreate(
                                                                                                               onlineEsObjects,
                                                                                                               uploadDestination,
                                                                                                               groupStructureFolderProvider,
                                                                                                               multiUserGuidDictionary,
                                                                                                               plcContentInfo)))
                            {
                                // Any stops at the first list whose transformation fails, so later
                                // lists are not transformed; the finally block still updates
                                // fingerprints for the pairs created so far.
                                return false;
                            }

                            // Copies plc content data and the structure modified time onto each
                            // created object; objects that got no pair, such as system library
                            // blocks or skipped card reader objects, are left out.
                            foreach (List<ICoreObject> onlineEsObjects in this.m_OnlineEsBlocksAndUdtsToLoad)
                            {
                                foreach (ICoreObject onlineEsObject in onlineEsObjects.Where(onlineEsObject => onlineEsObject != null))
                                {
                                    if (this.m_EsObjectPairs.TryGetValue(onlineEsObject, out ICoreObject offlineEsObject))
                                    {
                                        this.SetOfflineEsFingerprints(offlineEsObject, plcContentInfo);
                                        this.UpdateStructureModifiedTimeStamp(offlineEsObject, plcContentInfo);
                                    }
                                }
                            }

                            // Zero means the global constants could not be read or converted, and
                            // nothing is added; otherwise two global constants RIDs are registered
                            // under the same time.
                            ulong downloadTime = this.GetLastDownloadTimestampOfEsContent(guardedObjectPLCProgram);
                            if (downloadTime != 0)
                            {
                                this.DownloadSetService.Add(downloadTime, new List<OnlineID> { this.PlusLoadContext.RidService.GetGlobalConstantsRid((OnlineRid)s_GlobalConstantsExid, 0x1) }); // a.e. rid 1 of EXID - globalConstants
                                this.DownloadSetService.Add(downloadTime, new List<OnlineRid> { this.PlusLoadContext.RidService.GetGlobalConstantsRid((OnlineRid)s_GlobalConstantsExid, 0xffffU) }); // a.e. rid 65535 of EXID - globalConstants
                            }

                            // upload documents
                            m_UploadedDocuments = DocumentUploader.UploadDocuments(plcContentInfo, unitsToUpload);

                            // A null list from the document uploader ends the upload with false.
                            if (m_UploadedDocuments == null)
                            {
                                return false;
                            }
                            // Replaces the name list cleared in Init with the names of the
                            // uploaded documents.
                            m_NamesToLogForSuccessfulUpload = DocumentUploader.GetNamesToLogForSuccessfulUpload(m_UploadedDocuments);
                        }

                        // The interface, tag table and block phases run in the Load operation
                        // context.
                        using (GlobalContext.SwitchContext(OperationContext.Load))
                        {
                            TagModifiedTime tagModifiedTime;

                            // Step 3 - regenerate the interfaces of blocks and user data types
                            using (SuspendFingerprintComputationRegion.CreateInstance(this.PlusLoadContext.LoadConnection.OfflineTarget))
                            {
                                // Interfaces are regenerated for all four lists before tag tables
                                // and block bodies are handled.
                                if (this.m_OnlineEsBlocksAndUdtsToLoad.Any(onlineEsObjects => !this.RegenerateBlockAndUdtInterfaces(onlineEsObjects)))
                                {
                                    return false;
                                }
                            }

                            // Step 4 - upload tag tables
                            List<Action> postActions = new List<Action>();
                            // Works on a copy of the cached times; the tag table upload updates it
                            // through ref, and it is stored back only after that upload succeeds.
                            tagModifiedTime = TagModifiedTimeCache;
                            try
                            {
                                using (SuspendFingerprintComputationRegion.CreateInstance(this.PlusLoadContext.LoadConnection.OfflineTarget))
                                {
                                    VelvoTroEntityInfo targetEntity = plcContentInfo?.GetEntity(EntityInstanceRid.TargetId);
                                    // A null tag table run skips this phase; a failed upload ends
                                    // the run with false, while the post actions it registered
                                    // still run in the finally block.
                                    if (m_TagTableUpload != null &&
                                        !m_TagTableUpload.Upload(uploadDestination, targetEntity, groupStructureFolderProvider, DownloadSetService, ref tagModifiedTime, newPostAction => postActions.Add(newPostAction)))
                                    {
                                        return false;
                                    }
                                }
                            }
                            finally
                            {
                                // Post actions run even when the tag table upload fails or throws,
                                // in the order they were registered.
                                foreach (Action postAction in postActions)
                                {
                                    postAction.Invoke();
                                }
                                postActions = null;
                            }

                            // Tag table messages join the block messages, so PostUploadAction logs
                            // both together after library linking.
                            m_LogUploadMessagesDictionary.AddRange(m_TagTableUpload.LogUploadMessagesDictionary);
                            TagModifiedTimeCache = tagModifiedTime;

                            // Step 5 - regenerate blocks and user data types
                            using (SuspendFingerprintComputationRegion.CreateInstance(this.PlusLoadContext.LoadConnection.OfflineTarget))
                            {
                                // Final phase: block bodies are adapted, hooks run and download
                                // times are recorded per object.
                                if (this.m_OnlineEsBlocksAndUdtsToLoad.Any(uploadObjectTypes => !this.RegenerateBlocksAndUdts(uploadObjectTypes)))
                                {
                                    return false;
                                }
                            }
                        }

                        // Reached only when every phase above succeeded.
                        notificationSuspension.SendNotifications();
                    }
                    finally
                    {
                        // In any case the fingerprints of the offline elements have to be restored, otherwise the project becomes unusable
                        foreach (List<ICoreObject> onlineEsObjects in this.m_OnlineEsBlocksAndUdtsToLoad)
                        {
                            // Runs for every list, including objects from a phase that failed, as
                            // long as they have a pair.
                            this.UpdateOfflineEsFingerprints(onlineEsObjects);
                        }
                    }
                }
            }

            // Counts as empty when the lists were never built, the outer list is empty or all four
            // groups are empty; documents are not counted here.
            if (this.m_OnlineEsBlocksAndUdtsToLoad == null || (this.m_OnlineEsBlocksAndUdtsToLoad.Count == 0) || ((this.m_OnlineEsBlocksAndUdtsToLoad[0].Count == 0) && (this.m_OnlineEsBlocksAndUdtsToLoad[1].Count == 0) && (this.m_OnlineEsBlocksAndUdtsToLoad[2].Count == 0) && (this.m_OnlineEsBlocksAndUdtsToLoad[3].Count == 0)))
            {
                // Show the "nothing loaded" message only if nothing is uploaded, neither blocks and user data types nor tag tables
                if (this.m_TagTableUpload == null || this.m_TagTableUpload.ObjectsToUpload.Count == 0)
                {
                    // Logged with PresentParents under the parent cell, unlike LogFeedbackMessage,
                    // which uses PresentMessageOnly.
                    this.LoadFeedbackContext.Log(s_LoadServiceServiceId, s_NothingLoadedInformationId, DisplayStrategy.PresentParents, null, null, this.ParentMessageCell);
                }
            }

            return this.UpdateProgressStateAbortCheck();
        }

        /// <summary>
        /// Names of the units passed as CommandObjects, only for a unit upload; every other action
        /// gets an empty list. Each command object is cast to ICoreObject, so any other object
        /// there throws.
        /// </summary>
        private List<string> GetUnitsToUpload()
        {
            var ret = new List<string>();

            if (UploadAction != PlusBlockConsistencyService.UploadActionEnum.Unit)
            {
                return ret;
            }
            var units = (IList)LoadCommand.Arguments["CommandObjects"];
            ret.AddRange(units.Cast<object>().Select(commandObject => ((ICoreObject)commandObject).GetName()));

            return ret;
        }

        /// <summary>
        /// Builds the group provider for this upload action from the online-only ids and unit names
        /// and lets it create the group structure of the target entity in the offline software
        /// target. GetAppropriateFolder later asks it for each block's group folder.
        /// </summary>
        private IGroupProvider SetupGroupStructureFolderProvider(
            VelvoTroContentInfo plcContentInfo,
            IList<string> unitsToUpload,
            IEnumerable<OnlineID> onlineOnlyOnlineId)
        {
            var coreToDomainFactory = this.OfflineTarget.GetCoreService(typeof(IWorkingContextProvider)) as IWorkingContextProvider;
            IResolver dlcResolver = this.WorkingContext.DlcResolver;
            var domainEntityIdFactory = dlcResolver.Get<IDomainEntityIdFactory>();
            // The domain id is built from the offline target's object id bytes; TryGet may return
            // null, which is passed on as the software target.
            DomainEntityId myDocId = domainEntityIdFactory.Create(coreToDomainFactory.WorkingContext, "Siemens.Simatic.Lang.SwTarget.SplSwTargetProvider", this.OfflineTarget.Id.ToByteArray());
            var domainObjectRepository = dlcResolver.Get<IDomainObjectRepository>();
            ISplSwTarget swTarget = domainObjectRepository.TryGet<ISplSwTarget>(myDocId);

            IGroupProvider groupStructureFolderProvider = this.GroupStructureUploadTaskFactory.GetGroupProvider(this.UploadAction, onlineOnlyOnlineId, unitsToUpload);
            groupStructureFolderProvider.CreateGroupStructure(plcContentInfo.GetEntity(EntityInstanceRid.TargetId), swTarget);
            return groupStructureFolderProvider;
        }

        /// <summary>
        /// Adds the unit of each online object when it is not the default unit, not yet listed and
        /// has no offline unit of that name. For example two blocks in online unit A with no
        /// offline A add A once; blocks in the default unit add nothing.
        /// </summary>
        private void CalculateUnitsToCreate(IList<ICoreObject> onlineEsObjects, List<ICoreObject> unitsToCreate, ISplSwUnitManager offlineUnitManager)
        {
            foreach (ICoreObject onlineEsObject in onlineEsObjects)
            {
                ISplSwUnitCodeElement codeElement = PlusLoadContext.CoreExtensionFacade.GetUnitService<ISplSwUnitCodeElement>(onlineEsObject);
                if (codeElement != null)
                {
                    ISplSwUnit codeUnit = codeElement.Unit;
                    if (codeUnit != null &&
                        !codeUnit.IsDefaultUnit &&
                        !unitsToCreate.Contains(codeUnit.CoreObject) &&
                        offlineUnitManager.FindUnit(codeUnit.Name) == null)
                    {
                        unitsToCreate.Add(codeUnit.CoreObject);
                    }
                }
            }
        }

        /// <summary>
        /// </summary>
        /// <returns>Null if no objects are deleted. An empty dictionary if some objects are deleted but
        /// no folders need to be created. Otherwise returns a dictionary of object names and matching folders
        /// which are deeper into the folder hierarchy.</returns>
        private Dictionary<string, ICoreObject> DeleteOfflineObjects(List<ICoreObject> offlineEsObjectsToDelete)
        {
            // SwComplete deletes all candidates plus tags, tag tables and subfolders;
            // OverwriteBlocks and RenameBlocks first record each offline object's folder, and only
            // OverwriteBlocks deletes. Every path except RenameBlocks ends by deleting supervision
            // containers of tag tables still in the list, and DeleteExistingObjects may trim that
            // list first.
            var uploadDestination = new Dictionary<string, ICoreObject>();

            if (UploadAction == PlusBlockConsistencyService.UploadActionEnum.SwComplete)
            {
                // true marks a complete upload for PrepareUpload.
                if (!DeleteExistingObjects(offlineEsObjectsToDelete, true))
                {
                    return null;
                }

                // DeleteOfflineTags returns false only for a null context or target.
                if (!DeleteOfflineTags(WorkingContext, OfflineTarget))
                {
                    return null;
                }

                m_TagTableUpload?.DeleteOfflineTagTables();

                // Removes only the subfolders below the program blocks, data types and tag
                // folders; the root folders stay.
                DeleteSpecificSubFolders();
            }
            else if (UploadAction == PlusBlockConsistencyService.UploadActionEnum.OverwriteBlocks ||
                     UploadAction == PlusBlockConsistencyService.UploadActionEnum.RenameBlocks)
            {
                foreach (ICoreObject esObject in offlineEsObjectsToDelete)
                {
                    // Online-only objects get no destination. Each offline object records its
                    // first aggregating folder under its name, and Add throws when two objects
                    // share a name.
                    if (!esObject.IsTypeOf(OnlineObjectData.FullName))
                    {
                        using (ICoreObjectCollection folders = esObject.GetLinkedObjects(FolderElementData.AggregatingFolder, GetLinkedObjectsFlags.DisableRids))
                        {
                            uploadDestination.Add(esObject.GetName(), folders[0]);
                        }
                    }
                }

                // skip deleting when renaming blocks
                if (UploadAction != PlusBlockConsistencyService.UploadActionEnum.OverwriteBlocks)
                {
                    return uploadDestination;
                }

                // Before deleting, the load-relevant times of the global constants and the default
                // tag table are cached; the tag table upload receives them and PostUploadAction
                // hands them back.
                TagModifiedTime timeCacheTemp = new()
                {
                    GlobalConstants = TagService.GetLoadRelevantModifiedTimeForConstants(OfflineTarget)
                };

                ICoreObject defaultTagTable = TagService.GetDefaultTagTable(OfflineTarget);
                if (defaultTagTable != null)
                {
                    timeCacheTemp.DefaultTagTable = TagService.GetLoadRelevantModifiedTime(defaultTagTable, SimaticAddressRange.None);
                }

                TagModifiedTimeCache = timeCacheTemp;

                // Only OverwriteBlocks reaches this point; the call also removes already deleted
                // objects and cleared default tag tables from the list.
                if (!DeleteExistingObjects(offlineEsObjectsToDelete))
                {
                    return null;
                }
            }

            // Default tag tables that DeleteExistingObjects removed from the list had their
            // container deleted while being cleared, so only the remaining tag tables are handled
            // here.
            List<ICoreObject> offlineUdtInstObjectsToDelete = new();
            foreach (ICoreObject objectToDelete in offlineEsObjectsToDelete)
            {
                if (objectToDelete.IsTypeOf(EAMTZTagTableData.FullName))
                {
                    ICoreObject udtInstSupervisionContainer = objectToDelete.GetLinkedObject(UDTInstSupervisionContainerData.InRelations.UDTInstSupervisionContainer);
                    if (udtInstSupervisionContainer != null)
                    {
                        offlineUdtInstObjectsToDelete.Add(udtInstSupervisionContainer);
                    }
                }
            }

            DeleteExistingObjects(offlineUdtInstObjectsToDelete);

            return uploadDestination;
        }

        /// <summary>
        /// Only the folders directly aggregated by each root are passed to DeleteFolders.
        /// </summary>
        private void DeleteSpecificSubFolders()
        {
            IObjectTypeInfo folderdatatype = OfflineTarget.Context.Meta.GetObjectType(FolderData.FullName);

            FolderService.DeleteFolders(
                                        OfflineTarget.GetProgramBlocksFolder()
                                                     .GetLinkedObjects(FolderData.AggregatedElements, folderdatatype, GetLinkedObjectsFlags.DisableRids));

            FolderService.DeleteFolders(
                                        OfflineTarget.GetPlcDataTypesFolder().GetLinkedObjects(FolderData.AggregatedElements, folderdatatype, GetLinkedObjectsFlags.DisableRids));

            // delete TagFolder
            FolderService.DeleteFolders(
                                        TagService.GetPlcTagsFolder(OfflineTarget).GetLinkedObjects(FolderData.AggregatedElements, folderdatatype, GetLinkedObjectsFlags.DisableRids));
        }

        /// <summary>
        /// Starts a bulk operation and returns a disposable that stops it, so each
        /// TransformAndCreate call wraps one list in one bulk operation.
        /// </summary>
        private IDisposable RunInBulkOperation()
        {
            IBulkService bulkService = (IBulkService)WorkingContext.DlcManager.Load("Siemens.Automation.Basics.BulkService", false);
            bulkService.StartBulkOperation();
            return OnDispose.Invoke(
                                    () => bulkService.StopBulkOperation());
        }

        /// <summary>
        /// For each online object opens its device counterpart, converts it into initialization
        /// data and creates the offline object in the folder chosen by GetAppropriateFolder,
        /// recording the pair. System library blocks go through their own path and get no pair.
        /// Returns false on the first failure or on cancellation, except that card reader uploads
        /// skip objects that cannot be opened.
        /// </summary>
        private bool TransformAndCreate(
            IEnumerable<ICoreObject> onlineEsObjects,
            IDictionary<string, ICoreObject> uploadDestination,
            IGroupProvider groupStructureFolderProvider,
            Dictionary<string, MultiuserState> multiUserGuidDictionary,
            VelvoTroContentInfo plcContentInfo)
        {
            using (RunInBulkOperation())
            {
                IPlusTransformatorPrivate transformator = TransformatorFactory.GetTransformator(PlusLoadContext); // PlusLoadContext must be filled up at this time
                // Transform the ES objects the create the IIECPLObject objects
                string onlineEsObjectName = string.Empty;

                foreach (ICoreObject onlineEsObject in onlineEsObjects.ExcludeNull())
                {
                    Error error = default(Error); // Indicates an invalid state for the error or a general error case

                    IAsDataMapper onlineOMSObject = null;
                    try
                    {
                        // Create SPLOMSPlus object that will represent the ES object that can not be directly used in SPL context
                        error = SPLOMSPlusObject.Create(
                                                        PlusUploadContext.RidService, LoadConnection.ClientSession.ProxyObjectRoot, onlineEsObject, out onlineOMSObject, true);

                        if (error.Failed)
                        {
                            // upload from card reader ignores objects that can't be created
                            if (LoadConnection.CardReaderSlot != null)
                            {
                                // ignore this object and continue uploading
                                continue;
                            }
                            // Any other failure to open an object stops the remaining objects and
                            // lists.
                            return false;
                        }

                        // The Intern flag selects system library blocks; they are created by
                        // CreateSystemLibraryBlock and skip renaming, renumbering and pairing.
                        error = onlineOMSObject.GetFlag(FlagsObject.Intern, out bool isSystemLibraryBlock);

                        if (error.Failed)
                        {
                            return false;
                        }

                        if (isSystemLibraryBlock)
                        {
                            error = transformator.CreateSystemLibraryBlock(onlineOMSObject, UploadAction == PlusBlockConsistencyService.UploadActionEnum.SwComplete, out ICoreObject resultingOfflineSystemLibraryObject);

                            if (error.Failed)
                            {
                                return false;
                            }
                            continue;
                        }
                        IInitializationData initData = new InitializationData();

                        error = transformator.AStoES(onlineOMSObject, initData);

                        if (error.Failed)
                        {
                            return false;
                        }

                        // Type and number are read before the name can change. A CPU data block
                        // numbered 7 is named BlockType's text followed by 7.
                        TypeAndNumber originalOnlineBlockTypeAndNumber = GetTypeAndNumber(initData);

                        // CompatibilityVersion is dropped from the expando data before the offline
                        // object is created.
                        initData.DeleteAttribute(typeof(IExpandoInformationData), "CompatibilityVersion");

                        initData.GetAttributeValue(typeof(IGeneralBlockSourceData), "BlockLanguage", out string onlineBlockLanguage);

                        // CPU-provided data blocks get a generated name, CpuProvided type,
                        // HMI-only target group, non-symbolic access and their interface time as
                        // offset relevant time; all other blocks get the hash check and namespace
                        // flag instead.
                        if (onlineBlockLanguage == "CPU_DB")
                        {
                            initData.SetAttributeValue(typeof(ICoreAttributes), "Name", originalOnlineBlockTypeAndNumber.BlockType.ToString() + originalOnlineBlockTypeAndNumber.Number.ToString());
                            initData.SetAttributeValue(typeof(IGeneralDataBlockSourceData), "Type", DatablockType.CpuProvided);
                            initData.SetAttributeValue(typeof(IGeneralBlockSourceData), "TargetGroup", TargetGroup.OnlyHMI);
                            initData.SetAttributeValue(typeof(IGeneralBlockSourceData), "OnlySymbolicAccess", false);
                            initData.GetAttributeValue(typeof(ITimestampData), "InterfaceModified", out DateTime interfaceModified);

                            // set globalInterface as the last timestamp
                            initData.SetAttributeValue(typeof(ITimestampData), "OffsetRelevantModified", interfaceModified);
                        }
                        else
                        {
                            PlusLoadContext.LoadContextData.MddService.IntegerDirectAccess("OMSVersionIdentifier", out int infoVersion);
                            // The interface hash is checked only when the device's
                            // OMSVersionIdentifier is above 192; a failed check ends the upload.
                            if (infoVersion > 192)
                            {
                                error = transformator.CheckIfrHash(onlineOMSObject);
                                if (error.Failed)
                                {
                                    return false;
                                }
                            }
                            SetOfflineEsHasNamespaceFlag(initData, onlineEsObject, plcContentInfo);
                        }

                        // Download history is corrected on the initialization data before the
                        // block is created.
                        DownloadHistory.FixDownloadHistoryInUpload(initData);

                        // Existing offline blocks at the online block's address are marked with
                        // their AutoNumber setting before the new block is created.
                        SetPreferablyRenumbered(
                                                originalOnlineBlockTypeAndNumber.Number, originalOnlineBlockTypeAndNumber.BlockType);

                        // ok, data seems valid, pass on to OB object
                        initData.GetAttributeValue(typeof(ICoreAttributes), "Name",
                                                   out onlineEsObjectName);

                        // Get guid of folder where object will be created
                        var multiUserState = new MultiuserState();
                        // For RenameBlocks the default state is kept, so no GUID or check-in mark
                        // is reused. Otherwise the state captured before deletion is looked up by
                        // name, and dropped if that offline object had another block type, for
                        // example an offline FC and an online FB of the same name.
                        if (!(UploadAction == PlusBlockConsistencyService.UploadActionEnum.RenameBlocks)
                                && !multiUserGuidDictionary.TryGetValue(onlineEsObjectName, out multiUserState))
                        {
                            multiUserState = new MultiuserState();
                        }
                        if (multiUserState.FoundInOffline && multiUserState.Type != originalOnlineBlockTypeAndNumber.BlockType)
                        {
                            multiUserState = new MultiuserState();
                        }

                        // Despite its name this is the destination folder, or null when none is
                        // found.
                        ICoreObject offlineEsObject = GetAppropriateFolder(uploadDestination, groupStructureFolderProvider, onlineEsObject);

                        error = transformator.CreateBlock(
                                onlineOMSObject, onlineEsObject, initData, offlineEsObject,
                                multiUserState.GUID, out ICoreObject resultingEsObject);
                        if (error.Failed)
                        {
                            return false;
                        }

                        // Check-in mark and GUID come from the matched multiuser state.
                        resultingEsObject.MarkForCheckin(multiUserState.IsMarked);
                        // The pair makes the object visible to every later phase and to
                        // PostUploadAction.
                        m_EsObjectPairs.Add(onlineEsObject, resultingEsObject);
                    }
                    finally
                    {
                        // Each failure is logged once here, whichever step failed, and the device
                        // object is disposed in every case.
                        if (error.Failed)
                        {
                            LogFeedbackMessage(s_LoadFailedWarningId, onlineEsObjectName);
                        }

                        (onlineOMSObject as IDisposable)?.Dispose();
                    }

                    // Cancellation is checked after each object.
                    if (!UpdateProgressStateAbortCheck())
                    {
                        return false;
                    }
                }
                return true;
            }
        }
        /// <summary>
        /// The folder recorded during deletion for the same name wins, then the group folder the
        /// provider assigns to the object's block RID. No provider or an empty group id gives null,
        /// and null is passed on to CreateBlock.
        /// </summary>
        private ICoreObject GetAppropriateFolder(IDictionary<string, ICoreObject> uploadDestination, IGroupProvider groupStructureFolderProvider, ICoreObject onlineEsObject)
        {
            ICoreObject fallbackFolder = null;

            if (!uploadDestination.IsNullOrEmpty() && uploadDestination.TryGetValue(onlineEsObject.GetName(), out fallbackFolder))
            {
                return fallbackFolder;
            }

            if (groupStructureFolderProvider == null)
            {
                return null;
            }

            DomainEntityId groupDomainEntityId = groupStructureFolderProvider.GetGroup(this.PlusUploadContext.RidService.GetBlockRid(onlineEsObject));

            if (groupDomainEntityId != DomainEntityId.EmptyId)
            {
                ICorePersistence corePersistence = this.WorkingContext.DlcResolver.Get<ICorePersistence>();
                // The group id's data is parsed as an object id and looked up in the project
                // context.
                ObjectId systemIdOfGroupFolder = ObjectId.Parse(groupDomainEntityId.GetData());
                ICoreObject groupFolder = corePersistence.ProjectContext.LookupInstance(systemIdOfGroupFolder);
                fallbackFolder = groupFolder;
            }

            return fallbackFolder;
        }

        /// <summary>
        /// Logs under this run's parent message cell.
        /// </summary>
        private IMessageCell LogFeedbackMessage(string messageId, string objectName)
        {
            return this.LogFeedbackMessage(messageId, objectName, this.ParentMessageCell);
        }

        /// <summary>
        /// With a goto object the message gets a navigator that selects it in the project; the
        /// object name fills the message parameter.
        /// </summary>
        private IMessageCell LogFeedbackMessage(string messageId, string objectName, IMessageCell parentCell, ICoreObject gotoObject = null)
        {
            return
                LoadFeedbackContext.Log(
                                        s_LoadServiceServiceId, messageId, DisplayStrategy.PresentMessageOnly,
                                        new MessageCellParameters(gotoObject != null? ConsistencyLocationNavigator.GetLocationNavigator(gotoObject, NavigationKind.SelectInPnv): null, objectName),
                                        null, parentCell);
        }

        /// <summary>
        /// Anything other than NotReadyForLoad passes; otherwise the reasons are logged and the
        /// upload does not start.
        /// </summary>
        private bool LoadMessageHeadlineWasReadyForLoading(ILoadMessageHeadline headline)
        {
            if (headline.ReadyForLoad != LoadReadyForLoadState.NotReadyForLoad)
            {
                return true;
            }

            GetLoadMessageErrorAndLog(headline.LoadMessageList);
            return false;
        }

        /// <summary>
        /// Walks the message tree depth first through NotReadyForLoad messages only, logging
        /// children before their parent. Category lines contribute only their children, and the
        /// reason falls back from MessageText to TargetText to a fixed text.
        /// </summary>
        private void GetLoadMessageErrorAndLog(List<ILoadMessage> msgList)
        {
            foreach (ILoadMessage msg in msgList)
            {
                if (msg.ReadyForLoad == LoadReadyForLoadState.NotReadyForLoad)
                {
                    if (msg.LoadMessageList != null)
                    {
                        GetLoadMessageErrorAndLog(msg.LoadMessageList);
                    }

                    if (!(msg is ILoadMessageCategoryLine))
                    {
                        string reason = msg.MessageText ?? msg.TargetText ?? "unknown reason.";
                        LogFeedbackMessage(s_UploadAbortedWhileUploadWithReasonErrorId, reason);
                    }
                }
            }
        }

        /// <summary>
        /// Registers the block's own RID under its last download time and, for organization blocks,
        /// the first event's RID under the event's download time. A zero time adds nothing, so
        /// blocks never downloaded leave the set unchanged.
        /// </summary>
        private void AddLastDownloadTimestampToDownloadSetService(ICoreObject offlineEsObject)
        {
            IIECPLObject uploadedIecplObject = IecplUtilitiesFacade.Instance.GetIECPLObject(offlineEsObject);

            // Add download time of the uploaded block or udt
            ulong downloadTime = GetLastDownloadTimestampForBlockOrUdt(uploadedIecplObject);  // if download time is not 0, it is a downloaded block
            if (downloadTime != 0)
            {
                // The RID comes from the business logic object's RId, cast to uint.
                DownloadSetService.Add(downloadTime, new List<OnlineID> { new OnlineRid((uint)uploadedIecplObject.RId) });
            }

            // Add download time of the event rid
            OnlineRid eventRid = GetEventRid(uploadedIecplObject);
            downloadTime = GetLastDownloadTimestampForEvent(uploadedIecplObject);  // if download time is not 0, it is a downloaded block
            if (downloadTime != 0)
            {
                DownloadSetService.Add(downloadTime, new List<OnlineID> { eventRid });
            }
        }

        /// <summary>
        /// Converts the last download time into the device's numeric form; callers treat 0 as no
        /// download.
        /// </summary>
        private static ulong GetLastDownloadTimestampForBlockOrUdt(IIECPLObject uploadedIecplObject)
        {
            DateTime lastDownload = uploadedIecplObject.TimeStamps.LastDownload;
            return (lastDownload).ConvertESToPLCTime();
        }

        private static ulong GetLastDownloadTimestampForEvent(IIECPLObject uploadedIecplObject)
        {
            // Non-organization blocks and organization blocks without events give 0; only the
            // first event counts.
            if (uploadedIecplObject.Blocktype != BlockClass.OrganizationBlock)
            {
                return 0;
            }

            IOBEventManager eventManager = uploadedIecplObject.GetLanguageService<IOBEventManager>();
            ICoreObjectCollection events = eventManager.GetEvents(uploadedIecplObject.CoreObject);

            if (events.Count == 0)
            {
                return 0;
            }

            DateTime downloadTime = OBEventUtilities.GetEventDownloadTime(events[0]);
            return downloadTime.ConvertESToPLCTime();
        }

        /// <summary>
        /// Reads the global constants object through the program object, converts it into
        /// initialization data and returns its DownloadTime in device form. Failing to fetch or
        /// convert the object returns 0.
        /// </summary>
        private ulong GetLastDownloadTimestampOfEsContent(GuardedObject guardedObject)
        {
            OnlineRid globalConstantsDownloadTime = this.PlusLoadContext.RidService.GetGlobalConstantsRid((OnlineRid)s_GlobalConstantsExid, 1);

            Siemens.Automation.OMSPlus.Managed.Object globalConstants = null;

            Error error = guardedObject.ObjectGuarded.GetObjectFromID((uint)globalConstantsDownloadTime, ref globalConstants);
            if (error.Failed)
            {
                return 0;
            }

            IPlusTransformatorPrivate transformator = TransformatorFactory.GetTransformator(this.PlusLoadContext);

            IInitializationData initData = new InitializationData();

            // Mapper and raw object are both disposed right after conversion, before the result is
            // checked.
            var globalConstantsMapper = SPLOMSPlusObject.Create(ref globalConstants, false);
            try
            {
                error = transformator.AStoES(
                    globalConstantsMapper,
                    initData);
            }
            finally
            {
                (globalConstantsMapper as IDisposable)?.Dispose();
                globalConstants?.Dispose();
            }

            if (error.Failed)
            {
                return 0;  // No constants could be found
            }

            initData.GetAttributeValue(typeof(IExpandoInformationData), "DownloadTime", out DateTime downloadTime);
            return downloadTime.ConvertESToPLCTime();
        }

        /// <summary>
        /// RID 0 for non-organization blocks and for organization blocks without events, otherwise
        /// the RID of the first event.
        /// </summary>
        private OnlineRid GetEventRid(IIECPLObject uploadedIecplObject)
        {
            OnlineRid eventRid = new(0);
            if (uploadedIecplObject.Blocktype != BlockClass.OrganizationBlock)
            {
                return new OnlineRid(0);
            }

            IOBEventManager eventManager = uploadedIecplObject.GetLanguageService<IOBEventManager>();
            ICoreObjectCollection events = eventManager.GetEvents(uploadedIecplObject.CoreObject);

            if (events.Count != 0)
            {
                eventRid = this.PlusLoadContext.RidService.GetEventRid(events[0]);
            }
            return eventRid;
        }

        /// <summary>
        /// The online BlockType value is cast to BlockClass for the block type field.
        /// </summary>
        private static TypeAndNumber GetTypeAndNumber(IInitializationData initData)
        {
            TypeAndNumber result = default(TypeAndNumber);
            initData.GetAttributeValue(typeof(IGeneralBlockSourceData), "Number", out int blockNumber);
            initData.GetAttributeValue(typeof(IGeneralBlockSourceData), "BlockType", out BlockType onlineBlockType);
            result.BlockType = (BlockClass)onlineBlockType;
            result.Number = blockNumber;

            return result;
        }

        /// <summary>
        /// For each online object with a pair opens the device counterpart of the offline object,
        /// creates generated-from links for instance data blocks through
        /// FindCurrentUploadedBlockObject and adapts the offline interface. A failure is logged
        /// with the object's name and stops the phase; card reader uploads skip objects missing on
        /// the device.
        /// </summary>
        private bool RegenerateBlockAndUdtInterfaces(IEnumerable<ICoreObject> allOnlineEsObjectsToBeUploaded)
        {
            IPlusTransformatorPrivate transformator = TransformatorFactory.GetTransformator(PlusLoadContext); // PlusLoadContext must be filled up at this time

            // Kept outside the loop so the finally block can log the name.
            string onlineEsObjectName = string.Empty;
            Error error = default(Error);
            foreach (ICoreObject onlineEsObject in allOnlineEsObjectsToBeUploaded.ExcludeNull())
            {
                IAsDataMapper onlineOMSObject = null;
                try
                {
                    onlineEsObjectName = CoreExtensionFacade.Instance.GetCoreAttributes(onlineEsObject).Name;
                    if (!m_EsObjectPairs.TryGetValue(onlineEsObject, out ICoreObject offlineEsObject))
                    {
                        continue;
                    }

                    error = SPLOMSPlusObject.Create(PlusUploadContext.RidService, LoadConnection.ClientSession.ProxyObjectRoot, offlineEsObject, out onlineOMSObject, true);
                    if ((LoadConnection.CardReaderSlot != null) && (onlineOMSObject.AsObject == null))
                    {
                        continue;
                    }

                    // The lookup passed here is the first use of m_UploadedBLs in a run.
                    transformator.CreateLinkGeneratedByThisForIdbs(offlineEsObject, FindCurrentUploadedBlockObject, UploadAction == PlusBlockConsistencyService.UploadActionEnum.SwComplete, VELVOTROLibraryService);

                    error = transformator.AdaptBlockInterface(onlineOMSObject, offlineEsObject);

                    if (error.Failed)
                    {
                        return false;
                    }
                }
                finally
                {
                    (onlineOMSObject as IDisposable)?.Dispose();

                    if (error.Failed)
                    {
                        LogFeedbackMessage(s_LoadFailedWarningId, onlineEsObjectName);
                    }
                }

                if (!UpdateProgressStateAbortCheck())
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Adapts block bodies, runs hooks with the block RID and records download times for each
        /// paired object. The finally block also runs for objects skipped with continue, so each
        /// non-null object gets a message entry based on the current value of error.
        /// </summary>
        private bool RegenerateBlocksAndUdts(IEnumerable<ICoreObject> allOnlineEsObjectsToBeUploaded)
        {
            IPlusTransformatorPrivate transformator = TransformatorFactory.GetTransformator(PlusLoadContext); // PlusLoadContext must be filled up at this time

            Error error = default(Error);
            foreach (ICoreObject onlineEsObject in allOnlineEsObjectsToBeUploaded.ExcludeNull())
            {
                IAsDataMapper onlineOMSObject = null;
                try
                {
                    string onlineEsObjectName = CoreExtensionFacade.Instance.GetCoreAttributes(onlineEsObject).Name;
                    if (!m_EsObjectPairs.TryGetValue(onlineEsObject, out ICoreObject offlineEsObject))
                    {
                        continue;
                    }

                    error = SPLOMSPlusObject.Create(PlusUploadContext.RidService, LoadConnection.ClientSession.ProxyObjectRoot, offlineEsObject, out onlineOMSObject, true);
                    if ((LoadConnection.CardReaderSlot != null) && (onlineOMSObject.AsObject == null))
                    {
                        continue;
                    }

                    error = transformator.AdaptBlock(onlineOMSObject, offlineEsObject, onlineEsObject);
                    if (error.Failed)
                    {
                        return false;
                    }

                    // The RID is taken from the offline object here, while the group lookup used
                    // the online object.
                    uint blockRid = (uint)PlusLoadContext.RidService.GetBlockRid(offlineEsObject);

                    error = transformator.CallHooks(offlineEsObject, blockRid);

                    if (error.Failed)
                    {
                        return false;
                    }

                    AddLastDownloadTimestampToDownloadSetService(offlineEsObject);
                }
                finally
                {
                    (onlineOMSObject as IDisposable)?.Dispose();
                    m_LogUploadMessagesDictionary.Add(onlineEsObject, error.Succeeded ? s_LoadSuccessfullSuccessId : s_LoadFailedWarningId);
                }

                if (!UpdateProgressStateAbortCheck())
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Writes the device's versions of the listed types as the project's library versions on
        /// the software target, as name and version pairs.
        /// </summary>
        private void SetVersionOfUsedSystemNamedValueTypes(List<VelvoTroSystemNamedValueType> systemNamedValueTypes)
        {
            if (UploadAction != PlusBlockConsistencyService.UploadActionEnum.SwComplete) // we don't want to change versions in case of a unit upload.
            {
                return;
            }
            var modifiedList = new List<(string fullyQualifiedName, string version)>();
            foreach (var systemNamedValueType in systemNamedValueTypes)
            {
                modifiedList.Add((systemNamedValueType.FullyQualifiedName, systemNamedValueType.Version));
            }

            if (modifiedList.Count == 0)
            {
                return;
            }

            var swTarget = GetSwTarget();
            var versioning = (WorkingContext.DlcResolver.Get<ILibraryVersioning>());
            versioning.SetLibraryVersions(swTarget, modifiedList);
        }

        /// <summary>
        /// System named value types from the unit target provider of the target entity, or an empty
        /// dictionary when no provider is found.
        /// </summary>
        private IReadOnlyDictionary<string, VelvoTroSystemNamedValueType> GetSystemNamedValueTypesFromPlcContent()
        {
            VelvoTroContentInfo plcContentInfo = GetOrCreatePlcContentInfo();

            VelvoTroEntityInfo targetEntityInfo = plcContentInfo?.GetEntity(EntityInstanceRid.TargetId);
            var unitProvider = PlcContentFactory.GetEntityProvider<PlcEntityUnitTargetProvider>(targetEntityInfo);

            if (unitProvider == null)
            {
                return new Dictionary<string, VelvoTroSystemNamedValueType>();
            }

            return unitProvider.Data.SystemObjectContainer.SystemNamedValueTypeList;
        }

        /// <summary>
        /// Null when the domain object cannot be found; CheckSystemNamedValueTypeVersionDifference
        /// turns that into an exception.
        /// </summary>
        private ISwTarget GetSwTarget()
        {
            var factory = WorkingContext.DlcResolver.Get<ICoreToDomainObjectSupport>("Siemens.Simatic.Lang.SwTarget.Legacy.CoreToSplDomainObjectSupport");

            return (ISwTarget)factory.TryGetDomainObject(typeof(ISplSwTarget), OfflineTarget);
        }

        /// <summary>
        /// Reads the plc content variable from the global constants object on the device, decodes
        /// it through the load context's factory and caches the result. A failed read or a missing
        /// factory returns a new empty PlcContent that is not cached, so the read is retried on the
        /// next call.
        /// </summary>
        private VelvoTroContentInfo GetOrCreatePlcContentInfo()
        {
            if (m_PlcContentInfo != null)
            {
                return m_PlcContentInfo;
            }

            GuardedObject plcProgramGuarded = null;
            Siemens.Automation.OMSPlus.Managed.Object plcContentVariable = null;

            try
            {
                // get plc program object
                uint plcRid = new Rid(s_PlcProgramRid).RID;
                Error result = LoadConnection.ClientSession.ProxyObjectRoot.GetObjectFromID(plcRid, ref plcProgramGuarded);
                if (result.Failed)
                {
                    return new PlcContent();
                }

                // The same global constants RID that ReadPlcFromOnline requests holds the plc
                // content variable.
                result = plcProgramGuarded.ObjectGuarded.GetObjectFromID((uint)this.PlusLoadContext.RidService.GetGlobalConstantsRid((OnlineRid)s_GlobalConstantsExid, 0xffffU), ref plcContentVariable);

                if (result.Failed)
                {
                    return new PlcContent();
                }

                using (Siemens.Automation.OMSPlus.Managed.Value plcContentValue = new Siemens.Automation.OMSPlus.Managed.Value())
                {
                    plcContentVariable.GetVariable(new Siemens.Automation.OMSPlus.Managed.Aid(s_PlcContentAid), plcContentValue);
                    VelvoTroContentStore plcContentStore = new PlcContentStore(plcContentValue);
                    var factory = PlusLoadContext.PlcContentFactory;
                    if (factory == null)
                    {
                        return new PlcContent();
                    }
                    m_PlcContentInfo = factory.CreatePlcContent(plcContentStore);
                }

                return m_PlcContentInfo;
            }
            finally
            {
                // Both device objects are released whether or not reading succeeded.
                plcProgramGuarded?.Dispose();
                plcContentVariable?.Dispose();
            }
        }

        /// <summary>
        /// Finds the plc content entity for the offline object's block RID and lets every core
        /// object provider of that entity write its data onto the offline object. No plc content, a
        /// missing card reader object or an unknown entity leave the object unchanged.
        /// </summary>
        private void SetOfflineEsFingerprints(ICoreObject offlineEsObject, VelvoTroContentInfo plcContent)
        {
            if (plcContent == null)
            {
                return;
            }
            Siemens.Automation.OMSPlus.Managed.Object onlineBlockObject = null;
            try
            {
                // getting online block object
                uint onlineRid = (uint) this.PlusUploadContext.RidService.GetBlockRid(offlineEsObject);
                this.LoadConnection.ClientSession.ProxyObjectRoot.GetObjectFromID(onlineRid, ref onlineBlockObject);

                if ((this.LoadConnection.CardReaderSlot != null) && (onlineBlockObject == null))
                {
                    return;
                }

                // The entity is looked up by the RID the device object reports.
                VelvoTroEntityInfo plcEntity = plcContent.GetEntity(new EntityInstanceRid(onlineBlockObject.RID.RID));

                if (plcEntity == null)
                {
                    return;
                }

                foreach (VelvoTroEntityProvider<Siemens.Automation.ObjectFrame.ICoreObject> entityProvider in plcEntity.GetEntityProvider<Siemens.Automation.ObjectFrame.ICoreObject>())
                {
                    entityProvider.WriteDestinationData(plcEntity, offlineEsObject);
                }
            }
            finally
            {
                onlineBlockObject?.Dispose();
            }
        }

        /// <summary>
        /// Asks each paired offline object to recalculate its fingerprints from offline data;
        /// objects without the service are skipped.
        /// </summary>
        private void UpdateOfflineEsFingerprints(IEnumerable<ICoreObject> allOnlineEsObjectsToBeUploaded)
        {
            foreach (ICoreObject onlineEsObject in allOnlineEsObjectsToBeUploaded.Where(onlineEsObject => onlineEsObject != null))
            {
                if (m_EsObjectPairs.TryGetValue(onlineEsObject, out ICoreObject offlineEsObject))
                {
                    // be sure the fingerprints get recalculated from the available offline data
                    var fp = ((IServiceProvider)offlineEsObject).GetService(typeof(IUpdateFingerprints)) as IUpdateFingerprints;
                    fp?.Update();
                }
            }
        }

        /// <summary>
        /// Copies StructureModified from the block's plc content entity onto the offline object,
        /// only when memory layout signatures are supported and not in manual mode. An
        /// automatic-mode block whose entity time is T ends with StructureModified T; a manual-mode
        /// block keeps its own value.
        /// </summary>
        private void UpdateStructureModifiedTimeStamp(ICoreObject offlineEsObject, VelvoTroContentInfo plcContent)
        {
            if (plcContent == null)
            {
                return;
            }

            IMemoryLayoutSignatureServiceUtil msServiceUtil = MemoryLayoutSignatureServiceUtil.Instance;

            // The StructureModified timestamp of the offline object has to be updated after an upload
            // for those not using the memory layout signature in manual mode.
            if (!msServiceUtil.IsSignatureModeSupported(offlineEsObject))
            {
                return;
            }

            if (msServiceUtil.GetSignatureMode(offlineEsObject) == MemoryLayoutSignatureMode.Manual)
            {
                return;
            }

            OnlineRid blockRid = PlusLoadContext.RidService.GetBlockRid(offlineEsObject);
            VelvoTroEntityInfo plcEntity = plcContent.GetEntity(blockRid.ToEntityInstanceId());

            if (plcEntity == null)
            {
                return;
            }

            PlcEntityBlock blockEntity = PlcContentFactory.GetEntityProvider<PlcEntityBlock>(plcEntity);

            if (blockEntity == null)
            {
                return;
            }

            DateTime structureModified = blockEntity.StructureModified;
            ITimestampData timestampData = offlineEsObject.GetAttributeSet<ITimestampData>(false);
            if (timestampData != null)
            {
                timestampData.StructureModified = structureModified;
            }
        }

        /// <summary>
        /// Sets HasNamespace in the initialization data when the block's plc content entity says it
        /// has one; false is never written, so otherwise the attribute stays as AStoES produced it.
        /// </summary>
        private void SetOfflineEsHasNamespaceFlag(IInitializationData initializationData, ICoreObject onlineEsObject, VelvoTroContentInfo plcContent)
        {
            if (plcContent == null)
            {
                return;
            }

            OnlineRid blockRid = PlusLoadContext.RidService.GetBlockRid(onlineEsObject);
            VelvoTroEntityInfo plcEntity = plcContent.GetEntity(blockRid.ToEntityInstanceId());

            if (plcEntity == null)
            {
                return;
            }

            PlcEntityBlock blockEntity = PlcContentFactory.GetEntityProvider<PlcEntityBlock>(plcEntity);

            if (blockEntity == null)
            {
                return;
            }

            if (!blockEntity.HasNamespace)
            {
                return;
            }

            // only set the flag if it should be set.
            initializationData.SetAttributeValue(typeof(INamespaceElementAttributes), "HasNamespace", true);
        }

        /// <summary>
        /// Without a process state every check passes. Otherwise each call adds 1 to the load
        /// provider's progress and returns false once the process state is Canceled, so callers
        /// stop at their next check.
        /// </summary>
        private bool UpdateProgressStateAbortCheck()
        {
            if (PlusLoadContext.DomainServiceProcessState == null)
            {
                return true;
            }

            PlusLoadContext.DomainServiceProcessState.IncreaseProgressValue(PlusLoadContext.LoadProvider, 1L);
            return !PlusLoadContext.DomainServiceProcessState.ActualProcessState.Equals(ProcessState.Canceled);
        }

        /// <summary>
        /// Looks up a block of this upload by class and number through the lazily built cache;
        /// blocks outside the upload give null. For example, if data block 5 of this upload has
        /// subtype DB.CPU, null is returned for it as well.
        /// </summary>
        private IIECPLObject FindCurrentUploadedBlock(BlockClass blockClass, int blockNumber)
        {
            // In every upload a dictionary of the uploaded BLs is built which acts as a cache for look ups.
            if (m_UploadedBLs == null)
            {
                m_UploadedBLs = CollectBLs(m_EsObjectPairs.Values);
            }

            // The number is cast to ushort when packed, the same way CollectBLs does, so both
            // sides produce the same key.
            var searchedRid = new RId2(blockClass, (ushort)blockNumber, false);

            m_UploadedBLs.TryGetValue((uint)searchedRid, out Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject result);

            //don't return blocks that are to be loaded by OMS - they do not represent
            //the real content as future blockinterface restoration (and BlockType recalculation) might not occur
            if (result?.Subtype == "DB.CPU")
            {
                return null;
            }

            return result;
        }

        /// <summary>
        /// Builds the lookup from every offline object of the upload; a missing business logic
        /// object throws, and two objects with the same class and number map to one key.
        /// </summary>
        private static PEDictionary<uint, Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject> CollectBLs(ICollection<ICoreObject> uploadOfflineObjects)
        {
            var uploadedBLs = new PEDictionary<uint, Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject>(uploadOfflineObjects.Count);

            foreach (ICoreObject offlineObject in uploadOfflineObjects)
            {
                Siemens.Welrator.PlcLanguages.BlockLogic.IIECPLObject iecplObject = offlineObject.GetIECPLObject();

                if (iecplObject == null)
                {
                    throw new BlockLogicException("Couldn't load iecpl business logic object for uploaded block");
                }
                RId2 rid = new RId2(iecplObject.Blocktype, (ushort)iecplObject.Number, false);
                uploadedBLs.Add((uint)rid, iecplObject);
            }

            return uploadedBLs;
        }

        // This local delegate replacement is used to provide a typed interface
        private ICoreObject FindCurrentUploadedBlockObject(BlockClass blockClass, int blockNumber)
        {
            // Core object of the found block, or null.
            return FindCurrentUploadedBlock(blockClass, blockNumber)?.CoreObject;
        }

        /// <summary>
        /// Loads the provider from the online target's own working context.
        /// </summary>
        private static IOnlineObjectProvider GetOnlineObjectProvider(ICoreObject onlineTarget)
        {
            IWorkingContext workingContext = CoreExtensionFacade.Instance.GetWorkingContext(onlineTarget);
            return (IOnlineObjectProvider)workingContext.DlcManager.Load("Siemens.Simatic.Lang.Online.OfferedServices.PEOnlineObjectProvider");
        }

        // this method will detect any difference between the offline project culture setting and the
        // language that is used in the blocks
        private static int CompareEditLanguage(GuardedObject guardedObjectPLCProgram, ICoreContext offlineContext, out ushort asCulture)
        {
           // Returns 0 when the device program's culture equals the project's LCID and -1
           // otherwise, passing the device culture out through asCulture; a project without a
           // culture throws.
           asCulture = 0; // preset

            // get the current offline project culture
            CultureInfo ci = CommentUtilities.CurrentProjectLanguage(offlineContext);

            if (ci != null)
            {
                asCulture = OmsPlusBlockUtilitiesLoad.GetCulture(guardedObjectPLCProgram.ObjectGuarded);

                if (asCulture == ci.LCID)
                {
                    return 0;    // no changes - everything fine
                }
            } else
            {
                throw new BlockLogicException("No Project culture is defined!");
            }
            return -1;
        }

        /// <summary>
        /// Gathers items of the given block type from a folder and, recursively, its subfolders:
        /// items whose subtype contains "folder" in any case are descended into, others are added
        /// once. Empty subtypes are skipped, and null arguments or an empty type name add nothing.
        /// </summary>
        private static void FindOnlineBlocksInOnlineFolder(ICoreObject folder, string onlineBlockDataType, ICollection<ICoreObject> uploadObjects)
        {
            if ((folder is null) || string.IsNullOrEmpty(onlineBlockDataType) || uploadObjects is null)
            {
                return;
            }

            IObjectTypeInfo[] objectTypeInfos =
            [
                folder.Context.Meta.GetObjectType(onlineBlockDataType),
                folder.Context.Meta.GetObjectType(FolderData.FullName),
            ];
            using ICoreObjectCollection aggregatedObjects = folder.GetLinkedObjects(FolderData.AggregatedElements, objectTypeInfos, GetLinkedObjectsFlags.DisableRids);

            foreach (ICoreObject item in aggregatedObjects)
            {
                var coreAttributes = CoreExtensionFacade.Instance.GetCoreAttributes(item);
                if (!string.IsNullOrEmpty(coreAttributes.Subtype))
                {
                    if (coreAttributes.Subtype.ToLower(CultureInfo.InvariantCulture).Contains("folder"))
                    {
                        FindOnlineBlocksInOnlineFolder(item, onlineBlockDataType, uploadObjects);
                    }
                    else if (!uploadObjects.Contains(item))
                    {
                        uploadObjects.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// First trims the list in place, which the caller sees, removing objects already deleted
        /// and clearing default tag tables, then deletes what remains per context: offline objects
        /// after PrepareUpload, online objects through the online command invoker. In-work library
        /// type versions are discarded first. Returns true in every path.
        /// </summary>
        private bool DeleteExistingObjects(List<ICoreObject> offlineEsObjectsToDelete, bool uploadSwComplete = false)
        {
            if (offlineEsObjectsToDelete == null || offlineEsObjectsToDelete.Count == 0)
            {
                return true;
            }
            var i = 0;

            // The index only advances when nothing was removed, because Remove shifts the next
            // element into position i.
            while (i < offlineEsObjectsToDelete.Count)
            {
                ICoreObject coreObject = offlineEsObjectsToDelete[i];

                var byCopyInstanceObject = coreObject.GetByCopyInstanceObjectFromInstanceCoreObject();
                if (byCopyInstanceObject != null && byCopyInstanceObject.HasVersion() && byCopyInstanceObject.IsInWork())
                {
                    LibraryTypeHelperFacade.Instance.DiscardLibraryTypeVersionBeforeRelinkInstance(byCopyInstanceObject.GetVersion(), DependencyInstantiationMode.ForceDependent);
                }

                // This was deleted already - because of relations between library content contents
                if (coreObject.IsDeleted)
                {
                    // so it does not have to be deleted anymore
                    offlineEsObjectsToDelete.Remove(coreObject);
                }
                else if (coreObject.IsTypeOf(EAMTZTagTableData.FullName) && TagService.IsDefaultTagTable(coreObject))
                {
                    ClearTagTable(coreObject, TagService);
                    offlineEsObjectsToDelete.Remove(coreObject);
                }
                else
                {
                    i++;
                }
            }

            Guid offlineContextID = OfflineTarget.Context.Id;
            Guid onlineContextID = OnlineTarget != null ? OnlineTarget.Context.Id : Guid.Empty;

            // Objects may have been deleted while versions were discarded, so IsDeleted is checked
            // again.
            var objectsToDelete = offlineEsObjectsToDelete.Where(b => !b.IsDeleted && offlineContextID == b.Context.Id).ToArray();
            if (objectsToDelete.Length > 0)
            {
                IBlockInterfaceCompileSupport blockInterfaceComSupport = WorkingContextExtensionFacade.Instance.GetCommonService<IBlockInterfaceCompileSupport>(WorkingContext);
                blockInterfaceComSupport.PrepareUpload(OfflineTarget, objectsToDelete, uploadSwComplete);
                OfflineTarget.Context.DeleteObjects(objectsToDelete);
            }
            // A second pass runs only when the online target lives in a different, non-empty
            // context.
            if (offlineContextID != onlineContextID && onlineContextID != Guid.Empty)
            {
                objectsToDelete = offlineEsObjectsToDelete.Where(b => !b.IsDeleted && onlineContextID == b.Context.Id).ToArray();
                if (objectsToDelete.Length > 0)
                {
                    BlockConsistencyServiceCommon.GetOnlineCommandInvoke(OnlineTarget).Invoke(() => OnlineTarget.Context.DeleteObjects(objectsToDelete));
                }
            }

            return true;
        }

        /// <summary>
        /// Delete all offline tags and the associated UDT tag instances
        /// </summary>
        internal static bool DeleteOfflineTags(IWorkingContext workingContext, ICoreObject offlineControllerTarget)
        {
            // Returns false only for a null target or context; everything else counts as success.
            if (offlineControllerTarget == null)
            {
                return false;
            }

            if (workingContext == null)
            {
                return false;
            }

            ISplTagService tagService = (ISplTagService)workingContext.DlcManager.Load("Siemens.Simatic.PlcLanguages.SplTagService");

            IObjectTypeInfo objectTypeInfo = offlineControllerTarget.Context.Meta.GetObjectType(EAMTZTagData.TypeId);

            // Clear all default tag tables, but don't touch non-default tag tables
            ICoreObjectCollection coreObjectCollection = tagService.GetDefaultTagTables(offlineControllerTarget, objectTypeInfo, false);

            // Clearing and deletion run in the Load operation context.
            using (GlobalContext.SwitchContext(OperationContext.Load))
            {
                if (coreObjectCollection != null)
                {
                    foreach (ICoreObject tagTable in coreObjectCollection)
                    {
                        ClearTagTable(tagTable, tagService);
                    }
                }

                // delete the simatic constant tags that are not system defined

                objectTypeInfo = offlineControllerTarget.Context.Meta.GetObjectType("Siemens.Automation.DomainModel.SimaticConstantTagData");

                IList tagList = tagService.FindControllerTargetTags(offlineControllerTarget, objectTypeInfo);

                if (tagList.Count > 0)
                {
                    int lastIdx = tagList.Count;
                    // Walks backwards so RemoveAt does not shift entries not yet visited;
                    // system-defined constants and entries that are not IBLTag stay.
                    for (int i = lastIdx - 1; i >= 0; i--)
                    {
                        IBLTag tagToBeDeleted = tagList[i] as IBLTag;

                        if ((tagToBeDeleted != null) && !tagToBeDeleted.IsSystemDefined)
                        {
                            tagToBeDeleted.Delete();
                            tagList.RemoveAt(i);
                        }
                    }
                }
            }

            // Disposed after the context switch has ended.
            coreObjectCollection?.Dispose();

            return true;
        }

        // clears the tag table and deletes the udtInstSupervisionContainer of the tag table if it has one.
        private static void ClearTagTable(ICoreObject tagTable, ISplTagService tagService)
        {
            foreach (var tag in tagService.GetTags(tagTable, true, true, false))
            {
                tag.Delete();
            }

            ICoreObject udtInstSupervisionContainer = tagTable.GetLinkedObject(UDTInstSupervisionContainerData.InRelations.UDTInstSupervisionContainer);
            udtInstSupervisionContainer?.Delete();
        }

        // This makes the data ready for recalculations so that the block number can be changed if the block is used anywhere.
        private void SetPreferablyRenumbered(int blockNumber, BlockClass blockType)
        {
            IBlockService blockService = WorkingContextExtensionFacade.Instance.GetCommonService<IBlockService>(WorkingContext);

            // Every offline block found at that class and number gets its AutoNumber value stored
            // as PreferablyRenumbered.
            ICoreObject[] offlineEsObjects = blockService.FindBlockByAddress(OfflineTarget, blockType, blockNumber);

            foreach (ICoreObject offlineEsObject in offlineEsObjects)
            {
                IGeneralBlockSourceData generalBlockSourceData = offlineEsObject.GetAttributeSet<IGeneralBlockSourceData>();
                offlineEsObject.SetIECPLExpandoData("PreferablyRenumbered", generalBlockSourceData.AutoNumber);
            }
        }

        /// <summary>
        /// Re-links an uploaded data block to the block or type it was generated from. A textual
        /// reference still naming an online code block type is replaced by one naming the offline
        /// code block type. Without a link, a type object is taken from the library, from this
        /// upload, from existing offline blocks by name, or created as a textual reference. System
        /// data blocks in ProgramBlocksFolder are then handed to MoveToSystemblocksFolder.
        /// </summary>
        private void AdaptDataBlockType(ICoreObject offlineEsCoreDataBlock)
        {
            IBlockService blockService = WorkingContextExtensionFacade.Instance.GetCommonService<IBlockService>(m_ProjectWorkingContext);
            if (blockService == null)
            {
                throw new InvalidOperationException("Couldn't load block service instance!!!");
            }

            // IsGeneratedFrom is checked before GeneratedFromMaster.
            ICoreObject blockObject = offlineEsCoreDataBlock.GetLinkedObject(DataBlockData.IsGeneratedFrom) ?? offlineEsCoreDataBlock.GetLinkedObject(DataBlockData.GeneratedFromMaster);

            if ((blockObject != null) && blockObject.IsTRef)
            {
                var tRef = blockObject.GetCoreService(typeof(ITextualReference)) as ITextualReference;
                if (tRef != null)
                {
                    ICoreObject parentFolder = blockObject.GetParent();
                    string tRefName = tRef.SubstituteName;
                    string tRefType = tRef.SubstituteObjectSubType;

                    IBrowsableTypeInfo subObjectType = tRef.GetSubstituteBrowsableType();
                    // Only references whose substitute type is an online code block type are
                    // rebuilt; the new one keeps name, parent folder and subtype but targets
                    // CodeBlockData.
                    if (subObjectType.TypeName.StartsWith(OnlineCodeBlockData.FullName))
                    {
                        blockObject.Delete();

                        IObjectTypeInfo target = offlineEsCoreDataBlock.Context.Meta.GetObjectType(CodeBlockData.FullName);

                        ICoreObject newTRef = offlineEsCoreDataBlock.Context.CreateTextualReference(tRefName, parentFolder, target, tRefType);

                        offlineEsCoreDataBlock.AddLink(DataBlockData.GeneratedFromMaster, newTRef);
                    }
                }
            }
            else
            {
                if (blockObject == null)
                {
                    IGeneralDataBlockSourceData onlineSpecificData = offlineEsCoreDataBlock.GetAttributeSet<IGeneralDataBlockSourceData>();

                    IObjectTypeInfo typeOfData;
                    // The data block's type selects which kind of object it refers to; any other
                    // type returns at once, skipping the folder move at the end too.
                    switch (onlineSpecificData.Type)
                    {
                        case DatablockType.Udt: // Udt:
                            typeOfData = offlineEsCoreDataBlock.Context.Meta.GetObjectType(UserTypeData.FullName);
                            break;

                        case DatablockType.FbTemplate: // FB Template:
                            typeOfData = offlineEsCoreDataBlock.Context.Meta.GetObjectType(FunctionBlockTemplateData.FullName);
                            break;

                        case DatablockType.VatTemplate: // Tag-Templatetabelle:
                            typeOfData = offlineEsCoreDataBlock.Context.Meta.GetObjectType(SystemDatatypeData.FullName);
                            break;

                        case DatablockType.ProgramInstanceDataBlock: // instance db
                        case DatablockType.ProgramSharedDataBlock: // shared db
                            typeOfData = offlineEsCoreDataBlock.Context.Meta.GetObjectType(CodeBlockData.FullName);
                            break;

                        default:
                            return;
                    }

                    // typeId comes from VersionId and typeName from TypeObjectId; an empty GUID
                    // leaves the matching string null.
                    string typeName = null;
                    string typeId = null;
                    var onlineName = onlineSpecificData.OfName;
                    var typeAttrs = offlineEsCoreDataBlock.GetAttributeSet<ICoreTypeObjectAttributes>();
                    var guid = typeAttrs.VersionId;
                    if (guid != Guid.Empty)
                    {
                        typeId = guid.ToString();
                    }

                    guid = typeAttrs.TypeObjectId;
                    if (guid != Guid.Empty)
                    {
                        typeName = guid.ToString();
                    }

                    // An udt may depend on a library type, try to find that library type first
                    if (!string.IsNullOrEmpty(typeName))
                    {
                        // The library lookup needs a type object id and is keyed by "VGUID:" plus
                        // the version id.
                        bool complete = UploadAction == PlusBlockConsistencyService.UploadActionEnum.SwComplete;
                        blockObject = VELVOTROLibraryService.FindAndCopyLibraryType("VGUID:" + typeId, OfflineTarget, LibraryElementNamespace.Derived, complete);

                        if (blockObject != null)
                        {
                            // 1. We have found the library element - but does it refers to UDT
                            ICoreObject onlineInstructionProxy = null;
                            // A proxy must derive from exactly one instruction, which then becomes
                            // the candidate; any other count throws.
                            if (blockObject.IsTypeOf(IECPLInstructionProxyData.FullName))
                            {
                                using (ICoreObjectCollection origin =
                                       blockObject.GetLinkedObjects(IECPLInstructionProxyData.IsDerivedFrom,
                                                                    GetLinkedObjectsFlags.DisableRids))
                                {
                                    if (origin.Count != 1)
                                    {
                                        throw new
                                            InvalidOperationException(
                                                                      "Import data block: Couldn't find type block " +
                                                                      onlineName);
                                    }

                                    onlineInstructionProxy = blockObject;
                                    blockObject = origin[0]; // Instruction Object is now my block object which I was looking for
                                }
                            }

                            // 2. Try to get the part from the definition
                            if (blockObject.IsTypeOf(IECPLInstructionData.FullName))
                            {
                                // An instruction reached without a proxy throws, because the part
                                // copy below needs the proxy.
                                if (onlineInstructionProxy == null)
                                {
                                    throw new BlockLogicException("Library type can't be found!");
                                }

                                using (ICoreObjectCollection parts = blockObject.GetLinkedObjects(IECPLInstructionData.Parts,
                                                                                                  GetLinkedObjectsFlags.DisableRids))
                                {
                                    if (parts.Count == 0)
                                    {
                                        throw new
                                            InvalidOperationException(
                                                                      "Import data block: Couldn't find type block " +
                                                                      onlineName);
                                    }

                                    // Onlineproxy will help us to identify the library part, 'not' directly referenced by the udt
                                    ICoreObject onlineTarget = IecplUtilitiesFacade.Instance.GetControllerTarget((IBrowsable)offlineEsCoreDataBlock);

                                    // The first part matching the block's type, number, the
                                    // PlusCode variant and this controller is copied into the
                                    // project and becomes the link target. If none matches,
                                    // blockObject stays the instruction and is not linked below.
                                    foreach (ICoreObject part in parts)
                                    {
                                        if (part != null &&
                                            ((VELVOTROLibraryServiceInternal)VELVOTROLibraryService).MatchesImportInformation(
                                                                                        part, onlineSpecificData.Type.ToBlockHandlingDatablockType(),
                                                                                        onlineSpecificData.OfNumber,
                                                                                        "PlusCode",
                                                                                        onlineTarget))
                                        {
                                            // it matches, copy to target
                                            blockObject =
                                                VELVOTROLibraryService.CopyLibraryPartToProject(
                                                                                            part, onlineInstructionProxy,
                                                                                            onlineTarget, true);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // not in Library
                    if (blockObject == null)
                    {
                        // Without a name nothing is searched or created. A block of this upload
                        // with the referenced class and number wins and also corrects the stored
                        // OfName; otherwise an offline block of that name is looked up, and as a
                        // last resort a textual reference is created in the data block's folder.
                        if (!string.IsNullOrEmpty(onlineName))
                        {
                            blockObject = FindCurrentUploadedBlockObject(onlineSpecificData.OfType.ToBlockClass(), onlineSpecificData.OfNumber);
                            if (blockObject != null)
                            {
                                onlineSpecificData.OfName = blockObject.GetName();
                            }
                            else
                            {
                                blockObject = blockService.FindBlockByName(OfflineTarget, onlineSpecificData.OfType.ToBlockClass(), onlineSpecificData.OfName);
                            }
                            if (blockObject == null)
                            {
                                blockObject = offlineEsCoreDataBlock.Context.CreateTextualReference(onlineName, offlineEsCoreDataBlock.GetParent(), typeOfData, onlineSpecificData.OfType.ToString());
                            }
                        }
                    }

                    if ((blockObject != null) && !blockObject.IsTypeOf(IECPLInstructionData.FullName)) // type ref/derivation always allowed
                    {
                        // No back reference for usages of Udts.
                        if (typeOfData.IsTypeOf(CodeBlockData.FullName))
                        {
                            offlineEsCoreDataBlock.AddLink(DataBlockData.IsGeneratedFrom, blockObject);
                        }
                        else
                        {
                            offlineEsCoreDataBlock.AddLink(DataBlockData.GeneratedFromMaster, blockObject);
                        }
                    }
                }
            }

            // Applies only to data blocks placed directly in the folder named ProgramBlocksFolder
            // that refer to a block type.
            if (offlineEsCoreDataBlock.GetParent().GetName() == "ProgramBlocksFolder")
            {
                IGeneralDataBlockSourceData onlineSpecificData = offlineEsCoreDataBlock.GetAttributeSet<IGeneralDataBlockSourceData>();

                if ((onlineSpecificData.OfType != BlockType.Undefined) &&
                    (offlineEsCoreDataBlock.GetIECPLObject() is IBlockInternal currentBlock))

                {
                    // System or system know-how protected blocks, other than extended or system
                    // protected instance data blocks, are handed to MoveToSystemblocksFolder with
                    // their type object unless that type is a library instruction.
                    if (currentBlock.IsSystem || currentBlock.IsSystemKnowHowProtected)
                    {
                        if ((currentBlock.Kind != BlockKind.ExtendedInstanceDataBlock) &&
                            (currentBlock.Kind != BlockKind.SystemKnowHowProtectedInstanceDataBlock) &&
                            (!blockObject.IsTypeOf(IECPLInstructionData.FullName)))
                        {
                            // move down to underlying folder
                            InstanceDBUtil.MoveToSystemblocksFolder(blockObject, offlineEsCoreDataBlock);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True only when the online service exists, reports online and the online target's data
        /// says Online.
        /// </summary>
        private bool IsOnlineModeActive()
        {
            if (SplOnlineService == null)
            {
                return false;
            }

            if (!SplOnlineService.IsOnline)
            {
                return false;
            }

            IOnlineTargetData onlineTargetData = OnlineTarget.GetAttributeSet<IOnlineTargetData>();
            if ((onlineTargetData == null) || (onlineTargetData.OnlineState != TargetOnlineState.Online))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// For each call location whose implementation is SPL or SPL library and names an original
        /// part, finds the instruction's library type by version GUID and copies that part into the
        /// project. The first successful copy ends the location loop for that instruction; the
        /// outer loop goes on with the next one.
        /// </summary>
        private void RestoreSFBsAndSFCs(IEnumerable<IIdent> idents)
        {
            foreach (var instruction in idents.Cast<IInstruction>())
            {
                foreach (CrossRefLocation location in instruction.Locations)
                {
                    if (location.AccessKind == CrossRefAccessKind.Call)
                    {
                        IInstructionImplementationDetails implementationDetails = instruction.GetInstructionUsageForLocation(location.NetId, location.UId)?.InstructionImplementation.GetImplementationDetails();

                        if ((implementationDetails != null && implementationDetails.Implementation == TypeOfInstructionImplementation.Spl) ||
                            (implementationDetails != null && implementationDetails.Implementation == TypeOfInstructionImplementation.SplLib))
                        {
                            // If found a location is in an SFC or SFB, then it might need the implementation restored..
                            if (!string.IsNullOrEmpty(implementationDetails.OriginalPartName))
                            {
                                // found block - complete the import
                                bool complete = UploadAction == PlusBlockConsistencyService.UploadActionEnum.SwComplete;
                                // Deleted instructions take the GUID from their linked library
                                // proxy's name, which must parse as a GUID or the constructor
                                // throws; others use VersionId.
                                var guid = instruction.IdentState == IdentStates.Deleted ? new Guid(((IInstructionInternal)instruction).GetLinkedLibraryProxy().GetName()) : (Guid)instruction.VersionId;
                                var onlineInstructionProxy = VELVOTROLibraryService.FindAndCopyLibraryType("VGUID:" + guid.ToString(), OfflineTarget, LibraryElementNamespace.Derived, complete);

                                if (onlineInstructionProxy != null && onlineInstructionProxy.IsTypeOf(IECPLInstructionProxyData.FullName))
                                {
                                    ICoreObject origin = onlineInstructionProxy.GetLinkedObject(IECPLInstructionProxyData.IsDerivedFrom);
                                    if (origin != null)
                                    {
                                        ICoreObject part = VELVOTROLibraryService.GetPartFromIECPLInstruction(origin, implementationDetails.OriginalPartName, OfflineTarget);
                                        if (part != null)
                                        {
                                            // it matches, copy to target
                                            ICoreObject copyOfPart = VELVOTROLibraryService.CopyLibraryPartToProject(
                                                part, onlineInstructionProxy, OfflineTarget, complete);
                                            if (copyOfPart != null)
                                            {
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Syncs offline units with the online target entity before blocks are created: a complete
        /// upload recreates all offline units, a unit upload recreates the command's units, any
        /// other upload stores the entity on the offline unit access and recreates only missing
        /// units that objects or tag tables need. A missing entity or unit service skips
        /// everything.
        /// </summary>
        private void UpdateUnitCache(VelvoTroContentInfo plcContentInfo, List<List<ICoreObject>> onlineEsBlocksAndUdtsToLoad)
        {
            VelvoTroEntityInfo entity = plcContentInfo.GetEntity(EntityInstanceRid.TargetId);
            if (entity == null)
            {
                return;
            }

            var emf = PlusLoadContext.CoreExtensionFacade;
            var onlineUnitOnlineCache = emf.GetUnitService<ISplSwUnitOnlineCache>(OnlineTarget);
            var offlineUnitAccess = emf.GetUnitService<ISplSwUnitPlcEntityAccess>(PlusLoadContext.LoadConnection.OfflineTarget);

            if (onlineUnitOnlineCache == null || offlineUnitAccess == null)
            {
                return;
            }

            switch (UploadAction)
            {
                case PlusBlockConsistencyService.UploadActionEnum.SwComplete:
                    // all offline units are recreated from the online plc entity
                    onlineUnitOnlineCache.RecreateAllOfflineUnitsFromOnlinePlcEntity(PlusLoadContext.LoadConnection.OfflineTarget, entity);
                    break;

                case PlusBlockConsistencyService.UploadActionEnum.Unit:
                    // get units from the command
                    var unitsToUpload = LoadCommand.Arguments["CommandObjects"] as List<ICoreObject>;
                    // The command objects must be a List<ICoreObject>; anything else turns into
                    // null through the as cast.
                    onlineUnitOnlineCache.RecreateOfflineUnitsFromOnlinePlcEntity(
                                                                                  PlusLoadContext.LoadConnection.OfflineTarget,
                                                                                  unitsToUpload,
                                                                                  entity);
                    break;

                default:
                    // we need to fill the access with the online plc content so plccontent can be uploaded later
                    offlineUnitAccess.OnlinePlcEntityInfo = entity;

                    var newUnits = new List<ICoreObject>();

                    // create offline objects that will be created as units
                    var offlineUnitManager = emf.GetUnitService<ISplSwUnitManager>(OfflineTarget);
                    // Without an offline unit manager no units are computed, and nothing is
                    // recreated.
                    if (offlineUnitManager is not null)
                    {
                        foreach (var unitCreationList in onlineEsBlocksAndUdtsToLoad)
                        {
                            CalculateUnitsToCreate(unitCreationList, newUnits, offlineUnitManager);
                        }

                        if (m_TagTableUpload != null)
                        {
                            CalculateUnitsToCreate(m_TagTableUpload.ObjectsToUpload, newUnits, offlineUnitManager);
                        }
                    }

                    if (newUnits.Count > 0)
                    {
                        onlineUnitOnlineCache.RecreateOfflineUnitsFromOnlinePlcEntity(PlusLoadContext.LoadConnection.OfflineTarget, newUnits, entity);
                    }
                    break;
            }
        }

        /// <summary>
        /// DataType check: Collects the uploaded objects using system named value types whose version differs from the one in the project.
        /// </summary>
        private Dictionary<ICoreObject, List<string>> CheckSystemNamedValueTypeVersionDifference(List<VelvoTroSystemNamedValueType> systemNamedValueTypes)
        {
            // Both the software target and its semantic tree are required; either missing throws.
            var swTarget = GetSwTarget();
            if (swTarget == null)
            {
                throw new InvalidOperationException("Unable to get swTarget");
            }
            var factory = WorkingContext.DlcResolver.Get<ISemanticTreeFactory>();

            ISemanticTree tree = factory.CreateSemanticTree(swTarget, true);
            if (tree == null)
            {
                throw new InvalidOperationException("Unable to create semanticTree");
            }

            // ToDictionary throws if two types share a fully qualified name.
            var systemNamedValueTypeDict = systemNamedValueTypes.ToDictionary(
                                                                              x => x.FullyQualifiedName,
                                                                              x => x);

            var libraryDifferences = new Dictionary<ICoreObject, List<string>> { };
            foreach (var onlineEsObject in m_OnlineEsBlocksAndUdtsToLoad.SelectMany(list => list))
            {
                // Each uploaded object is looked up by name as a declaration in the root scope and
                // its parents; objects without one are skipped.
                var symbol = ((IProgramDeclaration)tree.RootDeclaration).LocalScope.LookupDeclaration<ISymbolGivingDeclaration>(onlineEsObject.GetName(), LookupStrategy.KindOfFolder | LookupStrategy.CheckParentScopes);

                if (symbol == null)
                {
                    continue;
                }

                foreach (ISymbol declSymbol in symbol.Symbols)
                {
                    // Named value type declarations are checked by their own name, named values by
                    // their parent scope's name.
                    switch (declSymbol.TargetDeclaration)
                    {
                        case INamedValueTypeDeclaration nValueType:
                            ValidateLibraryVersionInconsistency(nValueType.FullyQualifiedName, systemNamedValueTypeDict, swTarget, libraryDifferences, onlineEsObject);
                            continue;
                        case INamedValueDeclaration namedValue:
                            ValidateLibraryVersionInconsistency(namedValue.ParentScope.FullyQualifiedName, systemNamedValueTypeDict, swTarget, libraryDifferences, onlineEsObject);
                            break;
                    }
                }
            }

            return libraryDifferences;
        }

        /// <summary>
        /// Records the type name under the object when the project's version differs, by ordinal
        /// comparison, from the device's. Types not in the device list or without a project version
        /// record nothing, and each name is stored once per object. Example: device 1.1 and project
        /// 1.0 add the name.
        /// </summary>
        private void ValidateLibraryVersionInconsistency(string fullyQualifiedName, Dictionary<string, VelvoTroSystemNamedValueType> systemNamedValueTypeDict,
                                                            ISwTarget swTarget, Dictionary<ICoreObject, List<string>> libraryDifferences, ICoreObject objectToLoad)
        {
            if (!systemNamedValueTypeDict.TryGetValue(fullyQualifiedName, out var systemNamedValueType))
            {
                return;
            }

            var existingVersion = WorkingContext.DlcResolver.Get<ISystemNamedValueTypeUsageProvider>()
                                                 .GetSystemNamedValueVersion(WorkingContext, swTarget, systemNamedValueType.FullyQualifiedName);

            if (existingVersion == null || string.Equals(existingVersion, systemNamedValueType.Version, StringComparison.Ordinal))
            {
                return;
            }

            if (!libraryDifferences.ContainsKey(objectToLoad))
            {
                libraryDifferences[objectToLoad] = new List<string>();
            }

            if (!libraryDifferences[objectToLoad].Contains(fullyQualifiedName))
            {
                libraryDifferences[objectToLoad].Add(fullyQualifiedName);
            }
        }

        /// <summary>
        /// DataType check: Creates the warning messages that occur if some difference in datatype version are discovered.
        /// </summary>
        private void CreateSystemNamedValueTypeVersionDifferenceWarningMessage(Dictionary<ICoreObject, List<string>> libraryDifferences)
        {
            // Builds a three-level tree: one info message when there are differences, one group
            // message per object with a navigator that selects it, and one warning per differing
            // type name under it. An empty dictionary logs nothing.
            IMessageCell parentCell = null;
            if (!libraryDifferences.IsNullOrEmpty())
            {
                parentCell = LogFeedbackMessage(s_SystemNamedValueTypeDifferentLibraryVersionInfoId, string.Empty);
            }

            foreach (KeyValuePair<ICoreObject, List<string>> pair in libraryDifferences)
            {
                var itemMessageCell = LogFeedbackMessage(s_SystemNamedValueTypeDifferentLibraryVersionGroupId, pair.Key.GetName(), parentCell, pair.Key);
                foreach (var entry in pair.Value)
                {
                    LogFeedbackMessage(s_SystemNamedValueTypeDifferentLibraryVersionWarningId, entry, itemMessageCell);
                }
            }
        }
    }
}
