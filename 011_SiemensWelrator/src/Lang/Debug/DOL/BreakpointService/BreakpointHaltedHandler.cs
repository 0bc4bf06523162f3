using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.Debug.DOL.BreakpointService
{
    /// <summary>
    ///  Called when breakpoint is halted.
    /// </summary>
    /// <param name="breakpoint">Breakpoint</param>
    public delegate void BreakpointHaltedHandler(IBreakPoint breakpoint);
}
