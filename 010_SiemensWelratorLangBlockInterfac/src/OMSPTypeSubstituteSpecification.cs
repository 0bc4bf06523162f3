namespace Siemens.Welrator.Lang.BlockInterface.DOLInternal.Compile.ConfiguredTypes
{
    /// <summary>
    /// The omsptype substitute specification values its users tell apart.
    /// </summary>
    public enum OMSPTypeSubstituteSpecification
    {
        NoSubstitution,
        Substitute_Classic,
        Substitute_Retain,
        Substitute_Volatile,
        Classic,
        Retain,
        Volatile,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        FIXED_OFFSETS = 7,
        PARTIAL_OPTIMIZED = 8,
        COMPLETE_STANDARD = 9,
        NONE = 10,
    }
}
