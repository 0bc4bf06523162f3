/*
 * Builds the online proxy object tree for a PLC download from the offline project state. Transform
 * runs a fixed sequence of steps. It locates the program root and the configured-types root,
 * rebuilding the online model and looking the program root up again if needed. It then registers
 * extra download items, sets program attributes and prunes the proxy tree. Next it rebuilds
 * configured types, tags and constants, blocks, events, the program change and the container
 * changes. Finally it raises the image-changed flag. The DownloadItems dictionary in
 * LoadContextData is the shared state: each item's type, CompareState and Action decide what is
 * created, filled or deleted, and several steps add items or change their Action. Derived classes
 * supply EStoAS, which every step calls with an offline object (or null) and a wrapper around the
 * proxy object, plus the configured-type comparison. The public helpers answer writer queries
 * through ILoadContextWithoutOms and related interfaces.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Online;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Model;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.SPLOMSPlus;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService.Exceptions;
using Siemens.Welrator.Lang.Loader.AsomWriter.DAC.Omsp;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v02;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.Online.RidService;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus;
using IecplUtilities = Siemens.Welrator.PlcLanguages.BlockLogic.IecplUtilities;
using Ids = Siemens.Automation.OMSPlus.IDs.NativeObjects.Ids;
using Object = Siemens.Automation.OMSPlus.Managed.Object;
using ValueType = Siemens.Automation.OMSPlus.Managed.ValueType;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator
{
    /// <summary>
    /// Abstract base for download transformators. Its state is only valid inside one Transform
    /// call: the two guarded root handles are fetched at the start and released in its finally
    /// block.
    /// </summary>
    internal abstract class PlusDownloadAbstractTransformator : PlusAbstractTransformator, IPlusDownloadAbstractTransformatorPrivate, ILoadContextWithoutOms
    {
        /// <summary>
        /// Guarded handle to the configured-types root. It is fetched in Transform, passed by ref
        /// to CreateAreaTypeInfo, and released, disposed and set to null when Transform ends.
        /// </summary>
        internal GuardedObject m_ConfiguredTypes;
        /// <summary>
        /// Guarded handle to the program root that blocks, events, tags, constants and the change
        /// objects are created under. Every Transform step checks it for null first and returns
        /// InvalidObjectIdError if it is missing.
        /// </summary>
        internal GuardedObject m_PlcProgram;
        /// <summary>
        /// Fallback session that the ClientSession property returns only when the current load
        /// connection exposes no session of its own.
        /// </summary>
        private readonly ClientSession m_ClientSession;
        internal IPlusLoadContext m_LoadContext;
        private readonly TypeInfoAccess m_TypeInfoAccess;

        /// <summary>
        /// Proxy API error codes. They are compared with (int)error.Code or written into
        /// CompleteCode. NoSuchObjectIdError is the usual trigger for creating a missing object,
        /// AlreadyExistingError is tolerated when linking, and InvalidClassInStreamError triggers
        /// one retry with interface binaries.
        /// </summary>
        private const int InvalidObjectIdError = -263;
        private const int InvalidArgumentError = -3;
        private const int ClassIdNotImplementedError = -38;
        private const int NoSuchObjectIdError = -12;
        private const int AlreadyExistingError = -52;
        private const int InvalidClassInStreamError = -258;

        /// <summary>
        /// Object RIDs, class RIDs and attribute IDs used against the proxy API; each is used only
        /// by the member that names it.
        /// </summary>
        private const uint EventsContainerRid = 10;
        private const uint SkippedProgramChildRid = 14;
        private const uint ProgramChangeRid = 56;
        private const uint ProgramChangeClassRid = 8040;
        private const uint ContainerChangesClassRid = 8135;
        private const uint ConstantClassRid = 4273;
        private const uint DataBlockWithValueClassRid = 2574;
        private const uint DbTypeRefAid = 2550;
        private const uint ImageChangedAid = 3635;
        private const uint LanguageIdAid = 4271;
        private const uint DynSubrangesAid = 4543;
        private const uint CfTimestampAid = 529;
        private const uint CfSizeAid = 410;
        /// <summary>
        /// Flag bit that ApplyStoreInSeparateFileFlag sets or clears on every object it is called
        /// for.
        /// </summary>
        private const uint ForceStoreInSpecialFileFlag = 2097152;

        /// <summary>
        /// Called only during delta downloads, with the offline object, the type info just loaded
        /// from its binary, and the map of proxy RID to {timestamp, size} captured before the old
        /// type infos were deleted. A true result queues that type info for download.
        /// </summary>
        protected abstract bool IsConfiguredTypeOnlineOfflineDifferent(ICoreObject offlineObject,
            Object offlineCFType, Dictionary<uint, ulong[]> onlineCFTypeData);

        /// <summary>
        /// Called by every Transform step to fill a proxy object, sometimes with a null offline
        /// object. Its Error stops the whole Transform as soon as it reports failure.
        /// </summary>
        public abstract Error EStoAS(ICoreObject esObject, IAsDataMapper splAsObject);

        public IPlusLoadContext LoadContext
        {
            get { return m_LoadContext; }
            set { m_LoadContext = value; }
        }

        public Siemens.Automation.Basics.IWorkingContext WorkingContext { get; }

        public DateTime DownloadTimestamp => LoadContextData.DownloadTimestamp;

        public IConfiguredTypesComparer ConfiguredTypesComparer => LoadContextData.ConfiguredTypesComparer;

        public IOfflineModel OfflineModel => LoadContextData.OfflineModel;

        public IPlusLoadContextData LoadContextData { get; }

        public ICoreObject OfflineTarget { get; }

        IFRManager ILoadContextWithoutOms.IfrManager => IfrManager;
        protected IFRManager IfrManager { get; }

        ITagService ILoadContextWithoutOms.TagService => TagService;

        public IMDDService MddService { get; }

        public VelvoTroDownloadInformation PlcDownloadInformation { get; }

        public IRidService RidService { get; set; }

        protected DocumentRidManager DocumentRidManager { get; }

        internal ITagService TagService { get; }

        public GuardedObject ConfiguredTypes
        {
            get { return m_ConfiguredTypes; }
            set { m_ConfiguredTypes = value; }
        }

        public GuardedObject PlcProgram
        {
            get { return m_PlcProgram; }
            set { m_PlcProgram = value; }
        }

        /// <summary>
        /// Prefers the session on the current load connection, so a connection swapped in during
        /// Transform is used from then on; it falls back to the stored session only when no
        /// connection session exists.
        /// </summary>
        internal ClientSession ClientSession
        {
            get
            {
                return (LoadContext != null && LoadContext.LoadConnection != null &&
                        LoadContext.LoadConnection.ClientSession != null)
                    ? LoadContext.LoadConnection.ClientSession
                    : m_ClientSession;
            }
        }

        /// <summary>
        /// Set to the name of the offline block whose EStoAS call failed in TransformBlocks, so
        /// callers can report which element broke the download.
        /// </summary>
        public string ErrorElement { get; private set; }

        /// <summary>
        /// Takes everything from the load context once. LoadData.BusinessLogicLoadInfo must really
        /// be a PlusLoadContextData, or the cast throws InvalidCastException. TagService is null
        /// when the loaded component is not an ITagService.
        /// </summary>
        internal PlusDownloadAbstractTransformator(IPlusLoadContext loadContext)
        {
            LoadContext = loadContext;
            WorkingContext = loadContext.WorkingContext;
            OfflineTarget = loadContext.LoadContextData.OfflineModel.Target;
            LoadContextData = (PlusLoadContextData)loadContext.LoadData.BusinessLogicLoadInfo;
            IfrManager = IFRManager.Create(loadContext.LoadProvider.WorkingContext);
            TagService = loadContext.LoadProvider.WorkingContext.DlcManager.Load("Siemens.Automation.DomainServices.TagService") as
                ITagService;
            PlcDownloadInformation = loadContext.PlcDownloadInformation;

            RidService = loadContext.RidService;
            DocumentRidManager = new DocumentRidManager(RidService);

            // The hard cast throws if the target info is some other type; MddService stays null
            // only when GetTargetInfo returns null.
            var mddPlcInfo = (VELVOTROInfo)IecplUtilities.GetTargetInfo(OfflineTarget);
            MddService = mddPlcInfo?.MDD;

            m_TypeInfoAccess = new TypeInfoAccess();
        }

        /// <summary>
        /// Passes this transformator as the context for building the type-instance mapping table,
        /// with a null argument to the builder.
        /// </summary>
        public byte[] CreateMappingTable()
        {
            var createMappingTable = new CreateTypeInstanceMappingTable(this);
            return createMappingTable.CreateMappingTable(null);
        }

        /// <summary>
        /// Gets the program's child with ID 110 under its child with ID 10, creating it with class
        /// 2111 at the end of the list when it is missing. The result is always the pair of the
        /// last proxy status and a wrapper, and the wrapper is null on any failure.
        /// </summary>
        public (IDataAccessResult, IAsDataMapper) EnsureExistsAndGetMaxCycleTimeError()
        {
            Object objOmsPlcPogram = null;
            var returnValue = PlcProgram.ObjectGuarded.GetObjectFromID(10, ref objOmsPlcPogram);
            if (returnValue.Failed)
            {
                return (DataAccessResult.FromOmspError(returnValue), null);
            }

            Object objMaxCycleTimeErrors = null;
            returnValue = objOmsPlcPogram.GetObjectFromID(110, ref objMaxCycleTimeErrors);
            // Only a missing object leads to creation; any other lookup failure falls through to
            // the general check below and is returned as is.
            if ((int)returnValue.Code == NoSuchObjectIdError)
            {
                // Create MaxCycleTimeError if missing
                var placement = new ObjectPlacement { NewPosition = PlacementHint.AddLast };
                returnValue = objOmsPlcPogram.CreateChildObject(new Rid(2111), ref objMaxCycleTimeErrors,
                    new Composition(), placement, new Rid(110));
                if (returnValue.Failed)
                {
                    return (DataAccessResult.FromOmspError(returnValue), null);
                }

                objMaxCycleTimeErrors.Name = "MaxCycleTimeError";
            }

            if (returnValue.Failed)
            {
                return (DataAccessResult.FromOmspError(returnValue), null);
            }

            // When the child already existed, returnValue still holds the successful lookup
            // status, so the result reports success in both paths.
            var maxCycleTimeError = SPLOMSPlusObject.Create(ref objMaxCycleTimeErrors, false);
            return (DataAccessResult.FromOmspError(returnValue), maxCycleTimeError);
        }

        /// <summary>
        /// Wraps the result of EnsureExistsAndGetMaxCycleTimeError in a writer even when that call
        /// failed, so the writer can receive a null object; check the returned result before using
        /// it.
        /// </summary>
        public (IDataAccessResult, Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01.IASObjectSimpleWriter) EnsureExistsAndGetMaxCycleTimeErrorWriter()
        {
            var (dataAccessResult, maxCycleTimeError) = EnsureExistsAndGetMaxCycleTimeError();
            return (dataAccessResult, new MaxCycleTimeErrorWriter(maxCycleTimeError));
        }

        /// <summary>
        /// Chooses between the two document strategies. A complete download sends only offline
        /// documents, while a delta download starts from the documents already on the target and
        /// edits that set.
        /// </summary>
        public (IDataAccessResult, IReadOnlyDictionary<uint, byte[]>) GetAllDocumentsForDownload(
            IEsSourceInfoWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException(nameof(writer));
            }

            if (LoadContextData.Command == PlusDownloadCommand.CompleteDownload)
            {
                return GetAllDocumentsForCompleteDownload();
            }

            return GetAllDocumentsForDeltaDownload(writer);
        }

        /// <summary>
        /// Delta Downloads require the handling of documents to be added and to be removed
        /// </summary>
        private (IDataAccessResult, IReadOnlyDictionary<uint, byte[]>) GetAllDocumentsForDeltaDownload(
            IEsSourceInfoWriter writer)
        {
            // Fill the dictionary with existing documents from the target
            var (dataAccess, documentsDictionary) = GetExistingDocumentsFromOnline(writer);
            // Any failure reading the online secondary container stops the delta collection before
            // offline documents are touched.
            if (dataAccess.Failed)
            {
                return (dataAccess, null);
            }

            // Without a document service no document content can be read, so the whole collection
            // fails rather than sending a partial set.
            var documentService = DocumentUtilities.Instance.GetDocumentService(OfflineTarget);
            if (documentService == null)
            {
                return (DataAccessResult.Failure(), null);
            }

            // Keys offline documents by their online ID so download items can be matched to them.
            // ToDictionary throws ArgumentException if two documents map to the same ID.
            var offlineDocuments = documentService.GetDocuments().ToDictionary(x => (OnlineID) new DocumentID(x));

            //only write documents that were in changes downloaditems and dependencies
            foreach (var downloadItem in GetDocumentDownloadItems())
            {
                // Items with action None are unchanged and keep whatever the online container
                // already holds.
                if (downloadItem.Action == PlusDownloadAction.None)
                {
                    continue;
                }

                // The offline model is tried first and the online model is the fallback, so a
                // document that exists only online can still be resolved for deletion.
                // document.Key is the uint key used in the result dictionary.
                if (!LoadContextData.OfflineModel.OfflineDocuments.TryGetValue(downloadItem.Id, out var document) &&
                    !LoadContextData.OnlineModel.OnlineDocuments.TryGetValue(downloadItem.Id, out document))
                {
                    return (DataAccessResult.Failure(), null);
                }

                // A document removed offline and marked equal only needs its online entry dropped;
                // nothing is serialized for it.
                if (downloadItem.CompareState == PlusDownloadCompareState.OfflineOnlineEqual &&
                    downloadItem.Action == PlusDownloadAction.Delete)
                {
                    documentsDictionary.Remove(document.Key);
                    continue;
                }

                // An intentionally different document that is updated has its old online entry
                // removed. Execution then continues, so the freshly serialized offline content is
                // written under the same key below.
                if (downloadItem.CompareState == PlusDownloadCompareState.IntentionallyDifferent
                    && downloadItem.Action == PlusDownloadAction.Update)
                {
                    documentsDictionary.Remove(document.Key);
                }

                // Every remaining item must have offline content. An item that was resolved only
                // through the online model and is not a plain delete ends the collection with a
                // failure here.
                if (!offlineDocuments.TryGetValue(downloadItem.Id, out var splDocument))
                {
                    return (DataAccessResult.Failure(), null);
                }

                // One document failing to serialize aborts the whole collection and no partial
                // dictionary is returned.
                var (dar, dataSerialized) = SerializeDocument(splDocument, documentService);
                if (dar.Failed)
                {
                    return (dar, null);
                }

                // An entry the online container already holds for this document is replaced.
                documentsDictionary[document.Key] = dataSerialized;
            }

            // The result holds the online entries that were not touched plus every added or
            // replaced offline document.
            return (DataAccessResult.Success(), documentsDictionary);
        }

        /// <summary>
        /// Builds the set of documents from offline content only, because the target replaces its
        /// whole attachment list on a complete download.
        /// </summary>
        private (IDataAccessResult, IReadOnlyDictionary<uint, byte[]>) GetAllDocumentsForCompleteDownload()
        {
            var documentsDictionary = new Dictionary<uint, byte[]>();
            //PLC does not have to manage document changes as the attachment list is sent over and the PLC will overwrite whatever it has lying around
            var documentService = DocumentUtilities.Instance.GetDocumentService(OfflineTarget);
            if (documentService == null)
            {
                return (DataAccessResult.Failure(), null);
            }

            var offlineDocuments = documentService.GetDocuments().ToDictionary(x => (OnlineID) new DocumentID(x));
            foreach (var downloadItem in GetDocumentDownloadItems())
            {
                if (downloadItem.Action == PlusDownloadAction.None)
                {
                    continue;
                }

                //file is deleted already -> nothing more to do
                if (downloadItem.CompareState == PlusDownloadCompareState.OfflineOnlineEqual &&
                    downloadItem.Action == PlusDownloadAction.Delete)
                {
                    continue;
                }

                // Unlike the delta path there is no fallback to the online model; every document
                // to send must be known offline.
                if (!LoadContextData.OfflineModel.OfflineDocuments.TryGetValue(downloadItem.Id, out var document))
                {
                    return (DataAccessResult.Failure(), null);
                }

                if (!offlineDocuments.TryGetValue(downloadItem.Id, out var splDocument))
                {
                    return (DataAccessResult.Failure(), null);
                }

                var (dar, dataSerialized) = SerializeDocument(splDocument, documentService);
                if (dar.Failed)
                {
                    return (dar, null);
                }

                // Add throws ArgumentException if two download items resolve to the same document
                // key.
                documentsDictionary.Add(document.Key, dataSerialized);
            }

            return (DataAccessResult.Success(), documentsDictionary);
        }

        /// <summary>
        /// Explicit interface entry that forwards to the overridable Transform.
        /// </summary>
        Error IPlusDownloadAbstractTransformatorPrivate.Transform() => Transform();

        /// <summary>
        /// Runs the transformation steps in a fixed order and returns the first failing Error;
        /// later steps rely on earlier ones. CleanupProxy removes stale objects before they are
        /// rebuilt. TransformConfiguredTypes empties and reloads the type infos before
        /// TransformTags appends the area types. TransformBlocks must run before TransformEvents,
        /// because event linking looks up each handler block under the program root.
        /// </summary>
        protected virtual Error Transform()
        {
            Error error = default(Error);
            // Both type lists are rebuilt from scratch on each run. Without clearing them, entries
            // from a previous Transform would be downloaded or deleted again.
            LoadContextData.ConfiguredTypesDeleteList.Clear();
            LoadContextData.ConfiguredTypesDownloadList.Clear();

            try
            {
                error = ((Object)LoadContext.LoadConnection.ClientSession.ProxyObjectRoot).GetObjectFromID(3, ref m_PlcProgram);
                // The online model is rebuilt when the program root is missing or when
                // ClientSessionOfOnlineModelIsNotValid reports a dead session. The old model is
                // disposed and the program handle released before a new one is made.
                if ((int)error.Code == NoSuchObjectIdError || ClientSessionOfOnlineModelIsNotValid())
                {
                    LoadContext.LoadContextData.OnlineModel?.Dispose();
                    TryReleasePlcProgramGuardedObject();

                    var createOnlineModelStrategy = StrategySelector.SelectCreateOnlineModelStategy(LoadContext);
                    // Without a strategy the first lookup's error is returned. That error can be a
                    // success when only the session check caused the rebuild.
                    if (createOnlineModelStrategy == null)
                    {
                        return error;
                    }

                    LoadContext.LoadContextData.OnlineModel =
                        createOnlineModelStrategy.CreateOnlineModel(LoadContext.LoadConnection,
                            LoadContext.OmsErrorHandling);
                    // A culture provider is created only for a new, non-null model;
                    // GetOfflineCultureIDs reads it later.
                    if (LoadContext.LoadContextData.OnlineModel != null)
                    {
                        LoadContext.LoadContextData.CultureDownloadProvider =
                            TargetCultureProviderFactory.Create(LoadContext);
                    }

                    // The program root is looked up again because the rebuild can replace the
                    // connection and its proxy root.
                    error = ((Object)LoadContext.LoadConnection.ClientSession.ProxyObjectRoot).GetObjectFromID(3,
                        ref m_PlcProgram);
                }

                if (error.Failed)
                {
                    return error;
                }

                // The configured-types root is fetched only after the program root, and both must
                // succeed before any step runs.
                error = ((Object)LoadContext.LoadConnection.ClientSession.ProxyObjectRoot).GetObjectFromID(537, ref m_ConfiguredTypes);
                if (error.Failed)
                {
                    return error;
                }

                // Registers the additional items before CleanupProxy and the transform steps read
                // DownloadItems, so they are handled in this run.
                AddAdditionalDownloadItems();

                error = SetPLCProgramAttributes();
                if (error.Failed)
                {
                    return error;
                }

                error = CleanupProxy();
                if (error.Failed)
                {
                    return error;
                }

                error = TransformConfiguredTypes();
                if (error.Failed)
                {
                    return error;
                }

                error = TransformTags();
                if (error.Failed)
                {
                    return error;
                }

                error = TransformBlocks();
                if (error.Failed)
                {
                    return error;
                }

                error = TransformEvents();
                if (error.Failed)
                {
                    return error;
                }

                error = TransformPlcProgramChange();
                if (error.Failed)
                {
                    return error;
                }

                error = TransformSoftwareChecksum();
                if (error.Failed)
                {
                    return error;
                }

                // Raises the image-changed flag only after every step succeeded;
                // SetPLCProgramAttributes cleared it at the start, so a failed run leaves it
                // false.
                var guardedObject = m_PlcProgram.ObjectGuarded;
                var splAsObject = SPLOMSPlusObject.Create(ref guardedObject, false);
                var result = splAsObject.SetData(ImageChangedAid, true);

                if (result.Failed)
                {
                    return result.ToOmspError();
                }
            }
            finally
            {
                // Always runs, even when a step throws, so neither guarded root stays held after
                // Transform.
                ConfiguredTypes?.ReleaseGuard();
                ConfiguredTypes?.Dispose();
                ConfiguredTypes = null;

                TryReleasePlcProgramGuardedObject();
            }

            return error;
        }

        /// <summary>
        /// Replaces the container-changes object. Any existing one is deleted, and a new one is
        /// created from ContainerChangesClassRid with the RID supplied by the RID service and
        /// filled through EStoAS from the program-information object.
        /// </summary>
        protected virtual Error TransformSoftwareChecksum()
        {
            var rid = (uint)LoadContext.RidService.GetObjectContainerChangesRid();
            Object objContainerChanges = null;
            // A lookup failure is taken to mean there is no old object, and creation continues;
            // only a failed delete stops the method.
            Error error = ((Object)LoadContext.LoadConnection.ClientSession.ProxyObjectRoot).GetObjectFromID(rid, ref objContainerChanges);
            if (error.Succeeded)
            {
                error = PlcProgram.ObjectGuarded.DeleteChildObject(objContainerChanges);
                if (error.Failed)
                {
                    return error;
                }
            }

            Class cfContainerChanges = null;
            error = PlcProgram.ObjectGuarded.GetClassFromID(ContainerChangesClassRid, ref cfContainerChanges);
            if (error.Failed)
            {
                return error;
            }

            // The object is created detached, outside the tree, and is attached below only if
            // EStoAS leaves it in the NEW state.
            error = cfContainerChanges.CreateObject(ref objContainerChanges);
            if (error.Failed)
            {
                return error;
            }

            objContainerChanges.SetRID(new Rid(rid));
            objContainerChanges.Name = "ContainerChanges";

            var relevantRootObject = ProgramInformation.GetProgramInformationObject(LoadContext.LoadConnection.OfflineTarget);
            error = EStoAS(relevantRootObject, SPLOMSPlusObject.Create(ref objContainerChanges, false));
            if (error.Failed)
            {
                return error;
            }

            // If EStoAS changed the object's state away from NEW, the method returns without
            // adding it, reporting the EStoAS result.
            if (objContainerChanges.ObjectState != ObjectStateType.NEW)
            {
                return error;
            }

            var placement = new ObjectPlacement { NewPosition = PlacementHint.AddLast };
            error = PlcProgram.ObjectGuarded.AddObject(objContainerChanges, placement, new Composition());
            return error;
        }

        /// <summary>
        /// Replaces the program-change object: any existing one under ProgramChangeRid is deleted,
        /// a fresh one is created first in the program, and EStoAS fills it without an offline
        /// object.
        /// </summary>
        protected virtual Error TransformPlcProgramChange()
        {
            const uint OmsLightProgramChangesRid = ProgramChangeRid;

            var rid = OmsLightProgramChangesRid;
            Object objProgramChange = null;
            Error error = ((Object)LoadContext.LoadConnection.ClientSession.ProxyObjectRoot).GetObjectFromID(rid, ref objProgramChange);
            if (error.Succeeded)
            {
                error = PlcProgram.ObjectGuarded.DeleteChildObject(objProgramChange);
                if (error.Failed)
                {
                    return error;
                }
            }

            // EStoAS runs only if creation worked; otherwise the creation error is returned.
            error = AddNewPlcProgramChangeToOmsProxyTree(ref objProgramChange);
            if (!error.Failed)
            {
                error = EStoAS(null, SPLOMSPlusObject.Create(ref objProgramChange, false));
            }

            return error;
        }

        /// <summary>
        /// Creates the program-change object as the first child of the program, with a fixed class
        /// RID and a fixed object RID.
        /// </summary>
        private Error AddNewPlcProgramChangeToOmsProxyTree(ref Object plcProgramChangeObject)
        {
            var programChangeRid = new Rid(ProgramChangeRid);
            var programChangeCid = new Rid(ProgramChangeClassRid);
            var placement = new ObjectPlacement { NewPosition = PlacementHint.AddFirst };
            return PlcProgram.ObjectGuarded.CreateChildObject(programChangeCid, ref plcProgramChangeObject,
                new Composition(), placement, programChangeRid);
        }

        /// <summary>
        /// Makes sure the ES compile info, the controller-specific type infos (failsafe programs
        /// only) and the container-changes object are always downloaded. Items that already exist
        /// are switched to Download with minor difference; missing ones are added.
        /// </summary>
        protected virtual void AddAdditionalDownloadItems()
        {
            IPlusDownloadDescription downloadDesc = LoadContextData;
            var itemsToAdd = new List<OnlineRid>
            {
                LoadContext.RidService.GetEsInfoRid(EsSourceInfoShape.ES_Compile)
            };

            var scope = LoadContext.LoadConnection.OfflineTarget.GetPlcScope();
            bool isSafetyProgram = scope == PlcScope.Failsafe;
            if (isSafetyProgram)
            {
                itemsToAdd.Add(LoadContext.RidService.GetEsInfoRid(EsSourceInfoShape
                    .ES_ControllerSpecificTypeInfos));
            }

            foreach (OnlineRid onlineRid in itemsToAdd)
            {
                // ChangeItem returns false when no item exists for the RID, and only then is a new
                // one added. These items are typed as constants, so TransformConstants handles
                // them when constant objects are enabled.
                if (!(downloadDesc.ChangeItem(onlineRid, PlusDownloadAction.Download,
                    PlusDownloadCompareState.OfflineOnlineDifferenceMinor,
                    PlusDownloadCompareDescription.None,
                    PlusDownloadSyncDescription.None)))
                {
                    LoadContextData.DownloadItems.Add(onlineRid,
                        new PlusLoadContextData.PlusDownloadConstants(onlineRid,
                            PlusDownloadCompareState.OfflineOnlineDifferenceMinor,
                            PlusDownloadCompareDescription.None,
                            PlusDownloadSyncDescription.None,
                            PlusDownloadAction.Download));
                }
            }

            var objectContainerChanges = LoadContext.RidService.GetObjectContainerChangesRid();
            if (!(downloadDesc.ChangeItem(objectContainerChanges, PlusDownloadAction.Download,
                PlusDownloadCompareState.OfflineOnlineDifferenceMinor,
                PlusDownloadCompareDescription.None,
                PlusDownloadSyncDescription.None)))
            {
                // Container changes are added as additional-item entries rather than constants, so
                // TransformConstants never selects them; TransformSoftwareChecksum handles that
                // object.
                LoadContextData.DownloadItems.Add(objectContainerChanges,
                    new PlusLoadContextData.PlusDownloadPlcAdditionalItems(objectContainerChanges,
                        PlusDownloadCompareState.OfflineOnlineDifferenceMinor,
                        PlusDownloadCompareDescription.None,
                        PlusDownloadSyncDescription.None,
                        PlusDownloadAction.Download));
            }
        }

        /// <summary>
        /// Writes three attributes on the program root: the project default language LCID as
        /// ushort, a cleared image-changed flag, and the dynamic DB number range as a two-element
        /// UInt16 array [min, max].
        /// </summary>
        internal virtual Error SetPLCProgramAttributes()
        {
            Error error = default(Error);
            if (ConfiguredTypes == null || PlcProgram == null)
            {
                error.CompleteCode = InvalidObjectIdError;
                return error;
            }

            var objPlcProgram = m_PlcProgram.ObjectGuarded;
            var splAsObject = SPLOMSPlusObject.Create(ref objPlcProgram, false);

            // Set Language ID
            var result = splAsObject.SetData(LanguageIdAid,
                (ushort)LoadContext.LoadConnection.OfflineTarget.Context.DefaultLanguage.LCID);
            if (result.Failed)
            {
                return result.ToOmspError();
            }

            // Set CPU Image change flag
            result = splAsObject.SetData(ImageChangedAid, false);
            if (result.Failed)
            {
                return result.ToOmspError();
            }

            // Both Value objects wrap proxy resources and are disposed when the method ends.
            using var valSubranges = new Value();
            using var values = new Value();

            var valueType = new ValueType(ScalarValueType.VE_UINT16, ArrayValueType.Array);
            const uint CNT_DYNSUBRANGE = 2;
            // The array is sized for exactly two entries: index 0 holds the range minimum and
            // index 1 the maximum.
            error = valSubranges.SetEmptyArrayValue(valueType, CNT_DYNSUBRANGE);
            if (error.Failed)
            {
                return error;
            }

            // One Value is reused for both entries; it is reset and stored at each index. For a
            // range of 1000..1999 the array becomes [1000, 1999]. Values above 65535 are truncated
            // by the ushort cast.
            error = values.SetValue(
                (ushort) LoadContextData.MddServiceEdit.DBnumberDynRange.MinValue);
            if (error.Failed)
            {
                return error;
            }

            error = valSubranges.SetValue(0, values);
            if (error.Failed)
            {
                return error;
            }

            error = values.SetValue(
                (ushort) LoadContextData.MddServiceEdit.DBnumberDynRange.MaxValue);
            if (error.Failed)
            {
                return error;
            }

            error = valSubranges.SetValue(1, values);
            if (error.Failed)
            {
                return error;
            }

            // The whole array is written in one call, so the attribute is never left holding only
            // one bound.
            result = splAsObject.SetData(DynSubrangesAid, valSubranges);
            if (result.Failed)
            {
                return result.ToOmspError();
            }

            return error;
        }

        /// <summary>
        /// Removes proxy objects that must not be downloaded and records each removal as a Delete
        /// item. On a complete download every program child goes, except the events container and
        /// SkippedProgramChildRid, along with every event inside the events container. On a delta
        /// download only blocks, events and constants marked equal with an action are removed.
        /// </summary>
        internal virtual Error CleanupProxy()
        {
            Error error = default(Error);

            if (ConfiguredTypes == null || PlcProgram == null)
            {
                error.CompleteCode = InvalidObjectIdError;
                return error;
            }

            var objectsToDeleteMainBlocks = new Dictionary<uint, Object>();
            var objectsToDeleteEvents = new Dictionary<uint, Object>();
            var objectsToDeleteNotUsed = new Dictionary<uint, Object>();

            var iteratorPlcProgram = new Iterator();
            var iteratorBlockInfo = new Iterator();
            // On a complete download everything is rebuilt, so the whole existing tree is
            // collected without looking at download items.
            if (LoadContextData.Command == PlusDownloadCommand.CompleteDownload)
            {
                // Collect objects to delete
                error = iteratorPlcProgram.InitForEachChildIterator(PlcProgram.ObjectGuarded);
                if (error.Failed)
                {
                    return error;
                }

                while (iteratorPlcProgram.CurrentObject != null)
                {
                    if (iteratorPlcProgram.CurrentObject.RID.RID == EventsContainerRid)
                    {
                        error = iteratorBlockInfo.InitForEachChildIterator(iteratorPlcProgram.CurrentObject);
                        // A failure to iterate the events container is ignored and its events are
                        // left in place.
                        if (error.Failed)
                        {
                            error = default(Error);
                        }
                        else
                        {
                            while (iteratorBlockInfo.CurrentObject != null)
                            {
                                // Dictionary.Add throws if two children report the same RID.
                                objectsToDeleteEvents.Add(iteratorBlockInfo.CurrentObject.RID.RID,
                                    iteratorBlockInfo.CurrentObject);
                                iteratorBlockInfo.Next();
                            }
                        }
                    }
                    else
                    {
                        if (iteratorPlcProgram.CurrentObject.RID.RID != SkippedProgramChildRid)
                        {
                            objectsToDeleteMainBlocks.Add(iteratorPlcProgram.CurrentObject.RID.RID,
                                iteratorPlcProgram.CurrentObject);
                        }
                    }

                    iteratorPlcProgram.Next();
                }
            }
            else
            {
                var blockidsToDelete = new List<uint>();
                var eventidsToDelete = new List<uint>();

                error = iteratorPlcProgram.InitForEachChildIterator(PlcProgram.ObjectGuarded);
                if (error.Failed)
                {
                    return error;
                }

                while (iteratorPlcProgram.CurrentObject != null)
                {
                    if (iteratorPlcProgram.CurrentObject.RID.RID == EventsContainerRid)
                    {
                        error = iteratorBlockInfo.InitForEachChildIterator(iteratorPlcProgram.CurrentObject);
                        if (error.Failed)
                        {
                            error = default(Error);
                        }
                        else
                        {
                            while (iteratorBlockInfo.CurrentObject != null)
                            {
                                eventidsToDelete.Add(iteratorBlockInfo.CurrentObject.RID.RID);
                                iteratorBlockInfo.Next();
                            }
                        }
                    }
                    else
                    {
                        blockidsToDelete.Add(iteratorPlcProgram.CurrentObject.RID.RID);
                    }

                    iteratorPlcProgram.Next();
                }

                // Only items whose offline and online states are equal but that still carry an
                // action are deleted; changed items are rebuilt later by their transform step.
                var blocksToDeleteInProxy = LoadContextData.DownloadItems.Values.Where(block =>
                    block is PlusLoadContextData.PlusDownloadBlock && 
                    block.CompareState == PlusDownloadCompareState.OfflineOnlineEqual &&
                    (block.Action != PlusDownloadAction.None));

                foreach (var block in blocksToDeleteInProxy)
                {
                    var onlineRid = block.Id as OnlineRid;
                    if (onlineRid == null)
                    {
                        continue;
                    }

                    Object proxyObject = null;
                    error = PlcProgram.ObjectGuarded.GetObjectFromID((uint) onlineRid, ref proxyObject);
                    // An item with no proxy object has nothing to remove, so the missing-object
                    // error is cleared and the loop continues.
                    if ((int) error.Code == NoSuchObjectIdError)
                    {
                        error = default(Error);
                    }
                    else
                    {
                        if (error.Failed)
                        {
                            return error;
                        }

                        // The ContainsKey check keeps two items that resolve to the same proxy
                        // object from throwing on Add.
                        if (!objectsToDeleteMainBlocks.ContainsKey(proxyObject.RID.RID))
                        {
                            objectsToDeleteMainBlocks.Add(proxyObject.RID.RID, proxyObject);
                        }
                    }
                }

                var eventsToDeleteInProxy = LoadContextData.DownloadItems.Values.Where(block =>
                    block is PlusLoadContextData.PlusDownloadEvent && 
                    block.CompareState == PlusDownloadCompareState.OfflineOnlineEqual &&
                    (block.Action != PlusDownloadAction.None));

                foreach (var events in eventsToDeleteInProxy)
                {
                    var onlineRid = events.Id as OnlineRid;
                    if (onlineRid == null)
                    {
                        continue;
                    }

                    Object proxyObject = null;
                    error = PlcProgram.ObjectGuarded.GetObjectFromID((uint) onlineRid, ref proxyObject);
                    if ((int) error.Code == NoSuchObjectIdError)
                    {
                        error = default(Error);
                    }
                    else
                    {
                        if (error.Failed)
                        {
                            return error;
                        }

                        if (!objectsToDeleteEvents.ContainsKey(proxyObject.RID.RID))
                        {
                            objectsToDeleteEvents.Add(proxyObject.RID.RID, proxyObject);
                        }
                    }
                }

                // Constants go to a separate map because their deletion records use the constants
                // item type.
                var constantsToDeleteInProxy = LoadContextData.DownloadItems.Values.Where(block =>
                    block is PlusLoadContextData.PlusDownloadConstants && 
                    block.CompareState == PlusDownloadCompareState.OfflineOnlineEqual &&
                    (block.Action != PlusDownloadAction.None));

                foreach (var constant in constantsToDeleteInProxy)
                {
                    var onlineRid = constant.Id as OnlineRid;
                    if (onlineRid == null)
                    {
                        continue;
                    }

                    Object proxyObject = null;
                    error = PlcProgram.ObjectGuarded.GetObjectFromID((uint) onlineRid, ref proxyObject);
                    if ((int) error.Code == NoSuchObjectIdError)
                    {
                        error = default(Error);
                    }
                    else
                    {
                        if (error.Failed)
                        {
                            return error;
                        }

                        if (!objectsToDeleteNotUsed.ContainsKey(proxyObject.RID.RID))
                        {
                            objectsToDeleteNotUsed.Add(proxyObject.RID.RID, proxyObject);
                        }
                    }
                }
            }

            // Each collected event gets a Delete item unless one already exists; this is how
            // complete-download deletions enter DownloadItems. Events are deleted through their
            // own parent because they live inside the events container.
            foreach (var objMain in objectsToDeleteEvents.Values)
            {
                OnlineRid rid = (OnlineRid)objMain.RID;
                if (!LoadContextData.DownloadItems.ContainsKey(rid))
                {
                    LoadContextData.DownloadItems.Add(rid,
                        new PlusLoadContextData.PlusDownloadEvent(rid,
                            PlusDownloadCompareState.OfflineOnlineEqual,
                            PlusDownloadCompareDescription.None,
                            PlusDownloadSyncDescription.None,
                            PlusDownloadAction.Delete));   
                }

                error = objMain.Parent.DeleteChildObject(objMain);
                if (error.Failed)
                {
                    // Deletion failures are ignored so that one undeletable object does not stop
                    // the download.
                    error = default(Error);
                }
            }

            // Blocks are direct children of the program, so they are deleted from the program root
            // and recorded as block Delete items.
            foreach (var objMain in objectsToDeleteMainBlocks.Values)
            {
                OnlineRid rid = (OnlineRid)objMain.RID;
                if (!LoadContextData.DownloadItems.ContainsKey(rid))
                {
                    LoadContextData.DownloadItems.Add(rid,
                        new PlusLoadContextData.PlusDownloadBlock(rid,
                            PlusDownloadCompareState.OfflineOnlineEqual,
                            PlusDownloadCompareDescription.None,
                            PlusDownloadSyncDescription.None,
                            PlusDownloadAction.Delete));
                }

                // delete blocks in the OMS proxy tree, because we don't want them to be downloaded
                error = PlcProgram.ObjectGuarded.DeleteChildObject(objMain);
                if (error.Failed)
                {
                    error = default(Error);
                }
            }

            // Unused constants are deleted from the program root and recorded as constant Delete
            // items, matching the type they were selected by.
            foreach (var proxyObject in objectsToDeleteNotUsed.Values)
            {
                OnlineRid rid = (OnlineRid)proxyObject.RID;
                if (!LoadContextData.DownloadItems.ContainsKey(rid))
                {
                    LoadContextData.DownloadItems.Add(rid,
                        new PlusLoadContextData.PlusDownloadConstants(rid,
                            PlusDownloadCompareState.OfflineOnlineEqual,
                            PlusDownloadCompareDescription.None,
                            PlusDownloadSyncDescription.None,
                            PlusDownloadAction.Delete));
                }

                // delete blocks in the OMS proxy tree, because we don't want them to be downloaded
                error = PlcProgram.ObjectGuarded.DeleteChildObject(proxyObject);
                if (error.Failed)
                {
                    error = default(Error);
                }
            }

            return error;
        }

        /// <summary>
        /// Decides whether a tag area is transformed. On a complete download every area is. On a
        /// delta download an area is transformed only if it has a download item with an action
        /// other than None.
        /// </summary>
        private bool CheckTransformTags(IPlusDownloadDescription downloadDesc, Ids omsRid)
        {
            //Collecting all TagTabeles if its a complete Downlaod (no delta downlaod)
            if (downloadDesc.Command == PlusDownloadCommand.CompleteDownload)
            {
                return true;
            }

            // The ID enum is converted to uint and then to OnlineRid so it matches the keys in
            // DownloadItems.
            var objAutomaticTag = downloadDesc.GetItem((OnlineRid) (uint) omsRid);
            if (objAutomaticTag == null || objAutomaticTag.Action == PlusDownloadAction.None)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Transforms constants first, then the I, Q and M areas plus counters and timers. For each
        /// selected area it creates a type info, records it for download, makes sure the area
        /// object exists in the program and fills it through EStoAS.
        /// </summary>
        internal virtual Error TransformTags()
        {
            Error error = default(Error);
            if (m_ConfiguredTypes == null || m_PlcProgram == null)
            {
                error.CompleteCode = InvalidObjectIdError;
                return error;
            }

            IPlusDownloadDescription downloadDesc = LoadContextData;
            var areaTags = new Dictionary<uint, string>();
            if (CheckTransformTags(downloadDesc, Ids.omlPio_PersistentI))
            {
                areaTags.Add((uint) Ids.omlPio_PersistentI, "IArea");
            }

            if (CheckTransformTags(downloadDesc, Ids.omlPio_PersistentQ))
            {
                areaTags.Add((uint) Ids.omlPio_PersistentQ, "QArea");
            }

            if (CheckTransformTags(downloadDesc, Ids.omlPio_PersistentM))
            {
                areaTags.Add((uint) Ids.omlPio_PersistentM, "MArea");
            }

            // Counters and timers are included only when the device description allows at least
            // one of them.
            if (LoadContextData.MddService.EditAttributes.MaxC > 0 &&
                CheckTransformTags(downloadDesc, Ids.omlPio_S7Counters))
            {
                areaTags.Add((uint) Ids.omlPio_S7Counters, "S7Counters");
            }

            if (LoadContextData.MddService.EditAttributes.MaxT > 0 &&
                CheckTransformTags(downloadDesc, Ids.omlPio_S7Timers))
            {
                areaTags.Add((uint) Ids.omlPio_S7Timers, "S7Timers");
            }

            // A new type-info builder is made for each run. The area getters near the end of this
            // class read this builder, so they see the data from the latest TransformTags call.
            LoadContextData.TypeInfoBuilder = new OmspTypeInfos(LoadContext, LoadContext.WorkingContext);

            // Constants are transformed before the areas use the new builder; a failure there
            // stops the tag transform.
            error = TransformConstants();
            if (error.Failed)
            {
                return error;
            }

            foreach (var area in areaTags.Values)
            {
                error = LoadContextData.TypeInfoBuilder.CreateAreaTypeInfo(ref m_ConfiguredTypes, LoadContext.LoadConnection.OfflineTarget, area, out var areaTypeInfo);
                if (error.Failed)
                {
                    return error;
                }

                // These IDs are appended after TransformConfiguredTypes has sorted the download
                // list, so area type infos follow the sorted entries. The Contains check prevents
                // duplicates.
                if (!LoadContextData.ConfiguredTypesDownloadList.Contains(areaTypeInfo.RID.RID))
                {
                    LoadContextData.ConfiguredTypesDownloadList.Add(areaTypeInfo.RID.RID);
                }
            }

            Object asObject = null;

            // A missing area object is created as the first child of the program, with a class RID
            // chosen per area and the area's own ID as its RID. The default branch returns because
            // only the five known keys are ever added.
            foreach (uint rid in areaTags.Keys)
            {
                error = ((Object)LoadContext.LoadConnection.ClientSession.ProxyObjectRoot).GetObjectFromID(rid, ref asObject);
                if ((int)error.Code == NoSuchObjectIdError)
                {
                    var placement = new ObjectPlacement { NewPosition = PlacementHint.AddFirst };
                    Rid rootRID = default(Rid);
                    //Create controllertags on presence of user controller tags
                    switch (rid)
                    {
                        case (uint)Ids.omlPio_PersistentI:
                            rootRID = new Rid(2595);
                            break;
                        case (uint)Ids.omlPio_PersistentQ:
                            rootRID = new Rid(2621);
                            break;
                        case (uint)Ids.omlPio_PersistentM:
                            rootRID = new Rid(2602);
                            break;
                        case (uint)Ids.omlPio_S7Timers:
                            rootRID = new Rid(2627);
                            break;
                        case (uint)Ids.omlPio_S7Counters:
                            rootRID = new Rid(2625);
                            break;
                        default:
                            return error;
                    }

                    error = PlcProgram.ObjectGuarded.CreateChildObject(rootRID, ref asObject, new Composition(),
                        placement, new Rid(rid));
                    // The name set here is the key used below to find the area's type info in the
                    // builder.
                    asObject.Name = areaTags[rid];
                    asObject.FlagObjectNativeFixed = true;
                }
                else if (error.Failed)
                {
                    return error;
                }

                // Only area objects for which the builder produced controller-tag type info are
                // filled; the others are left as they are.
                if (LoadContextData.TypeInfoBuilder.TypeInfosForControllerTags.ContainsKey(
                        asObject.Name))
                {
                    error = EStoAS(null, SPLOMSPlusObject.Create(ref asObject, false));

                    if (error.Failed)
                    {
                        return error;
                    }
                }

            }

            return error;
        }

        /// <summary>
        /// Creates or refreshes constant objects for constant items whose state is minor difference
        /// or intentionally different, plus always-in-target on a complete download. It returns at
        /// once with success when the device description has no constant objects.
        /// </summary>
        internal virtual Error TransformConstants()
        {
            Error error = default(Error);

            if (m_ConfiguredTypes == null || m_PlcProgram == null)
            {
                error.CompleteCode = InvalidObjectIdError;
                return error;
            }

            if (!LoadContextData.MddServiceDownload.ConstantObjects)
            {
                return error;
            }

            IList<PlusDownloadCompareState> compareStatesToTransform = new List<PlusDownloadCompareState>
            {
                PlusDownloadCompareState.OfflineOnlineDifferenceMinor,
                PlusDownloadCompareState.IntentionallyDifferent
            };

            if (LoadContextData.Command == PlusDownloadCommand.CompleteDownload)
            {
                compareStatesToTransform.Add(PlusDownloadCompareState.AlwaysInTarget);
            }

            Object asObject = null;
            var constantsToTransform =
                LoadContext.LoadContextData.DownloadItems.Values.Where(block =>
                    block is PlusLoadContextData.PlusDownloadConstants && compareStatesToTransform.Contains(block.CompareState) &&
                    (block.Action != PlusDownloadAction.None));

            // Because x & x equals x, the sort key is just the low 16 bits of the RID. Items whose
            // RIDs end in 0x0005 and 0x0003 are processed in that order.
            constantsToTransform = constantsToTransform.OrderByDescending(item =>
                (((uint) (OnlineRid) item.Id) & ((uint) (OnlineRid) item.Id) & 0xFFFF));

            foreach (var constantItem in constantsToTransform)
            {
                var onlineRidConstant = constantItem.Id as OnlineRid;
                if (onlineRidConstant == null)
                {
                    continue;
                }

                // On a delta download, document-container RIDs are looked up through the session's
                // Explore, because those objects sit in the ES source-info container and not under
                // the program root.
                if (LoadContextData.Command == PlusDownloadCommand.DeltaDownload &&
                    this.DocumentRidManager.IsDocumentContainerEsSourceInfoRid(onlineRidConstant))
                {
                    //Container OnlineRids are stored in the EsSourceInfoContainer, not in PLC Program
                    var containerEsSourceInfoRid = new Rid((uint) onlineRidConstant);
                    var objSearchFlags = -1;
                    error = ClientSession.Explore(containerEsSourceInfoRid, false, false, ref asObject,
                        ref objSearchFlags);
                }
                else
                {
                    error = PlcProgram.ObjectGuarded.GetObjectFromID((uint)onlineRidConstant, ref asObject);
                }

                // A missing constant is created as the first child of the program and named from
                // its RID; any other lookup failure stops the method.
                if ((int)error.Code == NoSuchObjectIdError)
                {
                    var placement = new ObjectPlacement { NewPosition = PlacementHint.AddFirst };
                    var rootRID = new Rid(ConstantClassRid);
                    error = PlcProgram.ObjectGuarded.CreateChildObject(rootRID, ref asObject, new Composition(),
                        placement, new Rid((uint) onlineRidConstant));
                    if (error.Failed)
                    {
                        return error;
                    }

                    asObject.Name = ESSourceInfoName.CreateFromOnlineRid(onlineRidConstant);
                }
                else if (error.Failed)
                {
                    return error;
                }

                // Each constant is filled without an offline object, so EStoAS must resolve it
                // from the proxy object alone.
                error = EStoAS(null, SPLOMSPlusObject.Create(ref asObject, false));
                if (error.Failed)
                {
                    return error;
                }
            }

            return error;
        }
        /// <summary>
        /// Creates events and then fills and links them. Minor-difference events are created on
        /// every download. Intentionally different events and always-in-target events are created
        /// only on a complete download. Every selected event's RID then goes into one list that
        /// drives filling and handler linking.
        /// </summary>
        internal virtual Error TransformEvents()
        {
            Error error = default(Error);

            if (m_ConfiguredTypes == null || m_PlcProgram == null)
            {
                error.CompleteCode = InvalidObjectIdError;
                return error;
            }

            ICoreObject esObject = null;
            Object asObject = null;
            Object pioOBObject = null;
            // The events container must already exist; without it no event can be created or
            // found.
            error = PlcProgram.ObjectGuarded.GetObjectFromID(EventsContainerRid, ref pioOBObject);
            if (error.Failed)
            {
                return error;
            }

            var dependencies = new List<uint>();

            //Create Event list - take care of renamed events
            //First Event for Download
            var eventsToTransformForDownload = LoadContextData.DownloadItems.Values.Where(eventItem =>
                eventItem is PlusLoadContextData.PlusDownloadEvent &&
                eventItem.CompareState == PlusDownloadCompareState.OfflineOnlineDifferenceMinor &&
                (eventItem.Action != PlusDownloadAction.None));
            // CreateEvent overwrites the description's Id with the RID actually assigned, so the
            // RID is read only after creation succeeds.
            foreach (var eventItem in eventsToTransformForDownload)
            {
                var objDescription = LoadContextData.OfflineModel.GetEventDescription(eventItem.Id);
                error = CreateEvent(objDescription);
                if (error.Failed)
                {
                    return error;
                }

                dependencies.Add((uint) (OnlineRid) objDescription.Id);
            }

            var eventsToTransformForAccordance = LoadContextData.DownloadItems.Values.Where(eventItem =>
                eventItem is PlusLoadContextData.PlusDownloadEvent &&
                eventItem.CompareState == PlusDownloadCompareState.IntentionallyDifferent &&
                (eventItem.Action != PlusDownloadAction.None));

            // On a delta download these events are not recreated but are still filled and linked,
            // so they must already exist in the events container or the lookup below fails.
            foreach (var eventItem in eventsToTransformForAccordance)
            {
                var objDescription = LoadContextData.OfflineModel.GetEventDescription(eventItem.Id);
                if (LoadContextData.Command == PlusDownloadCommand.CompleteDownload)
                {
                    error = CreateEvent(objDescription);
                    if (error.Failed)
                    {
                        return error;
                    }
                }

                dependencies.Add((uint) (OnlineRid) objDescription.Id);
            }

            if (LoadContextData.Command == PlusDownloadCommand.CompleteDownload)
            {
                var eventsAlwaysInTarget = LoadContextData.DownloadItems.Values.Where(eventItem =>
                    eventItem is PlusLoadContextData.PlusDownloadEvent &&
                    eventItem.CompareState == PlusDownloadCompareState.AlwaysInTarget && 
                    eventItem.Action != PlusDownloadAction.None);

                foreach (var eventItem in eventsAlwaysInTarget)
                {
                    var objDescription = LoadContextData.OfflineModel.GetEventDescription(eventItem.Id);

                    error = CreateEvent(objDescription);
                    if (error.Failed)
                    {
                        return error;
                    }

                    // Always-in-target events are marked Update so later consumers of
                    // DownloadItems treat them as sent.
                    eventItem.Action = PlusDownloadAction.Update;
                    dependencies.Add((uint) (OnlineRid) objDescription.Id);
                }
            }


            if (dependencies.Count == 0)
            {
                return error;
            }

            // Each event is fetched from the events container, matched to its offline event by
            // proxy name, filled, and then linked to the blocks that handle it.
            foreach (var obRid in dependencies)
            {
                error = pioOBObject.GetObjectFromID(obRid, ref asObject);
                if (error.Failed)
                {
                    return error;
                }

                esObject = LoadContextData.OfflineModel.GetOfflineEvent(asObject.Name);

                error = EStoAS(esObject, SPLOMSPlusObject.Create(ref asObject, false));
                if (error.Failed)
                {
                    return error;
                }

                // Handlers are found as predecessors over the Handler relation; a null result
                // means the event has no handlers and linking is skipped.
                using var linkedOMSHandlers =
                    esObject.GetLinkedObjects(ControllerEventData.Handler,
                        GetLinkedObjectsFlags.Predecessors);
                if (linkedOMSHandlers == null)
                {
                    continue;
                }

                foreach (ICoreObject omsHandler in linkedOMSHandlers)
                {
                    Object objBlock = null;
                    // The handler block must already be in the program, which is why
                    // TransformBlocks runs before TransformEvents.
                    error = PlcProgram.ObjectGuarded.GetObjectFromID(
                        (uint) LoadContext.RidService.GetBlockRid(omsHandler),
                        ref objBlock);
                    if (error.Failed)
                    {
                        return error;
                    }

                    error = asObject.AddLink(objBlock);
                    // A link that already exists counts as success, so an event that is
                    // transformed again does not fail.
                    if ((int) error.Code == AlreadyExistingError)
                    {
                        error = default(Error);
                    }
                    else if (error.Failed)
                    {
                        return error;
                    }
                }
            }

            return error;
        }

        /// <summary>
        /// Collects blocks with minor or intentional differences, plus always-in-target blocks on a
        /// complete download, which are marked Update. It sorts them with OnlineRidComparer, then
        /// creates or reuses each proxy block, fills it and attaches any new one.
        /// </summary>
        internal virtual Error TransformBlocks()
        {
            Error error = default(Error);
            if (ConfiguredTypes == null || PlcProgram == null)
            {
                error.CompleteCode = InvalidObjectIdError;
                return error;
            }

            var blockIDs = LoadContextData.DownloadItems.Values.Where(block =>
                    block is PlusLoadContextData.PlusDownloadBlock && ((block.CompareState ==
                                                                        PlusDownloadCompareState
                                                                            .OfflineOnlineDifferenceMinor ||
                                                                        block.CompareState == PlusDownloadCompareState
                                                                            .IntentionallyDifferent)) &&
                    (block.Action != PlusDownloadAction.None))
                .Select(block => block.Id);
            var blocksToDownload = blockIDs.ToList();

            if (LoadContextData.Command == PlusDownloadCommand.CompleteDownload)
            {
                var functionBlocksToAdd = LoadContextData.DownloadItems.Values.Where(block =>
                        block is PlusLoadContextData.PlusDownloadBlock &&
                        (block.CompareState == PlusDownloadCompareState.AlwaysInTarget) &&
                        (block.Action != PlusDownloadAction.None));


                foreach (var block in functionBlocksToAdd)
                {
                    block.Action = PlusDownloadAction.Update;
                    blocksToDownload.Add(block.Id);
                }
            }

            // Sorting by RID through the RID service fixes the order in which blocks are created
            // and filled.
            blocksToDownload.Sort(new OnlineRidComparer(LoadContext.RidService));

            foreach (var onlineId in blocksToDownload)
            {
                var onlineRidBlock = onlineId as OnlineRid;
                if (onlineRidBlock == null)
                {
                    continue;
                }
                var esObject = LoadContextData.OfflineModel.GetOfflineObject(onlineId);

                Object asObject = null;
                var itemToConvert = LoadContextData.GetItem(onlineId);

                // For ReplaceDeleted items the existing proxy block is deleted first, so the
                // lookup below misses and the block is rebuilt from scratch; the result of the
                // delete is ignored.
                if (itemToConvert is { Action: PlusDownloadAction.ReplaceDeleted })
                {
                    error = ((Object)LoadContext.LoadConnection.ClientSession.ProxyObjectRoot).GetObjectFromID((uint)onlineRidBlock, ref asObject);
                    if (error.Succeeded)
                    {
                        m_PlcProgram.ObjectGuarded.DeleteChildObject(asObject);
                    }
                }

                error = ((Object)LoadContext.LoadConnection.ClientSession.ProxyObjectRoot).GetObjectFromID((uint) onlineRidBlock, ref asObject);
                // A block is created when it is missing, or when it was a data block with a type
                // reference that RemoveDBWithValueActual has just deleted.
                if ((int)error.Code == NoSuchObjectIdError || (error.Succeeded && RemoveDBWithValueActual(asObject)))
                {
                    error = CreateBlock(esObject, ref asObject);
                    // Blocks whose class the RID service cannot map are skipped without failing
                    // the download.
                    if ((int) error.Code == ClassIdNotImplementedError)
                    {
                        error = default(Error);
                        continue;
                    }
                    else if (error.Failed)
                    {
                        return error;
                    }
                }
                else if (error.Failed)
                {
                    error = default(Error);
                    continue;
                    // It is possible that there are blocks marked for download which no longer exist in the offline target.
                }

                // On failure the offline block's name is kept in ErrorElement before the error is
                // returned.
                error = EStoAS(esObject, SPLOMSPlusObject.Create(ref asObject, false));
                if (error.Failed)
                {
                    ErrorElement = esObject.GetName();
                    return error;
                }

                //Add Block not already in the proxytree
                if (asObject.ObjectState == ObjectStateType.NEW)
                {
                    var placement = new ObjectPlacement { NewPosition = PlacementHint.AddLast };
                    // Only blocks made by CreateBlock are still NEW; blocks found in the tree are
                    // already attached and are not added again.
                    error = PlcProgram.ObjectGuarded.AddObject(asObject, placement, new Composition());
                    if (error.Failed)
                    {
                        return error;
                    }
                }
            }

            return error;
        }

        /// <summary>
        /// This type is set to supserseded on complete downlaod -> OMSP PROXY tree structure is already built for the Block so we have to delete the supserseded type.
        /// </summary>
        private bool RemoveDBWithValueActual(Object asObject)
        {
            // Returns true only when the object is of DataBlockWithValueClassRid class, element 1
            // of its DbTypeRefAid attribute holds a non-zero RID, and deleting the object from the
            // program succeeds. Every other case returns false and keeps the object.
            if (asObject == null)
            {
                throw new ArgumentNullException(nameof(asObject));
            }

            if (!asObject.ClassObject.IsClass(DataBlockWithValueClassRid))
            {
                return false;
            }

            using var value = new Value();
            var sanityCheck = asObject.GetVariableSubrange(new uint[] {DbTypeRefAid, 1}, value);
            // A missing subrange or a failed read means there is no type reference to check, so
            // the object is kept.
            if (sanityCheck.Failed || sanityCheck.Code == ErrorCode.NoSuchChildObject)
            {
                return false;
            }

            Rid typeRef = default;
            sanityCheck = value.GetValue(ref typeRef);
            if (sanityCheck.Failed || typeRef.RID == 0)
            {
                //There is no TypeRef
                return false;
            }

            sanityCheck = m_PlcProgram.ObjectGuarded.DeleteChildObject(asObject);
            if (sanityCheck.Failed)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Clears every type info under the configured-types root, first keeping timestamp and size
        /// for the non-area ones. It then reloads type infos from each offline block's binaries and
        /// decides which go into ConfiguredTypesDownloadList and, on a delta download, which old
        /// RIDs go into ConfiguredTypesDeleteList.
        /// </summary>
        internal virtual Error TransformConfiguredTypes()
        {
            Error error = default(Error);

            if (m_ConfiguredTypes == null)
            {
                error.CompleteCode = InvalidObjectIdError;
                return error;
            }

            var objectsToDeleteOnly = new Dictionary<uint, ulong[]>();
            var objIterator = new Iterator();
            error = objIterator.InitForEachChildIterator(ConfiguredTypes.ObjectGuarded);
            if (error.Failed)
            {
                return error;
            }

            Object objectToDelete = null;
            // Next is called before DeleteChildObject, so the iterator has already moved off the
            // object being deleted; the delete result is not checked.
            while (objIterator.CurrentObject != null)
            {
                var proxyTypeInfo = objIterator.CurrentObject;
                var rid = proxyTypeInfo.RID;
                var proxyRid = rid.RID;
                //do not add IO Areas and they will not be part of delete list.
                if (proxyRid != (uint) LoadContext.RidService.GetConfiguredTypeRid((OnlineRid) (uint) Ids.omlPio_PersistentI) &&
                    proxyRid != (uint) LoadContext.RidService.GetConfiguredTypeRid((OnlineRid) (uint) Ids.omlPio_PersistentQ) &&
                    proxyRid != (uint) LoadContext.RidService.GetConfiguredTypeRid((OnlineRid) (uint) Ids.omlPio_PersistentM) &&
                    proxyRid != (uint) LoadContext.RidService.GetConfiguredTypeRid((OnlineRid) (uint) Ids.omlPio_S7Timers) &&
                    proxyRid != (uint) LoadContext.RidService.GetConfiguredTypeRid((OnlineRid) (uint) Ids.omlPio_S7Counters))
                {
                    ulong timestampProxy = 0;
                    ulong sizeProxy = 0;

                    using (var timestampValue = new Value())
                    {
                        proxyTypeInfo.GetVariable(new Aid(CfTimestampAid), timestampValue);
                        timestampValue.GetValue(ref timestampProxy);
                    }

                    using (var sizeValue = new Value())
                    {
                        proxyTypeInfo.GetVariable(new Aid(CfSizeAid), sizeValue);
                        sizeValue.GetValue(ref sizeProxy);
                    }

                    // Stores the pair as {timestamp, size} under the proxy RID.
                    // IsConfiguredTypeOnlineOfflineDifferent receives this map, and entries left
                    // in it at the end are the delete candidates.
                    objectsToDeleteOnly.Add(proxyRid, new[] {timestampProxy, sizeProxy});
                }

                objectToDelete = objIterator.CurrentObject;
                objIterator.Next();
                ConfiguredTypes.ObjectGuarded.DeleteChildObject(objectToDelete);
            }

            var external = new TypeInfoExternalRefHandler();

            // Data blocks with an optimized substitute are skipped here; their type infos come
            // from the substitute block.
            foreach (var blockDescription in LoadContextData.OfflineModel.GetAllBlocks())
            {
                var esObject = LoadContextData.OfflineModel.GetOfflineObject(blockDescription.Id);
                var omsPlusCapableObject = esObject.GetIECPLObject();

                if (omsPlusCapableObject.Blocktype == BlockClass.FBD_DB)
                {
                    var optimizedDB = ((IGlobalRidService)LoadContext.RidService).GetDbSubstituteObject(esObject);
                    if (optimizedDB != null)
                    {
                        //There is a substitute block, it will be processed when this block is processed
                        continue;
                    }
                }

                // Any load failure other than the one retry handled inside
                // LoadConfiguredTypesBinary stops the configured-types transform.
                error = LoadConfiguredTypesBinary(omsPlusCapableObject, out var createdTypeInfos);
                if (error.Failed)
                {
                    return error;
                }

                foreach (var typeInfoObject in createdTypeInfos)
                {
                    var proxyID = typeInfoObject.RID.RID;
                    // On a complete download every type info loaded is downloaded and removed from
                    // the delete candidates.
                    if (LoadContextData.Command == PlusDownloadCommand.CompleteDownload)
                    {
                        //For Compolete Download  we can delete all Typeinfos not needed anymore
                        if (!LoadContextData.ConfiguredTypesDownloadList.Contains(proxyID))
                        {
                            LoadContextData.ConfiguredTypesDownloadList.Add(proxyID);
                        }

                        objectsToDeleteOnly.Remove(proxyID);
                    }
                    else
                    {
                        // Without units, or when the whole software is downloaded, an existing
                        // type info is downloaded only if the comparer reports a difference, and a
                        // new one always is. References are scanned only when a RID is first
                        // added.
                        if (!LoadContextData.UnitLoadContext.IsSupportUnit ||
                            LoadContextData.UnitLoadContext.IsDownloadWholeSW)
                        {
                            if (objectsToDeleteOnly.ContainsKey(proxyID))
                            {
                                if (IsConfiguredTypeOnlineOfflineDifferent(
                                    esObject, typeInfoObject,
                                    objectsToDeleteOnly))
                                {
                                    if (!LoadContextData.ConfiguredTypesDownloadList.Contains(proxyID))
                                    {
                                        LoadContextData.ConfiguredTypesDownloadList.Add(proxyID);
                                        external.ScanTypeInfoReferences(typeInfoObject);
                                    }
                                }

                                objectsToDeleteOnly.Remove(proxyID);
                            }
                            else
                            {
                                if (!LoadContextData.ConfiguredTypesDownloadList.Contains(proxyID))
                                {
                                    LoadContextData.ConfiguredTypesDownloadList.Add(proxyID);
                                    external.ScanTypeInfoReferences(typeInfoObject);
                                }
                            }
                        }
                        else
                        {
                            // With units, only type infos of blocks in a selected unit, or of data
                            // blocks, are considered. Others are removed from the delete
                            // candidates so their online copies are kept.
                            if (LoadContextData.UnitLoadContext.UnitNamesToDownload.Contains(
                                    omsPlusCapableObject.UnitCodeElement.Unit.Name)
                                || omsPlusCapableObject.Kind == BlockKind.DataBlock)
                            {
                                if (objectsToDeleteOnly.ContainsKey(proxyID))
                                {
                                    if (IsConfiguredTypeOnlineOfflineDifferent(
                                        esObject, typeInfoObject,
                                        objectsToDeleteOnly))
                                    {
                                        if (!LoadContextData.ConfiguredTypesDownloadList.Contains(proxyID))
                                        {
                                            LoadContextData.ConfiguredTypesDownloadList.Add(proxyID);
                                            external.ScanTypeInfoReferences(typeInfoObject);
                                        }
                                    }

                                    objectsToDeleteOnly.Remove(proxyID);
                                }
                                else
                                {
                                    if (!LoadContextData.ConfiguredTypesDownloadList.Contains(proxyID))
                                    {
                                        LoadContextData.ConfiguredTypesDownloadList.Add(proxyID);
                                        external.ScanTypeInfoReferences(typeInfoObject);
                                    }
                                }
                            }
                            else
                            {
                                objectsToDeleteOnly.Remove(proxyID);
                            }
                        }
                    }
                }
            }

            // Orders the download list so that type infos appear according to the references
            // collected by ScanTypeInfoReferences.
            external.SortByReferencedRIDs(LoadContextData.ConfiguredTypesDownloadList);

            // Starts true unless the whole software is downloaded. It becomes false again when the
            // target has no units (or no unit service) and there are no online-only units.
            bool deleteAllStructuresWithoutReferences = !LoadContextData.UnitLoadContext.IsDownloadWholeSW;
            if (deleteAllStructuresWithoutReferences)
            {
                var unitService = ((ICoreExtensionServiceFacade)CoreExtensionFacade.Instance).GetUnitService<ISplSwUnitManager>(OfflineTarget);
                if (unitService == null || unitService.GetUnits(true).Count == 0)
                {
                    if (LoadContextData.UnitLoadContext.OnlineOnlyUnits.Count == 0)
                    {
                        deleteAllStructuresWithoutReferences = false;
                    }
                }
            }

            // The delete list is filled only on a delta download with that flag false. It takes
            // leftover candidates that are neither queued for download nor among the five fixed
            // IDs listed.
            if (LoadContextData.Command == PlusDownloadCommand.DeltaDownload && !deleteAllStructuresWithoutReferences)
            {
                foreach (uint id in objectsToDeleteOnly.Keys)
                {
                    if (!LoadContextData.ConfiguredTypesDownloadList.Contains(id) && id != 0x90010000
                                                                                  && id != 0x90020000 && id != 0x90030000
                                                                                  && id != 0x90050000 && id != 0x90060000)
                    {
                        LoadContextData.ConfiguredTypesDeleteList.Add(id);
                    }
                }
            }

            return error;
        }

        /// <summary>
        /// Loads each binary as a child of the configured-types root. If a load fails with
        /// InvalidClassInStreamError on the first pass, the type infos already loaded are deleted
        /// and the method tries once more with the interface binaries. For example, with three
        /// buffers where the second fails, the first is deleted and the list cleared before the
        /// retry. A second failure, or any other error, is returned.
        /// </summary>
        private Error LoadConfiguredTypesBinary(
            IIECPLObject iecplObject,
            out IList<Object> createdTypeInfos)
        {
            Error error = default(Error);
            var omspBinaries = GetConfiguredTypesBinaryFromBlock(iecplObject);

            createdTypeInfos = new List<Object>();
            bool done = false;
            bool blocktypeErrorOcurred = false;
            // A null or empty binary list skips the loop and returns success with no type infos.
            while (!done && omspBinaries != null && omspBinaries.Count > 0)
            {
                foreach (byte[] omspBuffer in omspBinaries)
                {
                    done = true;

                    var typeInfo = new Object();
                    var ms = new MemoryStream(omspBuffer);
                    error = ConfiguredTypes.ObjectGuarded.LoadFromStream(ms, out typeInfo);
                    if (error.Failed)
                    {
                        // try again with other block type if possible
                        if ((int)error.Code == InvalidClassInStreamError && !blocktypeErrorOcurred)
                        {
                            done = false;
                            break;
                        }

                        return error;
                    }

                    createdTypeInfos.Add(typeInfo);
                }

                if (!done)
                {
                    foreach (var createdTypeInfo in createdTypeInfos)
                    {
                        ConfiguredTypes.ObjectGuarded.DeleteChildObject(createdTypeInfo);
                    }

                    createdTypeInfos.Clear();
                    omspBinaries = GetOMSpBinariesFromInterface(iecplObject);
                    error = default(Error);
                }

                // After the first pass the flag is set, so a retry that fails with the same error
                // returns it instead of looping again.
                blocktypeErrorOcurred = true;
            }

            return error;
        }

        /// <summary>
        /// Data blocks always take their binaries from the block interface; other blocks use the
        /// loadable binary's struct data and fall back to the interface when none is available.
        /// </summary>
        private static List<byte[]> GetConfiguredTypesBinaryFromBlock(IIECPLObject block)
        {
            if (block.Kind == BlockKind.DataBlock)
            {
                return GetOMSpBinariesFromInterface(block);
            }

            var omspStructData = (block.LoadableBinary as IPlusLoadableBinaryBase)?.GetOmspStructData();
            if (omspStructData == null)
            {
                omspStructData = GetOMSpBinariesFromInterface(block);
            }
            return omspStructData;
        }

        /// <summary>
        /// Creates a detached block object of the class mapped by the RID service, with the program
        /// as its parent, and gives it the block RID. A class RID of 0 returns
        /// ClassIdNotImplementedError, which TransformBlocks treats as a skip.
        /// </summary>
        internal Error CreateBlock(ICoreObject esObject, ref Object asObject)
        {
            Error sanityCheck = default(Error);
            if (esObject == null)
            {
                sanityCheck.CompleteCode = InvalidArgumentError;
                return sanityCheck;
            }

            if (PlcProgram == null || PlcProgram.ObjectGuarded == null)
            {
                sanityCheck.CompleteCode = InvalidObjectIdError;
                return sanityCheck;
            }

            uint classRid = (uint)((IGlobalRidService)LoadContext.RidService).GetBlockClassRid(esObject);
            if (classRid == 0)
            {
                sanityCheck.CompleteCode = ClassIdNotImplementedError;
                return sanityCheck;
            }

            uint blockRid = (uint)LoadContext.RidService.GetBlockRid(esObject);
            Class cdProxyBlock = null;
            sanityCheck = PlcProgram.ObjectGuarded.GetClassFromID(classRid, ref cdProxyBlock);
            if (sanityCheck.Failed)
            {
                return sanityCheck;
            }

            sanityCheck = cdProxyBlock.CreateObject(ref asObject, PlcProgram.ObjectGuarded, ObjectCreationFlag.None);
            if (sanityCheck.Failed)
            {
                return sanityCheck;
            }

            sanityCheck = asObject.SetRID(new Rid(blockRid));
            return sanityCheck;
        }

        /// <summary>
        /// Creates an event under the events container. When the RID service finds no event RID
        /// (0), the event is created without an explicit RID; otherwise it is created last with
        /// that RID.
        /// </summary>
        internal Error CreateEvent(IObjectDescription desc)
        {
            Object rootObj = null;
            var error = PlcProgram.ObjectGuarded.GetObjectFromID(EventsContainerRid, ref rootObj);
            if (error.Failed)
            {
                return error;
            }

            var esObject = LoadContextData.OfflineModel.GetOfflineEvent(desc.Name);

            Object eventObject = null;
            uint classRid = (uint)((IGlobalRidService)LoadContext.RidService).GetEventClassRid(esObject);
            uint eventRid = (uint)((IGlobalRidService)LoadContext.RidService).GetEventRid(esObject);
            if (eventRid == 0)
            {
                //The handler could not be found, so we save the event in the root folder
                error = rootObj.CreateChildObject(new Rid(classRid), ref eventObject);
            }
            else
            {
                var placement = new ObjectPlacement { NewPosition = PlacementHint.AddLast };
                error = rootObj.CreateChildObject(new Rid(classRid), ref eventObject, new Composition(), placement, new Rid(eventRid));
            }

            if (error.Failed)
            {
                return error;
            }

            eventObject.Name = desc.Name;
            // Store rid in Object Description so it can be used as key when the event is fetched in the Insert Phase
            desc.Id = (OnlineRid)eventObject.RID;
            
            return error;
        }

        /// <summary>
        /// Returns null for a null object. The cast requires the block interface to implement
        /// IBlockInterfaceOnline and throws otherwise.
        /// </summary>
        private static List<byte[]> GetOMSpBinariesFromInterface(IIECPLObject offlineObject)
        {
            if (offlineObject == null)
            {
                return null;
            }

            var blockInterface = (IBlockInterfaceOnline)offlineObject.BlockInterface;
            return blockInterface.GetOMSpBinaries();
        }

        /// <summary>
        /// Returns true when the project has no units, when the whole software is downloaded, or in
        /// PLC-consistency mode when there are neither offline units nor online-only units. Every
        /// other unit setup returns false.
        /// </summary>
        public bool IsGlobalCheckSumValid()
        {
            var result = false;
            IUnitLoadContext unitLoadContext = LoadContextData.UnitLoadContext;
            if (!unitLoadContext.IsSupportUnit)
            {
                //We have no Units, so the old way
                result = true;
            }
            else if (unitLoadContext.IsDownloadWholeSW)
            {
                //We have downloaded the whole Software, so we have to Check because everythig is new or there is
                //a critical change in the software, which is affecting all units
                result = true;
            }
            else if (unitLoadContext.DownloadMode == UnitDownloadMode.PLCConsistency)
            {
                var unitService = ((ICoreExtensionServiceFacade)LoadContext.CoreExtensionFacade).GetUnitService<ISplSwUnitManager>(OfflineTarget);
                if (unitService.GetUnits(true).Count == 0)
                {
                    if (unitLoadContext.OnlineOnlyUnits.Count == 0)
                    {
                        result = true;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Adds a missing item as an event with StateRelevant state and Download action. An
        /// existing item is switched to Update whatever its type.
        /// </summary>
        public void SetActionForDownloadItem(OnlineRid onlineRid)
        {
            IPlusDownloadItem itemToAdd = LoadContextData.GetItem(onlineRid);
            if (itemToAdd == null)
            {
                LoadContextData.DownloadItems.Add(onlineRid,
                    new PlusLoadContextData.PlusDownloadEvent(onlineRid,
                        PlusDownloadCompareState.StateRelevant,
                        PlusDownloadCompareDescription.None,
                        PlusDownloadSyncDescription.None,
                        PlusDownloadAction.Download));
            }
            else
            {
                itemToAdd.Action = PlusDownloadAction.Update;
            }
        }

        /// <summary>
        /// Relies on the culture provider created when Transform rebuilt the online model.
        /// </summary>
        public ushort[] GetOfflineCultureIDs()
        {
            ITargetCultureDownloadProvider cultureProvider = LoadContextData.CultureDownloadProvider;
            ITargetCultureList offlineCultures = cultureProvider.GetOfflineCultures();
            ushort[] lcidOffline = offlineCultures.ToLCIDArray();
            return lcidOffline;
        }

        public (IDataAccessResult, IEnumerable<IObjectDescription>) GetAllOnlineEvents()
        {
            return (DataAccessResult.Success(), LoadContextData.OnlineModel.GetAllEvents());
        }

        /// <summary>
        /// These area queries pass straight through to the type-info builder that TransformTags
        /// assigned.
        /// </summary>
        public byte[] GetInterfaceDescriptionForArea(string area)
        {
            return LoadContextData.TypeInfoBuilder.GetInterfaceDescriptionForArea(area);
        }

        public byte[] GetLineCommentIfrForArea(string area)
        {
            return LoadContextData.TypeInfoBuilder.GetLineCommentIfrForArea(area);
        }

        public IList GetTagListForDownload(string area)
        {
            return LoadContextData.TypeInfoBuilder.GetTagListForDownload(area);
        }

        public int GetMemberCountOfTypeInfoObject(string typeInfoName)
        {
            return LoadContextData.TypeInfoBuilder.GetMemberCountOfTypeInfoObject(typeInfoName);
        }

        public ulong GetTimestampForArea(string area)
        {
            return LoadContextData.TypeInfoBuilder.GetTimestampForArea(area);
        }

        byte[] ILoadContextWithoutOms.GetIdentES(ICoreObject coreObj)
        {
            return OmsPlusBlockUtilities2.GetIdentES(coreObj.GetIECPLObject(), coreObj);
        }

        /// <summary>
        /// A null LoadContext or a null feature set marks a unit-test run and yields a zero-tick
        /// DateTime instead of the real download timestamp.
        /// </summary>
        public DateTime GetDownloadTimestamp()
        {
            var isUnitTest = LoadContext?.InternalFeatureSet == null;
            return isUnitTest ? new DateTime(0) : LoadContextData.DownloadTimestamp;
        }

        /// <summary>
        /// When the whole software is downloaded, the offline constants are returned as they are.
        /// Otherwise they are merged with the constants already on the target, read from their
        /// IFRs.
        /// </summary>
        public IList GetConstantListForDownload(ICoreObject controllerTarget)
        {
            var globalConst = new OMSPlusGlobalConst(WorkingContext, controllerTarget);

            var artIfrConstants = globalConst.GetGlobalConstants(controllerTarget);
            if (LoadContextData.UnitLoadContext.IsDownloadWholeSW)
            {
                return artIfrConstants;
            }

            var onlineConstants = globalConst.GetOnlineGlobalConstantsFromIFRs(LoadContext);
            return OnlinePlusTargetTagTableCache.MergeTagListForDownload(LoadContext, artIfrConstants, onlineConstants, 100);
        }

        /// <summary>
        /// Returns an empty serial number when no copy protection is used. With assignment from the
        /// offline target it reads the serial in "SD" mode for structure binding and "CPU" mode
        /// otherwise. Else it right-pads the stored serial with spaces to 16 characters: "ABC123"
        /// becomes "ABC123" plus ten spaces, and longer values are not shortened.
        /// </summary>
        public (IDataAccessResult, string) GetSerialNumber(BindingMode copyProtectionMode,
            IGeneralBindingData bindingData)
        {
            string serialNumber = string.Empty;
            IDataAccessResult dataAccessResult = DataAccessResult.Success();
            if (copyProtectionMode == BindingMode.None)
            {
                return (dataAccessResult, serialNumber);
            }

            if ((bindingData is { CopyProtectionAssignment: AssignSerialNumber.FromOfflineTarget }))
            {
                var mode = bindingData.CopyProtectionMode == BindingMode.StructureBinding
                    ? "SD"
                    : "CPU";
                serialNumber = OmsPlusBlockUtilitiesLoad.GetSerialNumber(LoadContext, mode);
            }
            else
            {
                serialNumber = bindingData?.CopyProtectionSerialNumber.PadRight(16, ' ');
            }

            return (dataAccessResult, serialNumber);
        }

        /// <summary>
        /// Merges the PLC content and stamps "LUM" with the download timestamp on every entity
        /// whose RID has a download item with an action. It then serializes the whole merged
        /// content, unstamped entities included. Without a factory it returns an empty array.
        /// </summary>
        public byte[] GetPlcContent()
        {
            var plcContentFactory = LoadContext.PlcContentFactory;
            if (plcContentFactory == null)
            {
                return Array.Empty<byte>();
            }

            VelvoTroContentInfo sourceContent = plcContentFactory.MergePlcContent(LoadContext);

            IEnumerable < VelvoTroEntityInfo > downloadContent = sourceContent.GetEntities().Where(entity =>
                LoadContext.LoadContextData.DownloadItems.TryGetValue(
                    new OnlineRid((EntityInstanceRid)entity.Id), out var dlItem) && dlItem.Action != PlusDownloadAction.None);
            foreach (var plcEntityInfo in downloadContent)
            {
                plcEntityInfo.SetPropertyValue("LUM", LoadContextData.DownloadTimestamp);
            }

            VelvoTroContentSerializer plcContentSerializer = PlcContentSerializerFactory.Instance.Create();
            return plcContentSerializer.Serialize(sourceContent);
        }

        byte[] ILoadContextWithoutOms.GetTypeInfo(IIECPLObject iecplObject)
        {
            return m_TypeInfoAccess.GetFrom(iecplObject);
        }

        /// <summary>
        /// Maps block items with Download, Update or ReplaceDeleted actions to the IDs of their
        /// offline objects, silently dropping items the offline model cannot resolve.
        /// </summary>
        protected static IList<ObjectId> GenerateDownloadBlocksList(
            Dictionary<OnlineID, IPlusDownloadItem> downloadItems, IOfflineModel offlineModel)
        {
            if (downloadItems == null)
            {
                throw new ArgumentNullException(nameof(downloadItems));
            }

            if (offlineModel == null)
            {
                throw new ArgumentNullException(nameof(offlineModel));
            }

            var blockIds = new List<ObjectId>();
            var blocksToDownload = downloadItems.Values.Where(block =>
                block is PlusLoadContextData.PlusDownloadBlock &&
                (block.Action == PlusDownloadAction.Download || block.Action == PlusDownloadAction.Update ||
                 block.Action == PlusDownloadAction.ReplaceDeleted)).Select(block => block.Id);

            foreach (var item in blocksToDownload)
            {
                var esObject = offlineModel.GetOfflineObject(item);
                if (esObject is not null)
                {
                    blockIds.Add(esObject.Id);
                }
            }

            return blockIds;
        }

        /// <summary>
        /// Sets the flag when the computed load memory size exceeds the separation size, and clears
        /// it when it does not or when the size is negative. For example, a size of 1024 with a
        /// load size of 2048 sets it. The method always returns a default Error.
        /// </summary>
        protected Error ApplyStoreInSeparateFileFlag(IAsDataMapper splAsObject)
        {
            var error = default(Error);
            if (splAsObject is null)
            {
                throw new ArgumentNullException(nameof(splAsObject));
            }

            bool applyFlag = false;
            var size = ((IMDDPlusServiceDownload)LoadContextData.MddService.DownloadAttributes).FileSeparationBlockSize;
            if (size >= 0)
            {
                splAsObject.CalculateLoadMemorySize(out var loadSize);
                applyFlag = loadSize > (ulong) size;
            }

            splAsObject.SetFlag(ForceStoreInSpecialFileFlag, applyFlag);

            return error;
        }

        /// <summary>
        /// True only when there is no card reader slot, an online model exists, and its session is
        /// not Online; in every other case the existing model is kept.
        /// </summary>
        private bool ClientSessionOfOnlineModelIsNotValid()
        {
            return !(LoadContext.LoadConnection.CardReaderSlot is not null ||
                     LoadContext.LoadContextData.OnlineModel is null || LoadContext.LoadContextData.OnlineModel
                         .ClientSession.SessionState == SessionStates.Online);
        }

        /// <summary>
        /// Releases, disposes and clears the program handle; it does nothing when the handle is
        /// already null, so calling it twice is harmless.
        /// </summary>
        private void TryReleasePlcProgramGuardedObject()
        {
            if (PlcProgram != null)
            {
                PlcProgram.ReleaseGuard();
                PlcProgram.Dispose();
                PlcProgram = null;
            }
        }

        /// <summary>
        /// Copies the secondary container into a mutable dictionary so the delta logic can remove
        /// and replace entries without changing the writer's data.
        /// </summary>
        private  (IDataAccessResult, Dictionary<uint, byte[]>) GetExistingDocumentsFromOnline(IEsSourceInfoWriter writer)
        {
            var (dataAccess, documents) = writer.GetSecondaryContainer();
            if (dataAccess.Failed)
            {
                return (dataAccess, null);
            }
                
            var documentsDictionary =
                documents.ToDictionary(item => item.Key, item => item.Value);

            return (DataAccessResult.Success(), documentsDictionary);
        }

        private IEnumerable<IPlusDownloadItem> GetDocumentDownloadItems()
        {
            return LoadContextData.DownloadItems.Values.Where(downloadItem =>
                downloadItem is PlusLoadContextData.PlusDownloadDocument);
        }

        /// <summary>
        /// Compresses the document content with Deflate. The compressor is closed before ToArray so
        /// its final block is flushed, and leaveOpen keeps the memory stream readable after that.
        /// Only DocumentContentAccessException becomes a failure result; any other exception
        /// propagates.
        /// </summary>
        private static (IDataAccessResult, byte[]) SerializeDocument(SplDocument splDocument,
            ISplDocumentService documentService)
        {
            try
            {
                using var memStream = new MemoryStream();
                using var destinationStream =
                    new DeflateStream(memStream, CompressionMode.Compress, leaveOpen: true);
                using var sourceReadStream = documentService.ReadContent(splDocument.Id);
                sourceReadStream.CopyTo(destinationStream);
                destinationStream.Close();
                return (DataAccessResult.Success(), memStream.ToArray());
            }
            catch (DocumentContentAccessException)
            {
                return (DataAccessResult.Failure(), null);
            }
        }

    }
}
