namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic
{
	using Siemens.Welrator.PlcLanguages.BlockLogic;
	using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
	using System.Collections.Generic;

	/// <summary>
	/// The graph block interface editor contains the accessor functions of the graph block interface (e.g. queries critical members) and allows to
	/// manipulate the interface (e.g. derive it completely from the graph, add hmi info array and sequence struggs etc.).
	/// </summary>
	public interface IGraphBlockInterfaceEditor
	{
		/// <summary>
		/// Derive the inteface completely from the graph.
		/// </summary>
		void DeriveFromGraphFBT();

		/// <summary>
		/// Add the memeber HmiInfoArray with type HmiInfoArray if it does not exist. Adapt all settings.
		/// </summary>
		void AddHmiInfoArray();

		/// <summary>
		/// Gets all members of all step structures (like "act_STEP_S_INITSTEP").
		/// </summary>
		IList<IMember> GetStepStructs();

		/// <summary>
		/// Gets all members of all transition structures (like "trans_TRANS_1_S_INITSTEP").
		/// </summary>
		IList<IMember> GetTransitionStructs();

		/// <summary>
		/// Reserved members are used by PLUS, but not Classic and PLUS will remain untouched.
		/// </summary>
		IList<IMember> GetMembersReservedForPlusButNotForClassic();

		/// <summary>
		/// Get critical memebers in output section
		/// </summary>
		IList<IMember> GetCritMembersInOutputSection();

		/// <summary>
		/// Get critical members in output section which are currently not supported.
		/// </summary>
		IList<IMember> GetCurrentlyUnsupportedCritMembersInOutputSection();

		/// <summary>
		/// Get members in output section which have to be converted to the variant type "Data"
		/// </summary>
		IList<IMember> GetMembersToReplaceByRtData();

		/// <summary>
		/// Get all default members (used by Classic plus PLUS) which store information about step's and transitions
		/// </summary>
		IList<IMember> GetDefaultMembersForStepsAndTransitions();

		/// <summary>
		/// Change stepstructs from classic to plus version and transfer number
		/// </summary>
		/// <param name="stepStruct">Step struct to change.</param>
		/// <param name="stepIdx">Step index for number transfer.</param>
		void ChangeStepStructTypeToPlusAndTransferNo(IMember stepStruct, int stepIdx);

		/// <summary>
		/// Change transitionstructs from classic to plus version and transfer number
		/// </summary>
		/// <param name="transitionStruct">Transition struct to change.</param>
		/// <param name="transitionIdx">Transition index for number transfer.</param>
		void ChangeTransitionStructTypeToPlusAndTransferNo(IMember transitionStruct, int transitionIdx);

		/// <summary>
		/// Adds an rt data struct to the output section
		/// </summary>
		IMember AddRTDATAStruct();

		/// <summary>
		/// Ensures visible writable and visible accessible on all internal members
		/// </summary>
		void EnsureHMIReadonlyOnAllInternalMembers();
	}
}
