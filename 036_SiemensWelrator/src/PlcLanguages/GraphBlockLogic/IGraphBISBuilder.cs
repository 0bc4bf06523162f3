namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic
{
	using Siemens.Automation.CommonServices;
	using Siemens.Welrator.PlcLanguages.BlockLogic;
	using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

	/// <summary>
	/// Code block interface modifier
	/// </summary>
	public interface IGraphBISBuilder
	{
		/// <summary>
		/// This function has to be called before all modification functions. The code block
		/// is necessary e.g. to check for existing step- and transition structs with a specified
		/// number.
		/// </summary>
		/// <param name="codeBlock">Code block.</param>
		void Init(ICodeBlock codeBlock);

		/// <summary>
		/// Creates the default interface set with all sections but data type members. The PV_In
		/// section contains the Start input. PV_Out section containes the PauseOK output. PV_Static
		/// section containes the Active static.
		/// </summary>
		void CreateDefaultInterfaceSet();

		/// <summary>
		/// Create the SFC maximum interface set. It contains all needed members, it doesn't contain critical or sequence information.
		/// </summary>
		void CreateMaxInterfaceSet();

		/// <summary>
		/// Create the SFC minimum interface set.
		/// </summary>
		void CreateMinInterfaceSet();

		/// <summary>
		/// Create a visible interface for statics
		/// </summary>
		void CreateVisibleStaticSet();

		/// <summary>
		/// Create a new step structure with type name "act_STEP_x". If step structure already
		/// exists it will be deleted first.
		/// </summary>
		/// <param name="stepName">Name of the step struct (in most cases must not be changed!)</param>
		/// <param name="stepNumber">Number of the step</param>
		/// <param name="keepName">true: no renumbering, false: renumbering internally as ini + renumbering in SIMATIC manager: either 3.x name update or XREF call and instruction update
		/// - the original step struct gets renamed to "old_act_STEP_x" but the number within it's TypeObject will be the new one</param>
		/// <param name="messageCell">MessageCell including error or warning information</param>
		/// <param name="excludeComment">The member may have no comment, may have empty comment but not to null</param>
		IMember AddStepStructure(string stepName, int stepNumber, bool keepName, out IMessageCell messageCell, bool excludeComment = false);

		/// <summary>
		/// Deletes the step struct in static interface
		/// </summary>
		/// <param name="stepName">Step name of struct to delete.</param>
		void DeleteStepStructure(string stepName);

		/// <summary>
		/// Create a new transition structure with type name "trans_x". If transition structure already
		/// exists it will be deleted first.
		/// </summary>
		/// <param name="transName">Name of the transition struct (in most cases must not be changed!)</param>
		/// <param name="transNumber">Number of the transition</param>
		/// <param name="keepName">true: no renumbering, false: renumbering internally as ini + renumbering in SIMATIC manager: either 3.x name update or XREF call and instruction update
		/// - the original transition struct gets renamed to "old_trans_x" but the number within it's TypeObject will be the new one</param>
		/// <param name="messageCell">MessageCell including error or warning information</param>
		/// <param name="excludeComment">The member may have no comment, may have empty comment but not to null</param>
		IMember AddTransitionStructure(string transName, int transNumber, bool keepName, out IMessageCell messageCell, bool excludeComment = false);

		/// <summary>
		/// Deletes the trans struct in static interface
		/// </summary>
		/// <param name="transName">Trans name of struct to delete.</param>
		void DeleteTransStructure(string transName);

		/// <summary>
		/// Rename step structure
		/// </summary>
		/// <param name="oldStepName">Old step struct name</param>
		/// <param name="newStepName">New step struct name</param>
		/// <param name="keepName">keepName</param>
		/// <param name="messageCell">Error messages</param>
		/// <returns>New name of the structure. Not generated name even if no renaming.</returns>
		string RenameStepStructure(string oldStepName, string newStepName, bool keepName, out IMessageCell messageCell);

		/// <summary>
		/// Rename transition structure
		/// </summary>
		/// <param name="oldTransName">Old trans struct name</param>
		/// <param name="newTransName">New trans struct name</param>
		/// <param name="keepName">keepName</param>
		/// <param name="messageCell">Error messages</param>
		/// <returns>New name of the structure. Not generated name even if no renaming.</returns>
		string RenameTransitionStructure(string oldTransName, string newTransName, bool keepName, out IMessageCell messageCell);

		/// <summary>
		/// Renumber step (only member name). The new step number is given by the new step name.
		/// </summary>
		/// <param name="stepName">Step name of struct to delete.</param>
		/// <param name="newNumber">new step number</param>
		void RenumberStep(string stepName, int newNumber);

		/// <summary>
		/// Renumber transition (only member name). The new transition number is given by the new transition name.
		/// </summary>
		/// <param name="transName">Transition name of struct to delete.</param>
		/// <param name="newNumber">new number</param>
		void RenumberTransition(string transName, int newNumber);

		/// <summary>
		/// Toggles hmi visible accesible true resp. false
		/// </summary>
		/// <param name="enable">Enable visible accessible.</param>
		void ToggleHMIVisibleAccessible(bool enable);

		/// <summary>
		/// Toggles retain true resp. volatile false
		/// </summary>
		/// <param name="retain">Must be retain.</param>
		void ToggleRetainVolatile(bool retain);

		/// <summary>
		/// Adds hmi info array or only setts settings if it already exists
		/// </summary>
		void AddOrAdaptHMIInfoArray();
	}
}
