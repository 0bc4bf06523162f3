/*
 * Turns a source object into a target through an ordered list of rules, each a predicate paired
 * with a creation function. Rules are registered with AddDecisionRule, and TryCreateTarget tests
 * them in registration order, running the creator of the first predicate that matches.
 */
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components
{
    internal class CreationHandler<TSource, TTarget>
    {
        private readonly IList<Tuple<Predicate<TSource>, Func<TSource, TTarget>>> m_DecisionsList;
        private readonly Func<TSource, Tuple<Predicate<TSource>, Func<TSource, TTarget>>, Boolean> m_Checker =
            (fBlock, tuple) => tuple.Item1.Invoke(fBlock);
        private readonly Func<TSource, Tuple<Predicate<TSource>, Func<TSource, TTarget>>, TTarget> m_Creator =
            (fBlock, tuple) => tuple.Item2.Invoke(fBlock);

        /// <summary>
        /// capacity only presizes the list; more rules than that can still be added.
        /// </summary>
        public CreationHandler(int capacity)
        {
            m_DecisionsList = new List<Tuple<Predicate<TSource>, Func<TSource, TTarget>>>(capacity);
        }

        public void AddDecisionRule(Predicate<TSource> predicate, Func<TSource, TTarget> target)
        {
            m_DecisionsList.Add(new Tuple<Predicate<TSource>, Func<TSource, TTarget>>(predicate, target));
        }

        public bool TryCreateTarget(TSource source, out TTarget target)
        {
            // First match wins, so a broader rule added earlier hides later ones; with no rules or
            // no match the out value is default(TTarget) and the result false.
            foreach (var decision in m_DecisionsList)
            {
                if (m_Checker.Invoke(source, decision))
                {
                    target = m_Creator(source, decision);
                    return true;
                }
            }

            target = default(TTarget);
            return false;
        }
    }
}
