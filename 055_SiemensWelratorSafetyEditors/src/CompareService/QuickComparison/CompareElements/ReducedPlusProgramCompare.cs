/*
 * Specializes the shared program comparison for the reduced plus F-program by overriding the base
 * class's fixed flags: four return false, turning off both consistency checks, diverse overall
 * signature determination and the online F-activation check, while one allows caching the online
 * overall signature.
 */
using Siemens.Automation.ObjectFrame.Metadata;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CompareElements;
using Siemens.Welrator.Safety.Interface.ConsistencyCheckService;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Interface.TargetDeviceService;
using Siemens.Welrator.Safety.TIA.Codegen.TargetSignature;

namespace Siemens.Welrator.Safety.Editors.CompareService.QuickComparison.CompareElements
{
    /// <summary>
    /// Collection of compare methods for reduced plus F-program.
    /// </summary>
    internal class ReducedPlusProgramCompare : ProgramCompareBase
    {
        /// <summary>
        /// Constant false, so this class never asks for an offline consistency check.
        /// </summary>
        protected override bool IsConsistencyCheckNeeded { get { return false; } }

        protected override bool IsOnlineConsistencyCheckNeeded { get { return false; } }

        protected override bool IsDiverseOverallSignatureDeterminationNeeded { get { return false; } }

        protected override bool NeedsOnlineFActivationCheck { get { return false; } }
        /// <summary>
        /// The only flag here that returns true.
        /// </summary>
        protected override bool CanCacheOnlineOverallSignature { get { return true; } }

        #region Construction, Finalization

        /// <summary>
        /// Hands all three services unchanged to the base and keeps no state of its own.
        /// </summary>
        public ReducedPlusProgramCompare(IConsistencyCheckService consistencyCheckService, IFOnlineDlc fOnlineDlc, IFailsafeSignatureService signatureService) : base(consistencyCheckService, fOnlineDlc, signatureService)
        {
        }

        #endregion
    }
}
