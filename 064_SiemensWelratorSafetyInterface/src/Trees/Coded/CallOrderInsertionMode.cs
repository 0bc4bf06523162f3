namespace Siemens.Welrator.Safety.Interface.Trees.Coded
{
    /// <summary>
    /// Tells whether a call is added at the end or at the start of the call order.
    /// </summary>
    public enum CallOrderInsertionMode
    {
        Append,
        InsertAtBegin
    }
}
