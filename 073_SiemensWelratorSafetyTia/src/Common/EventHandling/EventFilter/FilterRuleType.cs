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
        NegativeMatch,
        // Other names of the two rules that the safety parts' filters use: a positive rule is a white list, a
        // negative one a black list (as the two members above describe them).
        Positive = PositiveMatch,
        Whitelist = PositiveMatch,
        Negative = NegativeMatch,
        Blacklist = NegativeMatch,
        // The core's block filter (054) asks for the criteria it names to be met: a positive rule.
        RequireAll = PositiveMatch,
    }
}
