/*
 * Configures ProgramCompareBase for online Classic program blocks by fixing its flags. The offline
 * consistency check, the online consistency check, diverse overall signature determination and the
 * online F-activation check are all on. The constructor only hands the three services to the base.
 */
using Siemens.Welrator.Safety.Interface.ConsistencyCheckService;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Editors.CompareService.QuickComparison.CompareElements
{
    /// <summary>
    /// Represents the CheckExecutor for online Classic program blocks
    /// </summary>
    class ClassicProgramCompare : ProgramCompareBase
    {
        protected override bool IsConsistencyCheckNeeded => true;
        protected override bool IsOnlineConsistencyCheckNeeded => true;
        protected override bool IsDiverseOverallSignatureDeterminationNeeded => true;
        protected override bool NeedsOnlineFActivationCheck => true;
        /// <summary>
        /// Left false here, as in the Plus compare; only the reduced Classic compare allows caching
        /// of the online overall signature.
        /// </summary>
        protected override bool CanCacheOnlineOverallSignature => false;

        public ClassicProgramCompare(IConsistencyCheckService consistencyCheckService, IFOnlineDlc fOnlineDlc, IFailsafeSignatureService signatureService)
            : base(consistencyCheckService,fOnlineDlc,signatureService)
        {
        }
    }
}
