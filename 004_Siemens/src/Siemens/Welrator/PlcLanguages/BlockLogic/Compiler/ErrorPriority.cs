namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler
{
    /// <summary>
    /// Priority of a compiler error (named by CompilerTempIdentProvider). None, the default, stands for an error that
    /// belongs to no particular statement: its value 0 is the uid such errors carry.
    /// </summary>
    internal enum ErrorPriority
    {
        None = 0,
    }
}
