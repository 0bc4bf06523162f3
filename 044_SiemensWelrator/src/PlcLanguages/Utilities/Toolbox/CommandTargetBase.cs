using Siemens.Automation.CommonServices;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.Utilities.Toolbox
{
	/// <summary>
	/// A base implementation of <see cref="ICommandTarget"/>.
	/// </summary>
	public abstract class CommandTargetBase : ICommandTarget
	{
		/// <summary>
		/// Shared instances returned by many handlers; changing one of them affects every handler
		/// that returns it.
		/// </summary>
		public static readonly CommandResult Handled = CommandResults.Handled();
		public static readonly CommandResult NotHandled = CommandResults.NotHandled();
		public static readonly CommandResult ErrorRollback = CommandResults.ErrorRollback();
		public static readonly CommandResult ErrorAbort = CommandResults.ErrorAbort();

		#region Implementation of ICommandTarget

		/// <summary>
		/// Executes a command.
		/// </summary>
		/// <param name="command">The command to execute. The implementor should just return if she cannot
		/// handle this command instance.</param>
		public abstract CommandResult Execute(ICommand command);

		/// <summary>
		/// Determines whether this target is responsible for the given command instance.
		/// </summary>
		/// <param name="command">The command for which to find a handler.</param>
		/// <returns>True if this target is responsible for the command instance.</returns>
		public virtual bool IsResponsible(ICommand command)
		{
			// By default a target claims every command; subclasses must narrow this, or in a
			// CommandTargetList it takes every command and hides the later targets.
			return true;
		}

		/// <summary>
		/// Is called by the framework to update the UI of the menu item or context menu that is associated
		/// with the command. If the command handler does not implement this method, the frame work turns
		/// on the menu item and the context menu item.
		/// </summary>
		/// <param name="command">The command, for which the menu item should be updated.</param>
		/// <param name="updateUI">The update UI interface.</param>
		/// <returns>True if the update UI call has been handled.</returns>
		public virtual bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
		{
			// Default: turn on the menu item and the context menu item
			if (updateUI != null)
			{
				// Without an override, commands are always enabled and the call always counts as
				// handled.
				updateUI.Enabled = true;
			}

			return true;
		}

		public virtual TargetUndoBehavior GetUndoBehavior(ICommand command)
		{
			return TargetUndoBehavior.NoneExplicitlySpecified;
		}

		public virtual string CreateMacro(ICommand command)
		{
			return null;
		}

		public virtual void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
		{
			MultiLanguageString description = null;
			tooltipText = null;
			// All three descriptions are null, which leaves the text to the caller's default.
			simpleDescription = detailedDescription = description;
		}

		#endregion
	}
}
