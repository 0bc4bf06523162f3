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
    }
}
