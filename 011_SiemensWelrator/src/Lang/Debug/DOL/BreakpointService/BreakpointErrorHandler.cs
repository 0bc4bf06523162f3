using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.Debug.DOL.BreakpointService
{
    /// <summary>
    /// Called when a breakpoint error occured.
    /// </summary>
    /// <param name="breakpoint">Breakpoint</param>
    /// <param name="messageCell">Message</param>
    public delegate void BreakpointErrorHandler(IBreakPoint breakpoint, IMessageCell messageCell);
}
