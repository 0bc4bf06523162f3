namespace Siemens.Welrator.Lang.IPI.File
{
    /// <summary>
    /// The programming language enum values its users tell apart.
    /// </summary>
    public enum ProgrammingLanguageEnum
    {
        None,
        GRAPH,
        GRAPH_PLUS
    }
}
