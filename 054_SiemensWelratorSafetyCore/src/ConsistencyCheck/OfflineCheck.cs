/*
 * Template for checks on offline F-CPUs. The state starts as Unknown. If the program uses any
 * F-blocks, the password check sets it first, and the program check may then override it: an
 * uncompiled program becomes Outdated, otherwise the subclass signature check runs.
 * AdditionalChecks always runs last and may override any state set before it.
 */
using System.Linq;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.ConsistencyCheck
{
    internal abstract class OfflineCheck : CheckBase
    {
        #region public methods

        protected OfflineCheck(ICpuBase cpu, IFailsafeSignatureService signatureService)
            : base(signatureService)
        {
            // Only an IFCpu is accepted; a null cpu also fails this test and throws
            // ArgumentException.
            if (!(cpu is IFCpu))
                throw new System.ArgumentException("no offline cpu");

            m_OfflineCpu = (IFCpu) cpu;
        }

        protected IFCpu FCpu => m_OfflineCpu;

        #endregion

        #region CheckBase implementation

        protected override void CalculateInternalConsistencyState(bool useCachingIfPossible = true)
        {
            // Reset on every call, so with no used F-blocks the state stays Unknown unless
            // AdditionalChecks sets it.
            ConsistencyStateInternal = FailsafeConsistencyState.Unknown;

            if (m_OfflineCpu.FailsafeProgram.UsedFBlocks.Any())
            {
                // Order matters: CheckPassword sets a baseline that CheckProgram may overwrite.
                CheckPassword();
                CheckProgram(useCachingIfPossible);
            }

            AdditionalChecks();
        }

        #endregion

        #region template methods

        protected abstract void AdditionalChecks();

        protected abstract void CheckSignature(bool useCachingIfPossible = true);

        #endregion

        #region private methods

        private void CheckPassword()
        {
            // Without a password the state becomes PasswordOutdated, which CheckBase still counts
            // as consistent.
            ConsistencyStateInternal = FailsafeConsistencyState.Consistent;

            if (!m_OfflineCpu.FailsafeProgram.HasPassword)
            {
                ConsistencyStateInternal = FailsafeConsistencyState.PasswordOutdated;
            }
        }

        private void CheckProgram(bool useCachingIfPossible = true)
        {
            if (!m_OfflineCpu.FailsafeProgram.Compiled)
            {
                ConsistencyStateInternal = FailsafeConsistencyState.Outdated;
                return;
            }

            CheckSignature(useCachingIfPossible);
        }

        #endregion

        #region private fields

        private readonly IFCpu m_OfflineCpu;

        #endregion
    }
}
