/*
 * Base class for know-how-protection steps that run as an IUserFunction<bool>. Do returns
 * DoInternal's result when IsResponsible is true, and true otherwise. For example, the
 * pre-execution function on a non-responsible F-CPU returns true without suspending events or
 * checking anything.
 */
using JetBrains.Annotations;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Undo;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.ConsistencyCheckService;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;
using Siemens.Welrator.Safety.Interface.Restorer.FailsafeFOM;
using IFailsafeControlLogic = Siemens.Welrator.Safety.Interface.FOM.IFailsafeControlLogic;

namespace Siemens.Welrator.Safety.Core.UserActions.KnowHowProtection
{
    internal abstract class KnowHowProtectionUserFuncBoolBase : KnowHowProtectionBase, IUserFunction<bool>
    {
        protected KnowHowProtectionUserFuncBoolBase(IFBlock fBlock,
                                                    [NotNull] IFailsafeKnowHowProtection failsafeKnowHowProtection,
                                                    [NotNull] IOverallSignatureEvent overallSignatureEvent,
                                                    [NotNull] ICommandProcessor commandProcessor,
                                                    [NotNull] IUndoManager undoManager,
                                                    bool responsibleForPlusPlc = true,
                                                    bool responsibleForClassicPlc = false,
                                                    bool responsibleForCodeBlock = true,
                                                    bool responsibleForDataBlock = false)
            : base(fBlock, failsafeKnowHowProtection, overallSignatureEvent, commandProcessor, responsibleForPlusPlc, responsibleForClassicPlc, responsibleForCodeBlock, responsibleForDataBlock, undoManager)
        {
        }

        /// <summary>
        /// Returning true when not responsible means an uninvolved function never reports failure.
        /// </summary>
        public bool Do() => IsResponsible ? DoInternal() : true;

        /// <summary>
        /// Only called when IsResponsible is true; returning false reports failure through Do.
        /// </summary>
        protected abstract bool DoInternal();
    }
}
