using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.GenerateSource
{
    /// <summary>
    /// Turns a GenerateSourceException into a command result.
    /// </summary>
    internal interface IGenerateSourceExceptionHandling
    {
        #region Public Methods
        /// <summary>
        /// Handles the exception.
        /// </summary>
        /// <param name="exception">The exception.</param>
        /// <returns>Command result</returns>
        CommandResult HandleException(GenerateSourceException exception);
        #endregion Public Methods
    }
}
