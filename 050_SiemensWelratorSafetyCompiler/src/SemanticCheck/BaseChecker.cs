/*
 * Runs a set of semantic rules against a context and collects their feedback into one list.
 * SetRules must be called exactly once before Check. Each Check clears the list, calls PreCheck,
 * appends each rule's entries in enumeration order, calls PostCheck, and returns the list.
 * Subclasses reach that same list through SumResult, so their hooks can add to or adjust the rule
 * results.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Interfaces.SemanticCheck;
using Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules;
using Siemens.Welrator.Safety.Interface.Feedback;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck
{
    internal abstract class BaseChecker : ISemanticChecker
    {
        private IEnumerable<ISemanticRule> m_Rules;
        /// <summary>
        /// Check returns this same instance rather than a copy, so a later Check call clears
        /// entries that an earlier caller may still hold.
        /// </summary>
        private readonly List<IFeedbackEntry> m_SumResult = new List<IFeedbackEntry>();
        protected List<IFeedbackEntry> SumResult
        {
            get { return m_SumResult; }
        }

        internal void SetRules(IEnumerable<ISemanticRule> rules)
        {
            // A second call throws InvalidOperationException, so the rule set cannot be swapped
            // between checks.
            if (m_Rules != null)
            {
                throw new InvalidOperationException("Rules are already set.");
            }
            m_Rules = rules;
        }

        public List<IFeedbackEntry> Check(ISemanticContext context)
        {
            SumResult.Clear();
            PreCheck(context);

            foreach (var rule in m_Rules)
            {
                SumResult.AddRange(rule.Check(context));
            }

            PostCheck(context);

            return SumResult;
        }

        protected virtual void PreCheck(ISemanticContext context)
        {
            // this method is intentionally empty
        }

        protected virtual void PostCheck(ISemanticContext context)
        {
            // this method is intentionally empty
        }
    }
}
