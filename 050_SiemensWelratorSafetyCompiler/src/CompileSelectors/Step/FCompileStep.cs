namespace Siemens.Welrator.Safety.Compiler.CompileSelectors.Step
{
    /// <summary>
    /// Steps during an F-Compile
    /// </summary>
    internal enum FCompileStep
    {
        /// <summary>
        /// Before HMC compile step
        /// </summary>
        Pre,

        /// <summary>
        /// Main step, usually HMC compile
        /// </summary>
        Main,

        /// <summary>
        /// Post step
        /// </summary>
        Post
    }
}
