namespace Siemens.Welrator.Safety.Interface.Trees.Coded
{
    /// <summary>
    /// Public; a value of 0 reads as Undef.
    /// </summary>
    public enum VirtualSection
    {
        Undef,
        Static,
        Input,
        Output,
        InOut,
        InOutInput,
        InOutOutput,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        InitialValue = 7,
        Invalid = 8,
        None = 9,
        Parify = 10,
        Temp = 11,
        TempOutInOut = 12,
        VStatEnd = 13,
        VStatStart = 14,
    }
}
