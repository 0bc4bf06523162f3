namespace Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel
{
    /// <summary>
    /// The symbol usage kind, as its users build and read it.
    /// </summary>
    [System.Flags]
    public enum SymbolUsageKind
    {
        None = 0,
        Read = 1 << 0,
        WriteAccess = 1 << 1,
        ReadOrWrite = Read | WriteAccess,
        Instantiate = 1 << 2,
        DefaultValue = 1 << 3,
        SetValue = 1 << 4,
        StaticVariable = 1 << 5,
        Deleted = 1 << 6,
        Used = 1 << 7,
        Unused = 1 << 8,
    }
}
