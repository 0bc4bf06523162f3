/*
 * Compares the overall signature read from the connected F-CPU with one calculated offline for the
 * same CPU, and marks the state online-inconsistent when the read fails, returns zero or differs
 * from the offline value. The online read runs first, and its temporary connections are closed
 * whether or not it throws. A matching signature sets nothing, so the state stays as it was.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Exceptions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Events;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.ConsistencyCheck
{
    /// <summary>
    /// Class for ensuring online consistency in a classic F-PLC when the F-CPU is connected.
    /// </summary>
    internal class OnlineClassicCheck : OnlineCheck
    {
        public OnlineClassicCheck(ICpuBase cpu, IFailsafeOnlineService onlineService, IFailsafeSignatureService signatureService) 
            : base(cpu, onlineService, signatureService)
        {

        }

        /// <summary>
        /// Checks the Fcc/signature and cyclic run-time consistency
        /// </summary>
        protected override void CheckForInconsistency(bool useCachingIfPossible = true)
        {
            // Starting at 0 lets a caught FOnlineConnectionException fall through to the zero
            // check below, so a lost connection is reported as inconsistent instead of thrown.
            uint onlineOverallSignature = 0;
            try
            {
                onlineOverallSignature = m_FailsafeOnlineService.GetOverallSignature(useCachingIfPossible);
            }
            catch (FOnlineConnectionException)
            {
                //Do nothing. The signature stays 0.
            }
            finally
            {
                m_FailsafeOnlineService.CloseTemporaryConnections();
            }

            if (onlineOverallSignature == 0)
            {
                ConsistencyStateInternal = FailsafeConsistencyState.OnlineInconsistent;
                return; //nothing else to do
            }

            // Reached only with a nonzero online signature, so no offline calculation is done when
            // the read failed.
            uint offlineOverallSignature =
                m_FailsafeSignatureService.CalculateOverallSignature(m_OnlineCpu, useCachingIfPossible);
            if(onlineOverallSignature != offlineOverallSignature)
            {
                ConsistencyStateInternal = FailsafeConsistencyState.OnlineInconsistent;
            }
        }
    }
}
