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
        Volatile
    }
}
