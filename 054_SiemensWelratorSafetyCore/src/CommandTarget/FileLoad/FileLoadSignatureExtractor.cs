/*
 * Reads two signatures of an F-CPU's failsafe program, but only when the program is compiled and
 * the cached consistency check reports it as consistent. The signature service computes the FCC
 * configuration value from the CPU and its HWCCExpected value. The collective signature is read
 * from FailsafeProgram.OverallSignature.
 */
namespace Siemens.Welrator.Safety.Core.CommandTarget.FileLoad
{
    using Siemens.Welrator.Safety.Interface.ConsistencyCheckService;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.SignatureService;

    internal class FileLoadSignatureExtractor : IFileLoadSignatureExtractor
    {
        private readonly IConsistencyCheckService m_ConsistencyCheckService;
        private readonly IFailsafeSignatureService m_FailsafeSignatureService;

        internal FileLoadSignatureExtractor(IFailsafeSignatureService failsafeSignatureService, IConsistencyCheckService consistencyCheckService)
        {
            m_FailsafeSignatureService = failsafeSignatureService;
            m_ConsistencyCheckService = consistencyCheckService;
        }

        public bool TryGetFccConfigSoftware(IFCpu fCpu, out uint fccConfigSoftware)
        {
            // Set before the check, so a false result always comes with 0.
            fccConfigSoftware = 0u;
            if (IsSignatureAvailable(fCpu))
            {
                fccConfigSoftware = m_FailsafeSignatureService.CalculateFccConfigSoftware(fCpu, fCpu.HWCCExpected);
                return true;
            }

            return false;
        }

        public bool TryGetCollectiveFSignature(IFCpu fCpu, out uint collectiveFSignature)
        {
            collectiveFSignature = 0u;
            if (IsSignatureAvailable(fCpu))
            {
                collectiveFSignature = fCpu.FailsafeProgram.OverallSignature;
                return true;
            }

            return false;
        }

        private bool IsSignatureAvailable(IFCpu fCpu)
        {
            // Compiled is tested first, so the consistency service is never asked about an
            // uncompiled program.
            return fCpu.FailsafeProgram.Compiled && m_ConsistencyCheckService.GetIsConsistentCached(fCpu);
        }
    }
}
