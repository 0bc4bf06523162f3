/*
 * Runs the block-logic part of a PLC download in two phases: one for the download itself and one
 * for after it. Each Init call builds a PlusLoadContext for its id, but only when IEC PL is
 * enabled and the target is programmable. Contexts go into separate stores for the download and
 * post-download interfaces. PreTargetDownload checks the selected blocks for the binaries they
 * need, generates copy-protection MACs and logs the audit start entry. Download then stops the
 * module, transforms the data, selects and runs a strategy, and writes the audit and telemetry
 * entries. Two fields carry state between phases: the strategy, used by PostDeviceDownload, and
 * the audit message id, finalized by IPostDownload.DoAction. Download must therefore run before
 * either of those.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Telemetry;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Platform.DOLExternal.Extensions;
using Siemens.Welrator.Lang.Telemetry.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.Online.RidService;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using DateTimeExtensions = Siemens.Welrator.PlcLanguages.PLInterface.DateTimeExtensions;
using AuditLogEventCategory = Siemens.Automation.Security.AuditLog.EventCategory;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
    /// <summary>
    /// A single instance serves both interfaces and every load id, so per-id data lives in the
    /// context stores, while the strategy and audit message id fields are shared across ids.
    /// </summary>
    internal sealed class PlusDownloadProvider : DlcBase, IDownload, IPostDownload, IDisposable
    {
        /// <summary>
        /// Download-phase contexts keyed by load id; filled by IDownload.Init and disposed and
        /// emptied by IDownload.Dispose.
        /// </summary>
        private readonly PlusLoadContextStore m_DownloadContexts = new PlusLoadContextStore();
        /// <summary>
        /// Kept separate from the download store, so IPostDownload calls only see contexts created
        /// by IPostDownload.Init.
        /// </summary>
        private readonly PlusLoadContextStore m_PostDownloadContexts = new PlusLoadContextStore();
        /// <summary>
        /// Assigned by each Download call and read by PostDeviceDownload; because it is one field,
        /// the most recent Download decides which strategy runs.
        /// </summary>
        private Strategies.PlusDownloadStrategy m_DownloadStrategy;
        /// <summary>
        /// -1 marks no pending audit entry; Download stores the id returned by
        /// LogSwDownloadFinished, and IPostDownload.DoAction finalizes that entry and resets this
        /// field to -1.
        /// </summary>
        private int m_DownloadFinshedMessageId = -1;
        private AuditLogger m_AuditLogger;
        /// <summary>
        /// Created on first access, so the logger is bound to WorkingContext only when an audit
        /// entry is actually written.
        /// </summary>
        private AuditLogger AuditLoggger => this.m_AuditLogger ?? (this.m_AuditLogger = new AuditLogger(this.WorkingContext));

        /// <summary>
        /// Resolved from the DLC resolver on every access; Telemetry captures the instance once,
        /// when it is first created.
        /// </summary>
        public ICommonSplTelemetryEventSource SplEventSource => WorkingContext.DlcResolver.Get<ICommonSplTelemetryEventSource>();

        private SplDownloadTelemetry m_SplDownloadTelemetry;

        /// <summary>
        /// Lazily created once and reused for every later download event.
        /// </summary>
        private SplDownloadTelemetry Telemetry => m_SplDownloadTelemetry ?? (m_SplDownloadTelemetry = new SplDownloadTelemetry(SplEventSource));

        #region IDownload

        /// <summary>
        /// When IEC PL is disabled or the target is non-programmable, no context is stored, and
        /// every later IDownload call for this id takes its no-context path (mostly returning
        /// true).
        /// </summary>
        void IDownload.Init(int id, ICommand command, IMessagePathFactory messagePathFactory,
            ILoadMessageHeadline loadMessageHeadline, ILoadConnection loadConnection,
            IDomainServiceProcessState domainServiceProcessState, ILoadData loadData, ILoadCommonData loadCommonData)
        {
            var swTargetResolver = this.WorkingContext.DlcResolver.Get<ISWTargetResolver>();
            var decoratedLoadConnection = new LoadConnectionDecorator(loadConnection, swTargetResolver);
            if (PlusLoadContextData.IECPLIsDisabled(decoratedLoadConnection))
            {
                return;
            }

            // The null-conditional lets a null loadConnection pass this test and reach the
            // ArgumentNullException below.
            if (loadConnection?.OnlineTarget != null && loadConnection.OnlineTarget.IsTypeOf(typeof(HwConfiguration.Online.Model.NonProgrammableOnlineTargetData)))
            {
                return;
            }

            if (loadConnection == null)
                throw new ArgumentNullException(nameof(loadConnection));

            m_DownloadContexts.AddContext(id,
                new PlusLoadContext(this, command, messagePathFactory, loadMessageHeadline, decoratedLoadConnection,
                    domainServiceProcessState, loadData, loadCommonData, CoreExtensionFacade.Instance, IecplUtilitiesFacade.Instance));

            // The context is read back from the store so that the typed load data and a RID
            // service can be attached to it. The "as" cast leaves LoadContextData null when
            // BusinessLogicLoadInfo is not a PlusLoadContextData.
            IPlusLoadContext context = m_DownloadContexts.GetContext(id);
            if (context != null)
            {
                context.LoadContextData = context.LoadData.BusinessLogicLoadInfo as PlusLoadContextData;
                context.RidService = new RidService.RidServiceFactory().GetRidService(context.FeatureSetProvider);

                if (command == null)
                    throw new ArgumentNullException(nameof(command));
            }
        }

        /// <summary>
        /// Counts items rather than bytes: items with actions Download, Delete, None and Rename
        /// give 2, because Delete and None are excluded. Without a context or its load data, the
        /// result is 0.
        /// </summary>
        long IDownload.CalculateTotalDownloadSize(int id)
        {
            var context = m_DownloadContexts.GetContext(id);
            if (context == null || context.LoadContextData == null)
                return 0;

            var itemsWithAction = context.LoadContextData.DownloadItems.Values.Where(obj => obj.Action != PlusDownloadAction.Delete &&
                                                                                             obj.Action != PlusDownloadAction.None);
            return itemsWithAction.Count();
        }

        /// <summary>
        /// Returns true for any stored context, even one without load data, in which case the size
        /// calculation returns 0.
        /// </summary>
        bool IDownload.CanCalculateTotalDownloadSize(int id)
        {
            var context = m_DownloadContexts.GetContext(id);
            if (context == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Order matters: the module is stopped first, then the remote RID is read, then the data
        /// is transformed and the strategy runs. Every failure path logs a failed audit finish and
        /// returns false.
        /// </summary>
        bool IDownload.Download(int id)
        {
            var context = m_DownloadContexts.GetContext(id);
            if (context == null)
            {
                AuditLoggger.LogSwDownloadFinished(context, true);
                return true;
            }

            context.SetEndianess();
            // The timestamp is taken once, before the strategy runs, and the same value is later
            // converted to PLC time for the download set.
            context.LoadContextData.DownloadTimestamp = DateTimeExtensions.EnhancedUtcNow;

            // Feedback context, display strategy and parent cell are handed to the condition
            // service, the same keys IPostDownload uses for StartModule.
            var conditionParameters = new NameObjectCollection();
            conditionParameters.Add("FeedbackContext", context.MessagePathFactory.FeedbackContext);
            conditionParameters.Add("DisplayStrategy", context.MessagePathFactory.DisplayStrategy);
            conditionParameters.Add("ParentMessageCell", context.ParentMessageCell);

            var stopCondition = context.LoadConditionService.DoAction("StopModule",
                context.LoadConnection.DomainServiceLoadConnection, conditionParameters);

            // need to stop OMS+ before retrieving the remote RID
            if (stopCondition == DoActionStatus.Failed)
            {
                AuditLoggger.LogSwDownloadFinished(context, false);
                return false;
            }

            // The raw ES-info RID doubles as a key into DownloadItems, to check whether the item
            // under that id is scheduled for deletion.
            var rid = context.RidService.GetEsInfoRid(EsSourceInfoShape.Raw);

            // IQM arrays are uploaded only when online tag tables are supported, the RID item is
            // absent or not being deleted, and the session is legitimated. This path builds its
            // RID service from the online target, not from the feature set.
            if (context.FeatureSetProvider.GetFeatureSet<IExternalFeatureSet>().IsOnlineTagTableSupported)
            {
                var downloadItem = context.LoadContextData.DownloadItems.TryGetValue<OnlineID, IPlusDownloadItem>(rid);
                if (downloadItem == null || downloadItem.Action != PlusDownloadAction.Delete)
                {
                    if (context.LoadConnection.ClientSession.IsLegitimated)
                    {
                        var helper = new BlockLogic.DOL.Online.Upload.TagTableUploadHelper();
                        helper.UploadIqmArrays(context.LoadConnection.ClientSession, new RidService.RidServiceFactory().GetRidService(context.LoadConnection.OnlineTarget), 100);
                    }
                }
            }

            // A missing transformator and a failed transform both end the download as failed. Only
            // a failed transform also shows an error, pointing at the transformator's
            // ErrorElement.
            var transformPlusDownloadInfo = BlockLogic.DOL.Online.TransformatorFactory.GetDownloadTransformator(context);
            if (transformPlusDownloadInfo == null)
            {
                AuditLoggger.LogSwDownloadFinished(context, false);
                return false;
            }

            var oMSPlusError = transformPlusDownloadInfo.Transform();
            if (oMSPlusError.Failed)
            {
                context.OmsErrorHandling.ShowError(oMSPlusError, null, true, transformPlusDownloadInfo.ErrorElement);
                AuditLoggger.LogSwDownloadFinished(context, false);
                return false;
            }

            // Stored in the field, not the context, so that PostDeviceDownload can call
            // DoPostDownload on it.
            m_DownloadStrategy = StrategySelector.SelectDownloadStrategy(context);
            if (m_DownloadStrategy == null)
            {
                AuditLoggger.LogSwDownloadFinished(context, false);
                return false;
            }

            // Captured before the strategy runs: the keys of items to download, combine
            // up/download or rename. They are registered with the download timestamp only when the
            // download succeeds.
            var deleteAssigmentIDs = context.LoadContextData.DownloadItems.Where(item =>
                    (item.Value.Action == PlusDownloadAction.Download) ||
                    (item.Value.Action == PlusDownloadAction.CombiUpDownload) ||
                    (item.Value.Action == PlusDownloadAction.Rename))
                .Select(keyValuePair => keyValuePair.Key)
                .ToList();

            var result = m_DownloadStrategy.DoDownload(id);
            // The returned audit id is kept so that the post-download start action can finalize
            // this entry. Telemetry is logged whether the download succeeded or not.
            m_DownloadFinshedMessageId = AuditLoggger.LogSwDownloadFinished(context, result);

            Telemetry.LogDownloadEvent(context);

            if (result)
            {
                context.DownloadSetService.Add(
                    context.LoadContextData.DownloadTimestamp.ConvertESToPLCTime(),
                    deleteAssigmentIDs);
            }


            return result;
        }

        /// <summary>
        /// Returns true when no context exists for the id, and false when Download never stored a
        /// strategy.
        /// </summary>
        bool IDownload.PostDeviceDownload(int id)
        {
            var context = m_DownloadContexts.GetContext(id);
            if (context == null)
                return true;

            if (m_DownloadStrategy == null)
                return false;

            return m_DownloadStrategy.DoPostDownload(id);
        }

        /// <summary>
        /// Performs no work at this stage and returns true for every id.
        /// </summary>
        bool IDownload.PostTargetDownload(int id)
        {
            var context = m_DownloadContexts.GetContext(id);
            return true;
        }

        /// <summary>
        /// Performs no work at this stage and returns true for every id.
        /// </summary>
        bool IDownload.PreDeviceDownload(int id)
        {
            var context = m_DownloadContexts.GetContext(id);
            return true;
        }

        /// <summary>
        /// Builds the block list from the command. AllBlocks also takes blocks whose source is
        /// missing, while ChangedBlocks takes only Different or DifferentSemantic ones, and blocks
        /// marked Delete are left out in both. None returns true without logging an audit start,
        /// and an unknown command throws.
        /// </summary>
        bool IDownload.PreTargetDownload(int id)
        {
            var loadContext = m_DownloadContexts.GetContext(id);
            if (loadContext == null)
            {
                return true;
            }

            // An advanced-simulation download that is also a virtual PLC download is refused
            // outright, before any block is examined.
            if (IsVPlcSimulation(loadContext))
            {
                return false;
            }

            // serial and sdSerial start equal to noSerial, which marks them as not yet read. Each
            // is read from the device for the first block that needs it, and that value is reused
            // for all later blocks.
            var noSerial = string.Empty;
            var sdSerial = noSerial;
            var serial = noSerial;
            IEnumerable<OnlineID> blockIds;

            switch (loadContext.LoadContextData.Command)
            {
                case PlusDownloadCommand.AllBlocks:
                    {
                        blockIds = loadContext.LoadContextData.DownloadItems.Values.Where(block =>
                            (block is PlusLoadContextData.PlusDownloadBlock) &&
                            ((block.CompareState == PlusDownloadCompareState.Different) ||
                             (block.CompareState == PlusDownloadCompareState.DifferentSemantic) ||
                             (block.CompareState == PlusDownloadCompareState.SourceMissing)) &&
                            block.Action != PlusDownloadAction.Delete)
                            .Select(block => block.Id);
                        break;
                    }
                case PlusDownloadCommand.ChangedBlocks:
                    {
                        blockIds = loadContext.LoadContextData.DownloadItems.Values.Where(block =>
                            (block is PlusLoadContextData.PlusDownloadBlock) &&
                            ((block.CompareState == PlusDownloadCompareState.Different) ||
                             (block.CompareState == PlusDownloadCompareState.DifferentSemantic)) &&
                            block.Action != PlusDownloadAction.Delete)
                            .Select(block => block.Id);
                        break;
                    }
                case PlusDownloadCommand.None:
                    {
                        return true;
                    }

                default:
                    {
                        throw new BlockLogicException("unknown PlusDownload command");
                    }
            }

            var affectedBlocks = new List<IBlock>();
            foreach (var blockId in blockIds)
            {
                // Only OnlineRid ids can be resolved to offline objects; any other OnlineID kind
                // is skipped.
                var blockRid = blockId as OnlineRid;
                if (blockRid == null)
                {
                    continue;
                }

                var offlineObject = loadContext.LoadContextData.OfflineModel.GetOfflineObject(blockRid);
                if (offlineObject == null)
                {
                    // A missing offline object aborts with an exception, whereas missing binding
                    // data or a non-block object only skips that id.
                    throw new InvalidOperationException("offline object not found");
                }

                var bindingData = CoreObjectExtensions.GetAttributeSet<IGeneralBindingData>(offlineObject, false);
                if (bindingData == null)
                {
                    continue;
                }

                // Serial-number copy protection bound to the CPU needs the CPU serial; the same
                // protection bound to the memory card needs the SD serial, read in the next check.
                if (bindingData.CopyProtectionAssignment == AssignSerialNumber.SerialNumber &&
                    bindingData.CopyProtectionMode == BindingMode.Cpu && serial == noSerial)
                {
                    serial = OmsPlusBlockUtilitiesLoad.GetSerialNumber(loadContext, "CPU");
                }

                if (bindingData.CopyProtectionAssignment == AssignSerialNumber.SerialNumber &&
                    bindingData.CopyProtectionMode == BindingMode.MemoryCard && sdSerial == noSerial)
                {
                    sdSerial = OmsPlusBlockUtilitiesLoad.GetSerialNumber(loadContext, "SD");
                }

                var block = IecplUtilities.GetIECPLObject(offlineObject) as IBlock;
                if (block == null)
                {
                    continue;
                }

                // The block is added before the binary checks. If a check fails, the method
                // returns false before generating MACs or logging the audit start.
                affectedBlocks.Add(block);

                // A code block must carry a simulation binary for advanced simulation and a
                // virtual-PLC binary for a virtual PLC download. Non-code blocks pass both checks.
                if (!CheckPlcSimAdvanced(loadContext, block as IPlusCodeBlock) || !CheckVirtualPlc(loadContext, block as IPlusCodeBlock))
                {
                    return false;
                }
            }

            // The copy-protection service is loaded by name through the DLC manager; if it cannot
            // be loaded, an exception is thrown instead of returning false.
            var copyProtectionService = loadContext.WorkingContext.DlcManager.Load("Siemens.Welrator.PlcLanguages.BlockLogic.CopyProtectionService") as ICopyProtectionService;
            if (copyProtectionService == null)
            {
                throw new BlockLogicException("copyProtectionService");
            }

            // Every collected block is passed along with whichever serials were read; a serial
            // that no block needed is passed as noSerial.
            copyProtectionService.GenerateAdditionalMACs(affectedBlocks, sdSerial, serial);

            // The audit start entry is written only after every block passes its checks and MACs
            // are generated.
            AuditLoggger.LogSwDownloadStart(loadContext);
            return true;
        }

        /// <summary>
        /// True only when both flags are set; a download with just one of them continues to the
        /// per-block binary checks.
        /// </summary>
        private static bool IsVPlcSimulation(IPlusLoadContext context)
        {
            return context.PlcDownloadInformation.IsAdvancedSimulationDownload &&
                context.PlcDownloadInformation.IsVirtualPlcDownload;
        }

        /// <summary>
        /// Returns true for a null block or a download that is not advanced simulation. Otherwise
        /// the block must have a SimulationBinary; if it lacks one, BL_ERROR_PLCSIM_ADVANCED_BLOCK
        /// is logged with the block's extended name and false is returned.
        /// </summary>
        private bool CheckPlcSimAdvanced(IPlusLoadContext loadContext, IPlusCodeBlock plusCodeBlock)
        {
            if (loadContext == null)
            {
                throw new ArgumentNullException(nameof(loadContext));
            }

            if (plusCodeBlock == null || !loadContext.PlcDownloadInformation.IsAdvancedSimulationDownload)
            {
                return true;
            }

            IMultiBinaryTransformHandling multiHandling = new MultiBinaryTransformHandling(plusCodeBlock, loadContext.PlcDownloadInformation);
            if (!multiHandling.HasBinary(PlusBinaryType.SimulationBinary))
            {
                var cellParameters = new MessageCellParameters(null, IecplUtilities.GetExtendedName(plusCodeBlock));
                loadContext.MessagePathFactory.FeedbackContext.Log("FeedbackBlocklogic",
                                    "BL_ERROR_PLCSIM_ADVANCED_BLOCK",
                                    loadContext.MessagePathFactory.DisplayStrategy,
                                    cellParameters,
                                    null,
                                    loadContext.ParentMessageCell);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Same pattern as CheckPlcSimAdvanced, but for virtual PLC downloads: it requires a
        /// VirtualPlcBinary and logs BL_ERROR_VPLC_BLOCK when the binary is absent.
        /// </summary>
        private bool CheckVirtualPlc(IPlusLoadContext loadContext, IPlusCodeBlock plusCodeBlock)
        {
            if (loadContext == null)
            {
                throw new ArgumentNullException(nameof(loadContext));
            }

            if (plusCodeBlock == null || !loadContext.PlcDownloadInformation.IsVirtualPlcDownload)
            {
                return true;
            }

            IMultiBinaryTransformHandling multiHandling = new MultiBinaryTransformHandling(plusCodeBlock, loadContext.PlcDownloadInformation);
            if (!multiHandling.HasBinary(PlusBinaryType.VirtualPlcBinary))
            {
                var cellParameters = new MessageCellParameters(null, IecplUtilities.GetExtendedName(plusCodeBlock));
                loadContext.MessagePathFactory.FeedbackContext.Log("FeedbackBlocklogic",
                                    "BL_ERROR_VPLC_BLOCK",
                                    loadContext.MessagePathFactory.DisplayStrategy,
                                    cellParameters,
                                    null,
                                    loadContext.ParentMessageCell);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Disposes the strategy and every download context, then empties the store. The
        /// post-download store is handled by IPostDownload.Dispose.
        /// </summary>
        void IDownload.Dispose()
        {
            m_DownloadStrategy?.Dispose();

            m_DownloadContexts.Dispose();
            m_DownloadContexts.EmptyStore();
        }

        #endregion

        #region IPostDownload

        /// <summary>
        /// Applies the same early returns as IDownload.Init but stores into the post-download
        /// store, and attaches neither load data nor a RID service, since the post-download steps
        /// only use the connection, messages and condition service.
        /// </summary>
        void IPostDownload.Init(int id, ICommand command, IMessagePathFactory messagePathFactory,
            ILoadMessageHeadline loadMessageHeadline, ILoadConnection loadConnection,
            IDomainServiceProcessState domainServiceProcessState, ILoadData loadData, ILoadCommonData loadCommonData)
        {
            var swTargetResolver = WorkingContext.DlcResolver.Get<ISWTargetResolver>();
            var decoratedLoadConnection = new LoadConnectionDecorator(loadConnection, swTargetResolver);
            if (PlusLoadContextData.IECPLIsDisabled(decoratedLoadConnection))
            {
                return;
            }

            if (loadConnection?.OnlineTarget != null && loadConnection.OnlineTarget.IsTypeOf(typeof(HwConfiguration.Online.Model.NonProgrammableOnlineTargetData)))
            {
                return;
            }

            m_PostDownloadContexts.AddContext(id,
                new PlusLoadContext(this, command, messagePathFactory, loadMessageHeadline, decoratedLoadConnection,
                    domainServiceProcessState, loadData, loadCommonData, CoreExtensionFacade.Instance, IecplUtilitiesFacade.Instance));
        }

        /// <summary>
        /// The StartModule condition is set only when the connection has no card reader slot; the
        /// method returns true whatever the condition service reports.
        /// </summary>
        bool IPostDownload.Check(int id)
        {
            var context = m_PostDownloadContexts.GetContext(id);
            if (context == null)
                return true;

            if (context.LoadConnection.CardReaderSlot == null)
            {
                var conditionParameters = new NameObjectCollection();
                conditionParameters.Add("FeedbackContext", context.MessagePathFactory.FeedbackContext);
                conditionParameters.Add("DisplayStrategy", context.MessagePathFactory.DisplayStrategy);
                conditionParameters.Add("ParentMessageCell", context.ParentMessageCell);

                var startCondition = context.LoadConditionService.SetCondition("StartModule",
                    context.LoadConnection.DomainServiceLoadConnection, context.LoadMessageHeadline, conditionParameters);
            }

            return true;
        }

        /// <summary>
        /// Starts the module again and closes the audit entry opened by Download, including the
        /// case where no start was attempted.
        /// </summary>
        bool IPostDownload.DoAction(int id)
        {
            var context = m_PostDownloadContexts.GetContext(id);
            if (context == null)
                return true;

            // Defaults to Finished, so a card reader load, which skips StartModule, is audited as
            // finished and returns true.
            var returnAction = DoActionStatus.Finished;
            if (context.LoadConnection.CardReaderSlot == null)
            {
                var actionParameters = new NameObjectCollection();
                actionParameters.Add("FeedbackContext", context.MessagePathFactory.FeedbackContext);
                actionParameters.Add("DisplayStrategy", context.MessagePathFactory.DisplayStrategy);
                actionParameters.Add("ParentMessageCell", context.ParentMessageCell);
                actionParameters.Add("DomainServiceProcessState", context.DomainServiceProcessState);

                returnAction = context.LoadConditionService.DoAction("StartModule",
                    context.LoadConnection.DomainServiceLoadConnection, actionParameters);
            }

            // The entry is finalized as Success in every case. The RUN-requested note is appended
            // only when the start action reports something other than Finished.
            AuditLoggger.FinalizeLogEntry(m_DownloadFinshedMessageId,
                AuditLogCategory.Success, AuditLogEventCategory.DownloadUpload,
                returnAction == DoActionStatus.Finished ? null : "\r\n\t\tPLC operating state RUN requested");
            // Resetting the id to -1 means a later DoAction without a new Download does not reuse
            // this entry id.
            m_DownloadFinshedMessageId = -1;

            // Only Failed produces false; any other non-Finished status still returns true after
            // the audit note is written.
            if (returnAction == DoActionStatus.Failed)
                return false;

            return true;
        }

        /// <summary>
        /// Disposes the post-download contexts and empties that store.
        /// </summary>
        void IPostDownload.Dispose()
        {
            m_PostDownloadContexts.Dispose();
            m_PostDownloadContexts.EmptyStore();
        }

        #endregion

        /// <summary>
        /// Disposes the download-phase contexts, then suppresses finalization for this instance.
        /// </summary>
        void IDisposable.Dispose()
        {
            m_DownloadContexts.Dispose();
            GC.SuppressFinalize(this);
        }
    }
}
