/*
 * Base for filters that first decide whether an event concerns them and only then test it against
 * their match logic. ApplyFilterAndMatched chains the two steps, and callers may also call
 * IsFilterRelevant and Matches separately. Subclasses supply FilterPredicate and CheckForMatches,
 * and the rule type fixed at construction is exposed for the evaluators that interpret it.
 */
namespace Siemens.Welrator.Safety.Tia.Common.EventHandling.EventFilter
{
    public abstract class EventFilter<T> : IEventFilter<T> where T : IFailsafeObjectChangedEventArgs
    {
        public FilterRuleType FilterRuleType { get; }

        /// <summary>
        /// Runtime type name of the concrete filter, for example "CycleEventDataEventFilter". For a
        /// generic subclass .NET appends the arity, as in "CriteriaBasedCoreObjectEventFilter`1".
        /// </summary>
        protected string FilterName => GetType().Name;

        protected EventFilter(FilterRuleType filterRuleType)
        {
            FilterRuleType = filterRuleType;
        }

        /// <summary>
        /// Filters built without a rule type use PositiveMatch.
        /// </summary>
        protected EventFilter()
        {
            FilterRuleType = FilterRuleType.PositiveMatch;
        }

        public bool IsFilterRelevant(IEventFilterContext eventFilterContext, T eventArgs)
        {
            return CheckFilterPredicate(eventFilterContext, eventArgs);
        }

        public bool Matches(IEventFilterContext eventFilterContext, T eventArgs)
        {
            return CheckForMatches(eventFilterContext, eventArgs);
        }

        /// <summary>
        /// The &amp;&amp; short-circuits, so CheckForMatches never runs for an event the predicate
        /// rejects.
        /// </summary>
        public bool ApplyFilterAndMatched(IEventFilterContext eventFilterContext, T eventArgs)
        {
            return IsFilterRelevant(eventFilterContext, eventArgs) && Matches(eventFilterContext, eventArgs);
        }

        /// <summary>
        /// Overridable hook around FilterPredicate. A subclass can wrap or replace the relevance
        /// check without changing IsFilterRelevant.
        /// </summary>
        protected virtual bool CheckFilterPredicate(IEventFilterContext eventFilterContext, T eventArgs)
        {
           return FilterPredicate(eventFilterContext, eventArgs); 
        }

        // Darauf hin wird geprueft ob das Event verwendet wird oder nicht.
        protected abstract bool FilterPredicate(IEventFilterContext eventContext, T eventArgs);

        // Wenn die Bedingung erfuellt ist wird gegen die eigentliche verwendete Logik geprueft.
        protected abstract bool CheckForMatches(IEventFilterContext eventFilterContext, T eventArgs);
    }
}
