/*
 * A command target that answers only for its own command ID. It runs an optional execute delegate
 * and an optional UI-update delegate, and keeps Enabled, Checked, undo behavior and description as
 * settable properties. Bool-returning functions are adapted into these delegates by BuildAction
 * and BuildUpdateUI.
 */
using System;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.Utilities.Toolbox
{
	/// <summary>
	/// A "UI" <see cref="ICommandTarget"/> which provides default implementations for some of the things required by <see cref="ICommandTarget"/>.
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("command handler={CommandID} enabled={Enabled}")]
	public class UICommandHandler : CommandTargetBase, IUICommandHandler
	{
        public CommandExecuteDelegate ExecuteAction { get; set; }

        public CommandUpdateUIDelegate UpdateUI { get; set; }

		public TargetUndoBehavior UndoBehavior { get; set; }

		public MultiLanguageString SimpleDescription{ get; set; }

		public bool Enabled { get; set; }

		public bool Checked { get; set; }

		public UICommandHandler(string commandID)
		{
			CommandID = commandID;
			// New handlers start enabled and with no explicit undo behavior.
			Enabled = true;
			UndoBehavior = TargetUndoBehavior.NoneExplicitlySpecified;
		}

		public UICommandHandler(string commandID, CommandExecuteDelegate action)
			: this(commandID)
		{
			ExecuteAction = action;
		}

		public UICommandHandler(string commandID, Func<bool> action)
			: this(commandID, BuildAction(action))
		{}

		public UICommandHandler(string commandID, CommandExecuteDelegate action, CommandUpdateUIDelegate updateUI)
			: this(commandID, action)
		{
			UpdateUI = updateUI;
		}

		public UICommandHandler(string commandID, Func<bool> action, Func<bool> enableUpdateUI) : this(commandID, BuildAction(action), BuildUpdateUI(enableUpdateUI))
		{
		}

		public static CommandExecuteDelegate BuildAction(Func<bool> action)
		{
			// A true result maps to the shared Handled result and false to ErrorRollback. For
			// example, a function returning false makes Execute report a rollback.
			return command => action() ? Handled : ErrorRollback;
		}

		public static CommandUpdateUIDelegate BuildUpdateUI(Func<bool> enableUpdateUI)
		{
			return (command, updateUI) =>
			{
				// The function only decides Enabled, and the update always counts as handled.
				updateUI.Enabled = enableUpdateUI();
				return true;
			};
		}

		public override CommandResult Execute(ICommand command)
		{
			if (command == null || ExecuteAction == null )
			{
				// A missing command or action yields NotHandled instead of throwing.
				return NotHandled;
			}
			return ExecuteAction(command);
		}

		public override bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
		{
			if (updateUI != null)
			{
				updateUI.Checked = Checked;
				updateUI.Enabled = Enabled;
				
				if (Enabled)
				{
					// Visible is only forced on when enabled. A disabled handler leaves Visible as
					// it was.
					updateUI.Visible = true;
				}
				
				// The stored flags are applied first, so the delegate can override them. Without a
				// delegate or a command, the update counts as handled.
				return  UpdateUI == null || command == null || UpdateUI(command, updateUI);
			}
			// With no update interface, the base returns true without touching anything.
			return base.UpdateCommandUI(command, updateUI);
		}

		public override TargetUndoBehavior GetUndoBehavior(ICommand command)
		{
			return UndoBehavior;
		}

		public override void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
		{
			if (SimpleDescription == null)
			{
				base.GetDescription(command, out simpleDescription, out detailedDescription, out tooltipText);
			}
			else
			{
				// One text serves as the simple description, the detailed description and the
				// tooltip.
				simpleDescription = SimpleDescription;
				detailedDescription = SimpleDescription;
				tooltipText = SimpleDescription;
			}
		}

		public override bool IsResponsible(ICommand command)
		{
			// The match is an exact, case-sensitive string comparison of command IDs.
			return command != null && command.CommandID == CommandID;
		}

		public string CommandID { get; private set; }
	}
}
