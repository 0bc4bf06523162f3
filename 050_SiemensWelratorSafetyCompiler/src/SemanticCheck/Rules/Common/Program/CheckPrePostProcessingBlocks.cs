/*
 * Gathers the pre-processor and post-processor blocks of every runtime group of the current CPU
 * into one set and reports each block that has any interface. Check validates the context, builds
 * the set and hands it to CheckInterface, which adds one text-class feedback entry per offending
 * block to the shared list. A block counts as offending if its inputs, outputs or in-outs hold any
 * elementary member, or if a return member has a type name other than "Void". A block used by
 * several groups, or as both pre- and post-processor, is reported once, because the set drops
 * duplicates.
 */
namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Program
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Automation.CommonServices;
    using Interface;
    using Interface.Extensions;
    using Interface.Feedback;
    using Interface.FOM;
    using ICodeBlockBase = global::Siemens.Welrator.Safety.Interface.FOM.ICodeBlockBase;
    using IFeedbackEntry = global::Siemens.Welrator.Safety.Interface.Feedback.IFeedbackEntry;

    /// <summary>
    /// Prüft ob das Interface der Pre- und PostProcessingBlöcke korrekt sind (keine Schnittstelle)
    /// </summary>
    internal class CheckPrePostProcessingBlocks : ISemanticRule
    {
        #region Public Methods

        /// <summary>
        /// Prüft ob das Interface der Pre- und PostProcessingBlöcke korrekt sind (keine Schnittstelle)
        /// </summary>
        /// <param name="context">Kontext um auf das Projekt zu zugreifen.</param>
        /// <returns>Anzeige Meldungen</returns>
        public List<IFeedbackEntry> Check(ISemanticContext context)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            if (context.CurrentCpu == null)
            {
                throw new ArgumentOutOfRangeException(nameof(context));
            }

            List<IFeedbackEntry> feedbackEntries = new List<IFeedbackEntry>();

            // The set starts with the pre-processors of only those groups whose main blocks report
            // having one.
            var processorBlock = context.CurrentCpu.FailsafeProgram.Runtimegroups.Where(t => t.MainBlocks.HasPreProcessor).Select(t => t.MainBlocks.PreProcessor).Distinct().ToHashSet();
            // Post-processors go into the same set, so a block already added as a pre-processor is
            // not listed again.
            processorBlock.AddRange(context.CurrentCpu.FailsafeProgram.Runtimegroups.Where(t => t.MainBlocks.HasPostProcessor).Select(t => t.MainBlocks.PostProcessor).Distinct());
            // With no pre- or post-processor in any group the result stays empty.
            if (processorBlock.Any())
            {
                CheckInterface(processorBlock, feedbackEntries, context);
            }
            return feedbackEntries;
        }

        private void CheckInterface(HashSet<ICodeBlockBase> processorBlock, List<IFeedbackEntry> feedbackEntries, ISemanticContext context)
        {
            foreach (var el in processorBlock)
            {
                var inOutsHasInterface = el.BlockInterface.InOuts.AllElementaryMembers.Any();
                var InputsHasInterface = el.BlockInterface.Inputs.AllElementaryMembers.Any();
                var OutputsHasInterface = el.BlockInterface.Outputs.AllElementaryMembers.Any();
                // The return check runs last and only when no input, output or in-out member was
                // found.
                if (inOutsHasInterface || InputsHasInterface || OutputsHasInterface || InvalidReturnValueExists(el))
                {
                    // The block serves as the feedback object and as the editor target, and its
                    // name fills the message text.
                    IFeedbackEntry feedbackEntry = FeedbackEntryFactory.CreateFeedbackEntry(context.Section, MessageClass.Text, FeedbackMessage.CheckPrePostProcessingBlocksError,
                        el, FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(el), el.Name);
                    feedbackEntries.Add(feedbackEntry);
                }
            }
        }

        private bool InvalidReturnValueExists(ICodeBlockBase block)
        {
            // A block without return members, or with only "Void" ones, passes this test.
            if (block.BlockInterface.Returns.AllElementaryMembers.Any(t => t.TypeName != "Void"))
            {
                return true;
            }

            return false;
        }
        #endregion
    }
}
