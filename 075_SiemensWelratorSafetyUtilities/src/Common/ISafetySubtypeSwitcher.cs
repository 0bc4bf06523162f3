namespace Siemens.Welrator.Safety.Utilities.Common
{
    using Siemens.Automation.CommonServices;
    using System;

    /// <summary>
    /// Switches the current programming language subtype between standard and safety
    /// </summary>
    public interface ISafetySubtypeSwitcher : IDisposable
    {
        /// <summary>
        /// Toggles the current subtype of programming language
        /// </summary>
        /// <returns>The new command result</returns>
        CommandResult ToggleSafetySubtype();
    }
}
