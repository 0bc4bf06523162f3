/*
 * Reports one error when the current block has no compile units, using the context's section and
 * the block's name. Otherwise it reports nothing.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Feedback;
using static Siemens.Welrator.Safety.Interface.FeedbackMessage;
using FM = Siemens.Welrator.Safety.Interface.FeedbackMessage;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Block
{
    /// <summary>
    /// Check empty block.
    /// </summary>
    class CheckEmptyBlock : ISemanticRule
    {
        public List<IFeedbackEntry> Check(ISemanticContext context)
        {
            // Precondition: a block is needed to ask for its compile units, so a null block is
            // rejected.
            if (context.CurrentFBlock == null)
                throw new ArgumentException("context.CurrentFBlock must not be null!");
            
            List<IFeedbackEntry> result = new List<IFeedbackEntry>();

            // Emptiness means no compile units at all; how many networks or statements a unit
            // holds is not considered.
            if (!context.CurrentFBlock.GetCompileUnits().Any())
            {
                IFeedbackEntry feedbackEntry = FeedbackEntryFactory.CreateFeedbackEntry(context.Section,
                                                                                     Siemens.Automation.CommonServices.MessageClass.Error,
                                                                                     FM.EMPTY_BLOCK,
                                                                                     context.CurrentFBlock,
                                                                                     FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(context.CurrentFBlock),
                                                                                     context.CurrentFBlock.Name);
                result.Add(feedbackEntry);

            }

            // Holds zero or one entry.
            return result;
        }
    }
}
