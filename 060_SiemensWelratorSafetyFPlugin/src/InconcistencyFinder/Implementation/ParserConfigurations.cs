namespace Siemens.Welrator.Safety.FPlugin.InconcistencyFinder.Implementation
{
    /// <summary>
    /// ValueInitial is fixed at 0, so a default-initialized field selects the initial value.
    /// </summary>
    public enum ActValueType
    {
        ValueInitial = 0,
        ValueActual,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        ValueStart = 2,
    }
    /// <summary>
    /// Time units from hours down to milliseconds, in that order.
    /// </summary>
    public enum TimeType
    {
        H, M, S, MS
    }
}
