/*
 * Restricts a know-how-protection user action to coded blocks. Do in the base class calls OnDo
 * only when the action is responsible. The sealed OnDo here then asks TryGetCodedBlock for the
 * coded block. It forwards that block to the subclass's OnDo(IFCodedBlock) only when the lookup
 * succeeds, and otherwise does nothing.
 */
using System.Security;
using JetBrains.Annotations;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Undo;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.ConsistencyCheckService;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;
using Siemens.Welrator.Safety.Interface.Restorer.FailsafeFOM;
using IFailsafeControlLogic = Siemens.Welrator.Safety.Interface.FOM.IFailsafeControlLogic;

namespace Siemens.Welrator.Safety.Core.UserActions.KnowHowProtection
{
    internal abstract class KnowHowProtectionCodedUserActionBase : KnowHowProtectionUserActionBase
    {
        /// <summary>
        /// The responsibility flags are fixed to Plus PLCs and code blocks, so no subclass can
        /// enable Classic PLCs or data blocks.
        /// </summary>
        protected KnowHowProtectionCodedUserActionBase(IFBlock fBlock,
            [NotNull] IFailsafeKnowHowProtection failsafeKnowHowProtection,
            [NotNull] IOverallSignatureEvent overallSignatureEvent,
            [NotNull] ICommandProcessor commandProcessor,
            [NotNull] IUndoManager undoManager)
            : base(fBlock,
                failsafeKnowHowProtection,
                overallSignatureEvent,
                commandProcessor,
                undoManager,
                responsibleForPlusPlc: true,
                responsibleForClassicPlc: false,
                responsibleForCodeBlock: true,
                responsibleForDataBlock: false)
        {
        }

        /// <summary>
        /// Sealed so that every subclass goes through the coded-block lookup; subclasses override
        /// the overload that takes IFCodedBlock instead.
        /// </summary>
        protected sealed override void OnDo()
        {
            IFCodedBlock codedBlock;
            if (TryGetCodedBlock(out codedBlock))
            {
                OnDo(codedBlock);
            }
        }

        protected abstract void OnDo(IFCodedBlock codedBlock);
    }
}
