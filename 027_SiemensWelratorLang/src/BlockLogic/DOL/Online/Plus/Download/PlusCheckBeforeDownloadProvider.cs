/*
 * Runs the block-logic part of a download in separate steps, each keyed by a process id. Init
 * builds a per-id load context in the context store, sets up the MDD and RID services and may
 * start creating the online model early. CheckBeforeDownload then builds offline and online
 * models, runs the precondition rules, diffs the two models, applies the post-diff load conditions
 * and produces the download message. The synchronization methods and CheckForNeedCompile read the
 * same stored context, so Init must run first for an id; otherwise they return early. The lazily
 * created unit checker and m_ReInitStatus are one per instance and are shared by all ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.FolderService;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Model;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Strategies;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using DeviceData = Siemens.Welrator.HwConfiguration.Model.DeviceData;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
    /// <summary>
    /// Dlc for pre check before download.
    /// </summary>
    internal class PlusCheckBeforeDownloadProvider : IDlc, ICheckBeforeDownload, ISynchronizeBeforeDownload, IDisposable
    {
        #region members

        /// <summary>
        /// The working context.
        /// </summary>
        private IWorkingContext m_workingContext = null;

        /// <summary>
        /// All known load contexts for current process.
        /// </summary>
        private readonly PlusLoadContextStore m_CheckBeforeDownloadContexts = new PlusLoadContextStore();

        /// <summary>
        /// Provides pre check before download functionality for a unit.
        /// </summary>
        private IPlusCheckBeforeUnitDownload m_CheckBeforeDownloadForUnit = null;

        /// <summary>
        /// Holds the data block reinitialization result of the current CheckBeforeDownload run. It
        /// is reset to NotNeeded before CheckPostModelDiffConditions, which may overwrite it from
        /// DataBlockReInitChecker, and it is then passed to PlusDownloadMessage.
        /// </summary>
        private ReInitStatus m_ReInitStatus;
        #endregion members

        #region properties
        /// <summary>
        /// Gets the provider for pre check before download functionality for a unit.
        /// </summary>
        private IPlusCheckBeforeUnitDownload PlusCheckBeforeDownloadForUnit
        {
            get
            {
                // Creates the checker once, on first access, and reuses it for every process id.
                // Callers must set its LoadContext before each use, as CheckForNeedCompile and
                // CheckBeforeDownload do, or it would still work on the context of an earlier
                // call.
                if (m_CheckBeforeDownloadForUnit is null)
                {
                    m_CheckBeforeDownloadForUnit = new PlusCheckBeforeUnitDownload();
                }

                // Returns the same instance on every later access, so the LoadContext assigned by
                // the most recent caller stays in effect until the next assignment.
                return m_CheckBeforeDownloadForUnit;
            }
        }

        /// <summary>
        /// Gets the current folder service.
        /// </summary>
        private IFolderService FolderService => ((IWorkingContextServiceFacade)WorkingContextExtensionFacade.Instance).GetCommonService<IFolderService>(m_workingContext);

        /// <summary>
        /// Gets the block compiler support.
        /// </summary>
        private IBlockCompileSupport CompileSupport => m_workingContext.DlcResolver.Get<IBlockCompileSupport>();
        #endregion properties

        /// <summary>
        /// Initializes a new instance of the <see cref="PlusCheckBeforeDownloadProvider"/> class.
        /// </summary>
        internal PlusCheckBeforeDownloadProvider()
        {
        }

        /// <summary>
        /// Delegate declaration for check methods.
        /// </summary>
        private delegate bool PreconditionRuleDelegate();

        /// <summary>
        /// Decides which load condition CheckPostModelDiffConditions registers. ReInit and
        /// ReInitDispiteReserve both use the DBReinitialization condition with different messages,
        /// KeepValues uses DB_KeepValues, and NotNeeded registers nothing.
        /// </summary>
        public enum ReInitStatus { NotNeeded, KeepValues, ReInit, ReInitDispiteReserve }

        #region IDLC interface implementation

        /// <summary>
        /// Attaches this DLC to the working context.
        /// </summary>
        /// <param name="workingContext">Working context.</param>
        /// <returns>True, if attach was successful;otherwise false.</returns>
        bool IDlc.Attach(IWorkingContext workingContext)
        {
            // The stored context is required by Init, which resolves services through it, and by
            // the FolderService and CompileSupport properties. None of these work before Attach
            // has run.
            m_workingContext = workingContext;
            // Attaching never fails; the context is only stored, not validated.
            return true;
        }

        /// <summary>
        /// Gets the pre detach result, if the <see cref="PlusCheckBeforeDownloadProvider"/> can be detached.
        /// </summary>
        PreDetachResults IDlc.CanUnload => PreDetachResults.AllowUnload;

        /// <summary>
        /// Gets the name of this DLC.
        /// </summary>
        string IDlc.ClassName => GetType().Name;

        /// <summary>
        /// Clones the <see cref="PlusCheckBeforeDownloadProvider"/>.
        /// </summary>
        /// <param name="workingContext">The working context that must be used as <see cref="IWorkingContext"/> for the clone.</param>
        /// <returns>The cloned <see cref="IDlc"/> object.</returns>
        IDlc IDlc.Clone(IWorkingContext workingContext)
        {
            // A null context is rejected here because the clone would otherwise attach to nothing
            // and fail later inside Init.
            if (workingContext is null)
            {
                throw new ArgumentNullException("workingContext");
            }

            // The clone starts with an empty context store, no unit checker and NotNeeded reinit
            // status; only the given working context is carried over through Attach.
            IDlc idlcClone = new PlusCheckBeforeDownloadProvider();
            idlcClone.Attach(workingContext);

            return idlcClone;
        }

        /// <summary>
        /// Overwritten method to release resources.
        /// </summary>
        void IDlc.Detach()
        {
        }

        /// <summary>
        /// Overwritten method for logic after attaching the interface.
        /// </summary>
        void IDlc.PostAttach()
        {
        }

        /// <summary>
        /// Overwritten method for logic before detaching the interface.
        /// </summary>
        void IDlc.PreDetach()
        {
        }

        /// <summary>
        /// Gets the working context.
        /// </summary>
        IWorkingContext IDlc.WorkingContext => m_workingContext;
        #endregion IDLC interface implementation

        /// <summary>
        /// Initializes the pre check before download.
        /// </summary>
        /// <param name="id">The process identification.</param>
        /// <param name="command">The command of the current load process.</param>
        /// <param name="messagePathFactory">The message path factory.</param>
        /// <param name="loadMessageHeadline">The headline of the message tree.</param>
        /// <param name="loadConnection">The compile item.</param>
        /// <param name="loadData">The load data.</param>
        /// <param name="loadCommonData">The common load data.</param>
        void ICheckBeforeDownload.Init(
            int id,
            ICommand command,
            IMessagePathFactory messagePathFactory,
            ILoadMessageHeadline loadMessageHeadline,
            ILoadConnection loadConnection,
            ILoadData loadData,
            ILoadCommonData loadCommonData)
        {
            // The target resolver is pulled from the attached working context, so Attach must have
            // run. The decorator built from it, not the raw connection, is what the load context
            // stores.
            var targetResolver = ((IDlc)this).WorkingContext.DlcResolver.Get<ISWTargetResolver>();
            var loadConnectionDecorator = new LoadConnectionDecorator(loadConnection, targetResolver);

            // When this check returns true, no context is stored for the id. Every later call for
            // that id then finds no context and returns false or does nothing.
            if (PlusLoadContextData.IECPLIsDisabled(loadConnectionDecorator) == true)
            {
                return;
            }

            // Non-programmable online targets get a preview message and no stored context, so
            // nothing is checked or downloaded for this id.
            if (loadConnection != null && loadConnection.OnlineTarget != null &&
                loadConnection.OnlineTarget.IsTypeOf(typeof(ConfigNonProgrammableTargetData)) == true)
            {
                // The message goes into the CheckBeforeDownloadWithoutInput category line, which
                // ShowMessageInPreviewDialog creates if it does not yet exist.
                this.ShowMessageInPreviewDialog(loadMessageHeadline, "BL_NoDL_NonProgrammableOnlineTarget");
                return;
            }

            // The context is stored under the process id. Every later interface call for the same
            // id looks it up through this key.
            m_CheckBeforeDownloadContexts.AddContext(
                id,
                new PlusLoadContext(
                    this,
                    command,
                    messagePathFactory,
                    loadMessageHeadline,
                    loadConnectionDecorator,
                    null,
                    loadData,
                    loadCommonData,
                    CoreExtensionFacade.Instance,
                    IecplUtilitiesFacade.Instance));

            // Reads the context back through its interface so that LoadContextData can be attached
            // to it.
            IPlusLoadContext plusLoadContext = m_CheckBeforeDownloadContexts.GetContext(id);
            // The server session RID is captured here. CheckBeforeDownload compares it with the
            // live session RID and stops with a connection-loss message if the two differ. The
            // comparer is loaded by name and may be null, because the as-cast yields null for an
            // unexpected type.
            plusLoadContext.LoadContextData = new PlusLoadContextData(plusLoadContext)
            {
                ConfiguredTypesComparer = plusLoadContext.WorkingContext.DlcManager.Load("BlockInterface.ConfiguredTypesComparer") as IConfiguredTypesComparer,
                InitialServerSessionRid = plusLoadContext.LoadConnection.ClientSession.ServerSessionRID
            };

            // InitMddService has already reported the failure through OmsErrorHandling; the
            // exception then aborts the rest of Init.
            if (InitMddService(plusLoadContext) == false)
            {
                // Because this throws before the RID service and online model are set up, the
                // stored context for this id is left without them.
                throw new BlockLogicException("cannot init. MDD service");
            }

            // The RID service is chosen from the feature set provider. GetObjectsToSynchronize
            // later uses it to turn an online RID into a block type and block number.
            plusLoadContext.RidService = new RidService.RidServiceFactory().GetRidService(
                plusLoadContext.FeatureSetProvider);

            // dispose a previously created online model
            plusLoadContext.LoadContextData.OnlineModel?.Dispose();

            // The selector may return null. Then no online model is pre-created here, and
            // CreateModels selects a strategy again when the models are built.
            plusLoadContext.LoadContextData.CreateOnlineModelStrategy =
                StrategySelector.SelectCreateOnlineModelStategy(plusLoadContext);
            if (plusLoadContext.LoadContextData.CreateOnlineModelStrategy != null)
            {
                // Pre-creating the online model lets its content be fetched while other steps run.
                // CheckForNeedCompile blocks on WaitUntilPlcContentIsAvailable before it reads the
                // content.
                plusLoadContext.LoadContextData.OnlineModel =
                    plusLoadContext.LoadContextData.CreateOnlineModelStrategy.PreCreateOnlineModel(
                    plusLoadContext.LoadConnection,
                    plusLoadContext.OmsErrorHandling);
            }
        }

        /// <summary>
        /// The explicit interface member only forwards to the private method of the same signature.
        /// </summary>
        bool ICheckBeforeDownload.CheckForNeedCompile(int id, IList<NeedCompile> objectsToCompileList)
        {
            return this.CheckForNeedCompile(id, objectsToCompileList);
        }

        private bool CheckForNeedCompile(int id, IList<NeedCompile> objectsToCompileList)
        {
            // Without a context for the id, for example after an early return in Init, no compile
            // check runs and false is returned.
            var plusLoadContext = m_CheckBeforeDownloadContexts.GetContext(id);
            if (plusLoadContext is null)
            {
                // The list is left untouched in this case, and the compile-before-download flag is
                // not set.
                return false;
            }

            // Waits for the online content that Init started creating. With no pre-create strategy
            // the null-conditional call skips the wait.
            plusLoadContext.LoadContextData.CreateOnlineModelStrategy?.WaitUntilPlcContentIsAvailable();

            try
            {
                // Points the shared unit checker at this id's context before it runs.
                PlusCheckBeforeDownloadForUnit.LoadContext = plusLoadContext;
                // The checker fills objectsToCompileList, with the folder service taken from the
                // attached working context.
                PlusCheckBeforeDownloadForUnit.CheckForNeedCompile(this.FolderService, objectsToCompileList);
                // Tag ambiguities are resolved only for partial downloads. A complete load, a card
                // reader connection, or a command object that is a device or S7 controller counts
                // as a PLC download and skips this step.
                if (!IsPlcDownload(plusLoadContext))
                {
                    // The resolver compares tags of the offline target, read through the context's
                    // tag service, with the online model; it changes nothing when there is no
                    // ambiguity.
                    var ambiguityResolver = new TagLidAmbiguityResolver(plusLoadContext.LoadConnection.OfflineTarget,
                        plusLoadContext.TagService);
                    ambiguityResolver.ResolvePossibleAmbiguities(plusLoadContext.LoadContextData.OnlineModel);
                }
            }
            catch (Siemens.Automation.ObjectFrame.CoreException)
            {
                // A CoreException from the check sets this flag in the load context data and makes
                // the method return false, so the compile flag below stays unset.
                plusLoadContext.LoadContextData.OfflineDataWasNotAdaptedBecauseOfUndoBehaviour = true;
                return false;
            }

            // Set only after a successful check, and reset to false in
            // ICheckBeforeDownload.Dispose.
            this.CompileSupport.DoMakeCompileBeforeDownload = true;

            return true;
        }

        bool ICheckBeforeDownload.ExpandDownload(int id, IList<ExpandDownload> additionalObjectsToDownloadList)
        {
            // Only the context lookup happens here.
            var plusLoadContext = m_CheckBeforeDownloadContexts.GetContext(id);

            // Adds no objects to the list and returns true for every id, including ids that have
            // no stored context.
            return true;
        }

        void ICheckBeforeDownload.CheckBeforeDownload(int id)
        {
            // Every later step reads this context, so a missing one ends the check without any
            // message.
            var loadContext = m_CheckBeforeDownloadContexts.GetContext(id);
            if (loadContext is null)
            {
                return;
            }

            // When no online model exists, the null-conditional yields null, the comparison is
            // false and the check goes on.
            if (loadContext.LoadContextData.OnlineModel?.ClientSession.ObjectState ==
                    ObjectStateType.Disconnected)
            {
                ShowMessageInPreviewDialog(loadContext.LoadMessageHeadline, "BL_DEBUG_CONN_LOSS");
                return;
            }

            // A different server session RID than the one captured in Init means the connection
            // was rebuilt after Init. The check then stops with a connection-loss message.
            if (loadContext.LoadConnection.ClientSession.ServerSessionRID.RID != loadContext.LoadContextData.InitialServerSessionRid.RID)
            {
                ShowMessageInPreviewDialog(loadContext.LoadMessageHeadline, "BL_CONNECTION_LOSS");
                // These early returns come before the try block. On these paths the finally block
                // does not run, and LoadData receives no business-logic info or BlocksAreUp2Date
                // entry.
                return;
            }

            // Points the shared unit checker at this id's context before CheckPostconditions and
            // later steps use it.
            PlusCheckBeforeDownloadForUnit.LoadContext = loadContext;
            // Each check run records its own timestamp, which overwrites the value from any
            // earlier run for this id.
            loadContext.LoadContextData.DownloadTimestamp = DateTimeExtensions.EnhancedUtcNow;

            // clear the download items. (They will be recalculated in ModelDiff().)
            loadContext.LoadContextData.DownloadItems.Clear();

            // The steps must keep this order. Preconditions read both models and may switch the
            // command to a complete download. ModelDiff refills DownloadItems according to that
            // command. The post-diff conditions and the message read both the command and
            // DownloadItems.
            try
            {
                // Fails when there is no load connection, when no offline or online strategy is
                // found, or when either model could not be created.
                if (this.CreateModels(loadContext) == false)
                {
                    // CreateModels, ModelDiff and CheckPostModelDiffConditions report their
                    // failures with this same internal error code.
                    ShowInternalErrorInPreviewDialog(loadContext, (ErrorCode)(-88));
                    return;
                }

                // evaluate preconditions, may lead to a change of PlusDownloadCommand
                if (this.CheckPreconditions(loadContext) == false)
                {
                    // No internal error is added here; a failed rule or a missing PLC program just
                    // ends the run.
                    return;
                }

                // A null diff means one of the match or diff stages, or the final program-change
                // diff, failed.
                IModelDiff diff = ModelDiff(loadContext);
                if (diff == null)
                {
                    ShowInternalErrorInPreviewDialog(loadContext, (ErrorCode)(-88));
                    return;
                }

                // analyze PlusLoadContext.LoadContextData.DownloadItems and derive Conditions, may lead to other changes of setting in LCD
                if (CheckPostconditions(loadContext, diff) == false)
                {
                    // Postconditions come from the unit checker, which received this context
                    // earlier in the method.
                    return;
                }

                // The field is per instance and may still hold a value from an earlier id or run.
                // It stays NotNeeded when the card reader or DeleteStore branch skips the reinit
                // check.
                m_ReInitStatus = ReInitStatus.NotNeeded;

                // CheckPostModelDiffConditions returns true on every path it has, so this branch
                // is only a guard.
                if (CheckPostModelDiffConditions(loadContext) == false)
                {
                    ShowInternalErrorInPreviewDialog(loadContext, (ErrorCode)(-88));
                    return;
                }

                // A new checker is created for the message; it is a separate instance from the one
                // used inside CheckPostModelDiffConditions.
                IDatablockChecker dataBlockChecker = new DatablockChecker();

                PlusDownloadMessage downloadMessage = new PlusDownloadMessage(loadContext, dataBlockChecker);
                // The message text depends on the reinit status set by
                // CheckPostModelDiffConditions.
                downloadMessage.DownloadMessage(m_ReInitStatus);
            }
            finally
            {
                // Runs on success, on early returns inside the try and on exceptions. The online
                // model is disposed every time, so later steps such as synchronization cannot use
                // it.
                if (loadContext.LoadContextData != null)
                {
                    if (loadContext.LoadContextData.OnlineModel != null)
                    {
                        loadContext.LoadContextData.OnlineModel.Dispose();
                    }
                }

                // The whole load context data object is handed to the load data, so later load
                // stages see the command, the download items and the settings chosen here.
                loadContext.LoadData.BusinessLogicLoadInfo = loadContext.LoadContextData;
                // Publishes the up-to-date state of the software under the key BlocksAreUp2Date.
                loadContext.LoadData.BusinessLogicData["BlocksAreUp2Date"] = loadContext.LoadContextData.IsSwUp2Date;
            }
        }

        /// <summary>
        /// Clears the compile-before-download flag that CheckForNeedCompile set, then disposes the
        /// stored contexts before emptying the store.
        /// </summary>
        void ICheckBeforeDownload.Dispose()
        {
            this.CompileSupport.DoMakeCompileBeforeDownload = false;

            m_CheckBeforeDownloadContexts.Dispose();
            m_CheckBeforeDownloadContexts.EmptyStore();
        }

        #region ISynchronizeBeforeDownload interface implementation
        /// <summary>
        /// Synchronization is considered only for offline loads. This relies on the command that
        /// CheckPreconditions and ModelDiff left in the load context data, so CheckBeforeDownload
        /// must have run first.
        /// </summary>
        bool ISynchronizeBeforeDownload.CheckForNeedSynchronization(int id, bool onlyCheck, ILoadMessageHeadline synchronizeMessageHeadline)
        {

            // Without a stored context for the id, no synchronization is needed and false is
            // returned.
            var loadContext = this.m_CheckBeforeDownloadContexts.GetContext(id);
            if (loadContext is null)
            {
                return false;
            }

            // condition synchronization source is offline
            if (loadContext.LoadContextData.Command != PlusDownloadCommand.LoadOffline)
            {
                // Returns false whenever a complete download to the CPU was chosen.
                return false;
            }

            // In check-only mode no message is built; the method just reports whether any download
            // item needs synchronization.
            if (onlyCheck)
            {
                IEnumerable<IPlusDownloadItem> synchronizeItems = loadContext.LoadContextData.DownloadItems.Values
                    .Where(item => item.SyncDescription == PlusDownloadSyncDescription.NoSync ||
                        item.SyncDescription == PlusDownloadSyncDescription.UseConnectionDataForSync);
                // Example: one item with NoSync among otherwise synchronized items gives a count
                // of 1, so the result is true.
                return synchronizeItems.Count() > 0;
            }

            // Otherwise the synchronize message builds the user interaction under the given
            // headline and decides the result.
            var synchronizeMessage = new PlusSynchronizeMessage(loadContext, synchronizeMessageHeadline);
            return synchronizeMessage.SyncMessage();
        }

        /// <summary>
        /// Collects the elements for online synchronization if synchronization is required.
        /// </summary>
        /// <param name="id">The process object id.</param>
        /// <param name="objectsToSynchronize">The list of elements to be synchronized.</param>
        void ISynchronizeBeforeDownload.GetObjectsToSynchronize(int id, IList<ICoreObject> objectsToSynchronize)
        {

            // Without a stored context for the id, nothing is added to the list.
            var loadContext = this.m_CheckBeforeDownloadContexts.GetContext(id);
            if (loadContext is null)
            {
                return;
            }

            // for safety
            var workingContext = CoreExtensions.GetWorkingContext(loadContext.LoadConnection.OnlineTarget);
            // The online block service is loaded by name. If it cannot be loaded or has another
            // type, the as-cast yields null and nothing is collected.
            var OLBS = workingContext.DlcManager.Load("PlcLanguages.BlockLogic.OnlineBlockService") as IOnlineBlockService;
            if (OLBS is null)
            {
                return;
            }

            // An online target that lacks IOnlineTargetData also ends collection before any
            // lookup.
            var targetData = loadContext.LoadConnection.OnlineTarget.GetAttributeSet(typeof(IOnlineTargetData)) as IOnlineTargetData;
            if (targetData is null)
            {
                return;
            }

            // Dependent online objects are updated before the loop so that GetBlockObject finds
            // current block objects. A missing provider skips the update.
            var provider = workingContext.DlcManager.Load("Siemens.Simatic.Lang.Online.OfferedServices.PEOnlineObjectProvider") as IOnlineObjectProvider;
            provider?.UpdateDependantOnlineObjects(loadContext.LoadConnection.OnlineTarget);

            // Only NoSync items are collected here, while the check-only path of
            // CheckForNeedSynchronization also counts UseConnectionDataForSync items.
            IEnumerable<IPlusDownloadItem> synchronizeItems = loadContext.LoadContextData.GetItems(PlusDownloadSyncDescription.NoSync);

            foreach (IPlusDownloadItem synchronizeItem in synchronizeItems)
            {
                // Items whose id is not an OnlineRid cannot be mapped to a block and are skipped.
                var oid = synchronizeItem.Id as OnlineRid;

                if (oid == null)
                {
                    continue;
                }

                // The RID service stored by Init splits the online RID into block class and block
                // number. This lookup does not need the online model that CheckBeforeDownload has
                // already disposed.
                var blockClass = loadContext.RidService.GetBlockTypeFromRid(oid);
                int numberAdditionIn = loadContext.RidService.GetBlockNumberFromRid(oid);
                // Asks the online block service for the block with this class and number on the
                // online target.
                Automation.ObjectFrame.ICoreObject iobject = OLBS.GetBlockObject(loadContext.LoadConnection.OnlineTarget, blockClass, numberAdditionIn);

                // Blocks that the online block service cannot find are left out of the list
                // without any message.
                if (iobject != null)
                {
                    objectsToSynchronize.Add(iobject);
                }
            }
        }
        #endregion //ISynchronizeBeforeDownload interface implementation

        /// <summary>
        /// Implementation of the IDisposable interface.
        /// </summary>
        /// <param name="disposing">True, if the object is disposing.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Only the context store is disposed here. Unlike ICheckBeforeDownload.Dispose, the
            // compile flag is not reset and the store is not emptied.
            if (disposing)
            {
                this.m_CheckBeforeDownloadContexts.Dispose();
            }
        }

        /// <summary>
        /// Releases all resources used by this instance.
        /// </summary>
        void IDisposable.Dispose()
        {
            // Suppresses finalization after disposing, following the standard dispose pattern.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// this mehtod investigates, if the load is a cpu load
        /// </summary>
        /// <param name="context">the load context</param>
        /// <returns>true if cpu load, otherwise return false</returns>
        private bool IsPlcDownload(IPlusLoadContext context)
        {
            // Example: a command whose AdditionalLoadInfo argument is the string COMPLETE returns
            // true at once, before the connection or command objects are looked at.
            if (context.Command != null && context.Command.Arguments["AdditionalLoadInfo"] != null && (string)context.Command.Arguments["AdditionalLoadInfo"] == "COMPLETE")
            {
                // full dl cpu scenario
                return true;
            }

            // A card reader slot on the connection also counts as a PLC download.
            if (context.LoadConnection.CardReaderSlot != null)
            {
                return true;
            }

            // the load connection has always only one offline element the cpu or the device
            var loadDataItems = (context.Command != null) ? context.Command.CommandObjects : null;
            // With no command, or a command without objects, the load is not a PLC download.
            if (loadDataItems == null || loadDataItems.Count == 0)
                return false;

            // The first command object that is a device or an S7 controller makes the result true;
            // any other kind of object is ignored.
            foreach (var item in loadDataItems)
            {
                var coreObject = item as ICoreObject;
                if (coreObject != null)
                {
                    if (coreObject.IsTypeOf(DeviceData.FullName) || coreObject.IsTypeOf(S7ControllerTargetData.FullName))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        #region Zwischenkalkulationen

        /// <summary>
        /// Creates the models for comparis,
        /// </summary>
        /// <param name="loadContext">The load context.</param>
        /// <returns>True when successful, false otherwise</returns>
        private bool CreateModels(IPlusLoadContext loadContext)
        {
            // Without a load connection neither model can be built, and the caller then shows an
            // internal error.
            if (loadContext.LoadConnection == null)
            {
                return false;
            }

            // A model left over from an earlier run for the same id is disposed before the new one
            // replaces it.
            if (loadContext.LoadContextData.OfflineModel != null)
            {
                loadContext.LoadContextData.OfflineModel.Dispose();
                loadContext.LoadContextData.OfflineModel = null;
            }

            var offlineStrategy = StrategySelector.SelectCreateOfflineModelStategy(loadContext);
            // Prefers the online strategy selected in Init and falls back to a fresh selection
            // when Init found none.
            CreateOnlineModelStrategy onlineStrategy = loadContext.LoadContextData.CreateOnlineModelStrategy
                ?? StrategySelector.SelectCreateOnlineModelStategy(loadContext);

            // Both strategies are required; if either is missing, no model is created in this run.
            if (offlineStrategy == null || onlineStrategy == null)
            {
                return false;
            }

            loadContext.LoadContextData.OfflineModel = offlineStrategy.CreateOfflineModel(loadContext);

            // CreateOnlineModel replaces the reference that Init stored from PreCreateOnlineModel.
            loadContext.LoadContextData.OnlineModel = onlineStrategy.CreateOnlineModel(
                    loadContext.LoadConnection,
                    loadContext.OmsErrorHandling);

            //after the online model is available we can determine the target culture
            if (loadContext.LoadContextData.OnlineModel != null)
            {
                // The target culture can only be read from an online model, so without one no
                // culture provider is created.
                loadContext.LoadContextData.CultureDownloadProvider = TargetCultureProviderFactory.Create(loadContext);
            }

            // True only when both models exist, because the precondition rules and the diff need
            // both of them.
            return loadContext.LoadContextData.OnlineModel != null &&
                   loadContext.LoadContextData.OfflineModel != null;

        }

        /// <summary>
        /// A mainflow method that is responsible for checking all preconditions.
        /// </summary>
        /// <param name="loadContext">the load contex t</param>
        /// <returns>true when the conditions are satisfied, otherwise false</returns>
        private bool CheckPreconditions(IPlusLoadContext loadContext)
        {
            // The rule object gets both freshly built models and the context, so every rule below
            // sees the same state.
            var checker = new Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Rules.PreconditionRuleImplementation(
                                    loadContext.LoadContextData.OfflineModel,
                                    loadContext.LoadContextData.OnlineModel,
                                    loadContext);

            // The rules are chained into one multicast delegate in the order listed.
            PreconditionRuleDelegate check =
                                        new PreconditionRuleDelegate(checker.CheckInstalledProducts) +
                                        checker.CheckOfflineDataWasAdapted +
                                        checker.CheckDuplicateBlocks +
                                        checker.CheckHwcnLanguageConfiguration +
                                        checker.CheckLoadCommand +
                                        checker.CheckEditorProhibition +
                                        checker.CheckUnsupportedBindingError +
                                        checker.CheckAutoBindingError +
                                        checker.CheckBindingWithoutKnowhowProtection +
                                        checker.CheckKhpPlcSim +
                                        checker.CheckRetentiveMemory +
                                        checker.CheckDownloadTime;

            // Each rule in the invocation list is called on its own, in the order it was added, so
            // the first rule that returns false stops the loop. Calling the multicast delegate
            // directly would run every rule and return only the last result.
            foreach (PreconditionRuleDelegate step in check.GetInvocationList())
            {
                if (!step())
                {
                    return false;
                }
            }

            // LoadOffline is the default. The checks below can only switch it to
            // LoadCompleteToCpu, never back.
            loadContext.LoadContextData.Command = PlusDownloadCommand.LoadOffline;

            // Check load command connection modifier
            if (loadContext.Command != null && loadContext.Command.Arguments["AdditionalLoadInfo"] != null &&
                (string)loadContext.Command.Arguments["AdditionalLoadInfo"] == "COMPLETE")
            {
                // set to full dl command
                loadContext.LoadContextData.Command = PlusDownloadCommand.LoadCompleteToCpu;
            }

            // A card reader connection always forces a complete download, as it also does in
            // IsPlcDownload.
            if (loadContext.LoadConnection.CardReaderSlot != null)
            {
                loadContext.LoadContextData.Command = PlusDownloadCommand.LoadCompleteToCpu;
            }

            SetConditionStatus status = default(SetConditionStatus);

            /*
                 * Check plc for clear store
                 */

            status = loadContext.LoadConditionService.GetSetConditionStatus("DeleteStore", loadContext.LoadConnection.DomainServiceLoadConnection);

            // Enabled or Hide for DeleteStore forces a complete download. The data format, culture
            // and program variable checks in the else branch then do not run at all.
            if (status == SetConditionStatus.Enabled || status == SetConditionStatus.Hide)
            {
                loadContext.LoadContextData.Command = PlusDownloadCommand.LoadCompleteToCpu;
            }
            else
            {
                /*
                 * Check plc for same data format
                 */
                var loadConditionSupplements = new NameObjectCollection();
                // The supplements pass the load context to the condition handlers; the same
                // collection serves both SetCondition calls below.
                loadConditionSupplements.Add("LoadContext", loadContext);

                // same data format check
                status = loadContext.LoadConditionService.SetCondition("DifferentDataFormat", loadContext.LoadConnection.DomainServiceLoadConnection, loadContext.LoadMessageHeadline, loadConditionSupplements);
                // A data format condition that ends Enabled or hidden forces a complete download.
                if (status == SetConditionStatus.Enabled || status == SetConditionStatus.Hide)
                {
                    loadContext.LoadContextData.Command = PlusDownloadCommand.LoadCompleteToCpu;
                }

                // same culture check
                status = loadContext.LoadConditionService.SetCondition("DifferentCulture", loadContext.LoadConnection.DomainServiceLoadConnection, loadContext.LoadMessageHeadline, loadConditionSupplements);
                // The culture check is evaluated even when the data format check has already
                // forced a complete download.
                if (status == SetConditionStatus.Enabled || status == SetConditionStatus.Hide)
                {
                    loadContext.LoadContextData.Command = PlusDownloadCommand.LoadCompleteToCpu;
                }

                // Check load command CPUinRUN, active memory layout different from configured memory layout - cannot do DL
                loadConditionSupplements.Clear();

                // The managed Value is disposed by the using block after the variable read, on
                // every exit path.
                using (var value = new Automation.OMSPlus.Managed.Value())
                {
                    Automation.OMSPlus.Managed.Object program = loadContext.LoadContextData.OnlineModel.PLCProgram.ObjectGuarded;

                    // A missing PLC program in the online model is reported as a connection loss
                    // and ends the precondition check with false.
                    if (program == null)
                    {
                        // Reuses the CheckBeforeDownloadWithoutInput category line when it exists
                        // and creates it otherwise.
                        ILoadMessageCategoryLine feedback =
                            loadContext.LoadMessageHeadline[
                                "CheckBeforeDownloadWithoutInput"] ??
                            loadContext.LoadMessageHeadline.AddCategoryLine(
                                "CheckBeforeDownloadWithoutInput",
                                "FeedbackBlocklogic",
                                "CheckBeforeDownloadWithoutInput");

                        feedback.AddMessage(
                            null,
                            "FeedbackBlocklogic",
                            "BL_CONNECTION_LOSS");
                        // The category line is made read-only here, unlike the lines written by
                        // ShowMessageInPreviewDialog.
                        feedback.ReadOnly = true;
                        return false;
                    }

                    // Only a successful read of variable 3635 is evaluated; a failed read leaves
                    // the command unchanged.
                    if (program.GetVariable(new Aid(3635), value).Succeeded)
                    {
                        bool isValueValid = false;
                        value.GetValue(ref isValueValid);
                        // A read value of false forces a complete download; true keeps whatever
                        // command was chosen earlier.
                        if (!isValueValid)
                        {
                            loadContext.LoadContextData.Command = PlusDownloadCommand.LoadCompleteToCpu;
                        }
                    }
                }
            }

            // Reached whenever every rule passed and the online program exists, whatever command
            // was chosen.
            return true;
        }

        /// <summary>
        /// Analyzes and manipulates if needed the PlusLoadContext.LoadContextData.DownloadItems to derive Conditions
        /// </summary>
        /// <param name="loadContext">the load context</param>
        /// <param name="diff">the model difference to retrieve items to download</param>
        /// <returns>true when postconditions are satisfied, otherwise false</returns>
        private bool CheckPostconditions(IPlusLoadContext loadContext, Model.IModelDiff diff)
        {
            // The result comes entirely from the shared unit checker, which CheckBeforeDownload
            // pointed at this context.
            if (!PlusCheckBeforeDownloadForUnit.CheckConditions(loadContext, diff))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Creates the model diff between offline and online.
        /// </summary>
        /// <param name="loadContext">the load contex</param>
        /// <returns>the model diff when creation was successful, otherwise null</returns>
        public Model.IModelDiff ModelDiff(IPlusLoadContext loadContext)
        {
            // The stages run in a fixed order, and the first stage that fails makes the whole diff
            // null. Tags are diffed before blocks so that block matching can use the tag mapping.
            Model.IModelDiff diff = new Model.ModelDiff(loadContext);

            if (!diff.MatchProgramUnits())
            {
                return null;
            }

            // First compare the tag and create mapping entry, no extra GetOnlineObjct call for tag
            if (!diff.DiffTags())
            {
                return null;
            }

            if (!diff.MatchBlocks())
            {
                return null;
            }

            if (!diff.MatchEvents())
            {
                return null;
            }

            // Compare PlcdataTypes only.
            if (!diff.MatchDocuments())
            {
                return null;
            }

            // Compare Plc constants only.
            if (!diff.MatchConstants())
            {
                return null;
            }

            // Full compare can lead to PlusLoadContext.LoadContextData.Command change to complete to cpu download
            if (loadContext.LoadContextData.Command == PlusDownloadCommand.LoadOffline)
            {
                // The detailed diff stages run only for an offline load. When preconditions have
                // already chosen a complete download, only the match stages run.
                if (!diff.DiffProgramUnits())
                {
                    return null;
                }

                if (!diff.DiffBlocks())
                {
                    return null;
                }

                if (!diff.DiffEvents())
                {
                    return null;
                }

                if (!diff.DiffDocuments())
                {
                    return null;
                }

                if (!diff.DiffConstants())
                {
                    return null;
                }
            }

            // find units, which can be downloaded separately
            loadContext.LoadContextData.UnitLoadContext.InitializeUnitsToDownload(diff);

            // Load command change, only if the counterpart has more than one difference or more than one element.
            if (loadContext.LoadConnection.ClientSession.ClientVersion.ProjectOMS == 64u ||
                loadContext.LoadConnection.ClientSession.ClientVersion.ProjectOMS == 128u)
            {
                // Cloning into a new list lets the filter remove UDT blocks, and blocks without
                // source data, without touching diff.OnlyOfflineBlocks.
                var onlyOfflineBlocks = diff.OnlyOfflineBlocks.Select(i => i.Clone() as IBlockDescription).ToList();
                GetUDTFilteredList(ref onlyOfflineBlocks, loadContext.LoadContextData.OfflineModel);

                // Example: one different block plus one online-only block gives 2, which is more
                // than 1, so a complete download is chosen. A single different block gives 1 and
                // keeps the offline load.
                if (onlyOfflineBlocks.Count +
                    diff.OnlyOnlineBlocks.Count +
                    diff.DifferentBlocks.Count +
                    diff.DifferentEvents.Count > 1)
                {
                    // This switch comes after the detailed diff stages, so they have already run
                    // for an offline load.
                    loadContext.LoadContextData.Command = PlusDownloadCommand.LoadCompleteToCpu;
                    var downloadItems =
                        loadContext.LoadContextData.DownloadItems.Values.Where(
                            eventItem =>
                            eventItem.CompareState == PlusDownloadCompareState.DifferentEvent);

                    foreach (var downloadItem in downloadItems)
                    {
                        // After the switch every item with a different event is replaced in the
                        // PLC.
                        downloadItem.Action = PlusDownloadAction.ReplaceInPlc;
                    }
                }
            }

            // The CPU data block rule runs after the command decisions and before unit filtering,
            // so ignored items are already marked when FilterUnit runs.
            ApplyIgnoreCPUDBRule(loadContext);

            diff.FilterUnit();

            // A failed program-change diff also yields null and leads to the internal error in the
            // caller.
            if (!diff.DiffPlcProgramChange())
            {
                return null;
            }

            // The context is passed for both constructor parameters, and the check runs on the
            // finished diff.
            var unitsCheck = new OnlineSyncCheck(loadContext, loadContext);
            unitsCheck.Check();

            return diff;
        }

        /// <summary>
        /// Analyzes and manipulates if needed potential load conditions.
        /// </summary>
        /// <param name="loadContext">the load context</param>
        /// <returns>true when postconditions are satisfied, otherwise false</returns>
        private bool CheckPostModelDiffConditions(IPlusLoadContext loadContext)
        {
            // Due to a connection via card automation manager no user selection
            if (loadContext.LoadConnection.CardReaderSlot != null)
            {
                // A card reader connection skips every condition below, including Password and
                // ActiveTIS, and reports success.
                return true;
            }

            // Same DeleteStore test as in CheckPreconditions. When DeleteStore is Enabled or Hide,
            // the low latency, reinit, expand and stop handling is skipped, but the password and
            // ActiveTIS conditions are still set.
            SetConditionStatus status = loadContext.LoadConditionService.GetSetConditionStatus("DeleteStore", loadContext.LoadConnection.DomainServiceLoadConnection);

            if (status != SetConditionStatus.Enabled && status != SetConditionStatus.Hide)
            {
                // Must run before the reinit check so that low latency mismatches already carry
                // their replace action.
                SetDownloadActionsOfLowLatencyBlocksToReplace(loadContext);

                IDatablockChecker dataBlockChecker = new DatablockChecker();
                var dataBlockReInitChecker = new Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.DataBlockReInitChecker(
                    loadContext,
                    dataBlockChecker,
                    m_workingContext);
                // Overwrites the NotNeeded value set by CheckBeforeDownload; the result decides
                // the DB reinit condition below and the download message.
                this.m_ReInitStatus = dataBlockReInitChecker.Check();

                // upgrade format check
                var loadConditionSupplements = new NameObjectCollection();
                loadConditionSupplements.Add("LoadContext", loadContext);
                // The returned status of this upgrade condition is not used further in this
                // method.
                loadContext.LoadConditionService.SetCondition("DifferentDataFormatUpgrade", loadContext.LoadConnection.DomainServiceLoadConnection, loadContext.LoadMessageHeadline, loadConditionSupplements);

                var expandDownloadStrategies = StrategySelector.SelectExpandDownloadStrategy(loadContext);
                // The selector's result may contain null entries, which are skipped.
                foreach (var expandDownloadStrategy in expandDownloadStrategies)
                {
                    if (expandDownloadStrategy != null)
                    {
                        expandDownloadStrategy.ExpandDownload(loadContext);
                    }
                }

                // Captures the StopModule status before SetStopModulLoadCondition can set that
                // condition again.
                var oldConditionStatus = loadContext.LoadConditionService.GetSetConditionStatus("StopModule", loadContext.LoadConnection.DomainServiceLoadConnection);
                // Also sets DownloadInStopRequired and the expansion of the consistent download
                // category line.
                SetConditionStatus cpuStopLoadConditionStatus = SetStopModulLoadCondition(loadContext);

                // Check stop necessity
                if (cpuStopLoadConditionStatus != SetConditionStatus.Enabled &&
                  cpuStopLoadConditionStatus != SetConditionStatus.Disabled &&
                  cpuStopLoadConditionStatus != SetConditionStatus.Hide &&
                  oldConditionStatus != SetConditionStatus.Enabled &&
                  oldConditionStatus != SetConditionStatus.Disabled &&
                  oldConditionStatus != SetConditionStatus.Hide &&
                  m_ReInitStatus != ReInitStatus.NotNeeded)
                {
                    // Reached only when neither the new nor the earlier StopModule status is
                    // Enabled, Disabled or Hide and reinit is needed. For example, when no stop is
                    // necessary SetStopModulLoadCondition returns NotSet.
                    var dlLoadCondition = "BlockLogic.PlusBlockConsistencyService.LoadConditionBusinessLogic";
                    var loadConditionMessage = "MessageLoadConditionDBReinitialization";
                    var loadConditionId = "DBReinitialization";
                    // ReInit picks the plain or the in-RUN reinit message according to CPUinRun.
                    // ReInitDispiteReserve uses the WithShock variants, and KeepValues switches to
                    // the DB_KeepValues condition.
                    if (m_ReInitStatus == ReInitStatus.ReInit)
                    {
                        if (loadContext.CPUinRun == true)
                        {
                            loadConditionMessage = "MessageLoadConditionDBReinitializationInRun";
                        }
                        else
                        {
                            loadConditionMessage = "MessageLoadConditionDBReinitialization";
                        }
                    }
                    else if (m_ReInitStatus == ReInitStatus.ReInitDispiteReserve)
                    {
                        if (loadContext.CPUinRun == true)
                        {
                            loadConditionMessage = "MessageLoadConditionDBReinitializationWithShockRun";
                        }
                        else
                        {
                            loadConditionMessage = "MessageLoadConditionDBReinitializationWithShock";
                        }
                    }
                    else if (m_ReInitStatus == ReInitStatus.KeepValues)
                    {
                        loadConditionMessage = "MessageLoadConditionDBKeepValues";
                        loadConditionId = "DB_KeepValues";
                    }

                    int loadConditionCookie;
                    // The condition is registered under the id and message chosen above, for the
                    // business logic condition provider named in dlLoadCondition.
                    loadContext.LoadConditionService.SetCondition(loadConditionId,
                        loadContext.LoadConnection.DomainServiceLoadConnection,
                        loadContext.LoadMessageHeadline,
                        dlLoadCondition, loadConditionMessage,
                        null,
                        out loadConditionCookie);

                    if (m_ReInitStatus == ReInitStatus.KeepValues)
                    {
                        // The KeepValues category line is looked up by name, expecting the
                        // SetCondition call above to have created it.
                        var categoryLine = loadContext.LoadMessageHeadline["CategoryLineLoadConditionDBKeepValues"];
                        categoryLine.AddMessage(null, "FeedbackBlocklogic", "SubCategoryReinitValues");
                        ((ILoadMessage)categoryLine).ReadyForLoad = LoadMessageStatus.ReadyForLoadWithoutInput;
                        // The default user choice matches the condition: values are kept for
                        // KeepValues, and no action is taken for the reinit cases.
                        loadContext.LoadContextData.DataBlockValueHandlingSettings.UserSelection = DataBlockValueHandlingMode.KeepValues;
                    }
                    else
                    {
                        loadContext.LoadContextData.DataBlockValueHandlingSettings.UserSelection =
                            DataBlockValueHandlingMode.NoAction;
                    }

                    // The callback writes the user's later choice in the condition back into the
                    // data block value handling settings.
                    loadContext.LoadConditionService.RegisterLoadConditionCallback(loadConditionId,
                                                                                   loadContext.LoadConnection.DomainServiceLoadConnection,
                                                                                   loadContext.LoadContextData.DataBlockValueHandlingSettings.UpdateFromLoadCondition);
                }
            }

            // Password input consultation has to be at the end for a better experience on clientside (e.g. KhP order, flashing dialog, unnecessary border of "Programm"[German])
            var suppPassword = new NameObjectCollection();
            // The password condition gets the feedback context, display strategy and parent
            // message cell for its interaction.
            suppPassword.Add("FeedbackContext", loadContext.MessagePathFactory.FeedbackContext);
            suppPassword.Add("DisplayStrategy", loadContext.MessagePathFactory.DisplayStrategy);
            suppPassword.Add("ParentMessageCell", loadContext.ParentMessageCell);
            loadContext.LoadConditionService.SetCondition("Password", loadContext.LoadConnection.DomainServiceLoadConnection, loadContext.LoadMessageHeadline, suppPassword);

            // IxsaLor ACTIVE Konsultation is also need to stand at the end, needed by Download Man-Machine-Coordination
            var tisSupp = new NameObjectCollection();
            // ActiveTIS gets the same three supplements as the password condition, in a separate
            // collection.
            tisSupp.Add("FeedbackContext", loadContext.MessagePathFactory.FeedbackContext);
            tisSupp.Add("DisplayStrategy", loadContext.MessagePathFactory.DisplayStrategy);
            tisSupp.Add("ParentMessageCell", loadContext.ParentMessageCell);
            // ActiveTIS is set after the password condition, which keeps these two in that order
            // at the very end.
            loadContext.LoadConditionService.SetCondition("ActiveTIS", loadContext.LoadConnection.DomainServiceLoadConnection, loadContext.LoadMessageHeadline, tisSupp);

            // No path in this method returns false.
            return true;
        }

        /// <summary>
        /// Applies the ignore rule of the CPU Datablock to the download pool.
        /// </summary>
        /// <param name="loadContext"> </param>
        private void ApplyIgnoreCPUDBRule(IPlusLoadContext loadContext)
        {
            // Only blocks that differ between offline and online are candidates for the CPU data
            // block rule.
            var downloadItems =
                loadContext.LoadContextData.DownloadItems.Values.Where(
                    block => block is PlusLoadContextData.PlusDownloadBlock &&
                             block.CompareState == PlusDownloadCompareState.DifferentBlock);

            foreach (var downloadItem in downloadItems)
            {
                // Items without an OnlineRid id cannot be looked up in the online model and keep
                // their action.
                var onlineRid = downloadItem.Id as OnlineRid;
                if (onlineRid != null)
                {
                    var onlineObject = loadContext.LoadContextData.OnlineModel.GetOnlineObject(onlineRid);
                    // Only online objects of class 2574u whose attribute 2555u is true are
                    // affected.
                    if (onlineObject != null && onlineObject.ClassObject.IsClass(2574u))
                    {
                        object correctValue =
                            OmsPlusBlockUtilities2.GetAttributeValue(onlineObject,
                                                                    2555u);
                        if ((bool)correctValue)
                        {
                            // Ignore the CPU DB
                            ((PlusLoadContextData.PlusDownloadBlock)downloadItem).m_CompareDescription = PlusDownloadCompareDescription.IgnoreCPUDB;
                            // These blocks are marked IgnoreCPUDB and get no download action, so
                            // they are left as they are in the PLC.
                            downloadItem.Action = PlusDownloadAction.None;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets load condition for CPU and short stop Module.
        /// Example for shortstop, when CPU modification active
        /// </summary>
        /// <param name="loadContext">The load context.</param>
        private SetConditionStatus SetStopModulLoadCondition(IPlusLoadContext loadContext)
        {
            // Stays NotSet unless a stop is necessary, and callers treat NotSet as "no stop
            // condition set".
            NameObjectCollection stopLoadConditionSupplements = new NameObjectCollection();
            SetConditionStatus status = SetConditionStatus.NotSet;

            stopLoadConditionSupplements.Add("FeedbackContext", loadContext.MessagePathFactory.FeedbackContext);
            stopLoadConditionSupplements.Add("DisplayStrategy", loadContext.MessagePathFactory.DisplayStrategy);
            stopLoadConditionSupplements.Add("ParentMessageCell", loadContext.ParentMessageCell);

            // R2R and FailSafe count as the same operating mode group here.
            bool isR2ROperatingMode = loadContext.LoadConnection.OnlineItemAccess.GetOperatingMode() == OnlineOperatingMode.R2R
                || loadContext.LoadConnection.OnlineItemAccess.GetOperatingMode() == OnlineOperatingMode.FailSafe;

            string onlyDLiRNotSupported = string.Empty;
            var dlirCheck = new DLiRCheck(loadContext);

            // Short-circuiting means ApplyDLiRCheck runs only in R2R or FailSafe mode with an
            // offline load, so the reason text stays empty in every other case.
            bool stopIsNecessary = isR2ROperatingMode && (
                                       loadContext.LoadContextData.Command == PlusDownloadCommand.LoadCompleteToCpu ||
                                       !dlirCheck.ApplyDLiRCheck(ref onlyDLiRNotSupported));

            // Example: a complete download or any mode other than R2R and FailSafe always requires
            // a stop. In R2R with an offline load, only a failed DLiR check does.
            if (loadContext.LoadContextData.Command == PlusDownloadCommand.LoadCompleteToCpu || !isR2ROperatingMode)
            {
                stopIsNecessary = true;
            }

            // Stored so that later load stages know whether the download must happen in STOP.
            loadContext.LoadContextData.DownloadInStopRequired = stopIsNecessary;

            if (stopIsNecessary)
            {
                int cookie;
                // Without a DLiR reason text the default StopModule message is used; otherwise the
                // reason is shown as the condition text.
                if (string.IsNullOrEmpty(onlyDLiRNotSupported))
                {
                    status = loadContext.LoadConditionService.SetCondition("StopModule", loadContext.LoadConnection.DomainServiceLoadConnection, loadContext.LoadMessageHeadline, stopLoadConditionSupplements, out cookie);
                }
                else
                {
                    status = loadContext.LoadConditionService.SetCondition("StopModule", loadContext.LoadConnection.DomainServiceLoadConnection, loadContext.LoadMessageHeadline, "FeedbackBlocklogic", onlyDLiRNotSupported, stopLoadConditionSupplements, out cookie);
                }

                // The cookie returned by either SetCondition call is used to set the client status
                // of the condition.
                loadContext.LoadConditionService.ChangeClientConditionStatus(cookie, stopIsNecessary);

                // For a CPU whose MDD download service reports DownloadInRun above zero, and whose
                // stop confirmation is not suppressed, the StopModule action is set to NoAction.
                if (CheckCpuDLiRCapability(loadContext) &&
                    !loadContext.LoadContextData.MddServiceDownload.StopConfirmationSuppressed)
                {
                    loadContext.LoadConditionService.SetActionValueToNoAction("StopModule", loadContext.LoadConnection.DomainServiceLoadConnection);
                }
            }

            // Example: when a stop is necessary, this category line and its nested category lines
            // are collapsed; otherwise they are expanded.
            var consistentDownlaodCategoryLine = loadContext.LoadMessageHeadline["DownloadBlocksConsistently"];
            if (consistentDownlaodCategoryLine != null)
            {
                consistentDownlaodCategoryLine.Expanded = !stopIsNecessary;

                if (consistentDownlaodCategoryLine.LoadMessageList != null)
                {
                    var messages = consistentDownlaodCategoryLine.LoadMessageList;
                    for (int i = 0; i < messages.Count; ++i)
                    {
                        // Only nested category lines are expanded or collapsed; plain messages are
                        // left as they are.
                        if (messages[i] is ILoadMessageCategoryLine)
                        {
                            messages[i].Expanded = !stopIsNecessary;
                        }
                    }
                }
            }

            // Callers compare this status with the earlier StopModule status to decide about the
            // DB reinit condition.
            return status;
        }

        /// <summary>
        /// Checks the low latency support for the individual OBs and DBs
        /// </summary>
        /// <param name="loadContext"></param>
        private static void SetDownloadActionsOfLowLatencyBlocksToReplace(IPlusLoadContext loadContext)
        {
            // The null check comes first because the query and the feature set lookup below both
            // dereference the context.
            if (loadContext == null)
            {
                throw new ArgumentNullException(nameof(loadContext));
            }

            // Candidates are blocks whose content matches and whose only difference is the
            // signature. The query is lazy, so it is evaluated only if the feature check below
            // passes.
            var blocksWithChanges = loadContext.LoadContextData.DownloadItems.Values.Where(
                    block => block is PlusLoadContextData.PlusDownloadBlock &&
                             block.CompareState == PlusDownloadCompareState.SameBlockContentOnlySignature);

            // A missing internal feature set throws instead of silently skipping the low latency
            // check.
            var internalFeatureSet = loadContext.FeatureSetProvider.GetFeatureSet<IInternalFeatureSet>()
                ?? throw new BlockLogicException("internalFS is null");
            // Without low latency support on the target no item is changed.
            if (!internalFeatureSet.IsLowLatencySupported())
            {
                return;
            }

            foreach (var downloadItem in blocksWithChanges)
            {
                var onlineRid = downloadItem.Id as OnlineRid;
                if (onlineRid != null)
                {
                    // An offline counterpart is needed to compare the configured low latency flag
                    // with the online value.
                    var offlineObject = loadContext.LoadContextData.OfflineModel.GetOfflineObject(onlineRid);
                    if (offlineObject != null)
                    {
                        var onlineObject = loadContext.LoadContextData.OnlineModel.GetOnlineObject(onlineRid);
                        var sourceData = offlineObject.GetAttributeSet(typeof(IGeneralBlockSourceData), false) as IGeneralBlockSourceData;

                        // Only online objects of class 2538u that have general block source data
                        // offline are compared.
                        if (sourceData != null && onlineObject != null && onlineObject.ClassObject.IsClass(2538u))
                        {
                            var isLowLatenyValueObject = OmsPlusBlockUtilities2.GetAttributeValue(onlineObject,
                                                                    2528u);
                            // A non-bool value of attribute 2528u skips the comparison for that
                            // block.
                            if (isLowLatenyValueObject is bool isLowLateny)
                            {
                                // Example: LowLatency set in the offline resource handling while
                                // the online value is false makes the flags differ, so the block
                                // is marked DifferentLowLatencyAttribute and its action becomes
                                // ReplaceLowLatencyInPlc.
                                if (sourceData.ResourceHandling.HasFlag(Siemens.Welrator.Lang.Model.Blocks.ResourceType.LowLatency) != isLowLateny)
                                {
                                    ((PlusLoadContextData.PlusDownloadItem)loadContext.LoadContextData.DownloadItems[(OnlineRid)onlineObject.RID]).m_CompareDescription = PlusDownloadCompareDescription.DifferentLowLatencyAttribute;
                                    // The item is looked up again in DownloadItems by the online
                                    // object's RID before its action is set.
                                    loadContext.LoadContextData.DownloadItems[(OnlineRid)onlineObject.RID].Action = PlusDownloadAction.ReplaceLowLatencyInPlc;
                                }
                            }
                        }
                    }
                }
            }
        }

        private void ShowInternalErrorInPreviewDialog(IPlusLoadContext context, ErrorCode errorCode)
        {
            // Reuses or creates the category line for load condition messages that need no user
            // input.
            var feedback =
                context.LoadMessageHeadline[
                    PlusDownloadMessage.CATEGORY_LINE_LOAD_CONDITION_B4_DOWNLOAD_NO_INPUT] ??
                context.LoadMessageHeadline.AddCategoryLine(
                    PlusDownloadMessage.CATEGORY_LINE_LOAD_CONDITION_B4_DOWNLOAD_NO_INPUT,
                    Loader.BlockLogic.DOL.Read.Plus.Helpers.ResourceTemplateRoutines.
                        FEEDBACK_BLOCKLOGIC_TEXT_RESOURCE_SETS,
                    PlusDownloadMessage.CATEGORY_LINE_LOAD_CONDITION_B4_DOWNLOAD_NO_INPUT);

            // The error code is wrapped in a managed Error only to pass its complete code on as
            // text. Example: the code -88 used by CheckBeforeDownload becomes the string -88 as
            // the message parameter.
            var omsErrorStruct = new Automation.OMSPlus.Managed.Error { CompleteCode = (long)errorCode };

            feedback.AddMessage(
                null,
                Loader.BlockLogic.DOL.Read.Plus.Helpers.ResourceTemplateRoutines.
                    FEEDBACK_BLOCKLOGIC_TEXT_RESOURCE_SETS,
                PlusDownloadMessage.MSG_INTERNAL_ERROR,
                new string[1] { Convert.ToString(omsErrorStruct.CompleteCode) });
        }

        private void ShowMessageInPreviewDialog(ILoadMessageHeadline loadMessageHeadline, string messageId)
        {
            // Uses the same category line as the missing-program message in CheckPreconditions,
            // but does not make it read-only.
            ILoadMessageCategoryLine feedbackPreCompiling = loadMessageHeadline["CheckBeforeDownloadWithoutInput"]
                ?? loadMessageHeadline.AddCategoryLine("CheckBeforeDownloadWithoutInput", "FeedbackBlocklogic", "CheckBeforeDownloadWithoutInput");

            feedbackPreCompiling.AddMessage(null, "FeedbackBlocklogic", messageId);
        }

        private bool CheckCpuDLiRCapability(IPlusLoadContext loadContext)
        {
            IMDDServiceDownload mddServiceDownload = (IMDDServiceDownload)loadContext.LoadContextData.MddServiceDownload;
            // A DownloadInRun value above zero counts as DLiR capable; zero or a negative value
            // does not.
            return mddServiceDownload.DownloadInRun > 0;
        }

        /// <summary>
        /// Initializes the MDD service.
        /// </summary>
        /// <param name="loadContext">The load context.</param>
        private bool InitMddService(IPlusLoadContext loadContext)
        {
            // Without context data there is nowhere to store the service, so initialization fails.
            if (loadContext == null || loadContext.LoadContextData == null)
            {
                return false;
            }

            // The factory is loaded by name; a missing factory, or one that is not
            // IMDDServiceFactoryInternal, becomes null through the as-cast.
            loadContext.LoadContextData.MddServiceFactory = loadContext.WorkingContext.DlcManager.Load("Siemens.Simatic.PlcLanguages.BlockLogic.MDDServiceFactory") as IMDDServiceFactoryInternal;
            if (loadContext.LoadContextData.MddServiceFactory == null)
            {
                // Reports a default Error through OmsErrorHandling before returning false, and
                // Init then throws.
                loadContext.OmsErrorHandling.ShowError(new Automation.OMSPlus.Managed.Error(), null, false, null);
                return false;
            }

            int cookie;
            // The service is created for the offline target, and the returned cookie is kept next
            // to it in the context data.
            IMDDService mddService = ((IMDDServiceFactory)loadContext.LoadContextData.MddServiceFactory).CreateSpecificMDDServiceInstance(loadContext.LoadConnection.OfflineTarget, out cookie);
            // A null service is reported like a missing factory, with a default Error and a false
            // result.
            if (mddService == null)
            {
                loadContext.OmsErrorHandling.ShowError(new Automation.OMSPlus.Managed.Error(), null, false, null);
                return false;
            }

            // Both values are stored only after the service was created successfully.
            loadContext.LoadContextData.MddServiceCookie = cookie;
            loadContext.LoadContextData.MddService = mddService;
            return true;
        }

        private static void GetUDTFilteredList(ref List<IBlockDescription> listToFilter, IOfflineModel correspondingModel)
        {
            // Both arguments are required, and null for either one throws ArgumentNullException
            // before any filtering.
            if (listToFilter == null)
            {
                throw new ArgumentNullException(nameof(listToFilter));
            }

            if (correspondingModel == null)
            {
                throw new ArgumentNullException(nameof(correspondingModel));
            }

            // Removals are collected first and applied afterwards, because removing from a list
            // during its own foreach would throw InvalidOperationException.
            var filterToRemove = new List<IBlockDescription>();
            foreach (var filterItem in listToFilter)
            {
                Automation.ObjectFrame.ICoreObject offlineObject = correspondingModel.GetOfflineObject((OnlineRid)filterItem.Id);

                // Entries with no offline object stay in the list; only existing offline objects
                // that are UDT or lack general block source data are removed.
                if (offlineObject != null)
                {
                    var sourceData = offlineObject.GetAttributeSet(typeof(IGeneralBlockSourceData), false) as IGeneralBlockSourceData;
                    if (sourceData == null || sourceData.BlockType == Siemens.Welrator.Lang.Model.Idents.BlockType.UDT)
                    {
                        filterToRemove.Add(filterItem);
                    }
                }
            }

            foreach (var remove in filterToRemove)
            {
                // Removes the collected entries from the caller's list, which ModelDiff then
                // counts.
                listToFilter.Remove(remove);
            }
        }
        #endregion // Zwischenkalkulationen
    }
}
