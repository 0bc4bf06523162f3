using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.Debug.DOL.BreakpointService
{
    /// <summary>
    /// Interface for breakpoint service initializer.
    /// </summary>
    public interface IBreakpointServiceInitializer : IBreakpointService
    {
        /// <summary>
        /// Gets all breakpoints an decices it they have to be installed.
        /// </summary>
        void CheckDeviceAfterCreate();
    }
}
