using System;

using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.TextEditor.PLLogic;

using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.NodeInformation;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.Commands
{
	/// <summary>
	/// ICommandTarget for commands regarding IEC text editor folding.
	/// </summary>
	public class ProcessCmdSetFoldingExpando : ICommandTarget
	{
		/// <summary>
		/// Creates a macro command string for a command
		/// </summary>
		/// <param name="command">Command to create macro command string for</param>
		/// <returns>Macro command string or null for unrecordable commands</returns>
		public string CreateMacro(ICommand command)
		{
			// Returning null marks this command as not recordable in macros.
			return null;
		}

		/// <summary>
		/// Executes the command.
		/// </summary>
		/// <param name="command">Command</param>
		/// <returns>Result of command execution.</returns>
		public CommandResult Execute(ICommand command)
		{
			if (command == null)
			{
				throw new ArgumentNullException("command");
			}

			((IECPLFoldingManager)m_IecplLogic.FoldingManager)?.SetFoldingExpando(m_IecplLogic.CompileUnit, false);
			return new CommandResult(CommandReturnCodes.Success);
		}

		/// <summary>
		/// Gets the description of the command.
		/// </summary>
		/// <param name="command">Command</param>
		/// <param name="simpleDescription">A short title for the action to execute the command</param>
		/// <param name="detailedDescription">Detailled description of the actual action</param>
		/// <param name="tooltipText">Tooltip text</param>
		public void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
		{
			if (command != null)
			{
				// The "Folding.Action" argument must be present and hold a string resource key; it
				// is resolved against the text editor resources and reused for title, details and
				// tooltip.
				string action = (string)command.Arguments["Folding.Action"];
				simpleDescription = new MultiLanguageString(action,
					"Siemens.Automation.CommonServices.TextEditor",
					"Siemens.Automation.CommonServices.TextEditor.Resources.TextEditorResources");

				detailedDescription = simpleDescription;
				tooltipText = simpleDescription;
			}
			else
			{
				// A null command yields empty strings so the out parameters are always assigned.
				simpleDescription = (MultiLanguageString)"";
				detailedDescription = (MultiLanguageString)"";
				tooltipText = (MultiLanguageString)"";
			}
		}

		/// <summary>
		/// Gets the undo behavior of the command.
		/// </summary>
		/// <param name="command">Command</param>
		/// <returns>TargetUndoBehavior.Instructive</returns>
		public TargetUndoBehavior GetUndoBehavior(ICommand command)
		{
			// Instructive undo behavior is reported for every command, whatever its arguments.
			return TargetUndoBehavior.Instructive;
		}

		/// <summary>
		/// Tests whether given command is responsible for executing it.
		/// </summary>
		/// <param name="command">Command to test</param>
		/// <returns>True, if he is responsible</returns>
		public virtual bool IsResponsible(ICommand command)
		{
			// Any non-null command is accepted; the target does not inspect the command type or
			// its arguments.
			if (command != null)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Is called to update the ui of the given command, e.g. set checkstate of a menu item.
		/// </summary>
		/// <param name="command">Command determining update behaviour</param>
		/// <param name="updateUI">Object wichi updates ui</param>
		/// <returns>True, if update was ok</returns>
		public virtual bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
		{
			if (updateUI == null)
			{
				return false;
			}
			// The assignment sets the command enabled and its value, true, is returned; only a
			// null updater reports failure.
			return updateUI.Enabled = true;
		}

		#region attributes

		private readonly Siemens.Welrator.PlcLanguages.IECPLTextEditor.IECPLLogic m_IecplLogic;

		#endregion

		#region construction
		/// <summary>
		/// Creates an instance of ProcessCmdSetFoldingExpando. 
		/// </summary>
		/// <param name="iecplLogic">Corresponding PLLogic object for IEC text editor</param>
		public ProcessCmdSetFoldingExpando(Siemens.Welrator.PlcLanguages.IECPLTextEditor.IECPLLogic iecplLogic)
		{
			m_IecplLogic = iecplLogic;
		}
		#endregion
	}
}
