using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Debugging;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands
{
    /// <summary>
    /// Command that goes to the selected breakpoint
    /// </summary>
    internal class GotoBreakpointLocation : BreakpointCommandBase
    {
        /// <summary>
        /// Icon shown for the jump to a breakpoint location.
        /// </summary>
        public static readonly string CommandID = "IECPL.LanguageFrame.GotoBreakpointLocation";
        private static readonly string IconID = "ICO_PE_TcBpGotoThis";

        public GotoBreakpointLocation(IBreakpointLogic breakpointLogic)
            : base(breakpointLogic, CommandID, IconID)
        {}

        /// <summary>
        /// Indicates whether the command is enabled within the code editors.
        /// Only a single selected breakpoint will activate the command.
        /// </summary>
        protected override bool IsActive(ICommand command)
        {
            // Exactly one breakpoint must be selected, because a jump needs a single target; both
            // zero and several disable it.
            return GetSelectedBreakpoints(command) != null && GetSelectedBreakpoints(command).Count == 1;
        }

        /// <summary>
        /// Builds an Application.EditObject command that opens the breakpoint's block; returns null
        /// when inactive or when the breakpoint has no address.
        /// </summary>
        protected override ICommand GetEditorCommand(ICommand command)
        {
            ICommand gotoCommand = null;
            // The activity check is repeated because this method can be called without a preceding
            // enabled state.
            if (IsActive(command))
            {
                // Index 0 is valid because IsActive proved the count is exactly one.
                IBreakpointListItem bpInfo = GetSelectedBreakpoints(command)[0];
                // The list item, its breakpoint and its address may each be null; any null leaves
                // the result null.
                if (bpInfo?.Breakpoint?.BreakPointAddress is not null)
                {
                    gotoCommand = CreateGotoLocationCommand(this.ActualBreakpointLogic.CommandProcessor, bpInfo.Breakpoint.BreakPointAddress);
                }
            }
            return gotoCommand;
        }

        // make only one entry out of it
        protected override System.Collections.Generic.IEnumerable<Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider.AcpOperationInfo> GetAcpOperationInfo(ICommand command)
        {
            return null;
        }

        /// <summary>
        /// Creates the command for switching to a different execution location (breakpoint location).
        /// <returns>a command to go to the designated execution location; <c>null</c> if the breakpoint address is <c>null</c>.</returns>
        /// </summary>
        private static ICommand CreateGotoLocationCommand(ICommandProcessor commandProcessor, IBreakPointAddress breakpointAddress)
        {
            ICommand gotoCommand = null;
            // Both inputs are needed: the processor creates the command and the address supplies
            // block, network and UID.
            if (commandProcessor is not null && (breakpointAddress is not null))
            {
                gotoCommand = commandProcessor.CreateCommand("Application.EditObject");

                // The block is the only command object, so the editor opens exactly that block.
                gotoCommand.CommandObjects = new System.Collections.ArrayList(1);
                gotoCommand.CommandObjects.Add(breakpointAddress.Block);

                gotoCommand.Arguments = new NameObjectCollection();
                // Opening the debug task card together with the block shows the breakpoint context
                // on arrival.
                gotoCommand.Arguments["OpenDebugTaskCard"] = true;
                // The network ID and the UID together locate the breakpoint inside the opened
                // block.
                gotoCommand.Arguments["NetID"] = breakpointAddress.NetId;
                gotoCommand.Arguments["UID"] = breakpointAddress.UId;
            }
            return gotoCommand;
        }

    }
}
