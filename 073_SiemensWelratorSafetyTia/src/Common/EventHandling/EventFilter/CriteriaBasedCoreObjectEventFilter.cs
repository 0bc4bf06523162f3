/*
 * Adapts one IEventFilterCriteria to the EventFilter pipeline for core object change events. The
 * relevance step lets every event through. The match step forwards the filter name, rule type,
 * event and criteria to the core object evaluator held by the filter context.
 */
using System;

namespace Siemens.Welrator.Safety.Tia.Common.EventHandling.EventFilter
{
    public class CriteriaBasedCoreObjectEventFilter<T> : EventFilter<IFailsafeCoreObjectChangedEventArgs>
    {
        private readonly IEventFilterCriteria<T> m_EventFilterCriteria;

        public CriteriaBasedCoreObjectEventFilter(IEventFilterCriteria<T> eventFilterCriteria)
            : base()
        {
            m_EventFilterCriteria = eventFilterCriteria;
        }

        /// <summary>
        /// Lets the caller pick the rule type; the parameterless constructor leaves the base
        /// default, PositiveMatch.
        /// </summary>
        public CriteriaBasedCoreObjectEventFilter(FilterRuleType filterRuleType, IEventFilterCriteria<T> eventFilterCriteria)
            : base(filterRuleType)
        {
            m_EventFilterCriteria = eventFilterCriteria;
        }

        protected override bool FilterPredicate(IEventFilterContext eventContext, IFailsafeCoreObjectChangedEventArgs eventArgs)
        {
            // es gibt keine FilterPredicate auf dieser CoreObject Ebene
            return true;
        }

        protected override bool CheckForMatches(IEventFilterContext eventFilterContext, IFailsafeCoreObjectChangedEventArgs eventArgs)
        {
            if (eventFilterContext == null)
            {
                throw new ArgumentNullException(nameof(eventFilterContext));
            }

            if (eventArgs == null)
            {
                throw new ArgumentNullException(nameof(eventArgs));
            }

            // FilterName is the runtime type name, so results from this filter are reported under
            // "CriteriaBasedCoreObjectEventFilter`1".
            return eventFilterContext.CriteriaBasedCoreObjectEventFilterEvaluator.ApplyFilter(FilterName, FilterRuleType, eventArgs, m_EventFilterCriteria);
        }
    }
}
