using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.ConsistencyCheck
{
    /// <summary>
    /// Check of an F-CPU compiled for original and fast commissioning: the offline Plus checks run as usual, but a
    /// program they find consistent is reported inconsistent, as its fast-commissioning compile is not the accepted
    /// safety program (the consistency converter shows that state as "fast commissioning active").
    /// </summary>
    internal class FastCommissioningCheck : OfflinePlusCheck
    {
        public FastCommissioningCheck(ICpuBase cpu, IFailsafeSignatureService signatureService) : base(cpu, signatureService)
        {
        }

        protected override void AdditionalChecks()
        {
            if (AssessConsistencyState())
            {
                ConsistencyStateInternal = FailsafeConsistencyState.Inconsistent;
            }
        }
    }
}
