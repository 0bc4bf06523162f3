namespace Siemens.Welrator.Lang.IPI.File
{
    /// <summary>
    /// The programming language enum values its users tell apart.
    /// </summary>
    public enum ProgrammingLanguageEnum
    {
        None,
        // 011's IpiTypeTransition casts the model's language number to this enum: 6 is Graph there (011's Ipi
        // CodeBlock.IsGraphBlock).
        GRAPH = 6,
        GRAPH_PLUS
    }
}
