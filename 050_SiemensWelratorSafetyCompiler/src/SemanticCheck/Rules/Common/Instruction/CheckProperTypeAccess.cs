namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Instruction
{
    using System;
    using System.Collections.Generic;
    using Siemens.Automation.CommonServices;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.Common.Idents;
    using Siemens.Welrator.Safety.Interface.Feedback;

    /// <summary> Forbids slice access for Safety types. </summary>
    internal class CheckProperTypeAccess : ISemanticRule
    {
        /// <summary>
        /// Replaced on every call; the returned list belongs to that call alone.
        /// </summary>
        private ISemanticContext m_Context;

        private List<IFeedbackEntry> m_Result;

        /// <summary>
        /// Forbids slice-accesses to a tag of SAFEBOOL type.
        /// </summary>
        /// <param name="context">The context this rule is checked for</param>
        /// <exception cref="ArgumentException">
        /// <para> 1. context.CurrentNode must not be null! </para>
        /// </exception>
        /// <returns>The list of feedback objects created.</returns>
        public List<IFeedbackEntry> Check(ISemanticContext context)
        {
            m_Context = context;
            m_Result = new List<IFeedbackEntry>();

            // Unlike the other rules, the fields are assigned before this check, so a null node
            // still replaces the stored context.
            if(context.CurrentNode == null)
            {
                throw new ArgumentException("context.CurrentNode must not be null!");
            }

            var currentNode = m_Context.CurrentNode;
            // Calls are skipped, so slice access is only judged on plain operands.
            if (!currentNode.HasIdent || currentNode.IsCall)
            {
                return m_Result;
            }

            // Any slice access on the ident is an error, whatever its data type.
            if (currentNode.Ident.HasSliceAccess)
            {
                  var feedbackEntry = FeedbackEntryFactory.CreateFeedbackEntry(m_Context.Section,
                           MessageClass.Error,
                           FeedbackMessage.SafetyOperandNotSliceable,
                           m_Context.CurrentFBlock,
                           FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(currentNode));
                m_Result.Add(feedbackEntry);
            }

            return m_Result;
        }
    }
}
