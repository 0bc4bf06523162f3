using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.Debug.DOL.BreakpointService
{
    /// <summary>
    /// Called when breakpoint state changed.
    /// </summary>
    /// <param name="breakpoint">Breakpoint</param>
    /// <param name="changeType">Change type of breakpoint</param>
    public delegate void BreakpointChangedHandler(IBreakPoint breakpoint, ChangeType changeType);
}
