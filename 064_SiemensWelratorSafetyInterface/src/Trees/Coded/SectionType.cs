namespace Siemens.Welrator.Safety.Interface.Trees.Coded
{
    /// <summary>
    /// A value of 0 reads as Correction.
    /// </summary>
    internal enum SectionType
    {
        Correction,
        Jump,
        Initialisation,
        Finalisation,
        PlainRelated,
        // The kinds of the tree sections the F-compiler's tree parameters (050) name; values after the last.
        Main,
        DataFlow,
        ControlFlow,
        StateWriting,
        Unassigned,
    }
}
