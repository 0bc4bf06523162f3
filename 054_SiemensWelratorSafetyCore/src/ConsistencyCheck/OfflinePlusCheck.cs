using System.Linq;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.ConsistencyCheck
{
    internal class OfflinePlusCheck : OfflineCheck
    {
        public OfflinePlusCheck(ICpuBase cpu, IFailsafeSignatureService signatureService) : base(cpu, signatureService)
        {

        }

        protected override void AdditionalChecks()
        {
            //No additional checks for Plus F-PLC:
            //UDT checks are not necessary, because changing a UDT in a Plus F-PLC results in a modified F-Program signature,
            // that is also used for a consistency check between offline F-Program and F-RT.
        }

        protected override void CheckSignature(bool useCachingIfPossible = true)
        {
            // A know-how-protected block that is stored inconsistently decides the state on its
            // own, so no overall signature is calculated in that case.
            if(AnyLockedUserKhpBlockIsStoredInconsistent())
            {
                ConsistencyStateInternal = FailsafeConsistencyState.OfflineInconsistent;
                return;
            }

            uint overallSignature = m_FailsafeSignatureService.CalculateOverallSignature(FCpu, useCachingIfPossible);
            // The program signature and the hardware configuration checksum must both match.
            // Unlike the classic check, a mismatch is always reported as inconsistent, never as
            // not downloaded.
            if (overallSignature != FCpu.FailsafeProgram.OverallSignature ||
                FCpu.HWCCActual != FCpu.HWCCExpected)
            {
                ConsistencyStateInternal = FailsafeConsistencyState.OfflineInconsistent;
            }
        }

        private bool AnyLockedUserKhpBlockIsStoredInconsistent()
        {
            // Only extension blocks that are IFPlainSourceBlock are considered. Other block types
            // are ignored.
            return FCpu.FailsafeProgram.GetAllFExtensionBlocks().OfType<IFPlainSourceBlock>()
                .Any(t => t.IsPlainCodeBlockUserKnowHowProtected && !t.IsUserKnowProtectedStoredConsistent);
        }
    }
}
