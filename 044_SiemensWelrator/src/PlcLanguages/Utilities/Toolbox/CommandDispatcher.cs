using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.ObjectFrame.Meta.Core;
using Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider;

namespace Siemens.Welrator.PlcLanguages.Utilities.Toolbox
{
	/// <summary>
	/// Helper class that allows easy registration of command event handlers.
	/// </summary>
	public class CommandDispatcher : CommandTargetBase, ICommandContainer, IServiceProvider
	{
		#region Fields

		/// <summary>
		/// Shared by every dispatcher as a marker for blocked commands; IsResponsible compares
		/// against this exact instance, so it must never be replaced by a new handler.
		/// </summary>
		private static readonly UICommandHandler s_BlockCommandHandler = new UICommandHandler(string.Empty) { Enabled = false };

		/// <summary>
		/// The actions (for commands that were added via <see cref="Add(string, CommandExecuteDelegate)"/>).
		/// </summary>
		private readonly IDictionary<string, CommandExecuteDelegate> m_Actions = new PEDictionary<string, CommandExecuteDelegate>();
		/// <summary>
		/// Asked before the view check and before the registered handlers, so a filter wins even
		/// when the view is not active.
		/// </summary>
		private ICommandTarget m_Filter;
		/// <summary>
		/// The command handlers (for commands that were added via <see cref="Add(string, ICommandTarget)"/>.
		/// </summary>
		private IDictionary<string, ICommandTarget> m_Commands;
		/// <summary>
		/// Together with m_LastHandler this caches the routing decision for one command ID; a
		/// second query for the same ID reuses m_LastHandler without asking the handlers again.
		/// </summary>
		private string m_LastCommandID = String.Empty;
		private ICommandTarget m_LastHandler;
		private IViewFrame m_ResponsibleView;
		private IActiveEditorService m_ActiveEditorService;
		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the command dispatcher that handles this particular command.
		/// </summary>
		/// <value>
		/// Returns the of type <see cref="ICommandTarget"/>.
		/// </value>
		public ICommandTarget Filter
		{
			get
			{
				return m_Filter;
			}
			set
			{
				m_Filter = value;
				// The cached handler may have been chosen without the new filter, so the next
				// query must route again.
				ClearCache();
			}
		}

		/// <summary>
		/// Gets or sets the command target that is responsible, if no other dispatcher can handle the command.
		/// </summary>
		public ICommandTarget DefaultTarget { get; set; }

		#endregion

		#region Events

		/// <summary>
		/// Callback that is called *before* a command is executed.
		/// You can use it to trigger initializing code, like collecting UI information from a dialog.
		/// </summary>
		public event EventHandler<CommandExecuteEventArgs> PreExecuteCommand;

		/// <summary>
		/// Callback that is called *after* the handler has been executed.
		/// You can use it to trigger a refresh on a dialog-based command.
		/// </summary>
		public event EventHandler<CommandExecuteEventArgs> PostExecuteCommand;

		#endregion

		#region Additional properties

		/// <summary>
		/// Gets the active command.
		/// </summary>
		/// <value>
		/// Returns the of type <see cref="ICommand"/>.
		/// </value>
		public ICommand ActiveCommand { get; private set; }

		/// <summary>
		/// Is responible for commands from a specific view.
		/// </summary>
		public IViewFrame ResponsibleView
		{
			get
			{
				return m_ResponsibleView;
			}
			set
			{
				m_ResponsibleView = value;
				if (m_ResponsibleView != null)
				{
					var workingContext = m_ResponsibleView.WorkingContext;
					// The editor service is what lets IsResponsible tell whether this view is the
					// active one; it is loaded only while a view is set.
					m_ActiveEditorService = (IActiveEditorService) workingContext.DlcManager.Load("Siemens.Automation.FrameApplication.ActiveEditorService");
				}
				else
				{
					m_ActiveEditorService = null;
				}
			}
		}

		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="CommandDispatcher"/> class.
		/// </summary>
		/// <param name="target">Is just an abstraction to allow class overloadings.</param>
		public CommandDispatcher(object target)
		{
		}

		#region Public methods

