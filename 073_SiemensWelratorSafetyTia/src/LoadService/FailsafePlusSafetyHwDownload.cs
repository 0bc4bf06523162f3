/*
 * Runs the hardware part of a failsafe download: it decides whether the failsafe control on the
 * PLC must be replaced, and if so deletes it, rebuilds it and downloads it again. BuildMessages
 * uploads the online control's checksums into HwccHandler and compares the offline and online
 * expected HWCC values. If they match, it sets HWCCExpectedOnlineEqualsOffline, and
 * PreDownloadTarget and DownloadFailsafeObjects then return early. If they differ, the PLC is
 * asked for a password and a stop, the control is deleted, and a freshly computed one is
 * downloaded. HwccHandler's TemporaryHWCCValuesStorage and the HasFollowingPlusSwDownload flag
 * carry state between these phases.
 */
using System;

using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Exceptions;
using Siemens.Welrator.Safety.Interface.Exceptions.OMS;
using Siemens.Welrator.Safety.Interface.FOM;
using IDtoLoadServiceBase = global::Siemens.Welrator.Safety.Tia.LoadService.IDtoLoadServiceBase;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    /// <summary>
    /// Besides the download phases, it exposes the serial-number message decision through
    /// ISerialNumberLoadMessageDecisionStore.
    /// </summary>
    internal class FailsafePlusSafetyHwDownload : FailsafePlusHwcnDownload, IFailsafeSafetyHwDownload, ISerialNumberLoadMessageDecisionStore
    {
        public ISerialNumberLoadMessageDecision SerialNumberLoadMessageDecision { get; }
        /// <summary>
        /// Owns the failsafe control and the temporary HWCC storage that every phase reads and
        /// updates, so all phases must share this one instance.
        /// </summary>
        private IHwccHandler HwccHandler { get; }
        /// <summary>
        /// Each read creates a new CPU wrapper for the offline target through the factory, so
        /// repeated uses in one method build separate objects.
        /// </summary>
        private IUnspecificCpu UnspecificOfflineCpu => m_FObjectFactory.Create<IUnspecificCpu>(LoadServiceData.LoadConnection.OfflineTarget);

        /// <summary>
        /// When true, the serial-number preview messages and the post-download mismatch warning are
        /// skipped. The value is also passed on when the failsafe control values are stored.
        /// </summary>
        private bool HasFollowingPlusSwDownload { get; set; }

        internal FailsafePlusSafetyHwDownload(ILoadServiceData loadServiceData, IDtoLoadServiceBase dtoLoadServiceBase, ISerialNumberLoadMessageDecision serialNumberLoadMessageDecision)
            : base(loadServiceData, dtoLoadServiceBase)
        {
            SerialNumberLoadMessageDecision = serialNumberLoadMessageDecision;
            // Created after the base constructor has run, because the factory comes from the base
            // class; the handler receives this object as its context.
            HwccHandler = m_DownloadServiceBlFactory.CreateHwccHandler(this);
        }

        public void SetHasFollowingPlusSwDownload(bool hasFollowingPlusSwDownload)
        {
            HasFollowingPlusSwDownload = hasFollowingPlusSwDownload;
        }

        /// <summary>
        /// This part adds nothing to the reported download size.
        /// </summary>
        public override long CalculateTotalDownloadSize() => 0;

        /// <summary>
        /// Returns false only when creating or downloading the failsafe control throws an
        /// FOnlineException; in each case an error message is created first.
        /// </summary>
        public override bool DownloadFailsafeObjects()
        {
            IFailsafeControl failsafeControlOnline = null;
            try
            {
                // BuildMessages found the online and offline values equal, so nothing is rebuilt
                // or sent.
                if (HwccHandler.TemporaryHWCCValuesStorage.HWCCExpectedOnlineEqualsOffline)
                {
                    return true;
                }

                try
                {
                    if (!FailsafeOnlineService.ExistsFailsafeControlInOnlineTree())
                    {
                        FailsafeOnlineService.CreateFailsafeControl();
                    }
                }
                catch (FOnlineException)
                {
                    CreateSafetyObjectErrorMessage();
                    return false;
                }

                failsafeControlOnline = FailsafeOnlineService.GetFailsafeControl();

                // BuildMessages may already have set the uploaded control; only an absent one is
                // replaced with the fetched online control.
                if (!HwccHandler.HasFailsafeControl)
                {
                    HwccHandler.SetFailsafeControl(failsafeControlOnline);
                }

                // Values are stored only once, so a copy taken during BuildMessages is not
                // overwritten here.
                if (!HwccHandler.TemporaryHWCCValuesStorage.HasTempCopyOfRelevantValues)
                {
                    HwccHandler.StoreAllRelevantFailsafeControlValues(HasFollowingPlusSwDownload);
                }

                // The FCC configuration combines the offline CPU's hardware with the software part
                // saved in temporary storage. It must be stored before the values are written to
                // the online tree.
                var fccConfigHeader = HwccHandler.CalcFccConfigHardware(UnspecificOfflineCpu, HwccHandler.TemporaryHWCCValuesStorage.FCCconfigSwPart);
                HwccHandler.TemporaryHWCCValuesStorage.StoreFccConfig(fccConfigHeader);

                uint hwccExpected = HwccHandler.GetHWCCExpectedOffline(UnspecificOfflineCpu);
                HwccHandler.TemporaryHWCCValuesStorage.StoreHWCCExpected(hwccExpected);

                // The temporary values, tagged with the latest HWCC version, go into the online
                // tree before the device download, so the downloaded control carries them.
                HwccHandler.TemporaryHWCCValuesStorage.WriteTemporaryFailsafeControlValuesToOnlineTree(failsafeControlOnline, HwccHandler.GetLatestHwccVersion());
                try
                {
                    FailsafeOnlineService.DownloadFailsafeControlToDevice(LoadServiceData.LoadServiceOfflineTargetData.FCpu);
                }
                catch (FOnlineException)
                {
                    DownloadSafetyObjectErrorMessage();
                    return false;
                }

                return true;
            }
            finally
            {
                ((IDisposable)failsafeControlOnline)?.Dispose();
                // Runs on every exit, including the early returns. The null-conditional dispose
                // covers exits that happen before the control was fetched.
                FailsafeOnlineService.CloseTemporaryConnections();
            }
        }

        /// <summary>
        /// Sets the equality flag only when the PLC's control is uploaded, HWCC is active, the
        /// online expected value is nonzero and equals the offline one, and no delete-store
        /// condition is set. Every other outcome goes through DoActionsForHwccDifference.
        /// </summary>
        public override void BuildMessages()
        {
            base.BuildMessages();
            try
            {
                // Only the integrity checksum attributes are uploaded. If no control can be
                // uploaded, the difference path is taken.
                if (!FailsafeOnlineService.TryUploadFailsafeControlFromPlcToOnlineTree(out var failsafeControl, AttributesFilter.OnlyIntegritiesChecksum))
                {
                    DoActionsForHwccDifference();
                    return;
                }

                HwccHandler.SetFailsafeControl(failsafeControl);
                
                HwccHandler.StoreAllRelevantFailsafeControlValues(HasFollowingPlusSwDownload);

                // An expected online value of 0 counts as a difference, even if the offline value
                // were also 0.
                if (!HwccHandler.IsHWCCActive() || HwccHandler.GetHWCCExpectedOnline() == 0)
                {
                    DoActionsForHwccDifference();
                    return;
                }

                if (HwccHandler.GetHWCCExpectedOffline(UnspecificOfflineCpu) == HwccHandler.GetHWCCExpectedOnline() && !LoadConditionSetter.IsDeleteStoreConditionSet())
                {
                    HwccHandler.TemporaryHWCCValuesStorage.HWCCExpectedOnlineEqualsOffline = true;
                }
                else
                {
                    DoActionsForHwccDifference();
                }
            }
            catch (FOnlineOmsAccessException ex)
            {
                // Only this OMS result is turned into an inactive-store message; any other OMS
                // access failure is rethrown to the caller.
                if (ex.OmsResult == -231)
                {
                    SafetyCommonInactiveStoreMessage();
                }
                else
                {
                    throw;
                }
            }
            finally
            {
                FailsafeOnlineService.CloseTemporaryConnections();
            }
        }

        /// <summary>
        /// Returns false only if the failsafe control cannot be deleted, or still exists afterwards
        /// in the online tree or on the device.
        /// </summary>
        public override bool PreDownloadTarget()
        {
            try
            {
                LoadConditionSetter.SetPlcToStopIfNeeded();

                try
                {
                    // A failure here only produces a warning; the download continues.
                    FailsafeOnlineService.SetSafetyEsVersionRemote(LoadServiceData.LoadServiceOfflineTargetData.FCpu);
                }
                catch (FOnlineException)
                {
                    ShowEsVersionWarningMessage();
                }

                // No control was taken over in BuildMessages, so there is nothing on the PLC to
                // delete.
                if (!HwccHandler.HasFailsafeControl)
                {
                    return true;
                }

                if (HwccHandler.TemporaryHWCCValuesStorage.HWCCExpectedOnlineEqualsOffline)
                {
                    return true;
                }

                try
                {
                    FailsafeOnlineService.DeleteFailsafeControlFromOnlineTree();
                    FailsafeOnlineService.DeleteFailsafeControlFromOnlineDevice();

                    // The deletion is checked again afterwards, because calls that did not throw
                    // can still leave the control in place.
                    if (FailsafeOnlineService.ExistsFailsafeControlInOnlineTree() || FailsafeOnlineService.ExistsFailsafeControlOnOnlineDevice())
                    {
                        DeleteFailsafeControlErrorMessage();
                        return false;
                    }
                }
                catch (FOnlineException)
                {
                    DeleteFailsafeControlErrorMessage();
                    return false;
                }

                return true;
            }
            finally
            {
                FailsafeOnlineService.CloseTemporaryConnections();
            }
        }

        /// <summary>
        /// Never blocks the download: a mismatch between the actual and expected offline HWCC only
        /// adds a warning. The check is skipped when a software download follows.
        /// </summary>
        public override bool PostDownloadCheck()
        {
            if (!HasFollowingPlusSwDownload && HwccHandler.TemporaryHWCCValuesStorage.HWCCActual != HwccHandler.GetHWCCExpectedOffline(UnspecificOfflineCpu))
            {
                HwccSwDiffHwWarningMessage();
            }

            return true;
        }

        /// <summary>
        /// Asks for the PLC password and stop conditions and clears the equality flag. Later phases
        /// then delete, rebuild and download the failsafe control.
        /// </summary>
        private void DoActionsForHwccDifference()
        {
            if (!HasFollowingPlusSwDownload)
            {
                SerialNumberLoadMessageDecision.GetOrCreateSerialNumberLoadPreviewMessages(FailsafeOnlineService, LoadServiceData);
            }

             LoadConditionSetter.CreateInactivePlcPasswordMessage();
             LoadConditionSetter.SetPlcPassword();
             
             LoadConditionSetter.CreateInactiveStopPlcMessage();
             LoadConditionSetter.SetStopPlc();
             
            HwccHandler.TemporaryHWCCValuesStorage.HWCCExpectedOnlineEqualsOffline = false;
        }

        /// <summary>
        /// The same warning is added to the load dialog under the HWCC category and written to the
        /// feedback log.
        /// </summary>
        private void HwccSwDiffHwWarningMessage()
        {
            LoadMessageGenerator.GenerateSpecialMessage(LoadServiceData.LoadConnection.OnlineTarget,
                GetLoadMessageCategoryLine(LoadServiceData, LoadMessageChecker,
                    "SubCategoryHwccId", "DownloadHwccCategory"),
                "DiffSwHwHwcc", new[] { LoadServiceData.LoadConnection.OfflineTarget.GetName() });

            LoadServiceData.MessagePathFactory.FeedbackContext.Log("FeedbackFLoadService", "S7FLS_WARN_HWCC_SW_HW_DIFF", DisplayStrategy.DisplayStrategyOfferLined, null, parentCell: ParentMessageCell);
        }
    }
}
