/*
 * Shared logic for failsafe software downloads. It builds the load messages for fast-commissioning
 * modes, forbidden FOBs and in-test library types, and adjusts the PLC password and stop
 * conditions whenever the download variant changes. Every message is created twice through
 * CreateLoadMessagesFor: once as a load-dialog entry under a main category line created on first
 * use, and once in the feedback log. The PLC's safety mode state is queried once, on first use,
 * and then cached for all later checks. Helpers resolve online blocks and objects by RID through a
 * client session, for subclasses that complete individual block downloads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Automation.OMSPlus.Managed.Private;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Policies;
using Siemens.Welrator.Safety.Interface.SignatureService;
using IDtoLoadServiceBase = global::Siemens.Welrator.Safety.Tia.LoadService.IDtoLoadServiceBase;
using INormalDownloadChecker = global::Siemens.Welrator.Safety.Tia.LoadService.Factories.INormalDownloadChecker;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    /// <summary>
    /// Subclasses supply the concrete block handling; this base class adds the message checks and
    /// load conditions.
    /// </summary>
    internal abstract class FailsafePlusSoftwareDownload : FailsafeSoftwareDownloadBase, ISerialNumberLoadMessageDecisionStore
    {
        public ISerialNumberLoadMessageDecision SerialNumberLoadMessageDecision { get; }
        /// <summary>
        /// Undefined works as a "not yet queried" marker, so the synchronous query runs on first
        /// access only. A result of Undefined would be queried again on the next access.
        /// </summary>
        protected SafetyModeState SafetyModeStateForPlc
        {
            get
            {
                if (m_SafetyModeStateForPlc == SafetyModeState.Undefined)
                {
                    m_SafetyModeStateForPlc = SafetyModeService.GetSafetyModeStateSync();
                }
                    
                return m_SafetyModeStateForPlc;
            }
        }

        private SafetyModeState m_SafetyModeStateForPlc;
        private readonly IFailsafeDevSetting m_FailsafeDevSetting;

        protected FailsafePlusSoftwareDownload(ILoadServiceData loadServiceData, DtoSwDownloadBase dtoSwDownloadBase,
            IDtoLoadServiceBase dtoLoadServiceBase,
            IFailsafeBlockIdentityStorage fBlockIdentityStorage, IFailsafeSignatureService fSignatureService,
            IFailsafeDevSetting failsafeDevSetting, ISerialNumberLoadMessageDecision serialNumberLoadMessageDecision)
            : base( loadServiceData, dtoSwDownloadBase, dtoLoadServiceBase)
        {
            BlockIdentityStorage = fBlockIdentityStorage;
            SignatureService = fSignatureService;
            // A null developer setting is rejected here, so the FOB check can read it without a
            // null test.
            m_FailsafeDevSetting = failsafeDevSetting ?? throw new ArgumentNullException(nameof(failsafeDevSetting));
            SerialNumberLoadMessageDecision = serialNumberLoadMessageDecision;
        }

        protected IFailsafeBlockIdentityStorage BlockIdentityStorage { get; }
        protected IFailsafeSignatureService SignatureService { get; }

        /// <summary>
        /// True only when fast commissioning is active and the PLC's safety mode is Off. Reading it
        /// may trigger the synchronous safety-mode query.
        /// </summary>
        protected bool IsFastCommissioningDownloadPossible
        {
            get
            {
                if (IsFastCommissioningActive())
                {
                    return SafetyModeStateForPlc.Equals(SafetyModeState.Off);
                }

                return false;
            }
        }

        protected bool IsSetFalseToUsedInFProgramForAllBlocks => m_FDevSetting.IsDeveloperSettingActive(DevelopmentSettings.SetFalseToUsedInFProgramForAllBlocks);
        protected bool IsDisableFccCheckAfterDownload => m_FDevSetting.IsDeveloperSettingActive(DevelopmentSettings.DisableFccCheckAfterDownload);

        /// <summary>
        /// Openness downloads are allowed only for card reader downloads; subclasses may override
        /// this.
        /// </summary>
        public override bool IsOpennessDownloadAllowed => IsCardReaderDownload();

        /// <summary>
        /// A missing compile access is reported as an ignorable error, so it does not block the
        /// load.
        /// </summary>
        protected override void OnSetNoAccessToCompileMessageAsErrorOrWarning(ILoadMessageCategoryLine message)
        {
            message.ReadyForLoad = LoadMessageStatus.IgnorableError;
        }
        protected override bool IsFConsistentBeforeLoad => IsFProgramConsistent;

        /// <summary>
        /// Events from senders that are not an ILoadMessageChecker are ignored. Otherwise the new
        /// variant is stored first, because SetLoadConditions reads CurrentDownloadVariant.
        /// </summary>
        protected override void LoadMessageChecker_DownloadVariantChangedHandler(object sender, EventArgs e)
        {
            var loadMessageChecker = sender as ILoadMessageChecker;
            if (loadMessageChecker == null)
            {
                return;
            }

            CurrentDownloadVariant = loadMessageChecker.CurrentDownloadVariant;
            SetLoadConditions(loadMessageChecker);
        }

        /// <summary>
        /// Unsubscribes the variant-changed handler, so the checker's event no longer holds a
        /// reference to this instance.
        /// </summary>
        protected override void OnDispose()
        {
            var normalDownloadChecker = LoadMessageChecker as INormalDownloadChecker;
            if (normalDownloadChecker != null)
            {
                normalDownloadChecker.DownloadVariantChangedHandler -= LoadMessageChecker_DownloadVariantChangedHandler;
            }
        }

        /// <summary>
        /// Serial-number messages come first, then the fast-commissioning, FOB,
        /// consistent-commissioning and in-test library type checks.
        /// </summary>
        protected override void BuildNormalLoadMessages()
        {
            SerialNumberLoadMessageDecision.GetOrCreateSerialNumberLoadPreviewMessages(FailsafeOnlineService, LoadServiceData);
            CreateFastCommissioningOnlyInDisabledSafetyModeMessages();
            CreateNoFobInFastCommissioningModeMessages();
            CreateFPlcDoesNotSupportConsistentCommissioningModeMessages();
            CreateHasInTestUserDataTypeAndConsistentUploadCapabilityMessages();
        }

        /// <summary>
        /// The online service for this session and connection is checked first, then the block is
        /// read from the online tree by its raw RID.
        /// </summary>
        protected IFOnlineBlock GetOnlineBlockViaClientSession(Rid onlineBlockRid, IClientSession clientSession, ILoadConnectionDecorator loadConnection)
        {
            var fOnlineService = CheckOnlineServiceAvailability(clientSession, loadConnection);
            return fOnlineService.GetOnlineBlockFromEsOnlineTree(onlineBlockRid.RID);
        }

        protected IFOnlineObject GetOnlineObjectViaClientSession(Rid onlineId, IClientSession clientSession, ILoadConnectionDecorator loadConnection)
        {
            var fOnlineService = CheckOnlineServiceAvailability(clientSession, loadConnection);
            return fOnlineService.GetOnlineObjectFromEsOnlineTree(onlineId.RID);
        }

        /// <summary>
        /// An active fast-commissioning mode gives a warning when safety mode is Off and an error
        /// otherwise. The inconsistent and consistent variants use different load message ids but
        /// share one feedback id.
        /// </summary>
        private void CreateFastCommissioningOnlyInDisabledSafetyModeMessages()
        {
            if (IsFastCommissioningActive())
            {
                if (SafetyModeStateForPlc.Equals(SafetyModeState.Off))
                {
                    CreateFastCommissioningMessageFor(IsInconsistentFastCommissioningActive() ? "FastCommissioningDisabledSafetyModeWarning" : "ConsistentCommissioningDisabledSafetyModeWarning", "S7FLS_WARN_Download_FastCommissioningDisabledSafetyMode");
                }
                else
                {
                    CreateFastCommissioningMessageFor(IsInconsistentFastCommissioningActive() ? "FastCommissioningStateError" : "ConsistentCommissioningStateError", "S7FLS_ERR_Download_FastCommissioningState");
                }
            }
        }

        private void CreateNoFobInFastCommissioningModeMessages()
        {
            // All three must hold: inconsistent fast commissioning, the developer override is off,
            // and at least one FOB is loaded.
            if (IsInconsistentFastCommissioningActive() && !m_FailsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.AllowFobInFastCommissioningMode) && GetLoadedFobs().Any())
            {
                CreateFastCommissioningMessageFor("S7FLS_ERR_Download_FobInFastCommissioningModeForbiddenError", "S7FLS_ERR_Download_FobInFastCommissioningModeForbidden");
            }
        }

        private void CreateFPlcDoesNotSupportConsistentCommissioningModeMessages()
        {
            // Consistent fast commissioning on a CPU that cannot handle that download gives an
            // error.
            if (IsConsistentFastCommissioningActive() && !LoadServiceData.LoadServiceOfflineTargetData.CanFcpuHandleConsistentFastCommissioningDownload)
            {
                CreateFastCommissioningMessageFor("S7FLS_ERR_Download_FPlcDoesNotSupportConsistentCommissioningModeError", "S7FLS_ERR_Download_FPlcDoesNotSupportConsistentCommissioningMode");
            }
        }

        /// <summary>
        /// Runs only when consistent upload is enabled. In-work F-blocks then give warnings, and
        /// in-work F-UDTs and standard UDTs give errors.
        /// </summary>
        private void CreateHasInTestUserDataTypeAndConsistentUploadCapabilityMessages()
        {
            if (!LoadServiceData.LoadServiceOfflineTargetData.ConsistentUploadEnabled)
            {
                return;
            }

            var result = InWorkLibraryTypeElementsFinder.CollectInWorkElementsFrom(
                LoadServiceData.FailsafeLoadDescription.PlusDownloadDescription,
                LoadServiceData.LoadServiceOfflineTargetData.FCpu, m_FObjectFactory);

            CreateInTestLibraryTypeFBlockWarnings(result.InWorkFBlocks);
            CreateInTestLibraryTypeUdtErrors(result.InWorkFUdts, result.InWorkStandardUdts);
        }

        /// <summary>
        /// Creates the main category line on first use, so every message of this class ends up
        /// under one shared parent.
        /// </summary>
        private ILoadMessageCategoryLine GetOrCreateMainCategoryLine
        {
            get
            {
                if (MainCategoryLine == null)
                {
                    CreateFailsafeCategoryLine();
                }

                return MainCategoryLine;
            }
        }
        
        /// <summary>
        /// For Consistent and AllBlocks, the checker's flags decide password and stop. Stop is set
        /// when a stop-relevant message exists and fast commissioning is either inactive or has
        /// safety mode activated. For example, fast commissioning with safety mode Off resets stop
        /// even when a stop-relevant message exists. Every other variant resets both conditions.
        /// </summary>
        private void SetLoadConditions(ILoadMessageChecker loadMessageChecker)
        {
            var variant = CurrentDownloadVariant;
            if (new[] { DownloadVariant.Consistent, DownloadVariant.AllBlocks }.Contains(
                variant))
            {
                if (loadMessageChecker.PlcPasswordRelevantMessage)
                {
                    LoadConditionSetter.SetPlcPassword();
                }
                else
                {
                    LoadConditionSetter.ResetPlcPassword();
                }

                if ((loadMessageChecker.PlcStopRelevantMessage && !IsFastCommissioningActive()) ||
                    (loadMessageChecker.PlcStopRelevantMessage && IsFastCommissioningActive() && IsSafetyModeActivatedForPlc()))
                {
                    LoadConditionSetter.SetStopPlc();
                }
                else
                {
                    LoadConditionSetter.ResetStopPlc();
                }
            }
            else
            {
                LoadConditionSetter.ResetPlcPassword();
                LoadConditionSetter.ResetStopPlc();
            }
        }

        private bool IsSafetyModeActivatedForPlc()
        {
            return SafetyModeStateForPlc == SafetyModeState.SafetyModeActivated;
        }

        private bool IsFastCommissioningActive()
        {
            return LoadServiceData.LoadServiceOfflineTargetData.IsFastCommissioningActive;
        }

        private bool IsInconsistentFastCommissioningActive()
        {
            return LoadServiceData.LoadServiceOfflineTargetData.IsInconsistentFastCommissioningActive;
        }

        private bool IsConsistentFastCommissioningActive()
        {
            return LoadServiceData.LoadServiceOfflineTargetData.IsConsistentFastCommissioningActive;
        }

        private void CreateInTestLibraryTypeFBlockWarnings(IEnumerable<IFBlock> inWorkFBlocks)
        {
            // An empty list returns before the subcategory is added, so no empty group appears.
            if (!inWorkFBlocks.Any())
            {
                return;
            }

            var mainCategoryLine = GetOrCreateMainCategoryLine;
            var inTestFBlockloadMessageCategoryLine = mainCategoryLine.AddSubCategoryLine("Siemens.Welrator.Safety.Tia.FailsafeLoadService", "SubCategoryInTestLibraryTypeWarning");
            inWorkFBlocks.ForEach(fBlock => CreateInTestLibraryTypeErrorsFor(fBlock, inTestFBlockloadMessageCategoryLine, "InTestLibraryTypeWarning", "S7FLS_WARN_Download_InTestLibraryBlock"));
        }

        private void CreateInTestLibraryTypeUdtErrors(IEnumerable<IUdt> inWorkFUdts, IEnumerable<IUdt> inWorkStandardUdts)
        {
            // Both UDT kinds share one error subcategory, which is created only if at least one
            // list has entries.
            if (!inWorkFUdts.Any() && !inWorkStandardUdts.Any())
            {
                return;
            }

            var mainCategoryLine = GetOrCreateMainCategoryLine;
            var inTestFUdtloadMessageCategoryLine = mainCategoryLine.AddSubCategoryLine("Siemens.Welrator.Safety.Tia.FailsafeLoadService", "SubCategoryInTestLibraryTypeError");
            inWorkFUdts.ForEach(fudt => CreateInTestLibraryTypeErrorsFor(fudt, inTestFUdtloadMessageCategoryLine, "InTestLibraryTypeFUdtError", "S7FLS_ERR_Download_InTestLibraryFUdt"));
            inWorkStandardUdts.ForEach(udt => CreateInTestLibraryTypeErrorsFor(udt, inTestFUdtloadMessageCategoryLine, "InTestLibraryTypeUdtError", "S7FLS_ERR_Download_InTestLibraryUdt"));
        }

        private void CreateInTestLibraryTypeErrorsFor(IUdt udt, ILoadMessageCategoryLine inTestFUdtloadMessageCategoryLine, string loadMessageId, string feedbackMessageId)
        {
            // The UDT's name is the only message parameter.
            var messageParameters = new[] { udt.Name };
            CreateLoadMessagesFor(inTestFUdtloadMessageCategoryLine, loadMessageId, feedbackMessageId, messageParameters);
        }

        private void CreateFastCommissioningMessageFor(string loadMessageId, string feedbackMessageId)
        {
            var messageParameters = new[] { LoadServiceData.LoadServiceOfflineTargetData.FCpu.Name };
            CreateLoadMessagesFor(GetOrCreateMainCategoryLine, loadMessageId, feedbackMessageId, messageParameters);
        }

        private void CreateInTestLibraryTypeErrorsFor(IFBlock fBlock, ILoadMessageCategoryLine inTestFUdtloadMessageCategoryLine, string loadMessageId, string feedbackMessageId)
        {
            var messageParameters = new[] { fBlock.Name };
            CreateLoadMessagesFor(inTestFUdtloadMessageCategoryLine, loadMessageId, feedbackMessageId, messageParameters);
        }

        /// <summary>
        /// The same parameters fill both the load-dialog message and the feedback log entry, which
        /// is attached under ParentMessageCell.
        /// </summary>
        private void CreateLoadMessagesFor(ILoadMessageCategoryLine loadMessageCategoryLine, string loadMessageId, string feedbackMessageId, string[] messageParameters)
        {
            LoadMessageGenerator.GenerateSpecialMessage(LoadServiceData.LoadConnection.OnlineTarget, loadMessageCategoryLine, loadMessageId, messageParameters);
            LoadServiceData.MessagePathFactory.FeedbackContext.Log("FeedbackFLoadService", feedbackMessageId, DisplayStrategy.DisplayStrategyOfferLined, new MessageCellParameters(parameters: messageParameters), parentCell: ParentMessageCell);
        }
    }
}
