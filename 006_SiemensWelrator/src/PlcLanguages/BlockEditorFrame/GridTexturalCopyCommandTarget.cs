using System;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.ClipboardService;
using Siemens.Automation.FrameApplication.BrowsableGridSupport.CopyPaste;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
	/// <summary>
	/// The target, which processes the textual copy of <see cref="Siemens.Automation.UI.Controls.Grid.Grid"/>.
	/// </summary>
	public class GridTexturalCopyCommandTarget : AbstractCommandTarget
	{
		/// <summary>
		/// Needed to create the clipboard source utility for each copy.
		/// </summary>
		private readonly IWorkingContext m_WorkingContext;

		/// <summary>
		/// <b>Mandatory.</b> The grid to copy its content. This grid is used to determine whether the grid has focus in method <see cref="IsResponsible"/>.
		/// Furthermore, the grid retrieves its copy paste handler to provide the copy content in <see cref="CopyTextual(ICommand,IClipboardUtility)"/>.
		/// </summary>
		public Grid GridControl { get; set; }

		/// <summary>
		/// Only the common copy command is handled; every other command id is rejected.
		/// </summary>
		private string m_CommandId = "Common.Copy";

		/// <summary>
		/// Whether the last call of <see cref="CopyTextual(ICommand,IClipboardUtility)"/> provided the copy data.
		/// </summary>
		private bool m_CopyDataProvided;

		/// <summary>
		/// Initializes a new instance of the <see cref="GridTexturalCopyCommandTarget"/> class.
		/// </summary>
		/// <param name="workingContext">The working context of the application.</param>
		/// <exception cref="System.ArgumentNullException">If workingContext is null.</exception>
		public GridTexturalCopyCommandTarget(IWorkingContext workingContext)
		{
			if (workingContext == null)
			{
				throw new ArgumentNullException("workingContext");
			}

			m_WorkingContext = workingContext;
		}

		/// <inheritdoc/>
		public override bool IsResponsible(ICommand cmd)
		{
			// Throws for null here, while Execute and UpdateCommandUI do not check cmd.
			if (cmd == null)
			{
				throw new ArgumentNullException("cmd");
			}

			// Focus is checked before the command id, so a grid without focus is never responsible
			// whatever the command.
			if (!GridHasFocus())
			{
				return false;
			}

			if (!m_CommandId.Equals(cmd.CommandID))
			{
				return false;
			}
			return true;
		}

		/// <inheritdoc/>
		public override CommandResult Execute(ICommand cmd)
		{
			if (!GridHasFocus())
			{
				return CommandResults.ErrorRollback();
			}

			// GridHasFocus already returns false for a null grid, so this second check is never
			// reached with a null grid.
			if (GridControl == null)
			{
				return CommandResults.ErrorRollback();
			}

			if (m_CommandId.Equals(cmd.CommandID))
			{
				return DoCopy(cmd);
			}

			return CommandResults.ErrorRollback();
		}

		/// <inheritdoc/>
		public override bool UpdateCommandUI(ICommand cmd, ICommandUIUpdate updateUI)
		{
			// Enabled is set in both branches so the UI never keeps a stale state from an earlier
			// update.
			if (GridHasFocus() && m_CommandId.Equals(cmd.CommandID))
			{
				updateUI.Enabled = true;
				return true;
			}
			updateUI.Enabled = false;
			return false;
		}

		private bool GridHasFocus()
		{
			// A grid that has not been assigned yet counts as unfocused instead of throwing.
			if (GridControl == null)
			{
				return false;
			}

			Grid rowHeader = GridControl.RowHeader as Grid;
			Grid body = GridControl.Body as Grid;
			// Focus on either the row header or the body counts; other parts of the grid do not.
			return (rowHeader != null && rowHeader.Focused) || (body != null && body.Focused);
		}

		private CommandResult DoCopy(ICommand command)
		{
			// The utility is disposed after the detached formatter cache has been handed to the
			// clipboard service.
			using (IClipboardUtility clipboardUtility = ClipboardUtility.CreateSourceSiteUtility(m_WorkingContext))
			{
				CommandResult result = CopyTextual(command, clipboardUtility);
				// Clipboard data is set only when the handler provided the copy data.
				if (m_CopyDataProvided)
				{
					clipboardUtility.ClipboardService.SetClipboardData(clipboardUtility.FormatterCache.Detach());
				}
				return result;
			}
		}

		/// <summary>
		/// Method to copy the contents of <see cref="GridControl"/> as a textual representation into the clipboard.
		/// If unsucessful, a message box informs the user.
		/// </summary>
		/// <param name="command">The command instance of the copy command.</param>
		/// <param name="clipboardUtility">The clipboard utility instance.</param>
		/// <returns>The command result of the copy command.</returns>
		/// <exception cref="System.ArgumentNullException">If command or clipboardUtility are null.</exception>
		protected CommandResult CopyTextual(ICommand command, IClipboardUtility clipboardUtility)
		{
			if (command == null)
			{
				throw new ArgumentNullException("command");
			}

			if (clipboardUtility == null)
			{
				throw new ArgumentNullException("clipboardUtility");
			}

			// The handler is looked up through the grid as service provider, so the grid must
			// offer this service.
			IBrowsableGridTextualCopyPasteHandler textCopyPaste = ServiceProviderHelper.AccessService<IBrowsableGridTextualCopyPasteHandler>(GridControl);
			bool provideCopyDataSuccesfull = textCopyPaste.ProvideCopyData(clipboardUtility.FormatterCache);
			m_CopyDataProvided = provideCopyDataSuccesfull;

			if (!provideCopyDataSuccesfull)
			{
				textCopyPaste.ShowCannotProvideCopyDataMessageBox();
			}

			if (!provideCopyDataSuccesfull)
			{
				return new CommandResult(CommandReturnCodes.Rollback);
			}

			return new CommandResult(CommandReturnCodes.Done);
		}
	}
}