		/// <summary>
		/// Adds a new delegate command handler.
		/// </summary>
		/// <param name="commandID">The command to listen for.</param>
		/// <param name="action">The method to call if the command is executed.</param>
		public void Add(string commandID, CommandExecuteDelegate action)
		{
			// Dictionary Add throws on a duplicate command ID, so each command can be registered
			// only once per dispatcher.
			m_Actions.Add(commandID, action);
		}

		/// <summary>
		/// Adds a new delegate command handler.
		/// </summary>
		/// <param name="commandID">The command to listen for.</param>
		/// <param name="action">The method to call if the command is executed.</param>
		public void Add(string commandID, Func<bool> action)
		{
			m_Actions.Add(commandID, UICommandHandler.BuildAction(action));
		}

		/// <summary>
		/// Adds a new command handler.
		/// </summary>
		/// <param name="commandID">The command to listen for.</param>
		/// <param name="commandHandler">The commant handler to call if the command is executed.</param>
		public void Add(string commandID, ICommandTarget commandHandler)
		{
			if (m_Commands == null)
			{
				// Created on first use, so a dispatcher with only delegate actions keeps
				// m_Commands null; IsEmpty counts only m_Actions.
				m_Commands = new PEDictionary<string, ICommandTarget>( 7);
			}

			// Throws on a duplicate ID; this also applies to BlockCommand, which goes through this
			// overload.
			m_Commands.Add(commandID, commandHandler);
		}

		/// <summary>
		/// Adds a new command handler.
		/// </summary>
		/// <param name="commandIds"></param>
		/// <param name="commandHandler">The commant handler to call if the command is executed.</param>
		public void Add(string[] commandIds, ICommandTarget commandHandler)
		{
			if (commandIds == null)
			{
				throw new ArgumentNullException("commandIds");
			}

			foreach (var commandId in commandIds)
			{
				Add(commandId, commandHandler);
			}
		}

		/// <summary>
		/// Adds the UI handler.
		/// </summary>
		/// <param name="commandID">The command ID.</param>
		/// <param name="action">The action.</param>
		/// <param name="updateUI">The update UI.</param>
		/// <param name="undoBehavior">The undo behavior.</param>
		public IUICommandHandler Add(string commandID, CommandExecuteDelegate action, CommandUpdateUIDelegate updateUI, TargetUndoBehavior undoBehavior = TargetUndoBehavior.NoneExplicitlySpecified)
		{
			return AddUIHandler(new UICommandHandler(commandID, action, updateUI) { UndoBehavior = undoBehavior });
		}

		/// <summary>
		/// Adds the UI handler.
		/// </summary>
		/// <param name="commandID">The command ID.</param>
		/// <param name="action">The action.</param>
		/// <param name="updateUI">The update UI.</param>
		/// <param name="undoBehavior">The undo behavior.</param>
		/// <param name="simpleDescription">The simple description.</param>
		public IUICommandHandler Add(string commandID, CommandExecuteDelegate action, CommandUpdateUIDelegate updateUI, MultiLanguageString simpleDescription,
			TargetUndoBehavior undoBehavior = TargetUndoBehavior.NoneExplicitlySpecified)
		{
			return AddUIHandler(new UICommandHandler(commandID, action, updateUI)
			                    {
				                    UndoBehavior = undoBehavior,
				                    SimpleDescription = simpleDescription
			                    });
		}

		public IUICommandHandler AddUIHandler(string commandID, CommandExecuteDelegate action)
		{
			return AddUIHandler(new UICommandHandler(commandID, action));
		}

		public IUICommandHandler AddUIHandler(string commandID, Func<bool> action)
		{
			return AddUIHandler(new UICommandHandler(commandID, action));
		}

		public IUICommandHandler AddUIHandler(string commandID, CommandExecuteDelegate action, CommandUpdateUIDelegate updateUI)
		{
			return AddUIHandler(new UICommandHandler(commandID, action, updateUI));
		}

		public IUICommandHandler Add(IUICommandHandler commandHandler)
		{
			if (commandHandler == null)
			{
				throw new ArgumentNullException("commandHandler");
			}

			// Registered under the handler's own CommandID, so the ID cannot differ from the one
			// the handler checks in IsResponsible.
			Add(commandHandler.CommandID, commandHandler);
			return commandHandler;
		}

