namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors
{
    /// <summary>
    /// Default if configuration is skiped.
    /// </summary>
    internal class NothingTodoInstructionBlockConfigurator : IInstructionBlockConfigurator
    {
        /// <summary>
        /// Does nothing, so ProtectInitialBlock only restores state and marks the block.
        /// </summary>
        public void Configure()
        {
        }
    }
}
