namespace Siemens.Welrator.Safety.Tia.Common.EventHandling.EventFilter
{
    public enum FilterRuleType
    {
        /// <summary>
        /// Event is only firing, when the event contains at least one event entity which is defined in a filter
        /// </summary>
        PositiveMatch,
        /// <summary>
        /// Event in NOT firing, when the event contains at least one event entity which is defined in a filter
        /// </summary>
        NegativeMatch
    }
}
