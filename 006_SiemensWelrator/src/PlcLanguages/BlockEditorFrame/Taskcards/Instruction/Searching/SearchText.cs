using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Settings;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction.Searching;
using Siemens.Automation.FrameApplication;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.PLCheck;


namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction.Searching
{
	/// <summary>
	/// Command class for the text search edit box.
	/// This command target is boundto the corresponding control in the palette.
	/// Using its command update it connects adapter PropertyContainer:PropertyName.
	/// It also casts the event (enter key) to the searchDown command.
	/// </summary>
	class SearchText : DlcBase, ICommandTarget 
	{
		#region ICommandTarget implementation

		/// <summary>
		/// Command responsible test.
		/// </summary>
		/// <param name="command">the incoming command</param>
		/// <returns>True which must be because any updates must be passed.</returns>
		public bool IsResponsible(ICommand command)
		{
			// Accepts every command because the binding update below has to reach this target
			// whatever command it comes from.
			return true;
		}

		/// <summary>
		/// The command UI (used for binding the TextBoxFacade control).
		/// </summary>
		/// <param name="command">the incoming command</param>
		/// <param name="updateUi">the wrapped UI</param>
		/// <returns>True the command has been updated, otherwise false.</returns>
		public bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUi)
		{
			if (command == null)
				throw new System.ArgumentNullException("command");

			if (updateUi == null)
				throw new System.ArgumentNullException("updateUi");


			ICommandUIUpdateData	updateData	=	updateUi as ICommandUIUpdateData;

			// Binding happens once: if a container is already set, or the update carries no
			// binding data, nothing changes and true is still returned.
			if	(updateData == null || updateData.PropertyContainer != null)
				{
				return true;
				}


			
			// Loaded without an error mode, so the load may throw if the frame property container
			// is not registered.
			IPropertyContainer	iecPlCore	=	command.WorkingContext.DlcManager.LoadByDlcId<IPropertyContainer>(DlcIds.Iecpl.Frame.FramePropertyContainer);

			updateData.PropertyContainer	=	iecPlCore;
			// The container and property name together give the adapter that the text box facade
			// writes the search text into on Return.
			updateData.PropertyName			=	BlockEditorFramePropertyContainer.SearchTextAdapterPropertyName;

			return true;
		}

		/// <summary>
		/// Execute the command. 
		/// This command traps a carriage return event from the text box to execute the command "SearchDown".
		/// </summary>
		/// <param name="command">the incoming command</param>
		/// <returns>The result of the executed "SearchDown" command.</returns>
		public CommandResult Execute(ICommand command)
		{
			// Enter in the text box is turned into a fresh SearchDown command, so Enter always
			// searches downward.
			ICommandProcessor		cp		= command.WorkingContext.DlcManager.LoadByDlcId<ICommandProcessor>(DlcIds.Platform.CommonServices.CommandProcessor);
			ICommand				cm		= cp.CreateCommand(SearchDown.CommandID);

			cp.Execute(cm);

			// The forwarded command's result is returned as this command's own result.
			return cm.CommandResult;
		}

		/// <summary>
		/// The command undo behavior.
		/// </summary>
		/// <param name="command">the incoming command</param>
		/// <returns>Is always None.</returns>
		public TargetUndoBehavior GetUndoBehavior(ICommand command)
		{
			// Searching changes no document state, so there is nothing to undo.
			return TargetUndoBehavior.None;
		}

		/// <summary>
		/// Create macro string.
		/// </summary>
		/// <param name="command">the incoming command</param>
		/// <returns>Returns always null.</returns>
		public string CreateMacro(ICommand command)
		{
			return null;
		}

		/// <summary>
		/// Implementation of the command description method.
		/// </summary>
		/// <param name="command">the incoming command</param>
		/// <param name="simpleDescription">out; the description used for showing on touch devices</param>
		/// <param name="detailedDescription">out; a verbose description of the command (not used at the moment!)</param>
		/// <param name="tooltipText">out; the tooltip text that is used for this command</param>
		public void GetDescription(ICommand command, out Siemens.Automation.Basics.MultiLanguageString simpleDescription, out Siemens.Automation.Basics.MultiLanguageString detailedDescription, out Siemens.Automation.Basics.MultiLanguageString tooltipText)
		{
			MultiLanguageString result = null;
			tooltipText = null;
			// All descriptions are null; the text box shows no tooltip of its own.
			simpleDescription	= detailedDescription	= result;
		}

		#endregion
	}
}
