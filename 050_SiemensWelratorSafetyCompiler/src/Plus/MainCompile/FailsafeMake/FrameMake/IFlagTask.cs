namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake
{
    using Interface.Trees.Coded;

    /// <summary>
    /// This class manage the changing of flags
    /// </summary>
    internal interface IFlagTask : ITaskName
    {
        /// <summary>
        /// Calculates the flags.
        /// </summary>
        void Execute();
    }
}
