namespace Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel
{
    /// <summary>
    /// How a symbol is used, as its users combine and test it: read, written (its value set), instantiated,
    /// as a static variable or a default value; used at all, or deleted.
    /// </summary>
    [System.Flags]
    public enum SymbolUsageKind
    {
        None = 0,
        Unused = None,
        Read = 1 << 0,
        WriteAccess = 1 << 1,
        SetValue = WriteAccess,
        ReadOrWrite = Read | WriteAccess,
        Instantiate = 1 << 2,
        StaticVariable = 1 << 3,
        DefaultValue = 1 << 4,
        Used = 1 << 5,
        Deleted = 1 << 6,
    }
}
