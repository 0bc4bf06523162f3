/*
 * Decides how a download must treat changed data blocks: no re-init, re-init, re-init despite
 * reserve, or re-init with kept values. CheckIfReInitOfDbNeeded walks the download items whose
 * compare state is Different. It skips items that a message filter suppresses, items whose id is
 * not an OnlineRid, items with no offline object, items that are not data blocks and ProDiag
 * instance DBs. For each remaining block it asks IDatablockChecker for reasons, raises one shared
 * result and records each block that has a reason in m_DataBlocksReInitStatus. Check then reads
 * that list to decide whether a plain ReInit can be raised to KeepValues.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainServices;
using Siemens.Automation.Features;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Hwcn.DomainAccess;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download;
using Siemens.Welrator.Lang.Library.SystemLibrary;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.Types.Modelling.Primitives.ProgramStructure;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.Platform;
using Object = Siemens.Automation.OMSPlus.Managed.Object;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download
{
    /// <summary>
    /// The class iterates the download items and performs checks for DBs when needed.
    /// </summary>
    internal class DataBlockReInitChecker
    {
        #region Constructors

        /// <summary>
        /// All three dependencies are required; a null argument throws ArgumentNullException before
        /// any field is set.
        /// </summary>
        public DataBlockReInitChecker(IPlusLoadContext loadContext, IDatablockChecker dataBlockCheck, IWorkingContext workingContext)
        {
            m_LoadContext = loadContext ?? throw new ArgumentNullException(nameof(loadContext));
            m_DataBlockCheck = dataBlockCheck ?? throw new ArgumentNullException(nameof(dataBlockCheck));
            m_WorkingContext = workingContext ?? throw new ArgumentNullException(nameof(workingContext));
        }

        #endregion

        #region User Interface Functionality

        /// <summary>
        /// CheckIfReInitOfDbNeeded must run first because it fills m_DataBlocksReInitStatus, which
        /// the later conditions read. Only an exact ReInit result can be changed; NotNeeded and
        /// ReInitDispiteReserve are returned as they are. The conditions short-circuit from left to
        /// right, so the MDD attribute and the per-block checks run only after the toggle, the RUN
        /// state and the non-empty list have passed.
        /// </summary>
        public PlusCheckBeforeDownloadProvider.ReInitStatus Check()
        {
            var reInitStatus = CheckIfReInitOfDbNeeded();
            // in case of download with reinit, check if db has changed structure (delete keep values)
            if ((reInitStatus == PlusCheckBeforeDownloadProvider.ReInitStatus.ReInit) &&
                    CheckIfFeatureToggleEnabled() && m_LoadContext.CPUinRun && m_DataBlocksReInitStatus.Any() && CheckIfMddAttributeForKeepValueEnabled() &&
                     CanReInitBlocksKeepValues())
            {
                // Example: two recorded DBs, both with reason IncompatibleStructure and no reserve
                // use, with the CPU in RUN, the toggle on, the MDD attribute above zero and each
                // block supporting keep values, turn ReInit into KeepValues.
                reInitStatus = PlusCheckBeforeDownloadProvider.ReInitStatus.KeepValues;
            }

            return reInitStatus;
        }

        #endregion User Interface Functionality

        #region private members

        private readonly IPlusLoadContext m_LoadContext;

        /// <summary>
        /// Checker for DB dependent download actions.
        /// </summary>
        private readonly IDatablockChecker m_DataBlockCheck;

        private readonly IWorkingContext m_WorkingContext;

        /// <summary>
        /// Holds one entry per data block that got a re-init reason, filled by
        /// CheckIfReInitOfDbNeeded. It is only appended to, so it reflects every Check call made on
        /// this instance.
        /// </summary>
        private readonly List<DataBlockReInitStatus> m_DataBlocksReInitStatus =
            new List<DataBlockReInitStatus>();
        #endregion

        #region private methods
        /// <summary>
        /// Returns the most severe ReInitStatus found over all qualifying blocks, starting from
        /// NotNeeded, and records the reason for each affected block as a side effect.
        /// </summary>
        private PlusCheckBeforeDownloadProvider.ReInitStatus CheckIfReInitOfDbNeeded()
        {
            ICoreObject offlineTarget = m_LoadContext.LoadConnection.OfflineTarget;

            var loadContextData = m_LoadContext.LoadContextData;

            var result = PlusCheckBeforeDownloadProvider.ReInitStatus.NotNeeded;

            // The query is lazy; the type and compare-state filter is evaluated while the foreach
            // below runs.
            var downloadItems =
                m_LoadContext.LoadContextData.DownloadItems.Values.Where(
                    block => (block is PlusLoadContextData.IPlusDownloadBlock) && block.CompareState == PlusDownloadCompareState.Different);

            // Without a DLC resolver the filter list is empty, so no item is ignored.
            var messageFilters = (m_WorkingContext.DlcResolver != null) ?
                m_WorkingContext.DlcResolver
                                 .GetAll<ISplDownloadMessageFilterFactory>()
                                 .Select(factory => factory.CreateMessageFilter(offlineTarget))
                                 .ToList() :
                new List<ISplDownloadMessageFilter>();

            foreach (IPlusDownloadItem block in downloadItems)
            {
                // the block download will be canceled, the decelaration check and modifying check
                // has no meaning for the target cpu

                bool ignoreItem = messageFilters.Any(
                    filter => filter.IgnoreMessageInUserFeedback(block.Id, /*Overwrite_ReInit*/"PreviewTargetColumnText_Overwrite_ReInt"));

                // An item is skipped when any filter hides its overwrite/re-init message, because
                // that block's download is cancelled.
                if (ignoreItem)
                {
                    continue;
                }

                // Only items identified by an OnlineRid can be mapped to offline and online
                // objects.
                OnlineRid onlineRid = block.Id as OnlineRid;

                if (onlineRid == null)
                {
                    continue;
                }

                ICoreObject offlineObj = loadContextData.OfflineModel.GetOfflineObject(onlineRid);

                if (offlineObj == null)
                {
                    continue;
                }

                // Objects without general block source data, or whose block type is not DataBlock,
                // take no part in the re-init decision.
                IGeneralBlockSourceData generalBlockSourceData = offlineObj.GetAttributeSet(typeof(IGeneralBlockSourceData)) as IGeneralBlockSourceData;

                if (generalBlockSourceData == null || generalBlockSourceData.BlockType != BlockType.DataBlock)
                {
                    continue;
                }

                // The following checks are not needed on DBFBs. There is no edit possibility.
                if (m_DataBlockCheck.IsInstanceDBofProDiagFB(offlineObj))
                {
                    continue;
                }

                // DataBlockReInitStatus rejects a null online object with ArgumentNullException,
                // so each block recorded below needs an online counterpart.
                Object onlineObj = loadContextData.OnlineModel.GetOnlineObject(onlineRid);

                // A forced re-init is recorded as NameOrTypeChange without asking the checker for
                // further reasons.
                if (block.Action == PlusDownloadAction.ForceReinit)
                {
                    // Force re-init raises the result to at least ReInit and never lowers an
                    // existing ReInitDispiteReserve.
                    if (result < PlusCheckBeforeDownloadProvider.ReInitStatus.ReInit)
                    {
                        result = PlusCheckBeforeDownloadProvider.ReInitStatus.ReInit;
                    }
                    m_DataBlocksReInitStatus.Add(new DataBlockReInitStatus(ReInitReason.NameOrTypeChange, offlineObj, onlineObj));
                }
                else
                {
                    // Each matching check below overwrites reInitReason, so the last match is the
                    // one recorded. For example, an incompatible structure together with a retain
                    // change is recorded as ClassicDbRetainAttributeChange, while the result keeps
                    // its highest level.
                    var reInitReason = ReInitReason.Undefined;
                    /*
                    * In transfer functions it is not possible to detect if the
                    * types are declared like, eg. Array of UDT XY [1] or Array of UDT XY [0..10]
                    * That case is handled by the following criterion.
                    */
                    if (m_DataBlockCheck.HasDBIncompatibleStructure(m_LoadContext, offlineObj, onlineObj))
                    {
                        reInitReason = ReInitReason.IncompatibleStructure;

                        // The "less than" guards rely on ReInitStatus values being ordered by
                        // severity, so the result can only rise and never drops back from
                        // ReInitDispiteReserve.
                        if (result < PlusCheckBeforeDownloadProvider.ReInitStatus.ReInit)
                        {
                            result = PlusCheckBeforeDownloadProvider.ReInitStatus.ReInit;
                        }

                        // Reserve use is checked only for structurally incompatible DBs; it turns
                        // the case into ReInitDespiteReserve.
                        if (m_DataBlockCheck.IsDBReserveUsed(m_LoadContext, offlineObj, onlineObj))
                        {
                            reInitReason = ReInitReason.ReInitDespiteReserve;
                            if (result < PlusCheckBeforeDownloadProvider.ReInitStatus.ReInitDispiteReserve)
                            {
                                result = PlusCheckBeforeDownloadProvider.ReInitStatus.ReInitDispiteReserve;
                            }
                        }
                    }

                    /*
                    * If the buffering type has changed (Classic DB -> DB-Optimized), the current value cannot be kept.
                    */
                    if (m_DataBlockCheck.HasDBClassicRetainAttributeChanged(offlineObj, onlineObj) ||
                        m_DataBlockCheck.HasDBSetInIDBToRetain(offlineObj, onlineObj))
                    {
                        reInitReason = ReInitReason.ClassicDbRetainAttributeChange;
                        if (result < PlusCheckBeforeDownloadProvider.ReInitStatus.ReInit)
                        {
                            result = PlusCheckBeforeDownloadProvider.ReInitStatus.ReInit;
                        }
                    }

                    /*
                    * If the datablock is forced to download with reinit, a re-init will take place
                    */
                    if (m_DataBlockCheck.HasDBForceDownloadWithReInitIDChanged(m_LoadContext, offlineObj, onlineRid))
                    {
                        reInitReason = ReInitReason.ForceDownloadWithReInit;
                        if (result < PlusCheckBeforeDownloadProvider.ReInitStatus.ReInit)
                        {
                            result = PlusCheckBeforeDownloadProvider.ReInitStatus.ReInit;
                        }
                    }

                    // Undefined means that no criterion matched, and such blocks are not recorded.
                    if (reInitReason != ReInitReason.Undefined)
                    {
                        m_DataBlocksReInitStatus.Add(new DataBlockReInitStatus(reInitReason, offlineObj, onlineObj));
                    }
                }
            }

            return result;
        }

        private static bool CheckIfFeatureToggleEnabled()
        {
            // The keep-values upgrade is behind this named feature toggle.
            return FeatureSet.Current.IsEnabled("Welrator-Lang-Download-KeepValues");
        }

        private bool CheckIfMddAttributeForKeepValueEnabled()
        {
            // If DownloadAttributes is not an IMDDPlusServiceDownloadInternal, the lifted
            // comparison of null with 0 is false. Otherwise SupportKeepCurrentValues must be
            // positive.
            return (((m_LoadContext.LoadContextData.MddService.DownloadAttributes) as IMDDPlusServiceDownloadInternal)?.SupportKeepCurrentValues) > 0;
        }

        /// <summary>
        /// All-or-nothing: values are kept only if every recorded block qualifies, and one block
        /// that does not qualify forces a plain re-init for all.
        /// </summary>
        private bool CanReInitBlocksKeepValues()
        {
            if (!m_DataBlocksReInitStatus.Any())
            {
                return false;
            }

            // Any other reason, such as a name or type change, reserve use, a retain change or a
            // forced download, rules out keeping values.
            if (m_DataBlocksReInitStatus.Any(dbStatus => dbStatus.ReInitReason != ReInitReason.IncompatibleStructure))
            {
                return false;
            }

            if (m_DataBlocksReInitStatus.Any(dbStatus => m_DataBlockCheck.IsKeepValuesUnsupportedForDB(dbStatus.OfflineBlock)))
            {
                return false;
            }

            // The loop stops at the first block whose structural modification does not support
            // keeping values.
            foreach (var dataBlockReInitStatus in m_DataBlocksReInitStatus)
            {
                var hasDBStructureModificationsWithExceptionSupportingKeepValue = m_DataBlockCheck.DoesDbStructureModificationSupportKeepValues(m_LoadContext, dataBlockReInitStatus.OfflineBlock);

                if (!hasDBStructureModificationsWithExceptionSupportingKeepValue)
                {
                    return false;
                }
            }

            return true;
        }
        #endregion
    }
}
