using Siemens.Automation.Basics;
using Siemens.Automation.Basics.SpecializationSupport;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Implementation.Core;
using Siemens.Automation.CommonServices.TextEditor;
using Siemens.Automation.FrameApplication.Core.Impl;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockInterface.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo;
using Siemens.Welrator.PlcLanguages.Model.BlockResources.Interface;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using System;
using System.Linq;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices.Implementation.CommandQueryTarget;
using Siemens.Automation.DomainServices.Basics;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.FrameApplication.BrowsableGridSupport;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Automation.Win32;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl.BrowsableGrid;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl.Online;
using Siemens.Welrator.PlcLanguages.PLInterface.PLIec;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures.Impl
{
	/// <summary>
	///   An <see cref="Automation.CommonServices.ICommandTarget"/> for handling the
	///   monitor value command.
	/// </summary>
	internal class MonitorValueCommandHandler
		: ICommandTarget
	{
		/// <summary>
		///   The command identifier of the monitor value command.
		/// </summary>
		public static string CommandId
		{
			// Must match the id used to register this handler with the command dispatcher.
			get { return "IECPL.BlockEditorFrame.MonitorValue"; }
		}

		private readonly IViewFrameProvider m_ViewFrameProvider;
		private readonly ISelectionInfoProvider m_SelectionInfoProvider;
		private readonly ISelectionInfoCheck m_SelectionInfoCheck;
		/// <summary>
		///   Initializes a new instance of the <see cref="MonitorValueCommandHandler"/> class.
		/// </summary>
		/// <param name="viewFrameProvider">provider of ViewFrame</param>
		/// <param name="selectionProvider">Provider of the selected operand</param>
		/// <param name="selectionInfoCheck">The selection information check.</param>
		/// <exception cref="System.ArgumentNullException">
		///   viewFrameProvider or selectionProvider
		/// </exception>
		public MonitorValueCommandHandler(IViewFrameProvider viewFrameProvider, ISelectionInfoProvider selectionProvider, ISelectionInfoCheck selectionInfoCheck)
		{
			if (viewFrameProvider == null)
			{
				throw new ArgumentNullException(nameof(viewFrameProvider));
			}
			if (selectionProvider == null)
			{
				throw new ArgumentNullException(nameof(selectionProvider));
			}
			m_ViewFrameProvider = viewFrameProvider;
			m_SelectionInfoProvider = selectionProvider;
			// Not checked for null here, unlike the other arguments; CanExecute calls it only
			// after a non-null selection.
			m_SelectionInfoCheck = selectionInfoCheck;
		}

		#region ICommandTarget Member
		/// <summary>
		///   Determines whether this target is responsible for handling the specified
		///   <paramref name="command"/>.
		/// </summary>
		/// <param name="command">Command in question.</param>
		/// <returns>
		///   <c>true</c>, if this target is responsible for handling
		///   the command; otherwise, <c>false</c>.
		/// </returns>
		public bool IsResponsible(ICommand command)
		{
			return command.CommandID == CommandId;
		}

		/// <summary>
		///   Updates the user interface for the specified <paramref name="command"/>.
		/// </summary>
		/// <param name="command">Command in question.</param>
		/// <returns>
		///   <c>true</c>, if UI was successfully updated;
		///   <c>false</c>, if command is not supported.
		/// </returns>
		public bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUi)
		{
			// Always returns true, so this target claims the UI update for the command even when
			// it is disabled.
			updateUi.Enabled = CanExecute(command);
			return true;
		}

		/// <summary>
		///   Executes the specified <paramref name="command"/>.
		/// </summary>
		/// <param name="command">Command in question.</param>
		public CommandResult Execute(ICommand command)
		{
			// Execute only brings the window to the front; filling the grid happens through the
			// selection handlers.
			var viewFrame = m_ViewFrameProvider.ViewFrame;

			if (viewFrame != null)
			{
				if (viewFrame.CanActivate)
				{
					viewFrame.Activate(true);
				}
				// Handled whenever a frame exists, even if it could not be activated.
				return CommandResults.Handled();
			}

			return CommandResults.NotHandled();
		}

		/// <summary>
		///   Gets the undo behavior of a command.
		/// </summary>
		/// <param name="command">The command whose undo behavior is queried.</param>
		/// <returns>
		///   The command's undo behavior.
		/// </returns>
		public TargetUndoBehavior GetUndoBehavior(ICommand command)
		{
			return TargetUndoBehavior.NotUndoable;
		}

		/// <summary>
		///   Creates the macro.
		/// </summary>
		/// <param name="command">The command.</param>
		/// <returns></returns>
		public string CreateMacro(ICommand command)
		{
			return null;
		}

		/// <summary>
		///   Gets the short and detailed description of a given command.
		/// </summary>
		/// <param name="command">The command.</param>
		/// <param name="simpleDescription">The simple description.</param>
		/// <param name="detailedDescription">The detailed description.</param>
		/// <param name="tooltipText">The tool tip text.</param>
		public void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
		{
			MultiLanguageString description = null;
			tooltipText = null;
			simpleDescription = detailedDescription = description;
		}
		#endregion ICommandTarget Member


		/// <summary>
		///   Determines whether the specified command can be executed.
		/// </summary>
		/// <param name="command">The command to test.</param>
		/// <returns>
		///   <c>true</c> if the specified command can be executed; otherwise, <c>false</c>.
		/// </returns>
		private bool CanExecute(ICommand command)
		{
			// Requires at least one command object; its content is not used, the selection comes
			// from the provider.
			if (command.CommandObjects == null) {
				return false;
			}

			if (command.CommandObjects.Count < 1) {
				return false;
			}

			var selectionInfo = m_SelectionInfoProvider.BuildSelectionInfo();

			if (selectionInfo == null) {
				return false;
			}

			if (!m_SelectionInfoCheck.IsSupported(selectionInfo)) {
				return false;
			}

			return true;
		}
	}
}
