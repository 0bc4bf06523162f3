/*
 * Runs a list of tree protectors over every distinct instruction block of a coded tree, for one
 * named stage. For each block it first invokes the optional per-block callback, then applies every
 * protector whose filter mode admits the block, then checks for user cancellation on the block's
 * CPU. Failures either abort the pass at once or, when a developer setting is active, are gathered
 * per block and thrown together as one AggregateException after all blocks were tried.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Siemens.Welrator.Safety.Compiler.Interfaces.Feedback;
    using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.Trees.Coded;

    internal class TreeProtectorExecuter : IProtector
    {
        private IEnumerable<ITreeProtector> m_TreeProtectors;
        private readonly ICodedTree m_CodedTree;
        private readonly string m_ExecuterStage;
        private readonly IFailsafeDevSetting m_FailsafeDevSetting;
        private readonly IProgressCancelFeedback m_ProgressCancelFeedback;
        private readonly Action<IInstructionBlock> m_ProcessingBlockAction;

        public TreeProtectorExecuter(IEnumerable<ITreeProtector> treeProtectors, ICodedTree codedTree, string executerStage, IFailsafeDevSetting failsafeDevSetting, IProgressCancelFeedback progressCancelFeedback, Action<IInstructionBlock> processingBlockAction = null)
        {
            if (treeProtectors == null)
            {
                throw new ArgumentNullException(nameof(treeProtectors));
            }
            if (failsafeDevSetting == null)
            {
                throw new ArgumentNullException(nameof(failsafeDevSetting));
            }
            if (progressCancelFeedback == null)
            {
                throw new ArgumentNullException(nameof(progressCancelFeedback));
            }
            m_TreeProtectors = treeProtectors;
            m_CodedTree = codedTree;
            m_ExecuterStage = executerStage;
            m_FailsafeDevSetting = failsafeDevSetting;
            m_ProgressCancelFeedback = progressCancelFeedback;
            // A no-op default lets the loop invoke the callback without a null check.
            Action<IInstructionBlock> dummy = str => {};
            m_ProcessingBlockAction = processingBlockAction ?? dummy;
        }

        public void Protect()
        {
            var exceptionList = new Dictionary<IInstructionBlock, Exception>();
            // ToArray takes the block list up front, so the loop runs over a fixed snapshot even
            // if protectors change the tree; Distinct also keeps each block a unique key in
            // exceptionList.
            foreach (var ib in m_CodedTree.Distinct().ToArray())
            {
                try
                {
                    m_ProcessingBlockAction(ib);
                    Protect(ib);
                    m_ProgressCancelFeedback.CheckUserCanceledCompile(ib.Block.Cpu);
                }
                catch (Exception e)
                {
                    // Under this developer setting a failing block is recorded, wrapped with its
                    // name and the stage, and the loop moves on to the next block; otherwise the
                    // bare throw rethrows the original exception with its stack.
                    if (m_FailsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.SaveOrigTeACodedTreeAndCompileError))
                    {
                        exceptionList.Add(ib, new FCodedProtectionException($"Applying protection to block ({ib.BlockAbsoluteName}) failed. Stage: {m_ExecuterStage}.", e));
                    }
                    else
                    {
                        throw;
                    }
                }
            }

            // The protector list is dropped after the pass, so a later Protect call that reaches
            // any block fails.
            m_TreeProtectors = null;

            if (exceptionList.Count > 0)
            {
                // Block names are joined with ", ", e.g. failed blocks A and B give "(A, B)";
                // Aggregate without a seed works here because Count is above zero.
                throw new AggregateException($"Applying protection to blocks ({exceptionList.Keys.Select(x => x.BlockAbsoluteName).Aggregate((x, y) => x + ", " + y)}) failed. Stage: {m_ExecuterStage}.", exceptionList.Values);
            }
        }

        private void Protect(IInstructionBlock instructionBlock)
        {
            // Protectors run in list order, each seeing the block as the ones before it left it.
            foreach (var treeProtector in m_TreeProtectors)
            {
                // && binds tighter than ||, so the condition reads as AllBlocks or
                // (OnlyGenerationNeededBlocks and GenerationNeeded).
                if (treeProtector.FilterMode == TreeFilterMode.AllBlocks || treeProtector.FilterMode == TreeFilterMode.OnlyGenerationNeededBlocks && instructionBlock.GenerationNeeded)
                {
                    treeProtector.Protect(instructionBlock);
                }
            }
        }
    }
}
