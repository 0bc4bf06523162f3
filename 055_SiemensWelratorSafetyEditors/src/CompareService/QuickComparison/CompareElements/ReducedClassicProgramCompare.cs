/*
 * Configures ProgramCompareBase for reduced online Classic program blocks. The consistency check
 * and diverse overall signature determination stay on, while the online consistency check and the
 * online F-activation check are turned off. The constructor only forwards the consistency check,
 * online and signature services to the base.
 */
using Siemens.Welrator.Safety.Interface.ConsistencyCheckService;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Editors.CompareService.QuickComparison.CompareElements
{
    /// <summary>
    /// Represents the CheckExecutor for reduced online Classic program blocks
    /// </summary>
    class ReducedClassicProgramCompare : ProgramCompareBase
    {
        protected override bool IsConsistencyCheckNeeded => true;
        protected override bool IsOnlineConsistencyCheckNeeded => false;
        protected override bool IsDiverseOverallSignatureDeterminationNeeded => true;
        protected override bool NeedsOnlineFActivationCheck => false;
        /// <summary>
        /// Of the three compare classes, this is the only one that returns true here; the Classic
        /// and Plus compares both return false.
        /// </summary>
        protected override bool CanCacheOnlineOverallSignature => true;


        public ReducedClassicProgramCompare(IConsistencyCheckService consistencyCheckService, IFOnlineDlc fOnlineDlc, IFailsafeSignatureService signatureService)
            : base(consistencyCheckService, fOnlineDlc, signatureService)
        {
        }
    }
}
