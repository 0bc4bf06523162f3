namespace Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.Service.Eventing
{
    /// <summary>
    /// Why named value types changed: added, changed, or their file changed (e.g. a system library went away).
    /// </summary>
    public enum ChangeReason
    {
        Add,
        Changed,
        FileChange,
        // Members the callers name that this copy lacked.
        Reassigned = 3,
        // A compile of the named value types (the safety program skips its own rebuild on it; a value after the highest).
        NvtCompile = 4,
    }
}
