/*
 * Base class for know-how-protection steps that run as an IUserAction and return no result. Do
 * checks IsResponsible and only then calls the abstract OnDo, so an action that is not responsible
 * does nothing. The constructor forwards everything to KnowHowProtectionBase, moving undoManager
 * to the end. The defaults make it responsible for Plus PLCs and code blocks.
 */
using JetBrains.Annotations;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Undo;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.ConsistencyCheckService;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;
using Siemens.Welrator.Safety.Interface.Restorer.FailsafeFOM;

namespace Siemens.Welrator.Safety.Core.UserActions.KnowHowProtection
{
    internal abstract class KnowHowProtectionUserActionBase : KnowHowProtectionBase, IUserAction
    {
        protected KnowHowProtectionUserActionBase(IFBlock fBlock, 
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
        /// Entry point called through IUserAction. Subclasses put their work in OnDo, and
        /// IsResponsible controls whether it runs.
        /// </summary>
        public void Do()
        {
            if (IsResponsible)
            {
                OnDo();
            }
        }

        /// <summary>
        /// Runs only after IsResponsible has returned true.
        /// </summary>
        protected abstract void OnDo();
    }
}
