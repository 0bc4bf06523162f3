/*
 * Reports an error wherever an F_ACK_OP library block can end up running on shared instance data.
 * Check finds every F_ACK_OP code block and collects all plain-tree callables that call it. A
 * callable with several calls and no multi-instance flag fails at once. Otherwise the rule walks
 * up through the blocks that make those calls, applying the same test to each caller's own
 * callables until it reaches blocks that nothing calls. All findings go into m_Results, which each
 * Check call starts afresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Program
{
    internal class CheckAckOpUsesSeparateData : ISemanticRule
    {
        /// <summary>
        /// Collects the findings of one Check run; the helper methods add to it and Check returns
        /// the same list.
        /// </summary>
        private List<IFeedbackEntry> m_Results;

        public List<IFeedbackEntry> Check(ISemanticContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            m_Results = new List<IFeedbackEntry>();

            // Only library blocks whose display name is exactly "F_ACK_OP" count; each is
            // unwrapped to the code block that callables refer to through CalledCodeBlock.
            foreach (var ackOpLibBlock in context.CurrentCpu.FailsafeProgram.GetAllFExtensionBlocks().OfType<IFLibraryBlock>().Where(t => t.LibraryPartDisplayName == "F_ACK_OP").Select(t => t.GetFBlock<IFCodeBlock>()))
            {
                CheckBlockCallableIsCalledOnlyOnce(ackOpLibBlock, context);
            }

            return m_Results;
        }

        /// <summary>
        /// Tests every callable of calledBlock and recurses up the call tree. The first failing
        /// callable ends the search for this block, so its remaining callables are not examined.
        /// </summary>
        private void CheckBlockCallableIsCalledOnlyOnce(IFCodeBlock calledBlock, ISemanticContext context)
        {
            // ToList takes a snapshot of the matching callables before the recursive helpers run.
            foreach (IPlainCallable plainCallable in context.PlainTrees.SelectMany(t => t.Callables).Where(t => t.CalledCodeBlock.Equals(calledBlock)).ToList())
            {
                if (HasMoreThanOneSingleInstanceElement(plainCallable))
                {
                    AddErrorMessageForCallable(plainCallable, context);
                    return;
                }

                CheckBlockCallerIsCalledOnlyOnceDependingOnCallable(plainCallable, context);
            }
        }

        private void CheckBlockCallerIsCalledOnlyOnceDependingOnCallable(IPlainCallable plainCallable, ISemanticContext context)
        {
            // Deferred query that yields the block containing each call. The cast throws
            // InvalidCastException if a parent block is not an IFCodeBlock.
            var plainCallableCallers = plainCallable.AllCallsOfCallable.Select(t => (IFCodeBlock)t.ParentBlock.FBlock);
            // Each multi-instance call has its own data, so each calling block is checked in turn
            // as if it were the called block.
            if (plainCallable.HasMultiInstance)
            {
                foreach (var plainCallableCalledCodeBlock in plainCallableCallers)
                {
                    CheckBlockCallableIsCalledOnlyOnce(plainCallableCalledCodeBlock, context);
                }

                return;
            }

            foreach (var plainCallableCalledCodeBlock in plainCallableCallers)
            {
                CheckCallerIsOnlyCalledOnce(plainCallableCalledCodeBlock, context);
            }
        }

        /// <summary>
        /// Finds callables that call the given caller block. If none of them is called from
        /// anywhere, the caller is a top-level block and the walk stops here.
        /// </summary>
        private void CheckCallerIsOnlyCalledOnce(IFCodeBlock plainCallableCalledCodeBlock, ISemanticContext context)
        {
            var calledParentList = context.PlainTrees.SelectMany(t => t.Callables).Where(t => t.CalledCodeBlock.Equals(plainCallableCalledCodeBlock)).ToList();
            if (calledParentList.Any(a => a.AllCallsOfCallable.Any()))
            {
                foreach (var plainCallableParent in calledParentList)
                {
                    if (HasMoreThanOneSingleInstanceElement(plainCallableParent))
                    {
                        AddErrorMessageForCallable(plainCallableParent, context);
                        return;
                    }

                    if (plainCallableParent.AllCallsOfCallable.Any())
                    {
                        // Only the first call's parent is followed. Several calls reach this point
                        // only when the callable is multi-instance.
                        CheckBlockCallableIsCalledOnlyOnce((IFCodeBlock)plainCallableParent.AllCallsOfCallable.First().ParentBlock.FBlock, context);
                    }
                }
            }
        }

        /// <summary>
        /// Adds one error per call site, so a callable with three calls adds three entries.
        /// </summary>
        private void AddErrorMessageForCallable(IPlainCallable plainCallable, ISemanticContext context)
        {
            foreach (IFNode plainCallableCall in plainCallable.AllCallsOfCallable)
            {
                IFeedbackEntry entry = GetFeedbackEntry(plainCallable.Name, context, plainCallableCall);
                m_Results.Add(entry);
            }
        }

        /// <summary>
        /// For example, two calls without multi-instance gives true; two calls with multi-instance,
        /// or a single call, gives false.
        /// </summary>
        private static bool HasMoreThanOneSingleInstanceElement(IPlainCallable countObject) => countObject.AllCallsOfCallable.Count() > 1 && !countObject.HasMultiInstance;

        private static IFeedbackEntry GetFeedbackEntry(string callableName, ISemanticContext context, IFNode call)
        {
            // Besides the callable name, the message names the block that the call invokes, taken
            // from the call's own connection.
            return FeedbackEntryFactory.CreateFeedbackEntry(context.Section, MessageClass.Error, FeedbackMessage.ERROR_ACK_OP_USED_MORE_THAN_ONCE, call.ParentBlock.FBlock, FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(call), call.Connections.Callable.CalledCodeBlock.BlockName, callableName);
        }
    }
}
