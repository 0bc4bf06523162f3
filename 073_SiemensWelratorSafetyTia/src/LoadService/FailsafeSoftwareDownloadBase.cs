/*
 * Builds the load messages for a failsafe software download and, after loading, checks that every
 * downloaded failsafe block matches its online copy by checksum. BuildMessages adds the failsafe
 * category line. It then either calls subclass hooks, which create categories through
 * CreateCategoryWithLoadMessages and accumulate LoadMessagesExists, or reports that compiling is
 * not permitted. CheckCrcs takes the download definitions that are not NoDownload and keeps only
 * the failsafe blocks. It finds each online counterpart in a directory that is read once and
 * cached, retrying once after a reconnect, then compares checksums. When the configured global DB
 * was among the loaded blocks and all checksums match, online password, version and signature data
 * are prepared lazily in m_LazyChangedOnlineData.
 */
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Safety.Tia.OnlineService;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Model.OnlineModel;
using Siemens.Welrator.Safety.Interface.Exceptions;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using System.Linq;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Tia.OnlineService.PasswordUtilities;
using System;
using System.Collections.Generic;
using System.Globalization;
using S7sfb = Siemens.Welrator.Safety.Interface;
using IDtoLoadServiceBase = global::Siemens.Welrator.Safety.Tia.LoadService.IDtoLoadServiceBase;
using DownloadBehavior = global::Siemens.Automation.DomainServices.S7DownloadInstructionLoadBehaviorType;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal abstract class FailsafeSoftwareDownloadBase : FailsafeDownloadBase
    {
        /// <summary>
        /// Filled on first use by AllFOnlineBlocks and never reset here, so every later lookup in
        /// this instance reuses that first directory read.
        /// </summary>
        private IEnumerable<S7sfb.IFOnlineBlock> m_AllFOnlineBlocks;
        private readonly S7sfb.ISafetyModeServiceFactory m_SafetyModeServiceFactory;
        private readonly S7sfb.IFailsafeLogService m_FChangeLogService;
        /// <summary>
        /// Set to null at the start of each checksum check. It is assigned again only when the
        /// configured global DB was loaded and all checksums matched, so a null value after a check
        /// means no online password data is available.
        /// </summary>
        protected Lazy<ChangedOnlineData> m_LazyChangedOnlineData;
        protected readonly S7sfb.IFailsafeBasicBlockLogic m_FBlockLogic;

        protected FailsafeSoftwareDownloadBase(ILoadServiceData loadServiceData, DtoSwDownloadBase dtoSwDownloadBase,
            IDtoLoadServiceBase dtoLoadServiceBase) : base(loadServiceData, dtoLoadServiceBase)
        {
            // The constructor only copies dependencies from the DTO; LoadMessagesExists starts
            // false and can only become true later through the |= in
            // CreateCategoryWithLoadMessages.
            m_FBlockLogic = dtoSwDownloadBase.FBlockLogic;
            m_SafetyModeServiceFactory = dtoSwDownloadBase.SafetyModeService;
            this.m_FChangeLogService = dtoSwDownloadBase.FLogService;
            this.FCompileCommandsAdder = dtoSwDownloadBase.FCompileCommandsAdder;
            LoadMessagesExists = false;
        }

        protected IFCompileCommandsAdder FCompileCommandsAdder { get; }

        /// <summary>
        /// Reads the online directory on first access, filtered by the combined IsFBlockHaveF and
        /// InDatabase flags, and stores it in m_AllFOnlineBlocks for all later block lookups.
        /// </summary>
        private IEnumerable<S7sfb.IFOnlineBlock> AllFOnlineBlocks => m_AllFOnlineBlocks ??
                                                                     (m_AllFOnlineBlocks =
                                                                         FailsafeOnlineService
                                                                             .GetCompleteDirectoryInformation(
                                                                                 S7sfb.AttributesFilter.IsFBlockHaveF |
                                                                                 S7sfb.AttributesFilter.InDatabase,
                                                                                 false, true));

        private ILoadMessageCategoryLine SafetyModeDeactivationCategory
        {
            get
            {
                // Get-or-create by key: an existing category line is returned as is. Only the
                // first creation also expands the main category line.
                var output = LoadServiceData.LoadMessageHeadline["failsafeDeactivationSafetyModeCategory"];
                if (output == null)
                {
                    output = LoadServiceData.LoadMessageHeadline.AddCategoryLine("failsafeDeactivationSafetyModeCategory",
                        "Siemens.Simatic.Safety.Tia.FailsafeLoadService",
                        "SubCategoryDeactivationSafetyModeResults",
                        LoadMessageChecker.CheckMessages);
                    MainCategoryLine.Expanded = true;
                }

                return output;
            }
        }

        protected bool SafetyModeDeactivated { get; set; }

        protected IMessageCategoriesCreator MessageCategoriesCreator { get; set; }

        /// <summary>
        /// Compiling counts as permitted when the CommisioningOn developer setting is active or a
        /// subclass reports consistency before load. The base IsFConsistentBeforeLoad returns
        /// false, so without an override only the developer setting decides.
        /// </summary>
        private bool CompileWasLegitimated => IsCompileLegitimatedByDevSetting || IsFConsistentBeforeLoad;

        protected virtual bool IsFConsistentBeforeLoad => false;

        protected bool LoadMessagesExists { get; private set; }

        protected DownloadVariant CurrentDownloadVariant { get; set; }

        protected S7sfb.ISafetyModeService SafetyModeService
        {
            get
            {
                // Nothing is cached here: each access gets or creates the load connection, throws
                // InvalidOperationException if that fails, and asks the factory for the service
                // bound to that connection.
                if (!m_FOnlineDlc.TryGetOrCreateLoadConnection(LoadServiceData.LoadConnection, out var outConnection))
                {
                    throw new InvalidOperationException("Cannot create a failsafe load connection.");
                }

                return m_SafetyModeServiceFactory.GetOrCreateSafetyModeService(outConnection);
            }
        }

        protected bool IsFProgramConsistent => LoadServiceData.LoadServiceOfflineTargetData.IsConsistentBeforeDownload;

        protected ILoadMessageCategoryLine CrcComparisonCategory
        {
            get
            {
                // Same get-or-create pattern as SafetyModeDeactivationCategory, keyed by
                // "failsafeCrcCategory"; the first creation expands the main category line.
                var output = LoadServiceData.LoadMessageHeadline["failsafeCrcCategory"];
                if (output == null)
                {
                    output = LoadServiceData.LoadMessageHeadline.AddCategoryLine("failsafeCrcCategory",
                        "Siemens.Simatic.Safety.Tia.FailsafeLoadService", "SubCategoryCrcCheckResults",
                        LoadMessageChecker.CheckMessages);
                    MainCategoryLine.Expanded = true;
                }

                return output;
            }
        }

        protected bool IsCompileLegitimatedByDevSetting
        {
            get
            {
                return m_FDevSetting.IsDeveloperSettingActive(DevelopmentSettings.CommisioningOn);
            }
        }

        public override void BuildMessages()
        {
            // Order matters: base messages first, then the failsafe category line is created and
            // registered with the generator before any subcategories are hung under
            // MainCategoryLine. Both message hooks are empty in this class.
            base.BuildMessages();
            CreateFailsafeCategoryLine();
            LoadMessageGenerator.AddFailsafeCategoryLine(MainCategoryLine);
            if (CompileWasLegitimated)
            {
                BuildAdditionalLoadMessages();

                BuildNormalLoadMessages();
            }
            else
            {
                CreateNoAccessToCompileMessage();
            }
        }

        protected virtual void CreateOverwriteCategoryAndMessages()
        {
            CreateCategoryWithLoadMessages(MessageCategoriesCreator.CreateOverwriteCategory());
        }

        private void CreateCategoryWithLoadMessages(ICategoryBase category)
        {
            // The category is built from its own block creation data. The OR keeps
            // LoadMessagesExists true once any category has load instructions, even if later ones
            // have none.
            category.Create(category.RetrieveBlockCreationData());
            LoadMessagesExists |= category.LoadInstructionsAvailable;
        }

        protected virtual void SetFLoadObjectsToSyncMerge()
        {
        }

        protected virtual void BuildAdditionalLoadMessages() {}

        protected void CreateDownloadCategoryAndMessage()
        {
            CreateCategoryWithLoadMessages(MessageCategoriesCreator.CreateLoadCategory());
        }

        protected void CreateDeleteCategoryAndMessages()
        {
            CreateCategoryWithLoadMessages(MessageCategoriesCreator.CreateDeleteCategory());
        }

        protected void CreateNoBlocksMessage()
        {
            MainCategoryLine.AddSubCategoryLine("Siemens.Simatic.Safety.Tia.FailsafeLoadService", "SubCategoryNoFailsafeBlocks");
        }

        protected virtual void BuildNormalLoadMessages() {}

        private void CreateNoAccessToCompileMessage()
        {
            ILoadMessageCategoryLine noAccessCategory = MainCategoryLine.AddSubCategoryLine(
                "Siemens.Simatic.Safety.Tia.FailsafeLoadService", "SubCategoryNoAccessToCompile");
            OnSetNoAccessToCompileMessageAsErrorOrWarning(noAccessCategory);
        }

        /// <summary>
        /// By default the no-access line is an error. Subclasses can override this to give the line
        /// a different status.
        /// </summary>
        protected virtual void OnSetNoAccessToCompileMessageAsErrorOrWarning(ILoadMessageCategoryLine message)
        {
            message.ReadyForLoad = LoadMessageStatus.Error;
        }
        
        protected bool CheckCrcs()
        {
            var onlineTarget = LoadServiceData.LoadConnection;
            // No online access at all means the check returns false immediately; no message is
            // written and the temporary connections are not closed.
            bool connectionNotValid = onlineTarget.ClientSession == null && onlineTarget.Connection == null;
            if (connectionNotValid)
                return false;

            try
            {
                bool outParameter;
                // The out value is true when at least one failsafe block was downloaded. The "all
                // equal" message is therefore shown only when blocks were actually compared and
                // all matched.
                bool checkResult = CheckCrcs(out outParameter);
                if (!checkResult)
                    return false;

                if (outParameter)
                    AllCrcAreEqualMessage();

                return true;
            }
            finally
            {
                // Runs on every path past the connection test, including exceptions thrown by the
                // lookup or comparison.
                FailsafeOnlineService.CloseTemporaryConnections();
            }
        }

        protected S7sfb.IFOnlineUdt GetOnlineUdtViaClientSession(Rid onlineBlockRid, IClientSession clientSession, ILoadConnectionDecorator loadConnection)
        {
            var failsafeOnlineService = CheckOnlineServiceAvailability(clientSession, loadConnection);
            return failsafeOnlineService.GetOnlineUdtFromEsOnlineTree(onlineBlockRid.RID);
        }

        protected S7sfb.IFailsafeOnlineService CheckOnlineServiceAvailability(IClientSession clientSession, ILoadConnectionDecorator loadConnection)
        {
            // Throws DownloadServiceException when the caller's session is null or differs from
            // the session of the load connection, before any connection is created.
            if (clientSession == null || !loadConnection.ClientSession.Equals(clientSession))
            {
                throw new DownloadServiceException(
                    "The given ClientSession doesn't match to the PE load connection and thereby is not longer valid.");
            }

            if (!m_FOnlineDlc.TryGetOrCreateLoadConnection(loadConnection, out var outConnection))
            {
                throw new InvalidOperationException("Cannot create a failsafe load connection.");
            }

            return m_FOnlineDlc.GetOrCreateFailsafeOnlineService(outConnection);
        }

        protected void WriteFChangelogEntry()
        {
            // Writes an Info entry in the UserActions category with empty text, only when the
            // offline target exists and is valid.
            if (LoadServiceData.LoadConnection.OfflineTarget != null && LoadServiceData.LoadConnection.OfflineTarget.IsValid)
            {
                m_FChangeLogService.Get(LoadServiceData.LoadConnection.OfflineTarget).Log(S7sfb.Level.Info, string.Empty, S7sfb.Category.UserActions);
            }
        }

        protected void DeactivationSafetyModeMessage()
        {
            // Reports only the failure case: when SafetyModeDeactivated is false, a message naming
            // the offline target goes into the deactivation category and an error is logged to the
            // feedback context.
            if (!SafetyModeDeactivated)
            {
                LoadMessageGenerator.GenerateSpecialMessage(LoadServiceData.LoadConnection.OnlineTarget, SafetyModeDeactivationCategory,
                    "FailsafeSafetyModeCouldNotDeactivated", new[] { LoadServiceData.LoadConnection.OfflineTargetName });
                LoadServiceData.MessagePathFactory.FeedbackContext.Log("FeedbackFLoadService", "S7FLS_ERR_SAFETYMODE_DEACTIVATION",
                    DisplayStrategy.Both, null, null, ParentMessageCell);
            }
        }

        private void CrcNotEqualMessage(string string1, string string2, uint offlineCrc, uint onlineCrc)
        {
            // The parameters are block type, block number, offline checksum and online checksum.
            // The checksums are formatted as uppercase hex without a prefix, so 305419896 becomes
            // "12345678". The same array feeds both the category message and the feedback log.
            var paramter = new[]
            {
                string1,
                string2,
                $"{offlineCrc:X}",
                $"{onlineCrc:X}"
            };
            LoadMessageGenerator.GenerateSpecialMessage(LoadServiceData.LoadConnection.OnlineTarget, CrcComparisonCategory,
                "FailsafeCrcNotEqual", paramter);
            // Expanded after each mismatch so the reported differences are visible in the
            // category.
            CrcComparisonCategory.Expanded = true;

            var parameter = new MessageCellParameters(null, paramter);
            LoadServiceData.MessagePathFactory.FeedbackContext.Log("FeedbackFLoadService", "S7FLS_ERR_CRC_COMPARISON",
                DisplayStrategy.Both, parameter, null, ParentMessageCell);
        }

        private void AllCrcAreEqualMessage()
        {
            LoadMessageGenerator.GenerateSpecialMessage(LoadServiceData.LoadConnection.OnlineTarget, CrcComparisonCategory,
                "FailsafeAllCrcsAreEqual");
            LoadServiceData.MessagePathFactory.FeedbackContext.Log("FeedbackFLoadService", "S7FLS_SUC_CRC_COMPARISON",
                DisplayStrategy.Both, null, null, ParentMessageCell);
        }

        private bool CheckCrcs(out bool failsafeBlockDownloaded)
        {
            // Clearing the lazy data first ensures that a failed or repeated check never leaves
            // password data from an earlier run.
            m_LazyChangedOnlineData = null;
            failsafeBlockDownloaded = false;
            // Stays 0 without a failsafe CPU entry. Because of the "> 0" test below, no block is
            // then treated as the global DB.
            uint globalDbNumber = 0;
            if (LoadServiceData.LoadServiceOfflineTargetData.HasFCpu)
                globalDbNumber = LoadServiceData.LoadServiceOfflineTargetData.FCpu.FProgramSettings.GlobDBNr;

            S7sfb.IFOnlineGlobDb outGlobDb = null;

            var isOk = true;
            foreach (var offlineBlock in GetLoadedOfflineFailsafeBlocks())
            {
                // Set for any enumerated block, even if the check then fails, so it reports only
                // that failsafe blocks were part of the download.
                failsafeBlockDownloaded = true;
                var blockType = m_FBlockLogic.GetBlockType(offlineBlock);
                int blockNumber = m_FBlockLogic.GetBlockNumber(offlineBlock);

                S7sfb.IFOnlineBlock onlineBlock;

                if (!TryGetOnlineBlockWith(blockType, blockNumber, out onlineBlock))
                {
                    // A missing online block aborts the whole check at once, and the remaining
                    // blocks are not compared. A checksum mismatch instead only clears isOk, so
                    // every mismatch gets its own message.
                    return false;
                }

                if (!CheckCrc(offlineBlock, onlineBlock, blockType, blockNumber))
                {
                    isOk = false;
                }

                // Example: GlobDBNr 5 with a loaded GlobalDB number 5 builds an online global DB
                // from that block's access proxy. GlobDBNr 5 with a loaded GlobalDB 7, or GlobDBNr
                // 0, skips this step.
                if (blockType != BlockClass.GlobalDB || !(globalDbNumber == blockNumber) || !(globalDbNumber > 0))
                    continue;
                
                var onlineAccessProxy = ((OnlineService.Blocks.FOnlineBlock)onlineBlock).OnlineAccessProxy;
                outGlobDb = new OnlineService.Blocks.FOnlineGlobDb(onlineAccessProxy);
            }

            if (!isOk)
                return false;

            if (outGlobDb != null)
            {
                // The password data is read from the PLC only when Value is first accessed. The
                // false argument makes the Lazy not thread-safe.
                m_LazyChangedOnlineData = new Lazy<ChangedOnlineData>(() =>
                    CreatedChangedOnlineDataFrom(outGlobDb), false);
            }

            return true;
        }

        private ChangedOnlineData CreatedChangedOnlineDataFrom(S7sfb.IFOnlineGlobDb globDb)
        {
            // Both Value reads run here, so creating ChangedOnlineData forces the version and then
            // the password for that version to be loaded.
            var version = globDb.LazyVersion;
            uint signature = (uint)globDb.Signature;
            var fPassword = globDb.GetLazyPassword(version);

            return new ChangedOnlineData(new OnlinePasswordData(version.Value, fPassword.Value), signature);
        }

        protected IEnumerable<ICoreObject> GetLoadedOfflineFailsafeBlocks()
        {
            // Only definitions whose load behavior is not NoDownload count as loaded; of their
            // offline blocks, only failsafe blocks are kept.
            return GetDownloadedBlocks().Select(t => t.OfflineBlock).Where(m_FBlockLogic.IsFBlock);
        }

        protected IEnumerable<ICoreObject> GetLoadedFobs()
        {
            // Same filter as GetLoadedOfflineFailsafeBlocks, additionally restricted to
            // definitions whose online block type is FaultOB.
            return GetDownloadedBlocks().Where(t => t.OnlineBlockType == BlockClass.FaultOB).Select(t => t.OfflineBlock).Where(m_FBlockLogic.IsFBlock);
        }

        private IEnumerable<DownloadBlockDefinition> GetDownloadedBlocks()
        {
            return LoadServiceData.FailsafeLoadDescription.DownloadBlockDefinitions.Where(t => t.LoadBehavior != DownloadBehavior.NoDownload);
        }

        private bool TryGetOnlineBlockWith(BlockClass blockType, int blockNumber,
            out S7sfb.IFOnlineBlock onlineBlock)
        {
            onlineBlock = null;
            try
            {
                // Searches the cached directory rather than querying each block. If a block is
                // found, its header is refreshed so the checksum comparison sees current data.
                onlineBlock = FailsafeOnlineService.GetOnlineBlockFromList(blockType, blockNumber,
                    S7sfb.AttributesFilter.InDatabase, AllFOnlineBlocks);
                onlineBlock?.RefreshCachedHeader();
            }
            catch (S7sfb.Exceptions.FOnlineConnectionException ex)
            {
                // Only a connection exception triggers the retry; any other exception propagates
                // to CheckCrcs.
                if (!RetryToGetOnlineBlock(ex, blockType, blockNumber, out onlineBlock))
                    return false;
            }

            // True only when a block was found. A retry that succeeds but finds nothing still
            // yields false here.
            return onlineBlock != null;
        }

        private bool RetryToGetOnlineBlock(FOnlineConnectionException connectionException, BlockClass blockType,
            int blockNumber, out S7sfb.IFOnlineBlock onlineBlock)
        {
            onlineBlock = null;
            // Only the Tia connection type is retried; for any other type the lookup fails without
            // reconnecting.
            if (connectionException.ConnectionType != FOnlineConnectionException.ConnectionProxyType.Tia)
                    return false;

            if (!LoadServiceData.LoadConnection.ReConnect())
                return false;
            
            try
            {
                // After reconnecting, the block is queried directly instead of from the cached
                // directory, which was read over the earlier connection.
                onlineBlock = FailsafeOnlineService.GetOnlineBlock(blockType, blockNumber, S7sfb.AttributesFilter.InDatabase);
                onlineBlock?.RefreshCachedHeader();
                return true;
            }
            catch (S7sfb.Exceptions.FOnlineConnectionException)
            {
                // A second connection failure logs a connection-aborted message and ends the retry
                // with false; no further attempt is made.
                ConnectionAbortedMessage();
            }

            return false;
        }

        private void ConnectionAbortedMessage()
        {
            LoadServiceData.MessagePathFactory.FeedbackContext.Log("FeedbackFLoadService",
                "S7FLS_ERR_CONNECTION_ABORTED", DisplayStrategy.Both, null, null, ParentMessageCell);
        }

        private bool CheckCrc(ICoreObject offlineBlock, S7sfb.IFOnlineBlock onlineBlock, BlockClass blockType, int blockNumber)
        {
            // A new checker is created per block, so OfflineBlockCrc and OnlineBlockCrc always
            // belong to the pair just compared.
            var crcChecker = m_DownloadServiceBlFactory.CreateCrcChecker();
            if (!crcChecker.AreEqual(offlineBlock, onlineBlock))
            {
                // The invariant culture gives the block number the same digits in every UI
                // language, for example "12".
                CrcNotEqualMessage(blockType.ToString(), blockNumber.ToString(CultureInfo.InvariantCulture), crcChecker.OfflineBlockCrc, crcChecker.OnlineBlockCrc);
                return false;
            }

            return true;
        }

    }
}
