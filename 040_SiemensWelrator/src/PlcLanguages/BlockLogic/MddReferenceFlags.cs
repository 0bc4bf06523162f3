namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The bits of IMDDPlusServiceCompile.SupportsReferences: references supported for transient use, always
    /// (persistent), and for function block types.
    /// </summary>
    [System.Flags]
    internal enum MddReferenceFlags
    {
        None = 0,
        Transient = 1,
        Persistent = 2,
        Fbt = 4
    }
}
