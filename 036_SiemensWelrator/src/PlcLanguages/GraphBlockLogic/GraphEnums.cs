namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic
{
	using System;

#pragma warning disable 1591 // Missing XML comment warning

	/// <summary>
	/// Compiler settings of a graph block.
	/// </summary>
	public enum GraphCompilerSetting
	{
		/// <summary>
		/// NONE is the default zero value, so an unset setting reads as NONE.
		/// </summary>
		NONE,
		SkipSteps,
		AcknowledgeErrors,
		ProcessILInManMode,
		LockOperatingModeSelection,
		CreateMinDB,
		AlarmHandling,
		AcknowledgeILAlarms,
		AcknowledgeSUPAlarms
	}

	/// <summary>
	/// Reasons of a disturbance.
	/// </summary>
	[Flags]
	public enum GraphDisturbanceReason
	{
		/// <summary>
		/// Flags enum, so values may be combined, e.g. ILError | SUPFault = 3.
		/// </summary>
		NONE = 0,
		ILError = 1,
		SUPFault = 2
	}

	/// <summary>
	/// State of a network.
	/// </summary>
	public enum GraphNetState
	{
		/// <summary>
		/// NONE is the zero default, distinct from NotFulfilled.
		/// </summary>
		NONE,
		Fulfilled,
		NotFulfilled
	}

	/// <summary>
	/// Operating modes.
	/// </summary>
	public enum GraphOperatingModeEnum
	{
		/// <summary>
		/// NONE is the zero default and is not a real operating mode.
		/// </summary>
		NONE,
		Auto,
		SemiAutoWithTrans,
		SemiAutoIgnoreTrans,
		Manual
	}

	/// <summary>
	/// Scope of a renumbering.
	/// </summary>
	public enum GraphRenumberingScope
	{
		/// <summary>
		/// NONE is the zero default. The other values name the scope of a renumbering: branch path,
		/// sequence or block.
		/// </summary>
		NONE,
		BranchPath,
		Sequence,
		Block
	}

	/// <summary>
	/// Synchronization strategies.
	/// </summary>
	public enum GraphSynchronizationStrategy
	{
		/// <summary>
		/// NONE is the zero default, meaning no strategy is selected.
		/// </summary>
		NONE,
		PrecTransition,
		AssignedInterlock
	}

#pragma warning restore 1591 // Missing XML comment warning
}
