/*
 * Configures ProgramCompareBase for online Plus program blocks with the same flags as the Classic
 * compare, except that IsConsistencyCheckNeeded is false. The online consistency check, diverse
 * signature determination and the online F-activation check stay on. The constructor passes its
 * services straight to the base.
 */
using Siemens.Welrator.Safety.Interface.ConsistencyCheckService;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Editors.CompareService.QuickComparison.CompareElements
{
    /// <summary>
    /// Represents the CheckExecutor for online Plus program blocks
    /// </summary>
    class PlusProgramCompare : ProgramCompareBase
    {
        /// <summary>
        /// This is the only flag that differs from ClassicProgramCompare.
        /// </summary>
        protected override bool IsConsistencyCheckNeeded => false;
        protected override bool IsOnlineConsistencyCheckNeeded => true;
        protected override bool IsDiverseOverallSignatureDeterminationNeeded => true;
        protected override bool NeedsOnlineFActivationCheck => true;
        protected override bool CanCacheOnlineOverallSignature => false;

        public PlusProgramCompare(IConsistencyCheckService consistencyCheckService, IFOnlineDlc fOnlineDlc, IFailsafeSignatureService signatureService)
            : base(consistencyCheckService, fOnlineDlc, signatureService)
        {
        }
    }
}
