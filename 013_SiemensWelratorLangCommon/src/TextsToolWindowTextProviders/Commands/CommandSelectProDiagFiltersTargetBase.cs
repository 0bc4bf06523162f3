/*
 * Abstract command target that gives derived targets permissive defaults: every command is
 * claimed, its UI is enabled, it has no undo, no macro and no descriptions. Derived classes must
 * implement Execute and may override the rest. CommandSelectComboBoxFilters does this, narrowing
 * responsibility to two command ids. The static Handled, NotHandled and ErrorRollback results can
 * be shared by derived targets.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.Lang.Common.TextsToolWindowTextProviders.Commands
{
	/// <summary>
	/// Abstract base implementation of <see cref="ICommandTarget"/> required for the direct
	/// ProDiag commands target.
	/// </summary>
	internal abstract class CommandSelectProDiagFiltersTargetBase: ICommandTarget
	{
		/// <inheritdoc />
		public static readonly CommandResult Handled = new CommandResult(CommandReturnCodes.Ok);
		/// <inheritdoc />
		public static readonly CommandResult NotHandled = new CommandResult(CommandReturnCodes.NotHandled);
		/// <inheritdoc />
		public static readonly CommandResult ErrorRollback = new CommandResult(CommandReturnCodes.ErrorRollback);

		/// <inheritdoc />
		public abstract CommandResult Execute(ICommand command);

		/// <inheritdoc />
		public virtual bool IsResponsible(ICommand command)
		{
			// A derived target that keeps this default claims every command it is offered.
			return true;
		}

		/// <inheritdoc />
		public virtual bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
		{
			// A null updateUI is skipped rather than rejected, and true is returned either way.
			if (updateUI != null)
			{
				updateUI.Enabled = true;
			}
			return true;
		}

		/// <inheritdoc />
		public virtual TargetUndoBehavior GetUndoBehavior(ICommand command)
		{
			return TargetUndoBehavior.None;
		}

		/// <inheritdoc />
		public virtual string CreateMacro(ICommand command)
		{
			return null;
		}

		/// <inheritdoc />
		public virtual void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
		{
			MultiLanguageString nullText = null;
			tooltipText = null;
			// All three out texts end up null, so callers receive no description or tooltip.
			simpleDescription = detailedDescription = nullText;
		}
	}
}
