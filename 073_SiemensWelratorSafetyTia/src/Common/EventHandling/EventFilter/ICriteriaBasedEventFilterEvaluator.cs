/*
 * Applies named filter criteria of any entry type to TArgs event arguments under a positive or
 * negative rule, returning a bool; contravariance lets an evaluator for a base argument type serve
 * derived ones.
 */
namespace Siemens.Welrator.Safety.Tia.Common.EventHandling.EventFilter
{
    public interface ICriteriaBasedEventFilterEvaluator<in TArgs>
    {
        bool ApplyFilter<TFilter>(string filterName, FilterRuleType filterRuleType, TArgs eventArgs, IEventFilterCriteria<TFilter> eventFilterCriteria);
    }
}
