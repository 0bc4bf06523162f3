namespace Siemens.Welrator.Safety.Interface.Trees.Coded
{
    /// <summary>
    /// Tells whether a call is added at the end or at the start of the call order.
    /// </summary>
    public enum CallOrderInsertionMode
    {
        Append,
        InsertAtBegin,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        AfterCallPlaceholder = 2,
        BeforeCallPlaceholder = 3,
        OnEnd = 4,
        Prepend = 5,
    }
}
