/*
 * Breakpoint state that can also enable a given breakpoint, reporting success as a bool.
 */
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.Debug.DOL.BreakpointService
{
    internal interface IValidBreakpointState : IBreakpointState
    {
        bool Enable(IBreakPoint breakpoint);
    }
}
