/*
 * Abstract base for consistency checks. Each public query first has the subclass recompute
 * ConsistencyStateInternal through CalculateInternalConsistencyState, then either returns that
 * state or maps it to a boolean through AssessConsistencyState. Subclasses write the state and the
 * base only reads it, so every override of CalculateInternalConsistencyState must leave a state
 * set.
 */
using System;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.ConsistencyCheck
{
    internal abstract class CheckBase : IConsistencyCheck
    {
        protected CheckBase(IFailsafeSignatureService signatureService)
        {
            if (signatureService is null)
                throw new ArgumentNullException(nameof(signatureService));

            m_FailsafeSignatureService = signatureService;
        }


        public FailsafeConsistencyState GetConsistencyState(bool useCachingIfPossible = true)
        {
            CalculateInternalConsistencyState(useCachingIfPossible);

            return ConsistencyStateInternal;
        }

        public bool GetIsConsistent(bool useCachingIfPossible = true)
        {
            CalculateInternalConsistencyState(useCachingIfPossible);

            return AssessConsistencyState();
        }

        protected abstract void CalculateInternalConsistencyState(bool useCachingIfPossible = true);

        /// <summary>
        /// Counts PasswordOutdated as consistent as well as Consistent; every other state,
        /// including Unknown, gives false. It is virtual so a subclass can change this mapping.
        /// </summary>
        protected virtual bool AssessConsistencyState()
        {
            return ConsistencyStateInternal == FailsafeConsistencyState.Consistent ||
                   ConsistencyStateInternal == FailsafeConsistencyState.PasswordOutdated;
        }

        protected uint SignatureOverAllBlocks { get; set; }

        protected FailsafeConsistencyState ConsistencyStateInternal { get; set; }

        protected readonly IFailsafeSignatureService m_FailsafeSignatureService;
    }
}
