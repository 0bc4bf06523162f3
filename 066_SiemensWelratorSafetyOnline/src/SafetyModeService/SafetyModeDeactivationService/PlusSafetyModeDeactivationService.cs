/*
 * Deactivates the safety mode by driving every safety-mode support block through a request and
 * acknowledge handshake, then waiting until each control block reports TestMode. Each support
 * block gets the disable command and is polled until its Q output goes high. It then receives the
 * acknowledgement id looked up by its block number. All polling goes through WaitForFlag, which
 * gives each flag about 30 seconds. Deactivation is offered only when control blocks with
 * safety-mode block numbers exist and the program info says safety mode can be disabled.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Exceptions;
using Siemens.Welrator.Safety.Interface.Exceptions.OAM;
using Siemens.Welrator.Safety.Interface.Exceptions.OMS;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow.Objects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Siemens.Welrator.Safety.Online.SafetyModeService.SafetyModeDeactivationService
{
    /// <summary>
    /// TIA Safety Mode deactivation service.
    /// </summary>
    class PlusSafetyModeDeactivationService : BaseSafetyModeDeactivationService
    {
        /// <inheritdoc/>
        public PlusSafetyModeDeactivationService(IFailsafeOnlineService failsafeOnlineService, IFailsafeObjectFactory failsafeObjectFactory)
            : base(failsafeOnlineService, failsafeObjectFactory) { }

        /// <inheritdoc/>        
        public override bool TryDeactivate()
        {
            // Short-circuits: if the control blocks cannot be read, no support block is written.
            return TryToRetrieveCtrl1Idbs(out var ctrl1Idbs) && DeactivateSafetyMode(ctrl1Idbs);
        }

        /// <inheritdoc/>        
        protected override bool CanDeactivateWithConnection()
        {
            if(!AreDeactivationOperandsAccessible())
            {
                return false;
            }
            return CanSafetyModeBeDisabled();
        }

        private bool TryToRetrieveCtrl1Idbs(out IEnumerable<IFOnlineCtrl1Idb> ctrl1Idbs)
        {
            ctrl1Idbs = null;
            try
            {
                ctrl1Idbs = m_FailsafeOnlineService.FindAllCtrl1Idbs(AttributesFilter.RuntimeData);
            }
            catch (FOnlineConnectionException) { }

            return ctrl1Idbs != null;
        }

        private bool DeactivateSafetyMode(IEnumerable<IFOnlineCtrl1Idb> ctrl1Idbs)
        {
            bool result = true;

            // Once one step fails, && skips the remaining calls, so later blocks are neither
            // written nor waited on, and false is returned.
            foreach (var safetyModeSupportBlock in m_FailsafeOnlineService.FindAllSafetyModeBlockIdbs())
            {
                result = result && DeactivateSafetyModeForRtg(safetyModeSupportBlock);
            }

            // Control blocks are checked only after the support-block loop has finished, so
            // TestMode is awaited after the handshakes.
            foreach (var ctrl1Idb in ctrl1Idbs)
            {
                result = result && CheckSafetyModeOnControl1Idb(ctrl1Idb);
            }

            return result;
        }

        private bool DeactivateSafetyModeForRtg(ISafetyModeSupportBlock safetyModeSupportBlock)
        {
            // The order matters: send the request, wait for the block's Q output, then answer with
            // the ack id; any failed step aborts with false.
            if (!TryWriteInput(safetyModeSupportBlock, (uint)SafetyModeUserActivationDBInput.DisableSafetyMode))
            {
                return false;
            }

            if (!WaitForFlag(() => safetyModeSupportBlock.QOutput))
            {
                return false;
            }

            if (!TryGetAckId(safetyModeSupportBlock, out var ackId))
            {
                return false;
            }

            // The acknowledgement is the ack id itself, written to the same input as the disable
            // command.
            if (!TryWriteInput(safetyModeSupportBlock, ackId))
            {
                return false;
            }

            return true;
        }

        private bool TryGetAckId(ISafetyModeSupportBlock safetyModeSupportBlock, out uint ackId)
        {
            ackId = 0;
            // Matches the block's number against each info's instance DB number, and the first
            // match wins. A missing list or no match leaves ackId at 0 and returns false.
            if (m_FailsafeOnlineService.TryGetSafetyModeBlockInfos(out IList<ISafetyModeBlockInfo> safetyModeBlocksInfos))
            {
                ISafetyModeBlockInfo blockInfo = safetyModeBlocksInfos.FirstOrDefault(info => safetyModeSupportBlock.Number == info.IDbNumber);

                if (blockInfo != null)
                {
                    ackId = blockInfo.AckId;
                    return true;
                }
            }

            return false;
        }

        private bool TryWriteInput(ISafetyModeSupportBlock safetyModeSupportBlock, uint value)
        {
            // Only connection failures become false; other exceptions propagate to the caller.
            try
            {
                safetyModeSupportBlock.WriteSafetyModeBlockInInput(value);
                return true;
            }
            catch (FOnlineConnectionException) { }
            return false;
        }

        private bool CheckSafetyModeOnControl1Idb(IFOnlineCtrl1Idb fOnlineCtrl1Idb)
        {
            //wait until TestMode flag is set
            return WaitForFlag(() => fOnlineCtrl1Idb.TestMode);
        }

        private bool AreDeactivationOperandsAccessible()
        {
            // An OMS access failure counts as not accessible; other exceptions propagate.
            try
            {
                // The filter asks only for safety-mode block DB numbers; no control blocks means
                // there is nothing to deactivate.
                if(0 == m_FailsafeOnlineService.FindAllCtrl1Idbs(AttributesFilter.SafetyModeBlockDbNumbers).Count)
                {
                    return false;
                }
            }
            catch(FOnlineOmsAccessException)
            {
                return false;
            }

            return true;
        }

        private bool CanSafetyModeBeDisabled()
        {
            // Both conditions are needed: the program info must be obtainable, and its
            // SafetyModeCanBeDisabled must be true.
            return m_FailsafeOnlineService.TryGetFailsafeProgramInfo(out IFailsafeProgramInfo failsafeProgramInfo, true)
                && failsafeProgramInfo.SafetyModeCanBeDisabled;
        }

        private bool WaitForFlag(Func<bool> flag)
        {
            int repeats = 0;
            // Polls at most 300 times at 100 ms, about 30 seconds. The final read lets a flag set
            // during the last sleep still count.
            while (!flag() && repeats < 300)
            {
                repeats++;
                Thread.Sleep(100); //wait to allow access
            }

            return flag();
        }
    }
}
