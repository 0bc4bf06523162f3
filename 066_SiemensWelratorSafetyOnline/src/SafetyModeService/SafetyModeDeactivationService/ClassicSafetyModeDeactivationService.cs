/*
 * Deactivates the safety mode through the global DB. It writes a fixed value into the test-mode
 * input, then checks the TestMode flag at once and again after waiting twice the FDiff time of the
 * fastest control block. If the flag never appears, it writes zero back. Deactivation is offered
 * only when the global DB can be read and reports that deactivation is allowed.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Exceptions;
using Siemens.Welrator.Safety.Interface.Exceptions.OAM;
using Siemens.Welrator.Safety.Interface.FOM;
using System.Threading;

namespace Siemens.Welrator.Safety.Online.SafetyModeService.SafetyModeDeactivationService
{
    /// <summary>
    /// TRUE RTT Safety Mode deactivation service.
    /// </summary>
    class ClassicSafetyModeDeactivationService : BaseSafetyModeDeactivationService
    {
        /// <summary>
        /// Value written to request test mode; TestModeResetValue withdraws the request when the
        /// flag does not appear.
        /// </summary>
        const int TestModeSecondSetting = 0x55AA;
        const int TestModeResetValue = 0;
        /// <summary>
        /// Fallback wait basis in milliseconds, used when the control block reports an FDiff of
        /// zero or less.
        /// </summary>
        const int DefaultInitialCycleTime = 250;

        public ClassicSafetyModeDeactivationService(IFailsafeOnlineService failsafeOnlineService, IFailsafeObjectFactory failsafeObjectFactory)
            : base(failsafeOnlineService, failsafeObjectFactory)
        {
        }

        /// <inheritdoc/>        
        public override bool TryDeactivate()
        {
            if (TryGetOnlineGlobDb(out IFOnlineGlobDb globDb))
            {
                // Read before the write so the wait time is known; if the control block cannot be
                // read, this stays 0 and the later sleep returns at once.
                long sleepTimeMs = GetControlBlockFDiff(globDb.FastestCtrl1Idb);

                // Set #TestMode_1 = #TestMode_2
                globDb.WriteValueInTestMode(TestModeSecondSetting);

                if (globDb.TestMode)
                {
                    return true;
                }

                // wait 2 * FDiff
                Thread.Sleep((int)sleepTimeMs * 2);

                // Second check after the wait; for example, an FDiff of 120 ms gives a 240 ms
                // sleep before this read.
                if (globDb.TestMode)
                {
                    return true;
                }
            }

            // Reached when the global DB could not be read (globDb is null, so the reset does
            // nothing) or when the flag stayed clear after both checks.
            ResetTestMode(globDb);

            return false;
        }

        /// <inheritdoc/>        
        protected override bool CanDeactivateWithConnection()
        {
            return TryGetOnlineGlobDb(out IFOnlineGlobDb globDb) && globDb.IsDeactivationAllowed;
        }

        private bool TryGetOnlineGlobDb(out IFOnlineGlobDb globDb)
        {
            globDb = null;

            // Only connection failures are swallowed and reported as false; any other exception
            // reaches the caller.
            try
            {
                globDb = m_FailsafeOnlineService.GetFOnlineGlobDb(true);
            }
            catch (FOnlineConnectionException) { }

            return globDb != null;
        }

        private bool TryGetOnlineCtrl1Idb(int ctrl1DbNumber, out IFOnlineCtrl1Idb ctrl1Idb)
        {
            ctrl1Idb = null;

            // Only OAM connection failures become false here; other exceptions propagate to
            // TryDeactivate.
            try
            {
                ctrl1Idb = m_FailsafeOnlineService.GetFOnlineCtrl1Idb(ctrl1DbNumber, AttributesFilter.RuntimeData);
            }
            catch (S7OamConnectionException) { }

            return ctrl1Idb != null;
        }

        private long GetControlBlockFDiff(int ctrl1DbNumber)
        {
            long result = 0;

            // If the block cannot be read, result stays 0.
            if (TryGetOnlineCtrl1Idb(ctrl1DbNumber, out IFOnlineCtrl1Idb ctrl1Idb))
            {
                result = (int)ctrl1Idb.FDiff;

                // Clamp to the maximum cycle time; for example, FDiff 400 with a maximum of 300
                // gives 300, so TryDeactivate waits 600 ms.
                if (result > (int)ctrl1Idb.MaximumCyclicTime)
                {
                    result = (int)ctrl1Idb.MaximumCyclicTime;
                }
                else if (result <= 0)
                {
                    result = DefaultInitialCycleTime;
                }
            }

            return result;
        }

        private void ResetTestMode(IFOnlineGlobDb globDb)
        {
            if (globDb != null)
            {
                globDb.WriteValueInTestMode(TestModeResetValue);
            }
        }
    }
}
