using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.Debug.DOL.BreakpointService
{
    /// <summary>
    /// Interface for breakpoint test.
    /// </summary>
    internal interface IBreakPointTest
    {
        /// <summary>
        /// Occurs when break job has a result.
        /// </summary>
        event JobResultHandler BreakJobResultArrived;

        /// <summary>
        /// Gets the break job.
        /// </summary>
        IDebugBreakJob BreakJob { get; }

        /// <summary>
        /// Gets the breakpoint state.
        /// </summary>
        IBreakpointState BreakpointState { get; }

        /// <summary>
        /// Checks if breakpoint is installed.
        /// </summary>
        void Check();
    }
}
