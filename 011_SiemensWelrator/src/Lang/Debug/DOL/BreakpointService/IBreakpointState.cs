/*
 * Describes one state of a debugger breakpoint: status flags plus operations that install,
 * activate, deactivate or switch it, with job results reported through StateResult.
 */
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Lang.Debug.DOL.BreakpointService
{
    internal interface IBreakpointState 
    {
        Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.BreakPointState State { get; }

        bool SwitchedOff { get; }

        bool Temporary { get; }

        bool ContinuousActiveStateInHalt { get; }

        bool TriggerAfterAddress { get; }

        bool IsVisible { get; }

        BreakpointType BreakpointType { get; }

        string MessageId { get; }

        bool CanBeEnabled { get; }

        bool CanBeDisabled { get; }

        bool IsInAnInstalledStated { get; }

        bool IsReallyInstalledOnDevice { get; }

        event JobResultHandler StateResult;

        void HandleJobResult(object sender, JobResultArgs args);

        bool Install(IBreakPoint breakpoint);

        bool Deinstall();

        bool Activate();
        
        bool AppendToActivate(IDebugStateJob debugStateJob);

        bool Deactivate();

        /// <summary>
        /// A state object comes back through the out parameter, and the callback receives a state
        /// object once switching is ready, so the caller may end up holding a different state.
        /// </summary>
        void SwitchOff(SwitchReadyCallback switchReadyCallback, out IBreakpointState breakpointState);

        void SwitchOn(IBreakPoint breakpoint, SwitchReadyCallback switchReadyCallback);
    }

    internal delegate void SwitchReadyCallback(IBreakpointState newBreakpointState);
}
