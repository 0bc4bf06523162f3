using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.CompileSelectors
{
    /// <summary>
    /// Interface allowing to check whether failsafe compile is required
    /// </summary>
    internal interface IFSplCompileNotification
    {
        /// <summary>
        /// Checks and returns true if failsafe compile is required, false otherwise
        /// </summary>
        /// <param name="compiledIecplObjects">Changes from HMC indicated by Openness</param>
        bool IsFailsafeCompileRequired(IEnumerable<ICoreObject> compiledIecplObjects);
    }

    /// <summary>
    /// Factory to create <see cref="IFSplCompileNotification"/> instance
    /// </summary>
    internal interface IFSplCompileNotificationFactory
    {
        /// <summary>
        /// Creates <see cref="IFSplCompileNotification"/> instance
        /// </summary>
        /// <param name="cpu">Cpu</param>
        IFSplCompileNotification CreateFSplCompileNotification(IProgrammableDevice cpu);       
    }
}
