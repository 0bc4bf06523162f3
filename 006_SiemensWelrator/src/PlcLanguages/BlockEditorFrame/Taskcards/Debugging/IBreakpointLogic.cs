/*
 * Backs the breakpoint task card. It exposes the current view, the breakpoint list and breakpoint
 * service, the command processor, the editor command target and the online interlock. State flags
 * cover online, offline, halted, program status and which stepping commands are possible. Methods
 * select the next breakpoint and refresh the toolbar and command UI.
 */
using System.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online.Interlock;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Debugging
{
    public interface IBreakpointLogic
    {
        IView ActualView { get; }
        bool AreRunsAndStepsAvailable { get; }
        ICommandProcessor CommandProcessor { get; }
        IBreakPoint[] BreakpointList { get; }
        IBreakpointService BreakpointService { get; }
        ICommandTarget EditorCommandTarget { get; }
        bool IsHalted { get; }
        bool IsOffline { get; }
        bool IsOnline { get; }
        bool IsSingleStepPossible { get; }
        bool IsRunToPossible { get; }
        bool IsProgramStatusRunning { get; }
        bool IsStepIntoPossible { get; }
        bool IsStepOutPossible { get; }
        IList<IBreakpointListItem> SelectedBreakpoints { get; }
        BreakpointView View { get; }
        void SelectNextBreakpoint();
        /// <summary>
        /// Sets the enabled state on the given command UI update object, while SetUpdateUiIcon sets
        /// its icon by id.
        /// </summary>
        void SetUpdateUiEnabled(ICommandUIUpdate updateUI, bool value);
        void SetUpdateUiIcon(ICommandUIUpdate updateUI, string iconId);
        void UpdateToolbar();
        IOnlineInterlock OnlineInterlock { get; }
    }
}
