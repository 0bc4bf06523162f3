/*
 * Determines and changes the deactivated-safety-mode state of an online failsafe controller,
 * extending BasicSafetyModeService. PreCheckSafetyModeSync reads the switched Ctrl1 IDBs and
 * returns a final state early on an access error, a configuration error or a block in test mode.
 * Otherwise it derives the largest cycle time and, when that fits the configured maximum, starts a
 * timed wait through SafetyModeDeterminationData.PreparePost for later post-determination.
 * DeactivateSafetyModeState and RestartDeactivatedSafetyModeTimer run the same chain of checks
 * (online, password, serial numbers, user confirmation), log a feedback message for the first one
 * that fails, and always close temporary online connections. The timer queries combine values read
 * from the safety mode support blocks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Exceptions;
using Siemens.Welrator.Safety.Interface.Exceptions.OMS;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SafetyGlobalSettings;
using Siemens.Welrator.Safety.Interface.TypeConverter;
using Siemens.Welrator.Safety.Telemetry;
using Siemens.Welrator.Safety.Telemetry.Dto;
using Siemens.Welrator.Safety.Tia.OnlineService;

namespace Siemens.Welrator.Safety.Online.SafetyModeService
{
    // The part 053 namespace Siemens.Welrator.Safety.Convert, now in the same assembly, would hide System.Convert here.
    using Convert = global::System.Convert;
    /// <summary>
    /// Adds the deactivation timer, password, serial number and confirmation handling on top of the
    /// base service's online access members such as m_FailsafeOnlineService and
    /// m_DeactivationService.
    /// </summary>
    internal class PlusSafetyModeService : BasicSafetyModeService
    {
        /// <summary>
        /// Receives a telemetry event only after a successful timer restart.
        /// </summary>
        private readonly ISafetyModeServiceTelemetry m_SafetyModeServiceTelemetry;
        /// <summary>
        /// Passed to the feedback editor definition so a serial number mismatch message can link to
        /// the editor.
        /// </summary>
        private readonly ICommandProcessor m_CommandProcessor;

        /// <summary>
        /// Passes null as the online event provider and forwards everything else to the full
        /// constructor.
        /// </summary>
        internal PlusSafetyModeService(IFailsafeObjectFactory failsafeObjectFactory, ISynchronizeInvoke synchronizeInvoke, IFOnlineDlc fOnlineDlc, IRuntimegroupLogic runtimegroupLogic, IFailsafePasswordDialog failsafePasswordDialog, IFeedbackService feedbackService, ICommandProcessor commandProcessor, IFailsafeConnection connection, ISafetyGlobalSettings safetyGlobalSettings, ISafetyModeServiceTelemetry safetyModeServiceTelemetry, ISafetyModeDeactivationService safetyModeDeactivationService)
            : this(failsafeObjectFactory, synchronizeInvoke, fOnlineDlc, runtimegroupLogic, failsafePasswordDialog, feedbackService, commandProcessor, connection, null, safetyGlobalSettings, safetyModeServiceTelemetry, safetyModeDeactivationService)
        {
        }

        internal PlusSafetyModeService(IFailsafeObjectFactory failsafeObjectFactory, ISynchronizeInvoke synchronizeInvoke, IFOnlineDlc fOnlineDlc, IRuntimegroupLogic runtimegroupLogic, IFailsafePasswordDialog failsafePasswordDialog, IFeedbackService feedbackService, ICommandProcessor commandProcessor, IFailsafeConnection connection, IOnlineEventProvider onlineEventProvider, ISafetyGlobalSettings safetyGlobalSettings, ISafetyModeServiceTelemetry safetyModeServiceTelemetry, ISafetyModeDeactivationService safetyModeDeactivationService)
           : base(failsafeObjectFactory, synchronizeInvoke, fOnlineDlc, runtimegroupLogic, failsafePasswordDialog, feedbackService, connection, onlineEventProvider, safetyGlobalSettings, safetyModeDeactivationService)
        {
            // These checks run only after the base constructor has already run with the other
            // arguments.
            if (safetyModeServiceTelemetry == null)
            {
                throw new ArgumentNullException("safetyModeServiceTelemetry");
            }

            if (commandProcessor == null)
            {
                throw new ArgumentNullException("commandProcessor");
            }

            m_SafetyModeServiceTelemetry = safetyModeServiceTelemetry;
            m_CommandProcessor = commandProcessor;
        }

        /// <summary>
        /// Reads the flag from the online program info and answers false whenever that info cannot
        /// be obtained.
        /// </summary>
        protected override bool GetSafetyModeCanBeDisabled()
        {
            if (m_FailsafeOnlineService.TryGetFailsafeProgramInfo(out IFailsafeProgramInfo failsafeProgramInfo, true))
            {
                return failsafeProgramInfo.SafetyModeCanBeDisabled;
            }

            return false;
        }

        /// <summary>
        /// Returns the data with a final SafetyModeState, or with PostdeterminationNeccessary set
        /// when the caller must wait before a second evaluation.
        /// </summary>
        protected override SafetyModeDeterminationData PreCheckSafetyModeSync()
        {
            SafetyModeDeterminationData safetyModeDeterminationData = PredetermineCpuState();

            // The base predetermination may already settle the state, in which case no block is
            // read.
            if (!IsPostDetermineNecessary(safetyModeDeterminationData))
            {
                return safetyModeDeterminationData;
            }

            long maxTimeOut;

            try
            {
                // An OMS access failure becomes an access error state instead of propagating;
                // other exceptions still reach the caller.
                safetyModeDeterminationData.Ctrl1Idbs = m_FailsafeOnlineService.FindAllCtrl1Idbs(AttributesFilter.Switched);
            }
            catch (FOnlineOmsAccessException)
            {
                safetyModeDeterminationData.SafetyModeState = SafetyModeState.SafetyProgramNotActiveAccessError;
                return safetyModeDeterminationData;
            }

            // A null or empty list means no switched control block was found, which is treated as
            // a configuration error.
            if (safetyModeDeterminationData.Ctrl1Idbs == null || safetyModeDeterminationData.Ctrl1Idbs.Count == 0)
            {
                safetyModeDeterminationData.SafetyModeState = SafetyModeState.SafetyProgramNotActiveConfigurationError;
                return safetyModeDeterminationData;
            }

            foreach (IFOnlineCtrl1Idb item in safetyModeDeterminationData.Ctrl1Idbs)
            {
                // Each block must return exactly one operand; any other count aborts the whole
                // pre-check with an exception.
                IList<object> testmodeOperandsResult = item.ReadOperands4TestMode();
                if (testmodeOperandsResult == null || testmodeOperandsResult.Count != 1)
                {
                    throw new InvalidOperationException("cannot get testmodeOperands from ctrl1idb");
                }

                // The operand is cast directly to bool, so a non-bool value throws; the first
                // block in test mode ends the loop with SafetyModeDisabled.
                if ((bool)testmodeOperandsResult[0])
                {
                    safetyModeDeterminationData.SafetyModeState = SafetyModeState.SafetyModeDisabled;
                    return safetyModeDeterminationData;
                }
            }

            // Besides returning the maximum, this call fills MaxTimSfcOfRtg, which stays filled
            // even when the method returns below without PreparePost.
            maxTimeOut = DetermineMaxDiffAndStoreMaxTimSfc(safetyModeDeterminationData.Ctrl1Idbs, safetyModeDeterminationData.MaxTimSfcOfRtg);
            // Post-determination is skipped when the maximum is zero or negative, when no
            // configured limit can be read, or when it exceeds that limit; for example, a maximum
            // of 300 with a limit of 1000 proceeds and waits up to 600 ms.
            if (maxTimeOut <= 0 || !TryGetMaxTimeOut(out int maxTimeOutConfigured) || maxTimeOut > maxTimeOutConfigured)
            {
                return safetyModeDeterminationData;
            }

            safetyModeDeterminationData.PreparePost(maxTimeOut);
            return safetyModeDeterminationData;
        }

        /// <summary>
        /// Writes the flag to the offline program settings of the given controller, not to the
        /// online CPU.
        /// </summary>
        public override void SetSafetyModeCanBeDisabled(ICoreObject controller, bool value)
        {
            IFCpu cpu = FailsafeObjectFactory.Create<IFCpu>(controller);
            cpu.FProgramSettings.SafetyModeCanBeDisabled = value;
        }

        /// <summary>
        /// Returns true only while safety mode is deactivated and time remains; remainingTimeMs
        /// stays -1 when a precondition or the timeout support check fails.
        /// </summary>
        public override bool TryGetDeactivatedSafetyModeTimeout(out int remainingTimeMs)
        {
            remainingTimeMs = -1;

            if (!m_FailsafeOnlineService.IsAssociatedPlcOnline || !IsDisableSafetyModeTimeoutSupported(OfflineCpu) || !GetSafetyModeCanBeDisabled())
            {
                return false;
            }

            IEnumerable<ISafetyModeSupportBlock> idbs = TryFindAllSafetyModeBlockIdbs();

            if (idbs == null || !GetHasDeactivatedSafetyModeTimeout(idbs))
            {
                return false;
            }

            // With safety mode active, the configured timeout is reported but the method still
            // returns false, so callers must not read a value alone as "timer running".
            if (m_CurrentSafetyModeState == SafetyModeState.SafetyModeActive)
            {
                remainingTimeMs = GetDeactivatedSafetyModeConfiguredTimeout(idbs);
                return false;
            }

            // The remaining time is the smallest value across all support blocks, so true means
            // every block still has time left.
            remainingTimeMs = GetDeactivatedSafetyModeRemainingTimeMs(idbs);

            return remainingTimeMs > 0;
        }

        /// <summary>
        /// Unlike TryGetDeactivatedSafetyModeTimeout, this also requires the current state to be
        /// SafetyModeDisabled before any block is read.
        /// </summary>
        public override bool IsDeactivatedSafetyModeTimerActive
        {
            get
            {
                if (!CheckPreConditionsDeactivateSafetyModeTimerActive())
                {
                    return false;
                }

                IEnumerable<ISafetyModeSupportBlock> idbs = TryFindAllSafetyModeBlockIdbs();

                return idbs != null && GetHasDeactivatedSafetyModeTimeout(idbs) && GetDeactivatedSafetyModeRemainingTimeMs(idbs) > 0;
            }
        }

        /// <summary>
        /// Tries to temporarily deactivate the safety mode.
        /// </summary>
        public override SafetyModeState DeactivateSafetyModeState()
        {
            // The finally block closes temporary online connections on every return path and also
            // when a check throws.
            try
            {
                if (!m_FailsafeOnlineService.IsAssociatedPlcOnline)
                {
                    CreateFeedback("S7F_ERR_DEACT_SAFETYMODE_UNKNOWN");

                    return SafetyModeState.Undefined;
                }

                // The out flag selects which "not possible" message is logged.
                if (!CanDeactivate(out bool serialNumberInOfflineAndOnlineAreDifferent))
                {
                    CreateFeedbackForDeactivationNotPossible(serialNumberInOfflineAndOnlineAreDifferent);

                    return SafetyModeState.Undefined;
                }

                // The order matters: password, then serial numbers, then the confirmation dialog,
                // and only after all three pass is the controller asked to deactivate.
                if (!DoOnlinePasswordCheck())
                {
                    CreateFeedback("S7F_ERR_DEACT_SAFETYMODE_WRONGPASSWORD");
                    return SafetyModeState.Undefined;
                }

                if (!DoOnlineSerialNumberCheck())
                {
                    CreateSerialNumberMismatchErrorFeedback("S7F_ERR_DEACT_SAFETYMODE_WRONGSERIALNUMBER");
                    return SafetyModeState.Undefined;
                }

                if (!DoConfirmationOfDeactivation())
                {
                    CreateFeedback("S7F_ERR_DEACT_SAFETYMODE_NOTCONFIRMED");
                    return SafetyModeState.Undefined;
                }

                if (!m_DeactivationService.TryDeactivate())
                {
                    CreateFeedback("S7F_ERR_DEACT_SAFETYMODE_UNKNOWN");
                    return SafetyModeState.Undefined;
                }

                // Listeners are notified only after the deactivation service has reported success.
                NotifySafetyModeDeactivated();

                return SafetyModeState.SafetyModeDisabled;
            }
            finally
            {
                CloseTemporaryOnlineConnections();
            }
        }

        public override bool RestartDeactivatedSafetyModeTimer()
        {
            try
            {
                if (!m_FailsafeOnlineService.IsAssociatedPlcOnline)
                {
                    CreateFeedback("S7F_ERR_RESTART_DEACT_SAFETYMODE_TIMER_UNKNOWN");

                    return false;
                }

                // This property re-reads the support blocks, so a timer that has already run out
                // is rejected here before any password prompt.
                if (!IsDeactivatedSafetyModeTimerActive)
                {
                    CreateFeedback("S7F_ERR_RESTART_DEACT_SAFETYMODE_TIMER_SAFETY_MODE_ACTIVE");

                    return false;
                }

                if (!DoOnlinePasswordCheck())
                {
                    CreateFeedback("S7F_ERR_RESTART_DEACT_SAFETYMODE_TIMER_WRONGPASSWORD");
                    return false;
                }

                if (!DoOnlineSerialNumberCheck())
                {
                    CreateSerialNumberMismatchErrorFeedback("S7F_ERR_RESTART_DEACT_SAFETYMODE_TIMER_WRONGSERIALNUMBER");
                    return false;
                }

                if (!DoConfirmationOfTimerRestart())
                {
                    CreateFeedback("S7F_ERR_RESTART_DEACT_SAFETYMODE_TIMER_NOT_CONFIRMED");
                    return false;
                }

                // Rechecks the preconditions after a fresh state read, because the dialogs above
                // take time during which the timer may expire.
                if (!DoRestartDeactivateSafetyModeTimer())
                {
                    CreateFeedback("S7F_ERR_RESTART_DEACT_SAFETYMODE_TIMER_UNKNOWN");
                    return false;
                }

                // Telemetry uses the target family of the offline CPU.
                IFCpu fcpu = FailsafeObjectFactory.Create<IFCpu>(OfflineCpu);

                m_SafetyModeServiceTelemetry.RestartDeactivateTimerExecuted(new PlcInformation(fcpu.TypeInformation.TargetFamily), "restart Safetymode timer");
                CreateFeedback("S7F_ERR_RESTART_DEACT_SAFETYMODE_TIMER_SUCCESSFUL");
            }
            finally
            {
                CloseTemporaryOnlineConnections();
            }

            // Reached only on the success path; every failure returns false inside the try block.
            return true;
        }

        /// <summary>
        /// Returns the largest clamped cycle time of all blocks, or 0 when there are none or none
        /// returns three operands.
        /// </summary>
        protected override long DetermineMaxDiffAndStoreMaxTimSfc(IEnumerable<IFOnlineCtrl1Idb> ctrl1Idbs, Dictionary<string, long> maxTimSfcOfRtg)
        {
            long maxFDiff = 0;

            foreach (IFOnlineCtrl1Idb item in ctrl1Idbs)
            {
                // Blocks whose read returns null or a count other than three are skipped entirely,
                // including for the dictionary.
                IList<object> programValidationResult = item.ReadOperands4ProgramValidation();
                if (programValidationResult != null && programValidationResult.Count == 3)
                {
                    // The operands are expected as boxed long, int and short; an element of any
                    // other boxed type, or null, reads as 0.
                    long maxTimSfcS5Limit = (programValidationResult[0] as long?) ?? 0;
                    long maxTimSfc = (programValidationResult[1] as int?) ?? 0;
                    long maxTimSfcConfigured = (programValidationResult[2] as short?) ?? 0;
                    //if maxTimSfc has a wrong value
                    if (maxTimSfc <= 0)
                    {
                        // Example: a read value of 0 with a configured 200 becomes 200.
                        maxTimSfc = maxTimSfcConfigured;
                    }

                    // Example: a read value of 300 with a configured 200 is clamped to 200, so the
                    // result never exceeds a block's configured value.
                    if (maxTimSfc > maxTimSfcConfigured)
                    {
                        maxTimSfc = maxTimSfcConfigured;
                    }

                    if (maxTimSfc > maxFDiff)
                    {
                        maxFDiff = maxTimSfc;
                    }

                    string rtgName = item.Name;
                    if (!string.IsNullOrEmpty(rtgName))
                    {
                        // The dictionary stores the first operand, not the clamped value, and the
                        // first block with a given name wins.
                        if (!maxTimSfcOfRtg.ContainsKey(rtgName))
                        {
                            maxTimSfcOfRtg.Add(rtgName, maxTimSfcS5Limit);
                        }
                    }
                }
            }

            return maxFDiff;
        }

        /// <summary>
        /// Runs the delegate through the synchronizer; an InvalidOperationException leads to
        /// AbortThread and a null result rather than an exception.
        /// </summary>
        protected override object TrySyncInvokeWithValue(Delegate method, object[] args)
        {
            if (method == null)
            {
                throw new ArgumentNullException("method");
            }

            try
            {
                return m_Synchronizer.Invoke(method, args);
            }
            catch (InvalidOperationException)
            {
                AbortThread();
            }

            return null;
        }

        /// <summary>
        /// Only an exact match counts as equal.
        /// </summary>
        protected override bool CompareMaxTims(long maxTimSfcOfRtg, long maxTimSfc)
        {
            return maxTimSfcOfRtg == maxTimSfc;
        }

        protected override void OnDispose()
        {
        }

        /// <summary>
        /// Short-circuits in order, so the online check runs before program info or CPU settings
        /// are read.
        /// </summary>
        private bool CheckPreConditionsDeactivateSafetyModeTimerActive()
        {
            return m_FailsafeOnlineService.IsAssociatedPlcOnline && GetSafetyModeCanBeDisabled() && IsDisableSafetyModeTimeoutSupported(OfflineCpu) && m_CurrentSafetyModeState == SafetyModeState.SafetyModeDisabled;
        }

        /// <summary>
        /// GetSafetyModeStateSync runs first so the precondition below evaluates
        /// m_CurrentSafetyModeState after a fresh synchronous determination.
        /// </summary>
        internal bool DoRestartDeactivateSafetyModeTimer()
        {
            GetSafetyModeStateSync();

            if (!CheckPreConditionsDeactivateSafetyModeTimerActive())
            {
                return false;
            }

            return m_DeactivationService.TryDeactivate();
        }

        private bool DoConfirmationOfDeactivation()
        {
            // The dialog shows the overall signature and the offline CPU so the user confirms
            // against the program actually loaded.
            return OpenConfirmationDialog(() => FailsafePasswordDialog.OpenDisableSafetyModeConfirmationDialog(GetOverallSignature(), OfflineCpu));
        }

        private bool DoConfirmationOfTimerRestart()
        {
            return OpenConfirmationDialog(() => FailsafePasswordDialog.OpenRestartTimerConfirmationDialog(GetOverallSignature(), OfflineCpu));
        }

        /// <summary>
        /// Compares the serial numbers configured offline with those reported by the online
        /// controller.
        /// </summary>
        private bool DoOnlineSerialNumberCheck()
        {
            IFCpu offlineCpu = FailsafeObjectFactory.Create<IFCpu>(OfflineCpu);

            return SerialNumberUtilities.Compare(offlineCpu.FProgramSettings.SerialNumbers, m_FailsafeOnlineService.GetSerialNumbers());
        }

        /// <summary>
        /// Logs the message linked to the editor of the offline CPU, making the message list views
        /// visible first.
        /// </summary>
        private void CreateSerialNumberMismatchErrorFeedback(string messageId)
        {
            IFCpu cpu = FailsafeObjectFactory.Create<IFCpu>(OfflineCpu);
            IFeedbackEditorDefinition feedbackEditorDefinition = FeedbackEditorDefinitionFactory.CreateSAEDefinition(cpu);
            IPathObject pathObject = PathObject.CreatePathObjectForEntry(cpu);
            ILocationNavigator paramValueId = feedbackEditorDefinition.GetLocationNavigator(m_CommandProcessor, pathObject);

            FeedbackService.DefaultContext.MakeMessageListViewsVisible();
            FeedbackService.DefaultContext.Log(FeedbackServiceId, messageId, DisplayStrategy.LinkToEditor, new MessageCellParameters(paramValueId));
        }

        private bool OpenConfirmationDialog(Func<bool> openFunc)
        {
            // Only null is rejected, so an empty block list still opens the dialog; null arises
            // when the block read failed with a connection error.
            if (RetrieveCtrl1Idbs() == null || FailsafePasswordDialog == null)
            {
                return false;
            }

            return openFunc();
        }

        private IEnumerable<IFOnlineCtrl1Idb> RetrieveCtrl1Idbs()
        {
            List<IFOnlineCtrl1Idb> ctrl1Idbs = null;

            try
            {
                // A connection exception yields null; other exceptions propagate to the caller.
                ctrl1Idbs = m_FailsafeOnlineService.FindAllCtrl1Idbs(AttributesFilter.Switched);
            }
            catch (FOnlineConnectionException)
            {
                //No log necessary because the safety mode state is already logged
            }

            return ctrl1Idbs;
        }

        private string GetOverallSignature()
        {
            // The signature is cast to int before conversion, and the converter may return either
            // a MultiLanguageString or a plain string.
            object convertedValue = new SignatureConverter().ConvertTo(null, CultureInfo.CurrentCulture, (int)m_FailsafeOnlineService.GetOverallSignature(true), typeof(string));

            if (convertedValue is MultiLanguageString multiLanguageString)
            {
                return multiLanguageString.ToString(CultureInfo.CurrentCulture);
            }

            return (string)convertedValue;
        }

        /// <summary>
        /// Example: blocks reporting 4000 and 2500 give 2500; with no blocks the int.MaxValue start
        /// value is turned into 0.
        /// </summary>
        private int GetDeactivatedSafetyModeRemainingTimeMs(IEnumerable<ISafetyModeSupportBlock> idbs)
        {
            int remainingTimeMs = int.MaxValue;
            foreach (ISafetyModeSupportBlock supportBlock in idbs)
            {
                int timeOutput = supportBlock.RemainingModeTimeOutput;
                remainingTimeMs = timeOutput < remainingTimeMs ? timeOutput : remainingTimeMs;
            }

            // There is no deactivated mode runtime group at all so remaining time equals zero.
            remainingTimeMs = remainingTimeMs == int.MaxValue ? 0 : remainingTimeMs;

            return remainingTimeMs;
        }

        /// <summary>
        /// Only the first support block is consulted; an OMS access failure while reading it counts
        /// as no timeout.
        /// </summary>
        private bool GetHasDeactivatedSafetyModeTimeout(IEnumerable<ISafetyModeSupportBlock> idbs)
        {
            ISafetyModeSupportBlock safetyModeSupportBlock = idbs.FirstOrDefault();

            try
            {
                return safetyModeSupportBlock != null && safetyModeSupportBlock.HasDeactivatedSafetyModeTimeout;
            }
            catch (FOnlineOmsAccessException)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the configured watchdog time of the first support block, or 0 when offline, when
        /// disabling is not allowed or when there are no blocks.
        /// </summary>
        private int GetDeactivatedSafetyModeConfiguredTimeout(IEnumerable<ISafetyModeSupportBlock> idbs)
        {
            if (!m_FailsafeOnlineService.IsAssociatedPlcOnline || !GetSafetyModeCanBeDisabled())
            {
                return 0;
            }

            ISafetyModeSupportBlock safetyModeSupportBlock = idbs.FirstOrDefault();

            if (safetyModeSupportBlock == null)
            {
                return 0;
            }

            return safetyModeSupportBlock.ModeWdTimeInput;
        }

        /// <summary>
        /// A null CPU counts as not supporting the timeout feature.
        /// </summary>
        private bool IsDisableSafetyModeTimeoutSupported(ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                return false;
            }

            IFCpu cpu = FailsafeObjectFactory.Create<IFCpu>(coreObject);
            return cpu.FProgramSettings.FeatureIsSupported(SafetyFeature.SmTimeout);
        }

        /// <summary>
        /// Returns null on an OMS access failure, and every caller treats null as no timeout and
        /// answers false.
        /// </summary>
        private IEnumerable<ISafetyModeSupportBlock> TryFindAllSafetyModeBlockIdbs()
        {
            try
            {
                return m_FailsafeOnlineService.FindAllSafetyModeBlockIdbs();
            }
            catch (FOnlineOmsAccessException)
            {
                return null;
            }
        }
    }

    /// <summary>
    /// Carries the result of the pre-check and, when needed, a running wait task between
    /// PreparePost and a later Wait or TryWaitIfTimewithinBoundary.
    /// </summary>
    internal class SafetyModeDeterminationData
    {
        /// <summary>
        /// Setting this event from outside ends the wait started by PreparePost before its timeout.
        /// </summary>
        private readonly AutoResetEvent m_BreakEvent;

        internal SafetyModeDeterminationData(AutoResetEvent breakEvent)
        {
            m_BreakEvent = breakEvent;
            // Starts undetermined with no post-determination, an empty cycle time dictionary and
            // no blocks.
            SafetyModeState = SafetyModeState.Undefined;
            PostdeterminationNeccessary = false;
            MaxTimSfcOfRtg = new Dictionary<string, long>();
            Ctrl1Idbs = null;
        }

        public SafetyModeState SafetyModeState
        {
            get;
            set;
        }

        /// <summary>
        /// Only PreparePost sets this to true, and it also creates SyncTask.
        /// </summary>
        public bool PostdeterminationNeccessary
        {
            get;
            private set;
        }

        public List<IFOnlineCtrl1Idb> Ctrl1Idbs
        {
            get;
            set;
        }

        public Dictionary<string, long> MaxTimSfcOfRtg
        {
            get;
            set;
        }

        /// <summary>
        /// Not initialized by the constructor, so it is null until a caller assigns it.
        /// </summary>
        public List<int> NotCalledRtgNumbers
        {
            get;
            set;
        }

        /// <summary>
        /// The task waits up to twice maxFDiff milliseconds; for example, 300 gives at most 600 ms,
        /// less if the break event is set.
        /// </summary>
        public void PreparePost(long maxFDiff)
        {
            PostdeterminationNeccessary = true;
            SyncTask = Task.Factory.StartNew(() =>
            {
                m_BreakEvent.WaitOne(TimeSpan.FromMilliseconds(Convert.ToDouble(maxFDiff) * 2));
            });
        }

        /// <summary>
        /// Blocks until the wait task ends; does nothing when no post-determination was prepared.
        /// </summary>
        public void Wait()
        {
            if (PostdeterminationNeccessary)
            {
                SyncTask.Wait();
            }
        }
        
        /// <summary>
        /// Returns false only when a prepared wait is still running after maxWaitTimeInMs; without
        /// preparation it returns true immediately.
        /// </summary>
        public bool TryWaitIfTimewithinBoundary( int maxWaitTimeInMs)
        {
            if (PostdeterminationNeccessary)
            {
                if (!SyncTask.Wait(maxWaitTimeInMs))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Null until PreparePost runs, which is why every access is guarded by
        /// PostdeterminationNeccessary.
        /// </summary>
        private Task SyncTask
        {
            get;
            set;
        }
    }
}
