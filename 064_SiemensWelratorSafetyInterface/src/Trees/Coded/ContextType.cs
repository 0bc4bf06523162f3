namespace Siemens.Welrator.Safety.Interface.Trees.Coded
{
    /// <summary>
    /// DbNumber is fixed at 0 and later members count up from it, so adding a member in the middle
    /// shifts the values after it.
    /// </summary>
    internal enum ContextType
    {
        DbNumber = 0,
        DbLength,
        BitOffset,
        ByteLength,
        Out,
        GctxAdaptionBlock,
        In,
        Area
    }
}
