/*
 * Compares the F-CC configuration read from the connected F-CPU with the actual value calculated
 * offline, setting the state online-inconsistent on a zero or differing online value.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.ConsistencyCheck
{
    /// <summary>
    /// Class for ensuring online consistency in a Plus F-PLC when the F-CPU is connected.
    /// </summary>
    internal class OnlinePlusCheck : OnlineCheck
    {
        public OnlinePlusCheck(ICpuBase cpu, IFailsafeOnlineService onlineService, IFailsafeSignatureService signatureService)
            : base(cpu, onlineService, signatureService)
        {

        }

        protected override void CheckForInconsistency(bool useCachingIfPossible = true)
        {
            uint onlineFccConfig;
            // No exception is caught here, unlike the classic check: a failed read reaches the
            // caller, while the finally block still closes temporary connections.
            try
            {
                onlineFccConfig = m_FailsafeOnlineService.GetFccConfig(useCachingIfPossible);
            }
            finally
            {
                m_FailsafeOnlineService.CloseTemporaryConnections();
            }


            // A zero configuration counts as inconsistent and skips the offline calculation.
            if (onlineFccConfig == 0)
            {
                ConsistencyStateInternal = FailsafeConsistencyState.OnlineInconsistent;
                return; //nothing else to do
            }

            uint offlineFcceConfig =
                m_FailsafeSignatureService.CalculateFccActual(m_OnlineCpu, useCachingIfPossible);
            if (onlineFccConfig != offlineFcceConfig)
            {
                ConsistencyStateInternal = FailsafeConsistencyState.OnlineInconsistent;
            }
        }
    }
}
