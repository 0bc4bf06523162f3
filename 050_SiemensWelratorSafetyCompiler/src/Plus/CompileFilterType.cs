namespace Siemens.Welrator.Safety.Compiler.Plus
{
    /// <summary>
    /// The kind of compile filter used for a failsafe compile process.
    /// </summary>
    internal enum CompileFilterType
    {
        /// <summary>
        /// No is zero, so a default-initialised field of this type means no filter.
        /// </summary>
        No = 0,
        Init = 1,
        AfterMainCompile = 2,
    }
}
