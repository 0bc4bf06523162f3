namespace Siemens.Welrator.Safety.Utilities.Common
{
    using Siemens.Automation.CommonServices;
    using System;

    /// <summary>
    /// The disposable scope is expected to end the added compiler selector.
    /// </summary>
    public interface IPrivateCompilerSelectorAdder : IDisposable
    {
        /// <summary>
        /// Sets a compiler selector to the given command result.
        /// If the private compiler selector is set to to true the type "private" is be added to "global".
        /// In any case the "global" part of the compiler will be set to true.
        /// </summary>
        /// <returns>The new command result</returns>
        CommandResult AddSelector();
    }
}
