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
    }
}
