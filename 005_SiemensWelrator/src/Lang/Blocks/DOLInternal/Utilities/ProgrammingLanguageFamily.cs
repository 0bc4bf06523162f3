namespace Siemens.Welrator.Lang.Blocks.DOLInternal.Utilities
{
    /// <summary>
    /// Defines the available programming language families
    /// </summary>
    public enum ProgrammingLanguageFamily
    {
        /// <summary>
        /// Undef is the first member, so it is the default value when no family is set.
        /// </summary>
        Undef,
        LAD,
        FBD,
        STL,
        BRIVOBEX,
        DB,
        GRAPH,
        ProDiag,
        CB,
        CEM,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Ladder = 10,
    }
}
