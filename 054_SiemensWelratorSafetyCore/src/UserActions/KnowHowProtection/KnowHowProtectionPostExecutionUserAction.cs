/*
 * Runs after a know-how-protection operation and undoes the event suspension made by the
 * pre-execution function. It always resumes consistency-changed events on the plain block's F-CPU
 * first. For a direct user action that is not an undo or redo, it then clears stored
 * know-how-protection information of responsible plain source blocks that are no longer user
 * know-how protected.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Undo;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.ConsistencyCheckService;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;
using Siemens.Welrator.Safety.Interfaces;

namespace Siemens.Welrator.Safety.Core.UserActions.KnowHowProtection
{
    internal class KnowHowProtectionPostExecutionUserAction : KnowHowProtectionUserActionBase
    {
        /// <summary>
        /// Copied with ToList in the constructor, so later changes to the caller's sequence don't
        /// affect the action.
        /// </summary>
        private readonly IEnumerable<IFBlock> m_FBlocks;
        private readonly IUserKnowHowProtectionStorageService m_KnowHowProtectionStorageService;
        private readonly KnowHowProtectionInvokeType m_InvokeType;

        /// <summary>
        /// Only the first block, or null for an empty sequence, goes to the base constructor; the
        /// whole sequence is kept for ResponisbleFBlocks.
        /// </summary>
        public KnowHowProtectionPostExecutionUserAction(IEnumerable<IFBlock> fBlocks, 
            IFailsafeKnowHowProtection failsafeKnowHowProtection,
            IOverallSignatureEvent overallSignatureEvent,
            ICommandProcessor commandProcessor, 
            IUndoManager undoManager,
            IUserKnowHowProtectionStorageService knowHowProtectionStorageService,
            KnowHowProtectionInvokeType invokeType)
            : base(fBlocks.FirstOrDefault(), failsafeKnowHowProtection, overallSignatureEvent, commandProcessor, undoManager, 
                  responsibleForPlusPlc: true, 
                  responsibleForClassicPlc: false, 
                  responsibleForCodeBlock: true, 
                  responsibleForDataBlock: false)
        {
            m_FBlocks = fBlocks.ToList();
            m_KnowHowProtectionStorageService = knowHowProtectionStorageService;
            m_InvokeType = invokeType;
        }

        /// <summary>
        /// Re-evaluated on each read: a block counts only if BlockIsResponsible accepts it and its
        /// extension is an IFPlainSourceBlock.
        /// </summary>
        protected IEnumerable<IFBlock> ResponisbleFBlocks
        {
            get
            {
                return m_FBlocks.Where(t => BlockIsResponsible(t) && t.FBlockExtension is IFPlainSourceBlock);
            }
        }

        /// <summary>
        /// Do in the base runs OnDo only when this is true, so responsibility is decided by
        /// IsRepsonsibleFCpu rather than per block.
        /// </summary>
        protected override bool IsResponsible => IsRepsonsibleFCpu;

        protected override void OnDo()
        {
            // Placed before the invoke-type check so the resume happens on every path, including
            // undo, redo and non-user invocations, matching the unconditional suspend in the
            // pre-execution function.
            OverallSignatureEvent.ResumeConsistencyChangedEvent(PlainBlock.FCpu);
            if (m_InvokeType == KnowHowProtectionInvokeType.UserAction && !IsUndoOrRedo)
            {
                // Blocks still user know-how protected keep their stored information. For example,
                // with protected block A and unprotected block B, only B's information is removed.
                foreach (var plainBlock in this.ResponisbleFBlocks.Where(t => !t.FBlockExtension.IsPlainCodeBlockUserKnowHowProtected))
                {
                    m_KnowHowProtectionStorageService.RemoveKnowHowProtectionInformationOfPlain(plainBlock.GetFBlockExtension<IFPlainSourceBlock>());
                }
            }
        }
    }
}