		public IUICommandHandler AddUIHandler(IUICommandHandler commandHandler)
		{
			return Add(commandHandler);
		}

		/// <summary>
		/// Adds a new command handler.
		/// </summary>
		/// <param name="commandHandlers"></param>
		public void AddRange(params IUICommandHandler[] commandHandlers)
		{
			if (commandHandlers == null)
			{
				throw new ArgumentNullException("commandHandlers");
			}

			foreach (var handler in commandHandlers)
			{
                Add(((ICommandHandler)handler).CommandID, handler);
			}
		}

		/// <summary>Removes the specified command from the handler list. </summary>
		/// <param name="commandID">The command to remove.</param>
		public void Remove(string commandID)
		{
			// Removing clears the cached handler, so the next query for any command routes again.
			m_Actions.Remove(commandID);
			ClearCache();
			if (m_Commands != null)
			{
				m_Commands.Remove(commandID);
			}
		}

		/// <summary>
		/// Blocks the command.
		/// </summary>
		/// <param name="commandID">The command id.</param>
		public void BlockCommand(string commandID)
		{
			// Blocking claims the ID in m_Commands, so a handler added later under the same ID
			// throws.
			Add(commandID, s_BlockCommandHandler);
		}

		///<summary>Sets the undo description for the last handled command.</summary>
		public void SetActiveUndoDescription(MultiLanguageString undoDescription)
		{
			// Only a handler that is a UICommandHandler can take the text; for any other last
			// handler the call does nothing.
			var uiHandler = m_LastHandler as UICommandHandler;
			if (uiHandler != null)
			{
				uiHandler.SimpleDescription = undoDescription;
			}
		}

		#endregion

		#region Overrides of CommandTargetBase

		public override bool IsResponsible(ICommand command)
		{
			if (command == null)
			{
				throw new ArgumentNullException("command");
			}

			// A rebuild-all compile is always refused here, even when a handler is registered for
			// it.
			if (command.CommandID == "Application.Compile" && command.Arguments != null && command.Arguments.Count > 0)
			{
				// Only the responsible view should generate rebuild all
				var additionalCompileInfoValue = command.Arguments["AdditionalCompileInfo"];
				if (additionalCompileInfoValue != null && (string) additionalCompileInfoValue == "REBUILD_ALL")
				{
					return false;
				}
			}

			// Cached path: the same command ID reuses the earlier decision, but a handler found
			// earlier may still refuse this command instance.
			if (m_LastCommandID == command.CommandID)
			{
				if (m_LastHandler == null)
				{
					return false;
				}
				if ( m_LastHandler == s_BlockCommandHandler)
				{
					return false;
				}
				return m_LastHandler.IsResponsible(command);
			}

			// new command ---
			m_LastCommandID = command.CommandID;

			// test specific handler
			if (Filter != null && Filter.IsResponsible(command))
			{
				// use command comes from this view
				m_LastHandler = Filter;
				return true;
			}

			// test if handler is responsible for the view
			if (ResponsibleView != null && m_ActiveEditorService != null)
			{
				// When this dispatcher is tied to a view and another view (or no editor) is
				// active, the command is blocked; the block is cached until the ID changes or the
				// filter is reset.
				if (m_ActiveEditorService.ActiveEditor == null || m_ActiveEditorService.ActiveEditor.ActiveViewFrame != ResponsibleView)
				{
					m_LastHandler = s_BlockCommandHandler;
					return false;
				}
			}

			// try to find responsible handler
			if (m_Commands != null && m_Commands.TryGetValue(command.CommandID, out m_LastHandler))
			{
				// check if handler is responsible (can veto)
				if (m_LastHandler != null && m_LastHandler.IsResponsible(command))
				{
					return true;
				}
			}

			if (m_Actions.TryGetValue(command.CommandID, out var action))
			{
				if (action != null)
				{
					// A new wrapper is built on each fresh lookup, so undo text set through
					// SetActiveUndoDescription lasts only until the next lookup.
					m_LastHandler = new UICommandHandler(command.CommandID, action);
					// we found a command handler since the action is set
					return true;
				}
			}

			if (DefaultTarget != null && DefaultTarget.IsResponsible(command))
			{
				// use command comes from this view
				m_LastHandler = DefaultTarget;
				return true;
			}

			// Cleared so that GetTarget and Execute do not reuse a handler that refused.
			m_LastHandler = null;
			return false;
		}

