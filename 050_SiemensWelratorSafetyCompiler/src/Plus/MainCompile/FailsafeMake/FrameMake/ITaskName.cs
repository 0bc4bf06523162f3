namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake
{
    /// <summary>
    /// Simple get access to task names.
    /// </summary>
    internal interface ITaskName
    {
        /// <summary>
        /// Gets the name.
        /// </summary>
        string Name { get; }
    }
}
