/*
 * Coordinates the failsafe side of a multi-phase download: check, pre-download, download and
 * post-download, each keyed by an integer id. InitCheckBeforeDownload is the only path that adds
 * new handlers, and only when IsFResponsibleForLoad accepts the connection. The other Init methods
 * re-initialize a handler that already exists for the id, or update its data; the public phase
 * methods then delegate to that handler. LoadHandlers, the list of load connections and a per-id
 * refresh flag are shared across all phases. Handlers are disposed and cleared only once the
 * disposing table reports that every initialized interface has been disposed.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Tia.LoadService.Factories;
using Siemens.Welrator.Safety.Tia.OnlineService;
using Siemens.Welrator.Safety.Tia.SafetyService;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal class DownloadManager : ManagerBase, IDownloadManager
    {
        /// <summary>
        /// Records, per id, which phase interface names ("ICheckBeforeDownload", "IPreDownload",
        /// "IDownload", "IPostDownload") were initialized and later disposed;
        /// DisposeDownloadHandler reads IsAllDisposed from it.
        /// </summary>
        private readonly DisposingTable<int, string> m_DisposingTable;
        private readonly IProductExtender m_ProductExtender;
        private readonly IFailsafeObjectFactory m_FailsafeObjectFactory;
        /// <summary>
        /// Each connection appears once, with the most recently stored one moved to the end by
        /// StoreLoadConnection; the whole list is handed to the handler in CompleteDownloadBlock.
        /// </summary>
        private readonly IList<ILoadConnectionDecorator> m_LoadConnections = new List<ILoadConnectionDecorator>();
        private readonly ISafetyDownloadExtension m_SafetyDownloadExtension;

        internal DownloadManager(IClassifier classifier, ILoadServiceHandlerFactory downloadFactory, IFOnlineDlc fOnlineDlc,
            ILoadServiceBLFactory loadServiceBlFactory, ILoadManagerFeedbackSupport feedbackSupport, IProductExtender productExtender,
            IFailsafeObjectFactory failsafeObjectFactory, ISafetyDownloadExtension safetyDownloadExtension)
            : base(loadServiceBlFactory, downloadFactory, classifier, fOnlineDlc, feedbackSupport)
        {
            RefreshStateDictionary = new Dictionary<int, bool>();
            m_DisposingTable = new DisposingTable<int, string>();
            m_ProductExtender = productExtender;
            m_FailsafeObjectFactory = failsafeObjectFactory;
            m_SafetyDownloadExtension = safetyDownloadExtension;
        }

        /// <summary>
        /// One flag per id added during check init, set on the first CheckBeforeDownload for that
        /// id and emptied by DisposeCheckBeforeDownload.
        /// </summary>
        private IDictionary<int, bool> RefreshStateDictionary { get; }

        public Siemens.Automation.OMSPlus.Managed.Error CompleteDownloadBlock(Siemens.Automation.OMSPlus.Managed.IClientSession clientSession,
            Siemens.Automation.OMSPlus.Managed.Rid onlineBlock, Siemens.Automation.ObjectFrame.ICoreObject offlineBlock, out IList<Siemens.Welrator.PlcLanguages.BlockLogic.HookDownloadAction> additionalEntries)
        {
            // The first handler whose offline target id matches the block's target and whose
            // runtime type is one of the four block-capable download types finishes the block;
            // null handlers and handlers for other targets are skipped.
            foreach (var pair in this.LoadHandlers)
            {
                IFailsafeLoadBase downloadHandler = pair.Value;
                if (downloadHandler == null || downloadHandler.LoadServiceData.LoadConnection.OfflineTarget.Id != offlineBlock.GetTarget().Id)
                {
                    continue;
                }
                if (downloadHandler is FailsafePlusBlocksDownload || downloadHandler is StandardToFailsafePlusSoftwareDownload || downloadHandler is FailsafePlusUdtDownload || downloadHandler is FailsafeGlobalFioStatusBlockPlusDownload)
                {
                    return ((IFailsafeDownloadBase)downloadHandler).CompleteDownloadBlock(clientSession, onlineBlock, offlineBlock, out additionalEntries, m_LoadConnections);
                }
            }
            // When no matching handler exists, callers get an empty entry list and the default
            // Error value.
            additionalEntries = new List<Siemens.Welrator.PlcLanguages.BlockLogic.HookDownloadAction>();
            return default;
        }

        public bool RequireDownloadInStop() => false;

        /// <summary>
        /// Does nothing for ids that have no handler. The order matters: the handler is swapped
        /// first if its type no longer fits, so every later step, including the static
        /// RefreshCycleActive flag and message building, works on the final handler.
        /// </summary>
        public void CheckBeforeDownload(int id)
        {
            if (IsResponsible(id))
            {
                if (!IsHandlerStillSuitable(id))
                {
                    ReplaceExistingHandlerWithSuitable(id);
                }

                // A safety HW handler needs to know whether a Plus software download for the same
                // offline target is also queued.
                if (IsSafetyHwDownloadHandler(id))
                {
                    SetIfPlusSwDownloadFollows(id);
                }

                IFailsafeLoadBase targetHandler = LoadHandlers[id];
                TryFireSaeCloseEvent(targetHandler);
                // This is a static flag shared by all handlers, so the value computed for this id
                // is seen by every handler.
                FailsafeLoadHandlerBase.RefreshCycleActive = CheckIfRefreshWasClickedByUser(id);

                PreCheckBeforeDownload(id);
                targetHandler.BuildMessages();

                targetHandler.TryShowOpennessProhibitionMessage();
                // Cached data is reset after messages are built, so the next check call reads
                // fresh state.
                targetHandler.LoadServiceData.ResetCachedData();
                targetHandler.TryShowPreDownloadCheckExtensionMessage(m_ProductExtender, m_FailsafeObjectFactory);
            }
        }

        public bool CheckForNeedCompile(int id, IList<NeedCompile> objectsToCompileList)
        {
            return IsResponsible(id) && AddBlocksToCompile(id, objectsToCompileList);
        }

        /// <summary>
        /// Clears refresh flags and notifies every stored load connection id before marking the
        /// check interface disposed; handlers themselves go away only when all interfaces are
        /// disposed.
        /// </summary>
        public void DisposeCheckBeforeDownload()
        {
            RefreshStateDictionary.Clear();
            FireLoadServiceCanBeDisposed();
            DisposeDownloadService("ICheckBeforeDownload");
        }

        public bool ExpandCheckBeforeDownload(int id, IList<ExpandDownload> additionalObjectsToDownloadList)
        {
            return IsResponsible(id) && ExpandBlocksDownloadList(id, additionalObjectsToDownloadList);
        }

        /// <summary>
        /// Adds a handler only when IsFResponsibleForLoad accepts the connection. An existing
        /// handler for the id is re-initialized. Otherwise a new one is created, unless a handler
        /// of the same type already exists for the same offline target. Because the refresh flag is
        /// added with Dictionary.Add, a second successful init for the same id before
        /// DisposeCheckBeforeDownload would throw ArgumentException.
        /// </summary>
        public void InitCheckBeforeDownload(int id, Siemens.Automation.CommonServices.ICommand command, IMessagePathFactory messagePathFactory, ILoadMessageHeadline loadMessageHeadline, ILoadConnectionDecorator loadConnection,
            ILoadData loadData)
        {
            if (IsFResponsibleForLoad(loadConnection))
            {
                StoreLoadConnection(loadConnection);
                // Resetting SplOnlineExtension at the start of each check init keeps no state from
                // a previous download run.
                SplOnlineExtension.Reset();
                ILoadServiceData loadServiceData = CreateLoadServiceData(LoadServiceBlFactory, command, messagePathFactory, loadMessageHeadline, loadConnection, loadData);
                if (TryReinitDownloadHandler(id, loadServiceData) || TryCreateDownloadHandler(id, loadServiceData))
                {
                    SetInitialized(id, "ICheckBeforeDownload");
                    ILoadServiceData initializedLoadServiceData = LoadHandlers[id].LoadServiceData;
                    // The connection id is remembered so that DisposeCheckBeforeDownload can raise
                    // OnLoadServiceCanBeDisposed for it.
                    StoreLoadConnectionIdForDispose(initializedLoadServiceData.FLoadConnectionId);
                    RefreshStateDictionary.Add(id, false);
                }
            }
        }

        public void DisposePreDownload()
        {
            DisposeDownloadService("IPreDownload");
        }

        /// <summary>
        /// Unlike check init, this only acts on ids that already got a handler in the check phase;
        /// unknown ids are ignored.
        /// </summary>
        public void InitPreDownload(int id, Siemens.Automation.CommonServices.ICommand command, IMessagePathFactory messagePathFactory, ILoadMessageHeadline loadMessageHeadline, ILoadConnectionDecorator loadConnection,
            ILoadData loadData)
        {
            if (LoadHandlers.ContainsKey(id))
            {
                StoreLoadConnection(loadConnection);
                ILoadServiceData loadServiceData = CreateLoadServiceData(LoadServiceBlFactory, command, messagePathFactory, loadMessageHeadline, loadConnection, loadData);
                if (TryReinitDownloadHandler(id, loadServiceData) || TryCreateDownloadHandler(id, loadServiceData))
                {
                    SetInitialized(id, "IPreDownload");
                }
            }
        }

        public void PreDeviceDownload(int id)
        {
            if (IsResponsible(id))
            {
                PreDownloadDevice(id);
            }
        }

        /// <summary>
        /// The load-started event is raised after the handler's target pre-download step, and only
        /// for ids this manager owns.
        /// </summary>
        public void PreTargetDownload(int id)
        {
            if (IsResponsible(id))
            {
                PreDownloadTarget(id);
                FireLoadStarted(id);
            }
        }

        /// <summary>
        /// Result for each case: unknown id gives true, so the download is not blocked. A handler
        /// that is not a download handler gives false. A missing connection or a failed post check
        /// gives false and raises a data-modified event. No changed failsafe data gives true with
        /// no event. Changed data gives true and raises the event, with the online data when the
        /// handler can supply it.
        /// </summary>
        public bool CheckPostDownload(int id)
        {
            if (!LoadHandlers.TryGetValue(id, out IFailsafeLoadBase loadHandler))
            {
                return true;
            }

            if (!(loadHandler is IFailsafeDownloadBase failsafeDownloadHandler))
            {
                return false;
            }

            ILoadServiceData loadServiceData = failsafeDownloadHandler.LoadServiceData;
            if (!IsValidLoadConnection(loadServiceData.LoadConnection))
            {
                FireFailsafeDataModified(loadServiceData);
                return false;
            }

            if (!failsafeDownloadHandler.PostDownloadCheck())
            {
                FireFailsafeDataModified(loadServiceData);
                return false;
            }

            if (!failsafeDownloadHandler.HasChangedFailsafeData())
            {
                return true;
            }

            if (failsafeDownloadHandler.TryGetChangedOnlineData(out var changedOnlineData))
            {
                FireFailsafeDataModified(loadServiceData, changedOnlineData);
            }
            else
            {
                FireFailsafeDataModified(loadServiceData);
            }

            return true;
        }

        public void DisposePostDownload()
        {
            DisposeDownloadService("IPostDownload");
        }

        /// <summary>
        /// Returns true for ids without a handler. For an owned id, the handler's post action runs
        /// first. After that, telemetry is written only when the load type counts as failsafe, and
        /// the result of that write decides the return value.
        /// </summary>
        public bool DoActionPostDownload(int id)
        {
            if (LoadHandlers.TryGetValue(id, out IFailsafeLoadBase loadHandler) && loadHandler != null)
            {
                if (!IsValidLoadConnection(loadHandler.LoadServiceData.LoadConnection))
                {
                    return false;
                }

                IFailsafeDownloadBase failsafeDownloadHandler = (IFailsafeDownloadBase)loadHandler;
                failsafeDownloadHandler.DoPostDownloadAction();

                // The load types of all current handlers are collected so that a "FAILSAFEOBJECTS"
                // load can be rejected when a "FAILSAFEOBJECTS_HW" load is also present.
                if (!IsFailsafeLoadType(LoadHandlers.Values.Select(handler => handler.LoadServiceData.FLoadData.LoadData.LoadType).ToArray(), loadHandler.LoadServiceData.FLoadData.LoadData.LoadType))
                {
                    return false;
                }

                // The offline target is wrapped as an IFCpu so that its configuration object can
                // be passed to the telemetry write.
                var fPlcOffline = failsafeDownloadHandler.LoadServiceData.LoadConnection.OfflineTarget;
                var offlineFPlc = m_FailsafeObjectFactory.Create<IFCpu>(fPlcOffline);
                var offlineCpuConfiguration = offlineFPlc.ExtractEncapsulatedCoreObject().GetConfigObject();
                return m_SafetyDownloadExtension.WriteOpcUaConfigurationTelemetry(offlineFPlc, offlineCpuConfiguration);
            }

            return true;
        }

        /// <summary>
        /// Skips connections with neither an online connection nor a card reader slot, as well as
        /// ids not handled in earlier phases.
        /// </summary>
        public void InitPostDownload(int id, Siemens.Automation.CommonServices.ICommand command, IMessagePathFactory messagePathFactory, ILoadMessageHeadline loadMessageHeadline, ILoadConnectionDecorator loadConnection, ILoadData loadData)
        {
            if (!IsValidLoadConnection(loadConnection) || !LoadHandlers.ContainsKey(id))
            {
                return;
            }

            StoreLoadConnection(loadConnection);
            ILoadServiceData loadServiceData = CreateLoadServiceData(LoadServiceBlFactory, command, messagePathFactory, loadMessageHeadline, loadConnection, loadData);
            if (TryReinitDownloadHandler(id, loadServiceData) || TryCreateDownloadHandler(id, loadServiceData))
            {
                SetInitialized(id, "IPostDownload");
            }
        }

        /// <summary>
        /// Only replaces the handler's LoadServiceData; no handler is created or re-initialized in
        /// this phase.
        /// </summary>
        public void InitDownload(int id, Siemens.Automation.CommonServices.ICommand command, IMessagePathFactory messagePathFactory, ILoadMessageHeadline loadMessageHeadline, ILoadConnectionDecorator loadConnection,
            ILoadData loadData)
        {
            if (IsFResponsibleForLoad(loadConnection))
            {
                ILoadServiceData loadServiceData = CreateLoadServiceData(LoadServiceBlFactory, command, messagePathFactory, loadMessageHeadline, loadConnection, loadData);
                // Ids for which no handler was created in the check phase are skipped.
                if (LoadHandlers.TryGetValue(id, out IFailsafeLoadBase loadHandler))
                {
                    loadHandler.LoadServiceData = loadServiceData;
                    SetInitialized(id, "IDownload");
                }
            }
        }

        public bool DownloadPreDeviceDownload(int id)
        {
            // Nothing to do here. F-HW config has been downloaded in PreDeviceDownload
            return true;
        }

        public bool DownloadPreTargetDownload(int id)
        {
            return true;
        }

        /// <summary>
        /// Returns 0 for ids not owned, so other contributors' totals are not inflated.
        /// </summary>
        public long CalculateTotalDownloadSize(int id)
        {
            return IsResponsible(id) ? ((IFailsafeDownloadBase)LoadHandlers[id]).CalculateTotalDownloadSize() : 0L;
        }

        public bool CanCalculateTotalDownloadSize(int id) => IsResponsible(id);

        /// <summary>
        /// Ids not owned count as successful, so only this manager's own failures make the download
        /// fail.
        /// </summary>
        public bool Download(int id)
        {
            return !IsResponsible(id) || ((IFailsafeDownloadBase)LoadHandlers[id]).DownloadFailsafeObjects();
        }

        public bool PostDeviceDownload(int id)
        {
            return true;
        }

        public bool PostTargetDownload(int id)
        {
            return true;
        }

        public void DisposeDownload()
        {
            DisposeDownloadService("IDownload");
        }

        private bool IsResponsible(int id)
        {
            return LoadHandlers.ContainsKey(id);
        }

        /// <summary>
        /// Only software download handlers, Plus or Classic, request the SAE close event, and it
        /// fires only if the classifier places their offline target in its domain.
        /// </summary>
        private void TryFireSaeCloseEvent(IFailsafeLoadBase loadHandler)
        {
            if (loadHandler is FailsafePlusSoftwareDownload || loadHandler is FailsafeClassicSoftwareDownload)
            {
                FireLoadEventToCloseSaeFor(loadHandler.LoadServiceData.LoadConnection.OfflineTarget);
            }
        }

        /// <summary>
        /// A connection counts as usable when it has either an online connection or a card reader
        /// slot.
        /// </summary>
        private bool IsValidLoadConnection(ILoadConnectionDecorator loadConnection)
        {
            return loadConnection.Connection != null || loadConnection.CardReaderSlot != null;
        }

        /// <summary>
        /// Example with ids 1 and 2: the first check of id 1 returns false and sets its flag. The
        /// first check of id 2 also returns false. A second check of id 1 then returns true,
        /// because all flags are set. If id 2 had not yet been checked, that second check of id 1
        /// would still return false. A missing id throws KeyNotFoundException, so check init must
        /// have run for it.
        /// </summary>
        private bool CheckIfRefreshWasClickedByUser(int id)
        {
            if (!RefreshStateDictionary[id])
            {
                RefreshStateDictionary[id] = true;
                // RefreshCycleActive has to be false to refresh all dialog entries for first load connection
                return false;
            }

            return RefreshStateDictionary.Values.All(state => state);
        }

        /// <summary>
        /// Removing before adding keeps the list free of duplicates and moves a re-stored
        /// connection to the end.
        /// </summary>
        private void StoreLoadConnection(ILoadConnectionDecorator loadConnection)
        {
            if (m_LoadConnections.Contains(loadConnection))
            {
                m_LoadConnections.Remove(loadConnection);
            }

            m_LoadConnections.Add(loadConnection);
        }

        /// <summary>
        /// Marks the interface disposed for every current handler id, then disposes handlers only
        /// if nothing is still initialized.
        /// </summary>
        private void DisposeDownloadService(string itfName)
        {
            foreach (int id in LoadHandlers.Keys)
            {
                m_DisposingTable.SetDisposed(id, itfName);
            }

            DisposeDownloadHandler();
        }

        /// <summary>
        /// The candidate is built with knowledge of the existing handlers. It is discarded and
        /// false returned when another handler of the same runtime type already serves the same
        /// offline target. UndefinedDownload handlers are never treated as duplicates.
        /// </summary>
        private bool TryCreateDownloadHandler(int id, ILoadServiceData loadServiceData)
        {
            IFailsafeDownloadBase newHandler = CreateDownloadHandler(LoadHandlers, loadServiceData);
            foreach (IFailsafeLoadBase existingHandler in LoadHandlers.Values)
            {
                if (IsHandlerAlreadyExistingForTarget((IFailsafeDownloadBase)existingHandler, newHandler))
                {
                    newHandler.Dispose();
                    return false;
                }
            }

            LoadHandlers.Add(id, newHandler);
            return true;
        }

        private bool IsHandlerAlreadyExistingForTarget(IFailsafeDownloadBase existingHandler, IFailsafeDownloadBase newHandler)
        {
            return existingHandler.GetType() == newHandler.GetType()
                   && !(existingHandler is UndefinedDownload)
                   && AreHandlersFromSameTarget(existingHandler, newHandler);
        }

        private bool AreHandlersFromSameTarget(IFailsafeDownloadBase handler1, IFailsafeDownloadBase handler2)
        {
            return handler1.LoadServiceData.LoadConnection.OfflineTarget.Equals(handler2.LoadServiceData.LoadConnection.OfflineTarget);
        }

        /// <summary>
        /// Re-initialization also resets the caches of all offline target data entries, not just
        /// those for this id.
        /// </summary>
        private bool TryReinitDownloadHandler(int id, ILoadServiceData loadServiceData)
        {
            if (IsResponsible(id))
            {
                LoadHandlers[id].ReInitialize(loadServiceData);
                m_LoadServiceOfflineTargetDatas.Values.ForEach(t => t.ResetCaches());
                return true;
            }

            return false;
        }

        private void SetInitialized(int id, string itfName)
        {
            m_DisposingTable.SetInitialized(id, itfName);
        }

        private void PreCheckBeforeDownload(int id)
        {
            ((IFailsafeDownloadBase)LoadHandlers[id]).PreCheckBeforeDownload();
        }

        private void PreDownloadDevice(int id)
        {
            ((IFailsafeDownloadBase)LoadHandlers[id]).PreDownloadDevice();
        }

        private void PreDownloadTarget(int id)
        {
            ((IFailsafeDownloadBase)LoadHandlers[id]).PreDownloadTarget();
        }

        private bool AddBlocksToCompile(int id, IList<NeedCompile> objectsToCompileList)
        {
            return ((IFailsafeDownloadBase)LoadHandlers[id]).AddBlocksToCompile(objectsToCompileList);
        }

        private bool ExpandBlocksDownloadList(int id, IList<ExpandDownload> additionalObjectsToDownloadList)
        {
            return ((IFailsafeDownloadBase)LoadHandlers[id]).ExpandBlocksDownloadList(additionalObjectsToDownloadList);
        }

        /// <summary>
        /// Builds a throwaway handler from the current handler set and data. If its runtime type
        /// matches the existing handler, that handler still fits. The probe handler is always
        /// disposed.
        /// </summary>
        private bool IsHandlerStillSuitable(int id)
        {
            IFailsafeDownloadBase newHandler = CreateDownloadHandler(LoadHandlers, LoadHandlers[id].LoadServiceData);
            bool isHandlerStillSuitable = LoadHandlers[id].GetType() == newHandler.GetType();
            newHandler.Dispose();
            return isHandlerStillSuitable;
        }

        /// <summary>
        /// The old handler is disposed before removal, and the new one is created from the old
        /// handler's LoadServiceData.
        /// </summary>
        private void ReplaceExistingHandlerWithSuitable(int id)
        {
            IFailsafeDownloadBase newHandler = CreateDownloadHandler(LoadHandlers, LoadHandlers[id].LoadServiceData);
            LoadHandlers[id].Dispose();
            LoadHandlers.Remove(id);
            LoadHandlers.Add(id, newHandler);
        }

        private bool IsSafetyHwDownloadHandler(int id)
        {
            return LoadHandlers[id] is IFailsafeSafetyHwDownload;
        }

        /// <summary>
        /// "FAILSAFEOBJECTS_HW" is always accepted. Any type other than the two listed returns
        /// false. Example: for "FAILSAFEOBJECTS" with handler types ["FAILSAFEOBJECTS",
        /// "FAILSAFEOBJECTS_HW"] the result is false, but with ["FAILSAFEOBJECTS"] alone it is
        /// true.
        /// </summary>
        private static bool IsFailsafeLoadType(string[] loadHandlerLoadData, string loadType)
        {
            switch (loadType)
            {
                case "FAILSAFEOBJECTS_HW":
                    return true;
                case "FAILSAFEOBJECTS":
                {
                    // All other handlers have to be able to download after the F Operand Manager.
                    // If it is not the case that means the user explicitly triggered the F Operand Manager download and has to Stop the CPU.
                    return !loadHandlerLoadData.Contains("FAILSAFEOBJECTS_HW");
                }
                default:
                    return false;
            }
        }

        /// <summary>
        /// The check also looks at the handler for id itself, so it matters only when that handler
        /// is a FailsafePlusSoftwareDownload. Offline targets are compared with object.Equals.
        /// </summary>
        private void SetIfPlusSwDownloadFollows(int id)
        {
            bool hasFollowingPlusSwDownload = LoadHandlers.Values.Any(handler => Equals(LoadHandlers[id].LoadServiceData.LoadConnection.OfflineTarget,
                                                                                      handler.LoadServiceData.LoadConnection.OfflineTarget)
                                                                                 && handler is FailsafePlusSoftwareDownload);
            ((IFailsafeSafetyHwDownload)LoadHandlers[id]).SetHasFollowingPlusSwDownload(hasFollowingPlusSwDownload);
        }

        /// <summary>
        /// Disposal waits until the disposing table reports that every initialized interface for
        /// every id has been disposed; until then, handlers stay available to later phases.
        /// </summary>
        private void DisposeDownloadHandler()
        {
            if (m_DisposingTable.IsAllDisposed)
            {
                {
                    foreach (IFailsafeLoadBase handle in LoadHandlers.Values)
                    {
                        handle.Dispose();
                    }

                    LoadHandlers.Clear();
                }
            }
        }

        /// <summary>
        /// Throws InvalidOperationException when the factory cannot provide a handler, so creation,
        /// probing and replacement never see a null handler.
        /// </summary>
        private IFailsafeDownloadBase CreateDownloadHandler(IDictionary<int, IFailsafeLoadBase> existingLoadHandlers, ILoadServiceData loadServiceData)
        {
            if (!LoadServiceHandlerFactory.TryCreateFailsafeDownloadHandler(existingLoadHandlers, loadServiceData, out IFailsafeDownloadBase handler))
            {
                throw new System.InvalidOperationException("Couldn't create a failsafe download handler for this download scenario.");
            }

            return handler;
        }
    }
}
