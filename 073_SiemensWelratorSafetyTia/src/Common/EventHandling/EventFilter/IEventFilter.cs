/*
 * A filter over failsafe change events that carries its rule type and three checks, each given a
 * filter context: whether the filter is relevant, whether it matches, and a combined
 * apply-and-match.
 */
namespace Siemens.Welrator.Safety.Tia.Common.EventHandling.EventFilter
{
    public interface IEventFilter<in T> where T : IFailsafeObjectChangedEventArgs
    {
        FilterRuleType FilterRuleType { get; }
        bool IsFilterRelevant(IEventFilterContext eventFilterContext, T eventArgs);
        bool Matches(IEventFilterContext eventFilterContext, T eventArgs);
        bool ApplyFilterAndMatched(IEventFilterContext eventFilterContext, T eventArgs);
    }

}
