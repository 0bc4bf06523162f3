using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.Debug.DOL.BreakpointService
{
    /// <summary>
    /// This interface provides functions to access breakpoints.
    /// Furthermore, the CallEnvironment for the breakpoints can be modified.
    /// </summary>
    public interface IBreakpointServiceInternal : IBreakpointService
    {
        /// <summary>
        /// Activate the breakpoints. Only installed breakpoints can be activated.
        /// </summary>
        /// <param name="breakPoints">Breakpoints</param>
        /// <returns>Result of the activation process</returns>
        IBreakpointResult ActivateBreakpoints(IBreakPoint[] breakPoints);

        /// <summary>
        /// Deactivate the breakpoints.
        /// </summary>
        /// <param name="breakPoints"> Breakpoints</param>
        /// <returns>Result of the deactivation process</returns>
        IBreakpointResult DeactivateBreakpoints(IBreakPoint[] breakPoints);

        /// <summary>
        /// Installs the breakpoints.
        /// </summary>
        /// <param name="breakPoints">Breakpoints to install.</param>
        /// <returns>Breakpoint result of the process.</returns>
        IBreakpointResult InstallBreakPoints(IBreakPoint[] breakPoints);

        /// <summary>
        /// Removes the breakpoints.
        /// </summary>
        /// <param name="breakPoints">Breakpoints to remove.</param>
        /// <returns>Breakpoint result of the process.</returns>
        IBreakpointResult DeinstallBreakPoints(IBreakPoint[] breakPoints);

        /// <summary>
        /// Gets the internal hald address, which is a specific address, used for debug purpose.
        /// </summary>
        HaltAddress InternalHaltAddress { get; }
    }
}
