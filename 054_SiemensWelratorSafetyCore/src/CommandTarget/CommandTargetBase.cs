namespace Siemens.Welrator.Safety.Core.CommandTarget
{
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Safety.Core.CommandTarget.Validation;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.FOM.Internal;

    /// <summary>
    /// Base class providing common functionality for command targets.
    /// </summary>
    internal abstract class CommandTargetBase : AbstractDlc
    {
        #region Protected Methods

        /// <summary>
        /// Gets the argument with the specified key from the command.
        /// </summary>
        /// <typeparam name="T">The type of the argument.</typeparam>
        /// <param name="command">The command containing the arguments.</param>
        /// <param name="argument">The key of the argument.</param>
        /// <returns>The argument associated with the specified key.</returns>
        protected T GetArgument<T>(ICommand command, string argument)
        {
            // The argument must be present and of type T: a missing key or a wrong type makes this
            // throw instead of returning a default. Callers should validate first.
            return (T)command.Arguments[argument];
        }

        /// <summary>
        /// Validates the arguments of the command.
        /// </summary>
        /// <param name="command">The command containing the arguments.</param>
        /// <param name="arguments">The keys of the arguments to validate.</param>
        protected void ValidateArguments(ICommand command, params string[] arguments)
        {
            // Use this before GetArgument where a missing argument should fail fast.
            // AreArgumentsValid is the non-throwing form for optional paths.
            CommandArgumentValidation.ValidateArguments(command, arguments);
        }

        /// <summary>
        /// Checks if the arguments of the command are valid.
        /// </summary>
        /// <param name="command">The command containing the arguments.</param>
        /// <param name="arguments">The keys of the arguments to check.</param>
        /// <returns><c>true</c> if all arguments are valid; otherwise, <c>false</c>.</returns>
        protected bool AreArgumentsValid(ICommand command, params string[] arguments)
        {
            return CommandArgumentValidation.AreArgumentsValid(command, arguments);
        }

        /// <summary>
        /// Gets the F CPU object from the controller target of the command.
        /// </summary>
        /// <param name="command">The command containing the controller target argument.</param>
        /// <returns>The F CPU object associated with the controller target.</returns>
        protected IFCpu GetFCpuFromTarget(ICommand command)
        {
            // The controller target must map to an F CPU. Use TryGetFCpuFromTarget when the target
            // may not be a fail-safe controller.
            return this.FailsafeObjectFactory.Create<IFCpu>(this.GetControllerTarget(command));
        }

        /// <summary>
        /// Tries to get the F CPU object from the controller target of the command.
        /// </summary>
        /// <param name="command">The command containing the controller target argument.</param>
        /// <param name="fCpu">When this method returns, contains the F CPU object if the controller target is valid; otherwise, <c>null</c>.</param>
        /// <returns><c>true</c> if the controller target is valid and the F CPU object was retrieved; otherwise, <c>false</c>.</returns>
        protected bool TryGetFCpuFromTarget(ICommand command, out IFCpu fCpu)
        {
            // The ControllerTarget argument itself must still exist and be an ICoreObject; only
            // the F CPU creation step is allowed to fail softly.
            return this.FailsafeObjectFactory.TryCreate(this.GetControllerTarget(command), out fCpu);
        }

        /// <summary>
        /// Gets the controller target object from the command.
        /// </summary>
        /// <param name="command">The command containing the controller target argument.</param>
        /// <returns>The controller target object associated with the command.</returns>
        protected ICoreObject GetControllerTarget(ICommand command)
        {
            // Every command that uses the target helpers has to carry an ICoreObject under the key
            // "ControllerTarget".
            return this.GetArgument<ICoreObject>(command, "ControllerTarget");
        }

        /// <summary>
        /// Gets the value from the command.
        /// </summary>
        /// <typeparam name="T">The type of the value.</typeparam>
        /// <param name="command">The command containing the value argument.</param>
        /// <returns>The value associated with the command.</returns>
        protected T GetValue<T>(ICommand command)
        {
            // The value always comes from the "Value" key, so one command holds at most one such
            // value.
            return this.GetArgument<T>(command, "Value");
        }

        #endregion
    }
}