		public override CommandResult Execute(ICommand command)
		{
			if (command == null)
			{
				throw new ArgumentNullException("command");
			}

			var result = NotHandled;

			try
			{
			ActiveCommand = command;

				// A subscriber can handle the command itself by setting a result other than
				// NotHandled; then routing is skipped, but PostExecuteCommand still runs through
				// finally.
				if (PreExecuteCommand != null)
				{
					// Reset first so that a result left over from an earlier run cannot look like
					// a pre-execute answer.
					command.CommandResult = NotHandled;
					PreExecuteCommand(this, new CommandExecuteEventArgs(command));
					var preExecuteResult = command.CommandResult;
					if (preExecuteResult.ReturnCode != CommandReturnCodes.NotHandled)
					{
						result = command.CommandResult;
						return result;
					}
				}

			// When the ID is cached, a refused or blocked result leaves m_LastHandler null or set
			// to the disabled blocker.
			if (IsResponsible(command))
			{
				if (m_LastHandler != null)
				{
					result = m_LastHandler.Execute(command);
				}
			}
			}
			finally
			{
				if (PostExecuteCommand != null)
				{
					// Post subscribers see the final result, which is NotHandled if routing or the
					// handler threw.
					command.CommandResult = result;
					PostExecuteCommand(this, new CommandExecuteEventArgs(command));
				}

            ActiveCommand = null;
			}

            return result;
		}

		public override String CreateMacro(ICommand command)
		{
			var target = GetTarget(command);
			return target == null ? null : target.CreateMacro(command);
		}

		public override void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
		{
			var target = GetTarget(command);
			if (target != null)
			{
				target.GetDescription(command, out simpleDescription, out detailedDescription, out tooltipText);
			}
			else
			{
				base.GetDescription(command, out simpleDescription, out detailedDescription, out tooltipText);
			}
		}

		public override TargetUndoBehavior GetUndoBehavior(ICommand command)
		{
			var target = GetTarget(command);
			return target == null ? TargetUndoBehavior.NoneExplicitlySpecified : target.GetUndoBehavior(command);
		}

		public override bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
		{
			ICommandTarget target = GetTarget(command);
			return target != null && target.UpdateCommandUI(command, updateUI);
		}

		#endregion

		/// <summary>
		/// Gets the service.
		/// </summary>
		/// <param name="serviceType">Type of the service.</param>
		/// <returns>the service object.</returns>
		public object GetService(Type serviceType)
		{
			if (serviceType == typeof(IAcpMappingProvider))
			{
				// The provider calls back into GetTarget, so access-control data comes from
				// whichever handler would receive the command.
				return new CommandAcpMappingProvider(GetTarget);
			}

			return null;
		}

		#region private

		private void ClearCache()
		{
			m_LastCommandID = string.Empty;
		}

		private ICommandTarget GetTarget(ICommand command)
		{
			if (command == null)
			{
				return null;
			}
			if (m_LastCommandID != command.CommandID)
			{
				// Called only for its side effect of filling the cache; the returned flag is
				// ignored, so a refusing handler left in m_LastHandler can still be returned.
				IsResponsible(command);
			}
			return m_LastHandler;
		}

		public IUICommandHandler this[string commandID]
		{
			get
			{
				ICommandTarget handler = null;
				// Only handlers added through m_Commands are found; delegate actions registered
				// through Add(string, CommandExecuteDelegate) return null.
				m_Commands?.TryGetValue(commandID, out handler);
				return handler as IUICommandHandler;
			}
		}

		public IUICommandHandler this[ICommand command]
		{
			get
			{
				if (command == null)
				{
					throw new ArgumentNullException("command");
				}

				return this[command.CommandID];
			}
		}

		#endregion overrides

		public IEnumerable<ICommandTarget> CommandHandler
		{
			get
			{
				// Null rather than empty while no handler has been registered.
				return m_Commands?.Values;
			}
		}

		/// <summary>
		/// Counts only delegate actions, not the handlers in m_Commands.
		/// </summary>
		public bool IsEmpty => m_Actions.Count == 0;
	}
}
