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
        Area,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        BaseOffset = 8,
        Call = 9,
        DataBlockLength = 10,
        DataMember = 11,
        Peripheral = 12,
    }
}
