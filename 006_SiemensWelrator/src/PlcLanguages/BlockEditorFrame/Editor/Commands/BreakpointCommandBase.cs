/*
 * Shared command-target logic for breakpoint commands. Subclasses supply hooks for whether the
 * command is active, what it executes, a redirected editor command or a delegated breakpoint
 * command, and the base decides which of these runs. Execution and UI updates check the hooks in a
 * fixed order and then act through the shared IBreakpointLogic, whose breakpoint service makes the
 * changes and whose command processor runs redirected commands. A non-null result from a subclass
 * is logged as feedback and handed back to the service. For access control it exposes a mapping
 * provider that asks for the MonitorOnlineValues operation on a code block root object.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Debugging;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.TriggerConditionDialog;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.Utilities;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Commands
{
	internal class BreakpointCommandBase : ICommandTarget, IServiceProvider
	{
		#region structure

		/// <summary>
		/// Icon of this command; SetIcon replaces it with a delegated command's icon when
		/// UpdateCommandUI hands the UI update to that command.
		/// </summary>
		private string m_IconID;		

		/// <summary>
		/// Compared with ICommand.CommandID in IsResponsible to decide whether this target serves a
		/// command.
		/// </summary>
		public string InternalCommandID { get; }

		/// <summary>
		/// Shared source of the breakpoint service, breakpoint lists, selection, view and command
		/// processor that every operation here goes through.
		/// </summary>
		protected IBreakpointLogic ActualBreakpointLogic { get; }

		protected IBreakpointService BreakpointService
		{
			get
			{
				return this.ActualBreakpointLogic.BreakpointService;
			}
		}

		/// <summary>
		/// Never null: a null list from the logic becomes an empty array, so subclasses can read
		/// Length directly.
		/// </summary>
		protected IBreakPoint[] AllBreakpoints
		{
			get
			{
				return this.ActualBreakpointLogic.BreakpointList ?? new IBreakPoint[0];
			}
		}

		protected bool IsThereAnyBreakpoint
		{
			get
			{
				return this.AllBreakpoints != null && this.AllBreakpoints.Length != 0;
			}
		}

		#endregion

		#region constructor

		/// <summary>
		/// When a result is logged, Execute casts the logic object to IDlc to reach its working
		/// context, so that object must implement IDlc.
		/// </summary>
		public BreakpointCommandBase(IBreakpointLogic breakpointLogic, string commandID, string iconID)
		{
			this.ActualBreakpointLogic = breakpointLogic;
			this.InternalCommandID = commandID;
			this.m_IconID = iconID;
		}

		#endregion

		#region ICommandTarget Members

		/// <summary>
		/// Runs the dispatch below and then refreshes the toolbar whatever the outcome, NotHandled
		/// included, so button states follow any change to the breakpoints.
		/// </summary>
		CommandResult ICommandTarget.Execute(ICommand command)
		{
			CommandResult commandResult = this.Execute(command);
			this.ActualBreakpointLogic.UpdateToolbar();
			return commandResult;
		}

		public string CreateMacro(ICommand command)
		{
			return null;
		}

		public TargetUndoBehavior GetUndoBehavior(ICommand command)
		{
			return TargetUndoBehavior.None;
		}

		/// <summary>
		/// Throws for a null command; otherwise it matches the command ID by exact, case-sensitive
		/// string equality.
		/// </summary>
		public bool IsResponsible(ICommand command)
		{
			if ((object)command == null)
			{
				throw new ArgumentNullException("command");
			}
			return command.CommandID == this.InternalCommandID;
		}

		public void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
		{
			simpleDescription = null;
			detailedDescription = null;
			tooltipText = null;
		}

		/// <summary>
		/// Dispatch order: a delegated breakpoint command wins, then a redirected editor command
		/// run through the logic's command processor, then this command's own DoExecute when
		/// breakpoints are available and IsActive agrees; with the default hooks it falls through
		/// to NotHandled.
		/// </summary>
		private CommandResult Execute(ICommand command)
		{
			BreakpointCommandBase activeBreakpointCommand = this.GetActiveBreakpointCommand(command);
			if (activeBreakpointCommand != null)
			{
				return activeBreakpointCommand.Execute(command);
			}
			ICommand editorCommand = this.GetEditorCommand(command);
			if ((object)editorCommand != null)
			{
				this.ActualBreakpointLogic.CommandProcessor.Execute(editorCommand);
				return editorCommand.CommandResult;
			}
			if (this.IsAvailable() && this.IsActive(command))
			{
				IBreakpointResult breakpointResult = this.DoExecute(command);
				// A null result still counts as Handled; only a non-null result is logged to the
				// working context, with its message cell shown in the inspector, and then passed
				// to the service for processing.
				if ((object)breakpointResult != null)
				{
					IFeedback feedback = new FeedbackBuilder().SetMessage(breakpointResult.MessageCell).SetDisplayStrategy(DisplayStrategy.ShowInInspector).Build();
					feedback.Log(((IDlc)(object)this.ActualBreakpointLogic).WorkingContext);
					this.BreakpointService.ProcessResult(breakpointResult, ((IDlc)(object)this.ActualBreakpointLogic).WorkingContext);
				}
				return new CommandResult(CommandReturnCodes.Handled);
			}
			return new CommandResult(CommandReturnCodes.NotHandled);
		}

		/// <summary>
		/// Returns false only for a null updateUI; every other path returns true after updating,
		/// enabling or disabling the item. Unlike Execute, a redirected editor command is checked
		/// before a delegated breakpoint command.
		/// </summary>
		public bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
		{
			if ((object)updateUI == null)
			{
				return false;
			}
			BreakpointCommandBase activeBreakpointCommand = this.GetActiveBreakpointCommand(command);
			ICommand editorCommand = this.GetEditorCommand(command);
			if ((object)editorCommand != null)
			{
				this.ActualBreakpointLogic.CommandProcessor.UpdateUI(updateUI, editorCommand);
				return true;
			}
			if (activeBreakpointCommand != null)
			{
				// The delegate updates the UI first, then its icon replaces this command's icon
				// and the stored m_IconID changes with it.
				activeBreakpointCommand.UpdateCommandUI(command, updateUI);
				this.SetIcon(updateUI, activeBreakpointCommand.m_IconID);
				return true;
			}
			if (this.IsAvailable() && this.IsActive(command))
			{
				this.ActualBreakpointLogic.SetUpdateUiEnabled(updateUI, true);
				return true;
			}
			// Reached when breakpoints are unavailable or IsActive is false, so the item is shown
			// disabled instead of being left unchanged.
			this.ActualBreakpointLogic.SetUpdateUiEnabled(updateUI, false);
			return true;
		}
		#endregion

		#region IServiceProvider Members

		/// <summary>
		/// Answers only IAcpMappingProvider requests; the provider calls back into
		/// GetAcpOperationInfo for each command it checks.
		/// </summary>
		public object GetService(Type serviceType)
		{
			if (serviceType == typeof(IAcpMappingProvider))
			{
				return AcpMappingProviderFactory.Create(GetAcpOperationInfo);
			}
			return null;
		}

		/// <summary>
		/// Throws for a null command. Returns null when no root object is found, otherwise a
		/// one-entry list that asks for the MonitorOnlineValues operation on that root object.
		/// </summary>
		protected virtual IEnumerable<AcpOperationInfo> GetAcpOperationInfo(ICommand command)
		{
			if (command == null)
				throw new ArgumentNullException("command");

			AcpRootObject acpRootObject;
			if (!TryGetRootObject(out acpRootObject))
				return null;
			List<AcpOperationInfo> acpOperationInfoList = new List<AcpOperationInfo>();
			AcpOperation acpOperation = new AcpOperation("MonitorOnlineValues", null);
			acpOperationInfoList.Add(new AcpOperationInfo(acpRootObject, acpOperation));
			return (IEnumerable<AcpOperationInfo>)acpOperationInfoList;
		}

		private bool TryGetRootObject(out AcpRootObject rootObject)
		{
			// Assigned first so the out parameter is set before the provider is asked; the
			// provider's out value then overwrites it.
			rootObject = AcpRootObject.Empty;
			IAcpRootObjectProvider rootObjectProvider = AcpRootObjectProviderFactory.Create("Siemens.Welrator.Lang.CodeBlock.*");
			return rootObjectProvider.TryGetAcpRootObject(out rootObject);
		}


		#endregion

		#region private methods

		/// <summary>
		/// Default hooks: not active, no result, no redirected editor command and no delegated
		/// command; subclasses override the ones they need.
		/// </summary>
		protected virtual bool IsActive(ICommand command)
		{
			return false;
		}

		protected virtual IBreakpointResult DoExecute(ICommand command)
		{
			return null;
		}

		protected virtual ICommand GetEditorCommand(ICommand command)
		{
			return null;
		}

		protected virtual BreakpointCommandBase GetActiveBreakpointCommand(ICommand command)
		{
			return null;
		}

		/// <summary>
		/// Objects carried by the command take precedence over the logic's current selection, and
		/// objects that are not IBreakpointListItem are dropped. Example: two command objects, one
		/// list item and one other object, give a one-item list; if neither is a list item, the
		/// result is empty and the logic's selection is not consulted.
		/// </summary>
		protected IList<IBreakpointListItem> GetSelectedBreakpoints(ICommand command)
		{
			if (command.CommandObjects != null && command.CommandObjects.Count > 0)
			{
				List<IBreakpointListItem> breakpointListItemList = new List<IBreakpointListItem>(command.CommandObjects.Count);
				foreach (object commandObject in command.CommandObjects)
				{
					if (commandObject is IBreakpointListItem)
						breakpointListItemList.Add(commandObject as IBreakpointListItem);
				}
				return breakpointListItemList;
			}
			return this.ActualBreakpointLogic.SelectedBreakpoints;
		}

		/// <summary>
		/// Maps each selected item to its breakpoint in the same order; a null selection gives an
		/// empty array, so callers never receive null.
		/// </summary>
		protected IBreakPoint[] GetSelectedBreakpointsInfo(ICommand command)
		{
			IList<IBreakpointListItem> selectedBreakpoints = this.GetSelectedBreakpoints(command);
			if (selectedBreakpoints == null)
				return new IBreakPoint[0];
			List<IBreakPoint> breakPointList = new List<IBreakPoint>(selectedBreakpoints.Count);
			foreach (IBreakpointListItem breakpointListItem in (IEnumerable<IBreakpointListItem>)selectedBreakpoints)
				breakPointList.Add(breakpointListItem.Breakpoint);
			return breakPointList.ToArray();
		}

		protected bool IsThereAnySelection(ICommand command)
		{
			return this.GetSelectedBreakpoints(command) != null && this.GetSelectedBreakpoints(command).Count > 0;
		}

		private void SetIcon(ICommandUIUpdate updateUI, string iconId)
		{
			this.m_IconID = iconId;
			this.ActualBreakpointLogic.SetUpdateUiIcon(updateUI, iconId);
		}

		/// <summary>
		/// Unavailable when there is no breakpoint service; otherwise the service, which must
		/// implement IBreakpointServiceState, reports availability.
		/// </summary>
		private bool IsAvailable()
		{
			if (this.BreakpointService == null)
				return false;
			return ((IBreakpointServiceState)this.BreakpointService).IsBreakpointFunctionalityAvailable;
		}

		#endregion
	}
}
