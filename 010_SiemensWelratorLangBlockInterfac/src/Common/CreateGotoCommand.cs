using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.Lang.BlockInterface.Common
{
	/// <summary>
	/// Builds a command that opens a block on its interface and scrolls to one member cell.
	/// </summary>
	static class CreateGotoCommand
	{
		public static ICommand ToMember(IWorkingContext wc, ICoreObject iecplObject, MemberID memberID, MemberProperty memberProperty)
		{
			var commandProcessor = WorkingContextExtensionFacade.Instance.GetCommonService<ICommandProcessor>(wc);
			var headerName = MemberUtilities.AsString(memberProperty);
			if(memberProperty == MemberProperty.Value)
			{
				// the header column for initial value is called just "Initial value" so ScrollToGridItem fails to find the column
				headerName = "InitialValue";
			}
			// The edit command is created for the block object itself, and the member is found
			// later through NavigationPath.
			var cmd = commandProcessor.CreateCommand("Application.EditObject", new ICoreObject[] { iecplObject });
			cmd.WorkingContext = null; // assume, that the iecplObject is not loaded in the working context provided
			cmd.Arguments = new NameObjectCollection(){
										{ "ToInterface", true},
										{ "TheRealCommand", "ScrollToGridItem"},
										{ "Column", headerName},
										{ "NavigationPath", memberID.ToString()}
			 };
			return cmd;
		}
	}
}
