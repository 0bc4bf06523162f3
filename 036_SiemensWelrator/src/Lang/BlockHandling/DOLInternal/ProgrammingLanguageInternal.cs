namespace Siemens.Welrator.Lang.BlockHandling.DOLInternal
{
    /// <summary>
    /// The programming languages the block handling knows inside beside the public ones; callers
    /// compare them with <see cref="DOLExternal.ProgrammingLanguage"/> through their numbers, so a
    /// language has the number of its public counterpart.
    /// </summary>
    public enum ProgrammingLanguageInternal
    {
        CFC = DOLExternal.ProgrammingLanguage.CFC,
        // The sequence (GRAPH) language: its cross-reference locations come from the graph block logic.
        AWL_collaborative2 = DOLExternal.ProgrammingLanguage.GRAPH,
    }
}
