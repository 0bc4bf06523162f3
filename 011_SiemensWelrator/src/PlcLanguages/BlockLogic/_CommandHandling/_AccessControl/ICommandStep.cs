using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.PlcLanguages.BlockLogic._CommandHandling._AccessControl
{
    /// <summary>
    /// One step of a command that runs in steps over its context: the caller proceeds while the step
    /// is in <see cref="CommandStateEnum.CallStack"/> and takes the command's result from the step it
    /// ends with.
    /// </summary>
    internal interface ICommandStep<TContext>
    {
        CommandStateEnum State { get; }

        /// <summary>
        /// Does this step's work and returns the step that follows.
        /// </summary>
        ICommandStep<TContext> Proceed();

        /// <summary>
        /// The result of the command that ends with this step.
        /// </summary>
        CommandResult End();
    }
}
