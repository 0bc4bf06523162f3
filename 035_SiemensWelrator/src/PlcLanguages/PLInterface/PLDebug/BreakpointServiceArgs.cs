using System;

namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug
{
    /// <summary>
    /// The data of a breakpoint service event of the PLC languages (named by BreakpointLogic, BreakpointService, IBreakpointService).
    /// </summary>
    public class BreakpointServiceArgs : EventArgs
    {
    }
}
