using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.Debug.DOL.BreakpointService
{
    /// <summary>
    /// Breakpoint result interface
    /// </summary>
    internal interface IBreakpointResultInternal : IBreakpointResult, System.IDisposable
    {
        /// <summary>
        /// Processes the working context.
        /// </summary>
        /// <param name="viewWorkingContext">View working context.</param>
        /// <returns>Result.</returns>
        Result ProcessResult(IWorkingContext viewWorkingContext);
    }
}
