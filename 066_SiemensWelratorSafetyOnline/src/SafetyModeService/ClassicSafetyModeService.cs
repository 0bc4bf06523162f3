/*
 * Determines the safety mode of a classic failsafe CPU from offline and online data, and runs the
 * deactivation of that mode on the CPU. The constructor subscribes to online data changes; each
 * change either re-reads the state, when clients are registered, or resets the cached state to
 * Unknown. Determination starts from the offline predetermination and, only when that is not
 * conclusive, reads the online global DB, the control IDBs and the test mode operands. It then
 * computes the largest diff time and stores each runtime group's max TimSfc for a later
 * post-check. Deactivation is a fixed chain of checks, each failing with its own feedback, and
 * temporary online connections are closed afterwards. The m_IsThreadAbort flag gates the per-IDB
 * work and the program-running check, and AbortThread is called when a synchronized invoke fails.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Threading;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Common.Entities.Vom;
using Siemens.Welrator.Safety.Common.Helper;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler.Classic;
using Siemens.Welrator.Safety.Interface.Exceptions;
using Siemens.Welrator.Safety.Interface.Exceptions.OAM;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.SafetyGlobalSettings;
using Siemens.Welrator.Safety.Interface.TypeConverter;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Online.SafetyModeService
{
    /// <summary>
    /// Classic-CPU variant of BasicSafetyModeService, overriding its determination, deactivation,
    /// timer and max-TimSfc comparison hooks.
    /// </summary>
    internal class ClassicSafetyModeService : BasicSafetyModeService
    {
        #region ctor

        /// <summary>
        /// Convenience constructor that passes null as the online event provider to the main
        /// constructor.
        /// </summary>
        internal ClassicSafetyModeService(IFailsafeObjectFactory failsafeObjectFactory,
                                          ISynchronizeInvoke synchronizeInvoke,
                                          IFOnlineDlc fOnlineDlc,
                                          IRuntimegroupLogic runtimegroupLogic,
                                          IFailsafePasswordDialog failsafePasswordDialog,
                                          IFeedbackService feedbackService,
                                          IFailsafeConnection connection,
                                          ISafetyGlobalSettings safetyGlobalSettings,
                                          ISafetyModeDeactivationService safetyModeDeactivationService)
          : this(failsafeObjectFactory, synchronizeInvoke, fOnlineDlc, runtimegroupLogic, failsafePasswordDialog, feedbackService, connection, null, safetyGlobalSettings, safetyModeDeactivationService)
        { }

        internal ClassicSafetyModeService(IFailsafeObjectFactory failsafeObjectFactory,
                                          ISynchronizeInvoke synchronizeInvoke,
                                          IFOnlineDlc fOnlineDlc,
                                          IRuntimegroupLogic runtimegroupLogic,
                                          IFailsafePasswordDialog failsafePasswordDialog,
                                          IFeedbackService feedbackService,
                                          IFailsafeConnection connection,
                                          IOnlineEventProvider onlineEventProvider,
                                          ISafetyGlobalSettings safetyGlobalSettings,
                                          ISafetyModeDeactivationService safetyModeDeactivationService)
          : base(failsafeObjectFactory, synchronizeInvoke, fOnlineDlc, runtimegroupLogic, failsafePasswordDialog, feedbackService, connection, onlineEventProvider, safetyGlobalSettings, safetyModeDeactivationService)
        {
            // Subscribes to FailsafeOnlineDataChanged on m_FailsafeOnlineService, which the base
            // constructor must already have set; OnDispose removes the same handler.
            RegisterSpecificOnlineEvents();
        }

        #endregion ctor

        #region methods

        #region event handler

        /// <summary>
        /// Register specific online events like OnlineDataChanged
        /// </summary>
        private void RegisterSpecificOnlineEvents()
        {
            m_FailsafeOnlineService.FailsafeOnlineDataChanged += OnFailsafeOnlineDataChanged;
        }

        /// <summary>
        /// Unregister specific online events
        /// </summary>
        private void UnregisterSpecifiOnlineEvents()
        {
            m_FailsafeOnlineService.FailsafeOnlineDataChanged -= OnFailsafeOnlineDataChanged;
        }

        /// <summary>
        /// Handler for OnlineDataChanged events
        /// </summary>
        private void OnFailsafeOnlineDataChanged(object sender, OnlineDataChangedStatusEventArgs e)
        {
            // With registered clients the state is re-read from the CPU; without them the cached
            // state is dropped to Unknown and no online read takes place.
            if (HasRegisteredClients())
            {
                UpdateSafetyModeState();
            }
            else
            {
                ResetSafetyModeState();
            }
        }

        private void UpdateSafetyModeState()
        {
            // Marks a determination as in progress for the duration of the synchronous read
            // through the ISafetyModeService interface.
            m_SafetyModeInDetermination = true;

            SafetyModeState currentSafetyModeState = ((ISafetyModeService)this).GetSafetyModeStateSync();

            m_SafetyModeInDetermination = false;

            // Only a different state replaces the cache, and then m_SafetyModeHasChanged is
            // cleared, whereas ResetSafetyModeState sets it.
            if (currentSafetyModeState != m_CurrentSafetyModeState)
            {
                m_CurrentSafetyModeState = currentSafetyModeState;
                m_SafetyModeHasChanged = false;
            }
        }

        private void ResetSafetyModeState()
        {
            m_CurrentSafetyModeState = SafetyModeState.Unknown;
            m_SafetyModeHasChanged = true;
        }
        #endregion

        #region safety mode determination internals

        /// <summary>
        /// PreCheckSafetyModeSync must be implemented for each derived Service
        /// </summary>
        /// <returns></returns>
        protected override SafetyModeDeterminationData PreCheckSafetyModeSync()
        {
            // predetermined by offline
            SafetyModeDeterminationData safetyModeDeterminationData = PredetermineCpuState();

            // When the offline predetermination already decides the state, no online access
            // happens at all.
            if (!IsPostDetermineNecessary(safetyModeDeterminationData))
            {
                return safetyModeDeterminationData;
            }

            safetyModeDeterminationData = DetermineSafetyModeWithOnlineData(safetyModeDeterminationData);

            return safetyModeDeterminationData;
        }

        #endregion

        /// <summary>
        /// Runs the deactivation steps in a fixed order: the first failing step sends its own
        /// feedback key and returns Unknown, and only a full pass returns
        /// SafetyModeActive_DCActive. The password check comes before the test mode write in
        /// TryToSetupDeactivation, and the user confirmation comes after that write but before
        /// TryDeactivate.
        /// </summary>
        public override SafetyModeState DeactivateSafetyModeState()
        {
            #region check online connection and existence of globdb

            try
            {
                // TryGetFOnlineGlobDb returns null instead of throwing when the connection is
                // closed, so a lost connection ends here with Unknown.
                if (!DoesOnlineGlobDbExists() || !m_FailsafeOnlineService.IsAssociatedPlcOnline)
                {
                    CreateFeedback("S7F_ERR_DEACT_SAFETYMODE_UNKNOWN");
                    return SafetyModeState.Unknown;
                }

                #endregion

                // testmodeAlreadyActive selects which feedback
                // CreateFeedbackForDeactivationNotPossible gives.
                if (!CanDeactivate(out bool testmodeAlreadyActive))
                {
                    CreateFeedbackForDeactivationNotPossible(testmodeAlreadyActive);

                    return SafetyModeState.Unknown;
                }

                if (!DoOnlinePasswordCheck())
                {
                    CreateFeedback("S7F_ERR_DEACT_SAFETYMODE_WRONGPASSWORD");
                    return SafetyModeState.Unknown;
                }

                if (!TryToSetupDeactivation())
                {
                    CreateFeedback("S7F_ERR_DEACT_SAFETYMODE_UNKNOWN");
                    return SafetyModeState.Unknown;
                }

                if (!DoConfirmationOfDeactivation())
                {
                    CreateFeedback("S7F_ERR_DEACT_SAFETYMODE_NOTCONFIRMED");
                    return SafetyModeState.Unknown;
                }

                if (!m_DeactivationService.TryDeactivate())
                {
                    CreateFeedback("S7F_ERR_DEACT_SAFETYMODE_UNKNOWN");
                    return SafetyModeState.Unknown;
                }

                NotifySafetyModeDeactivated();
                return SafetyModeState.SafetyModeActive_DCActive;
            }
            finally
            {
                // Runs on every return path, including the early ones, so temporary connections
                // opened by the checks are closed.
                CloseTemporaryOnlineConnections();
            }
        }

        /// <summary>
        /// No deactivation timer is provided here: a restart always reports false, and the timeout
        /// query reports -1 with false.
        /// </summary>
        public override bool RestartDeactivatedSafetyModeTimer()
        {
            return false;
        }

        public override bool TryGetDeactivatedSafetyModeTimeout(out int remainingTimeMs)
        {
            remainingTimeMs = -1;
            return false;
        }

        public override void SetSafetyModeCanBeDisabled(ICoreObject controller, bool value)
        {
            // Passing create as true makes GetProgramSetting create the program settings object
            // when it is absent; the value is dropped only when the controller has no failsafe
            // info.
            IFailsafeProgramSettings programSettings = GetProgramSetting(controller, true);

            if (programSettings != null)
            {
                programSettings.SafetyModeCanBeDisabled = value;
            }
        }

        protected override bool GetSafetyModeCanBeDisabled()
        {
            // A connected online service decides from the CPU's global DB; otherwise, including
            // when the connection is null, the offline controller's program settings decide.
            if (m_FailsafeOnlineService?.Connection != null &&
                m_FailsafeOnlineService.Connection.State == OamConnectionState.Connected)
            {
                return IsDeactivationAllowedOnline();
            }
            return IsDeactivationAllowedOffline();
        }

        private bool IsDeactivationAllowedOnline()
        {
            // A temporary connection always yields false, whatever the global DB says.
            if (m_FailsafeOnlineService.HasTemporaryConnection())
            {
                return false;
            }

            IFOnlineGlobDb globDb = TryGetFOnlineGlobDb();
            // A missing global DB, for example on a closed connection, means deactivation is not
            // allowed.
            return globDb?.IsDeactivationAllowed ?? false;
        }

        private bool IsDeactivationAllowedOffline()
        {
            // Yields false when no IFCpu can be created for the offline controller target.
            return FailsafeObjectFactory.TryCreate(m_FailsafeOnlineService.OfflineControllerTarget, out IFCpu fCpu) && fCpu.FProgramSettings.SafetyModeCanBeDisabled;
        }

        private IFailsafeProgramSettings GetProgramSetting(ICoreObject controllerTarget, bool create)
        {
            var failsafeInfoCore = GetFailsafeInfoCore(controllerTarget);
            if (failsafeInfoCore == null)
            {
                return null;
            }

            ICoreObject programSettingsCoreObject = failsafeInfoCore.GetLinkedObject(FailsafeInfo.FailsafeInfoToFailsafeProgramSettings);

            // The settings object is created only when create is true; with false, a missing link
            // yields null.
            if (programSettingsCoreObject == null && create)
            {
                programSettingsCoreObject = FailsafeProgramSettings.CreateInstance(failsafeInfoCore.Context,
                                                                                   failsafeInfoCore);
            }

            return programSettingsCoreObject?.GetAttributeSet<IFailsafeProgramSettings>();
        }

        private ICoreObject GetFailsafeInfoCore(ICoreObject controllerTarget)
        {
            return controllerTarget == null ? null : BusinessLogicHelper.GetFailsafeInfoCore(controllerTarget, FailsafeObjectFactory);
        }

        /// <summary>
        /// Walks all control IDBs, returns the largest clamped diff and records each named IDB's
        /// max TimSfc. The first entry per name wins, so a duplicate name keeps the earlier value.
        /// Once m_IsThreadAbort is set, the remaining IDBs are skipped and the current maxDiff is
        /// returned. With clamped diffs 120 and 80 the result is 120; when no IDB yields five
        /// operands it is 0.
        /// </summary>
        protected override long DetermineMaxDiffAndStoreMaxTimSfc(
          IEnumerable<IFOnlineCtrl1Idb> ctrl1Idbs,
          Dictionary<string, long> maxTimSfcOfRtg)
        {
            long maxDiff = 0;
            foreach (IFOnlineCtrl1Idb ctrl1Idb in ctrl1Idbs)
            {
                if (!m_IsThreadAbort)
                {
                    const int neededParameter = 5;
                    System.Collections.Generic.IList<object> operands4ProgramValidation = ctrl1Idb.ReadOperands4ProgramValidation();
                    // An operand list that is not exactly five long is ignored, leaving maxDiff
                    // and the dictionary unchanged for that IDB.
                    if (operands4ProgramValidation != null && operands4ProgramValidation.Count == neededParameter)
                    {
                        // Operands 2, 3 and 4 are read as uint and widened to long, so a missing
                        // or non-uint entry counts as 0 rather than throwing. Example: operands
                        // {.., .., 40, 0, 120} give maxTimSfc = 40, diff = 0 and diffLimit = 120.
                        long maxTimSfc = (long)(operands4ProgramValidation[2] as uint?).GetValueOrDefault();
                        long diff = (long)(operands4ProgramValidation[3] as uint?).GetValueOrDefault();
                        long diffLimit = (long)(operands4ProgramValidation[4] as uint?).GetValueOrDefault();
                        // A zero value in operand 3 falls back to the limit in operand 4, and the
                        // next check caps it there. With the example above diff becomes 120, and
                        // an operand 3 of 300 would also be capped to 120.
                        if (diff <= 0L)
                        {
                            diff = diffLimit;
                        }

                        if (diff > diffLimit)
                        {
                            diff = diffLimit;
                        }

                        if (diff > maxDiff)
                        {
                            maxDiff = diff;
                        }

                        string name = ctrl1Idb.Name;
                        // An IDB without a name is not stored, but its diff still counts toward
                        // maxDiff.
                        if (!string.IsNullOrEmpty(name) && !maxTimSfcOfRtg.ContainsKey(name))
                        {
                            maxTimSfcOfRtg.Add(name, maxTimSfc);
                        }
                    }
                }
            }

            return maxDiff;
        }

        #region Invoking STA to avoid rcf callbacks

        /// <summary>
        /// Runs the delegate through m_Synchronizer. A TargetInvocationException wrapping
        /// FOnlineConnectionException, or an InvalidOperationException, calls AbortThread and
        /// yields null. Other TargetInvocationExceptions are caught and also yield null, and any
        /// other exception propagates.
        /// </summary>
        protected override object TrySyncInvokeWithValue(Delegate method, object[] args)
        {
            if (method == null)
            {
                throw new ArgumentNullException(nameof(method));
            }

            try
            {
                return m_Synchronizer.Invoke(method, args);
            }
            catch (TargetInvocationException ex)
            {
                if (ex.InnerException is FOnlineConnectionException)
                {
                    AbortThread();
                }
            }
            catch (InvalidOperationException)
            {
                AbortThread();
            }

            return null;
        }

        private List<IFOnlineCtrl1Idb> FindAllCtrl1IdbsSynchronized()
        {
            List<IFOnlineCtrl1Idb> result = null;
            try
            {
                // When called off the synchronizer's thread the search is marshalled to it;
                // otherwise it runs directly.
                if (m_Synchronizer.InvokeRequired)
                {
                    result = InvokeFindAllCtrl1IdbsSynchronously();
                }
                else
                {
                    result = m_FailsafeOnlineService.FindAllCtrl1Idbs(AttributesFilter.TestOperands);
                }
            }
            catch (S7OamConnectionException)
            {
            }
            // Null here means the search failed with S7OamConnectionException, and
            // DetermineSafetyModeWithOnlineData treats that the same as having no IDBs.
            return result;
        }

        /// <summary>
        /// The same search, run on the synchronizer's thread.
        /// </summary>
        private List<IFOnlineCtrl1Idb> InvokeFindAllCtrl1IdbsSynchronously()
        {
            // Blocks until the synchronizer has run the search with the TestOperands filter, then
            // casts the object result back to the list.
            return (List<IFOnlineCtrl1Idb>)m_Synchronizer.Invoke(new Func<AttributesFilter, List<IFOnlineCtrl1Idb>>(m_FailsafeOnlineService.FindAllCtrl1Idbs), new object[] { AttributesFilter.TestOperands });
        }
        #endregion

        /// <summary>
        /// Compiles the BOOL value 1 or 0 through F_ParamHelper and compares the lower 16 bits of
        /// the 4-byte compiled value with valuec. A non-zero helper result makes the pair
        /// inconsistent.
        /// </summary>
        private bool IsConsistent(int valuec, bool value)
        {
            uint dwValue = 0;
            if (value)
            {
                dwValue = 1;
            }
            uint compiledValue4B, compiledValue6B;
            var result = F_ParamHelper.GetCompiledValues(TypeClass.BOOL, dwValue, out compiledValue4B, out compiledValue6B);
            return result == 0 && GetLowByte(compiledValue4B) == valuec;
        }

        private int GetLowByte(uint value)
        {
            return ((int)value) & 0xFFFF;
        }

        /// <summary>
        /// Writes TestModeFirstSetting to the global DB and reports success only if the test mode
        /// read back equals it; a missing global DB gives false.
        /// </summary>
        private bool TryToSetupDeactivation()
        {
            #region try to set up deactivation

            IFOnlineGlobDb fOnlineGlobDb = TryGetFOnlineGlobDb();
            if (fOnlineGlobDb != null)
            {
                fOnlineGlobDb.WriteValueInTestMode(TestModeFirstSetting);

                System.Collections.Generic.IList<object> parameter = fOnlineGlobDb.ReadOperands4DeactivateSafetyMode();
                // parameter[0] is the current test mode and parameter[1] the number of the control
                // DB whose cycle time bounds the wait.
                int testmode = (int)parameter[0];
                int ctrl1DbNumber = (int)parameter[1];
                long cycleTimeForSleep = GetMaxCycleTime(ctrl1DbNumber);

                int maxWaitTimeMs;
                bool resultTimeout = TryGetMaxTimeOut(out maxWaitTimeMs);
                // Waits one cycle before rereading only when a maximum timeout exists and exceeds
                // the cycle time; otherwise the first read is final. Example: a 250 ms cycle
                // against a 1000 ms timeout sleeps 250 ms, while a 1500 ms cycle does not wait.
                if (resultTimeout && cycleTimeForSleep < maxWaitTimeMs)
                {
                    if (testmode != TestModeFirstSetting)
                    {
                        Thread.Sleep((int)cycleTimeForSleep);
                        testmode = fOnlineGlobDb.QTestmode; // db is outdata so last setting outdated
                    }
                }

                // First Setting is set until cycle - after that FProgram sets it back to zero
                if (testmode == TestModeFirstSetting)
                {
                    return true;
                }
            }

            #endregion try to set up deactivation

            return false;
        }

        /// <summary>
        /// Takes FDiff, capped at MaximumCyclicTime, with 250 as the fallback when FDiff is zero or
        /// negative; Thread.Sleep uses the result as milliseconds. An unreadable control DB gives
        /// 0. Example: FDiff 400 with a maximum of 300 gives 300, and FDiff 0 gives 250.
        /// </summary>
        private long GetMaxCycleTime(int ctrl1DbNumber)
        {
            IFOnlineCtrl1Idb ctrl1Idb = TryGetFOnlineCtrl1Idb(ctrl1DbNumber);
            if (ctrl1Idb != null)
            {
                long cycleTime = (int)ctrl1Idb.FDiff;

                if (cycleTime > (int)ctrl1Idb.MaximumCyclicTime)
                {
                    cycleTime = (int)ctrl1Idb.MaximumCyclicTime;
                }
                else if (cycleTime <= 0)
                {
                    cycleTime = 250;
                }

                return cycleTime;
            }

            return 0;
        }

        private IFOnlineCtrl1Idb TryGetFOnlineCtrl1Idb(int ctrl1DbNumber)
        {
            try
            {
                return m_FailsafeOnlineService.GetFOnlineCtrl1Idb(ctrl1DbNumber, AttributesFilter.TestOperands);
            }
            catch (S7OamConnectionException)
            {
                // do nothing, catch here since we search ctrl1Idb per number
                return null;
            }
        }

        private bool DoConfirmationOfDeactivation()
        {
            bool confirmed = false;
            IFOnlineGlobDb fOnlineGlobDb = TryGetFOnlineGlobDb();
            // Without a global DB or a password dialog, the deactivation counts as not confirmed.
            if (fOnlineGlobDb != null && FailsafePasswordDialog != null)
            {
                // The CPU's signature is shown to the user as text in the confirmation dialog.
                String sig = ConvertSignatureToString(fOnlineGlobDb.Signature);

                confirmed = FailsafePasswordDialog.OpenDisableSafetyModeConfirmationDialog(sig, OfflineCpu);
            }
            return confirmed;
        }

        private string ConvertSignatureToString(object signature)
        {
            var converter = new SignatureConverter();
            return converter.ConvertToString(signature);
        }

        protected override void OnDispose()
        {
            UnregisterSpecifiOnlineEvents();
        }

        /// <summary>
        /// The check passes when the runtime group's stored max TimSfc is at least the newly read
        /// one, so equal values pass.
        /// </summary>
        protected override bool CompareMaxTims(long maxTimSfcOfRtg, long maxTimSfc)
        {
            return maxTimSfcOfRtg >= maxTimSfc;
        }

        private bool DoesOnlineGlobDbExists()
        {
            return TryGetFOnlineGlobDb() != null;
        }

        private SafetyModeDeterminationData DetermineSafetyModeWithOnlineData(SafetyModeDeterminationData safetyModeDeterminationData)
        {
            // Requests the global DB without the cache, so the determination reads the CPU's
            // current data.
            IFOnlineGlobDb fOnlineGlobDb = TryGetFOnlineGlobDb(false);
            if (fOnlineGlobDb == null)
            {
                // No global DB, and likewise no control IDBs, means the safety program is taken as
                // inactive.
                safetyModeDeterminationData.SafetyModeState = SafetyModeState.SafetyModeInactive;
                return safetyModeDeterminationData;
            }

            safetyModeDeterminationData.Ctrl1Idbs = FindAllCtrl1IdbsSynchronized();

            if (AreCtrl1IdbsAbsent(safetyModeDeterminationData.Ctrl1Idbs))
            {
                safetyModeDeterminationData.SafetyModeState = SafetyModeState.SafetyModeInactive;
                return safetyModeDeterminationData;
            }

            System.Collections.Generic.IList<object> testmodeOperands = fOnlineGlobDb.ReadOperands4TestMode();

            // An active test mode settles the state as SafetyModeActive_DCActive without checking
            // whether the F-program runs.
            if (IsTestModeActive(testmodeOperands))
            {
                safetyModeDeterminationData.SafetyModeState = SafetyModeState.SafetyModeActive_DCActive;
                return safetyModeDeterminationData;
            }

            if (!m_IsThreadAbort)
            {
                safetyModeDeterminationData = CheckFProgramRunning(safetyModeDeterminationData);
            }

            return safetyModeDeterminationData;
        }

        /// <summary>
        /// Try Get FOnlineGlobDb; Connection or temporary connection is closed
        /// </summary>
        /// <returns>will return <c>null</c> if the connection is closed</returns>
        private IFOnlineGlobDb TryGetFOnlineGlobDb(bool useCacheIfPossible = true)
        {
            try
            {
                return m_FailsafeOnlineService.GetFOnlineGlobDb(useCacheIfPossible);
            }
            catch (FOnlineConnectionException)
            {
                // Connection or temporary connection is closed, return null
                return null;
            }
        }

        private bool AreCtrl1IdbsAbsent(List<IFOnlineCtrl1Idb> ctrl1Idbs)
        {
            return ctrl1Idbs == null
                || ctrl1Idbs.Count == 0;
        }

        /// <summary>
        /// determine testmodeActive 
        /// </summary>
        private bool IsTestModeActive(System.Collections.Generic.IList<object> testmodeOperands)
        {
            if (testmodeOperands != null && testmodeOperands.Count == 2)
            {
                // A first operand that is not a byte counts as active, and a byte counts as active
                // when it is non-zero. The second operand defaults to 0 when it is not an int.
                bool testmodeActive = !(testmodeOperands[0] is byte) || (byte)testmodeOperands[0] != 0;
                int testmodeParameterValue = (testmodeOperands[1] as int?) ?? 0;

                // Both conditions are needed: an active flag whose compiled value does not match
                // the parameter is treated as not active.
                return IsConsistent(testmodeParameterValue, testmodeActive) && testmodeActive;
            }

            return false;
        }

        private SafetyModeDeterminationData CheckFProgramRunning(SafetyModeDeterminationData safetyModeDeterminationData)
        {
            // The dictionary is replaced on each call, so values from an earlier determination are
            // discarded.
            safetyModeDeterminationData.MaxTimSfcOfRtg = new Dictionary<string, long>();

            if (!m_IsThreadAbort)
            {
                long maxDiff = DetermineMaxDiffAndStoreMaxTimSfc(safetyModeDeterminationData.Ctrl1Idbs, safetyModeDeterminationData.MaxTimSfcOfRtg);

                int maxWaitTimeMs;
                bool resultTimeout = TryGetMaxTimeOut(out maxWaitTimeMs);
                // A post-determination is prepared only for a positive maxDiff no greater than the
                // maximum timeout. For example, a maxDiff of 120 with a 1000 ms timeout prepares
                // it, while a maxDiff of 0 or a failed timeout query does not.
                if (maxDiff > 0
                    && resultTimeout
                    && maxDiff <= maxWaitTimeMs)
                {
                    safetyModeDeterminationData.PreparePost(maxDiff);
                }
            }
            return safetyModeDeterminationData;
        }


        #endregion methods
    }
}
