/*
 * Checks whether a know-how-protection operation may proceed, returning true or false, and
 * prepares stored data for it. It first suspends consistency-changed events on the F-CPU. For a
 * direct user action outside undo/redo, it then requires a consistent F-program, unless a
 * developer setting deactivates the overall signature check. Next it builds the plain call trees
 * of all runtime groups and rejects the operation if any responsible plain block is not called in
 * them. Otherwise it stores know-how-protection information of the responsible plain blocks
 * together with those trees. Each rejection is logged to the feedback context and returns false.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Siemens.Automation.Basics.Legacy;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Undo;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.ConsistencyCheckService;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.StateInformation;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.Restorer.FailsafeFOM;
using Siemens.Welrator.Safety.Interfaces;
using IFailsafeControlLogic = Siemens.Welrator.Safety.Interface.FOM.IFailsafeControlLogic;

namespace Siemens.Welrator.Safety.Core.UserActions.KnowHowProtection
{
    internal class KnowHowProtectionPreExecutionUserFunction : KnowHowProtectionUserFuncBoolBase
    {
        private readonly ITreeBuilder m_TreeBuilder;
        private readonly IFeedbackContext m_FeedbackContext;
        private readonly KnowHowProtectionInvokeType m_InvokeType;
        private readonly IUserKnowHowProtectionStorageService m_KnowHowProtectionStorageService;
        private readonly IFailsafeDevSetting m_FailsafeDevSetting;
        /// <summary>
        /// Copied with ToList, so both enumerations of ResponsibleFBlocks see the same blocks.
        /// </summary>
        private readonly IEnumerable<IFBlock> m_FBlocks;

        public KnowHowProtectionPreExecutionUserFunction(IEnumerable<IFBlock> fBlocks, 
                                                         IFailsafeKnowHowProtection failsafeKnowHowProtection, 
                                                         IOverallSignatureEvent overallSignatureEvent, 
                                                         ITreeBuilder treeBuilder, 
                                                         IFeedbackContext feedbackContext, 
                                                         KnowHowProtectionInvokeType invokeType, 
                                                         ICommandProcessor commandProcessor, 
                                                         IUserKnowHowProtectionStorageService knowHowProtectionStorageService, 
                                                         IFailsafeDevSetting failsafeDevSetting, 
                                                         IUndoManager undoManager)
            : base(fBlocks.FirstOrDefault(), 
                   failsafeKnowHowProtection, 
                   overallSignatureEvent, 
                   commandProcessor, 
                   responsibleForPlusPlc: true, 
                   responsibleForClassicPlc: false, 
                   responsibleForCodeBlock: true, 
                   responsibleForDataBlock: false, 
                   undoManager: undoManager)
        {
            if (fBlocks == null)
            {
                throw new ArgumentNullException(nameof(fBlocks));
            }

            // Each injected service is checked for null here; failsafeKnowHowProtection,
            // overallSignatureEvent, commandProcessor and undoManager go to the base without a
            // check in this constructor.
            m_TreeBuilder = treeBuilder ?? throw new ArgumentNullException(nameof(treeBuilder));
            m_FeedbackContext = feedbackContext ?? throw new ArgumentNullException(nameof(feedbackContext));
            m_InvokeType = invokeType;
            m_KnowHowProtectionStorageService = knowHowProtectionStorageService ?? throw new ArgumentNullException(nameof(knowHowProtectionStorageService));
            m_FailsafeDevSetting = failsafeDevSetting ?? throw new ArgumentNullException(nameof(failsafeDevSetting));
            m_FBlocks = fBlocks.ToList();
        }

        /// <summary>
        /// Evaluated anew on each read, so UncalledBlocks and the store call each filter the list
        /// separately.
        /// </summary>
        protected IEnumerable<IFBlock> ResponsibleFBlocks => m_FBlocks.Where(t => BlockIsResponsible(t) && t.FBlockExtension is IFPlainSourceBlock);

        protected override bool IsResponsible => IsRepsonsibleFCpu;

        protected override bool DoInternal()
        {
            // Suspended before any check, so it happens on every path, including when false is
            // returned or when the invocation is not a user action.
            OverallSignatureEvent.SuspendConsistencyChangedEvent(PlainBlock.FCpu);
            if (m_InvokeType == KnowHowProtectionInvokeType.UserAction && !IsUndoOrRedo)
            {
                // Consistency is checked first, so no trees are built for an inconsistent program.
                if (!IsFProgramConsistent())
                {
                    return false;
                }

                // The disposable tree enumeration stays open across both the uncalled-block check
                // and the store call, so both work on the same trees. It is disposed when the
                // using block ends, including on the early return.
                using (var enumeration = m_TreeBuilder.GetPlainTrees(FCpu.FailsafeProgram.Runtimegroups))
                {
                    if (!IsKnowHowProtectionPossible(enumeration))
                    {
                        return false;
                    }

                    // Passes the responsible plain source blocks and the same tree enumeration to
                    // the storage service.
                    m_KnowHowProtectionStorageService.StoreKnowHowProtectionInformationOfPlains(
                       this.ResponsibleFBlocks.Select(t => t.GetFBlockExtension<IFPlainSourceBlock>()), enumeration);
                }
            }

            // Also reached for non-user invocations and for undo/redo, which skip every check and
            // succeed.
            return true;
        }

        /// <summary>
        /// Because &amp;&amp; short-circuits, the cast and the cached lookup run only when the
        /// deactivate setting is off. The explicit cast throws InvalidCastException if
        /// OverallSignatureEvent does not implement IConsistencyCheckService.
        /// </summary>
        private bool IsFProgramConsistent()
        {
            if (!m_FailsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.FCompilerMisc_OverallSignatureCheck_Deactivate)
                && !((IConsistencyCheckService)OverallSignatureEvent).GetIsConsistentCached(PlainBlock.FCpu))
            {
                // Shows the consistency-required message with the plain block's name as its
                // parameter.
                m_FeedbackContext.Log("FeedbackFCompiler",
                   FeedbackMessageMap.Default.GetFeedbackMessageId(FeedbackMessage.M_KHP_CONSISTENCY_REQUIRED),
                   DisplayStrategy.CellMessageBoxOnCellChanged,
                   new MessageCellParameters(parameters: PlainBlock.Name));
                return false;
            }

            return true;
        }

        /// <summary>
        /// The only criterion is that no responsible block is left uncalled.
        /// </summary>
        private bool IsKnowHowProtectionPossible(IEnumerable<IPlainTree> plainTrees)
        {
            return !HasUncalledKhpBlocks(plainTrees);
        }

        /// <summary>
        /// Logs one message per uncalled block, so every one is reported rather than just the
        /// first. An empty collection logs nothing and returns false.
        /// </summary>
        private bool HasUncalledKhpBlocks(IEnumerable<IPlainTree> plainTrees)
        {
            // Materialized as a collection, so the loop and Any don't recompute the filter.
            ICollection<IFBlock> uncalledBlocks = this.UncalledBlocks(plainTrees);
            foreach (IFBlock iFBlock in uncalledBlocks)
            {
                this.m_FeedbackContext.Log(
                   "FeedbackFCompiler",
                   FeedbackMessageMap.Default.GetFeedbackMessageId(FeedbackMessage.M_KHP_BLOCK_WITHOUT_CALL),
                   DisplayStrategy.CellMessageBoxOnCellChanged,
                   new MessageCellParameters(parameters: iFBlock.Name));
            }
            return uncalledBlocks.Any<IFBlock>();
        }

        /// <summary>
        /// Puts the FBlock of every code block in any tree into a hash set, then keeps the
        /// responsible blocks missing from it. For example, trees calling A and B with responsible
        /// blocks A, B and C yield [C].
        /// </summary>
        private ICollection<IFBlock> UncalledBlocks(IEnumerable<IPlainTree> plainTrees)
        {
            var allCalledCodeBlocks = new HashSet<IFBlock>(
               plainTrees.SelectMany(t => t.GetAllCodeBlocks()).Select(t => t.FPlainSourceBlock.FBlock));

            return
               ResponsibleFBlocks.Where(t => !allCalledCodeBlocks.Contains(t)).ToList();
        }
    }
}
