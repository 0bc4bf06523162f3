/*
 * Moves the editor to another network by building a search-replace command marked as a routing
 * request and running it through the block editor's command processor. Subclasses choose the
 * direction and whether every network or only one is affected. Execute returns Ok at once when the
 * command carries a true "CancelledCommand" argument. When the "UndoableMultiNetworkCommand"
 * argument is present, it wraps the command in an UndoableRouteCommand instead of routing
 * directly. SetUndoArgument toggles that argument. After a direct search, the focus returns to the
 * child control that was active before, and a successful or not-found result is reported as
 * CommandCanceled.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Library.Core;
using Siemens.Automation.CommonServices.Library.Interfaces;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.View;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands._RoutingCommands
{
	/// <summary>
	/// The direction and execution type fixed at construction are the only search settings that
	/// differ between subclasses.
	/// </summary>
	internal abstract class RouteToNetworkCommand : CommandBase
	{
	    #region nested types

        internal enum RoutingDirection
	    {
	        Up,
	        Down
	    }

	    internal enum ExecutionType
	    {
	        AllNetworks,
	        SingleNetwork
	    }

        #endregion

        #region members

        ///<summary>Searchreplace command id</summary>
        private const string CommandIDSearchReplace = "IECPL.BlockEditorFrame.SearchReplace";
        ///<summary> Crossreference Argument </summary>
        private const string RouteCommandArg = "RouteToNetworks";
		///<summary> CommandID Argument </summary>
		private const string CommandIDArg = "CommandID";
        /// <summary>Constant used for Cancelled Command</summary>
        private const string CancelledCommand = "CancelledCommand";
	    private RoutingDirection m_Direction;
	    private ExecutionType m_ExecutionType;

	    #endregion

		#region construction

        public RouteToNetworkCommand(IBlockEditorLogic blockEditorLogicBase, RoutingDirection direction, ExecutionType type)
            : base(blockEditorLogicBase)
		{
	        this.m_Direction = direction;
	        this.m_ExecutionType = type;
		}
		#endregion

		#region ICommand implementation

        ///<inherits/>
	    public override CommandResult Execute(ICommand command)
	    {
			if(command == null)
			{
				throw new System.ArgumentNullException("command");
			}

	        // The argument is read with "as bool?", so a missing or non-bool value becomes null
	        // and routing goes ahead.
	        var cancelled = command.Arguments[CancelledCommand] as bool?;
	        if (cancelled.HasValue && cancelled.Value)
	            return new CommandResult(CommandReturnCodes.Ok);

            // Only the presence of the argument counts, not its value.
            if (CheckUndoableCommandArg(command))
	            return DoUndoable(command);
            return Normal(command);
	    }

        private CommandResult DoUndoable(ICommand command)
	    {
            // The wrapper receives this same command object under its InternalCommand argument and
            // runs it through the processor.
            var undoableCommand = BlockEditorLogicBase.BlockEditorControlBase.CommandProcessor.CreateCommand(UndoableRouteCommand.CommandID);
            undoableCommand.Arguments[UndoableRouteCommand.InternalCommand] = command;

            return BlockEditorLogicBase.BlockEditorControlBase.CommandProcessor.Execute(undoableCommand).CommandResult;
	    }

        /// <summary>Executes the route command described in the our command</summary>
        /// <param name="command">a reference route command providing all info to be routed to another network(s)</param>
        /// <returns>the resulting command result</returns>
        private CommandResult Normal(ICommand command)
        {
            // The control is captured before the search runs so that HandleCommandResult can give
            // it focus back afterwards.
            var uiControl = GetLastFocusedChildControl();

            var blockEditorControlBase = BlockEditorLogicBase.BlockEditorControlBase;

            ICommand searchCmd = BlockEditorLogicBase.BlockEditorControlBase.CommandProcessor.CreateCommand(CommandIDSearchReplace);
	        searchCmd.CommandTarget = BlockEditorLogicBase;
	        searchCmd.WorkingContext = BlockEditorLogicBase.WorkingContext;
	        searchCmd.Arguments = new NameObjectCollection();
            searchCmd.Arguments.Add(CommandIDArg, command.CommandID);
            // This flag, together with the original command ID, marks the search as a routing
            // request and not a plain text search.
            searchCmd.Arguments.Add(RouteCommandArg, true);
	        searchCmd.Arguments.Add("Start", "Current");
	        // Up maps to "Up" and every other value maps to "Down".
	        searchCmd.Arguments.Add("SearchReplaceOption.Direction", this.m_Direction == RoutingDirection.Up ? "Up" : "Down");
	        searchCmd.Arguments.Add("SearchReplaceOption.MatchCase", true);
	        searchCmd.Arguments.Add("SearchReplaceOption.MatchWholeWord", true);

	        // ReplaceAll is added only for AllNetworks, so SingleNetwork leaves the option out
	        // entirely.
	        if (this.m_ExecutionType == ExecutionType.AllNetworks)
	            searchCmd.Arguments.Add("SearchReplaceOption.ReplaceAll", true);
	            
	        searchCmd.Arguments.Add("SearchTextPosition", -1);

            var cmdResult = blockEditorControlBase.CommandProcessor.Execute(searchCmd).CommandResult;
	        
            return HandleCommandResult(cmdResult, uiControl);
        }

	    private CommandResult HandleCommandResult(CommandResult cmdResult, IUIControl startChild)
        {
            // A result is rewritten when it is Ok, or when it is CommandCanceled and carries
            // ReturnValues whose Found is false. For example, an Ok result comes back as
            // CommandCanceled, while any other code, or a canceled result with Found true, is
            // returned unchanged.
            if (cmdResult.ReturnCode == CommandReturnCodes.Ok ||
                (cmdResult.ReturnCode == CommandReturnCodes.CommandCanceled &&
                 cmdResult.ReturnValue is ReturnValues &&
                 !(cmdResult.ReturnValue as ReturnValues).Found))
            {
                // startChild is null when the block editor logic or its control is gone, and focus
                // is not moved if the control already has it.
                if (startChild != null && !startChild.Focused)
                    startChild.Focus();
                cmdResult.ReturnCode = CommandReturnCodes.CommandCanceled;
            }

            return cmdResult;
        }

        ///<inherits/>
		public override TargetUndoBehavior GetUndoBehavior(ICommand command)
		{
			// The command itself never creates an undo entry; an undoable run goes through
			// UndoableRouteCommand.
			return TargetUndoBehavior.None;
		}
		#endregion

		#region private methods
        /// <summary> Gets the last focused child control of the block editor.
        /// Returns null if block editor is closing. </summary>
        private IUIControl GetLastFocusedChildControl()
        {
            // Either link in the chain may be null, and then the method returns null.
            var be = BlockEditorLogicBase?.BlockEditorControlBase;
            return be?.LastActiveUIControlDeep;
        }

        private bool CheckUndoableCommandArg(ICommand command)
	    {
	        return command.Arguments["UndoableMultiNetworkCommand"] != null;
	    }
		/// <summary>
		/// Adds the marker when it is absent and removes it when it is present, so calling this
		/// twice leaves the arguments as they were.
		/// </summary>
		protected void SetUndoArgument(ICommand command)
		{
			if (!this.CheckUndoableCommandArg(command))
            {
                command.Arguments.Add("UndoableMultiNetworkCommand", "set");
            }
            else
            {
                command.Arguments.Remove("UndoableMultiNetworkCommand");
            }
		}


		#endregion

	}
}
