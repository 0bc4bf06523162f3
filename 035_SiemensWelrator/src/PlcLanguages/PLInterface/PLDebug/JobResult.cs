/*
 * Defines two public sets of event codes: EventClass numbers event kinds in sequence from NoDef at
 * zero, and EventIdentifier gives each nonzero member a bit of its own.
 */
namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug
{
	using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

	/// <summary>
	/// Event names.
	/// </summary>
	[PublicUse]
	public enum EventClass
	{
		#pragma warning disable CS1591
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1027:MarkEnumsWithFlags")]
		NoDef = 0,
		StandardOB = 1,
		SyncErrorOB = 2,
		ASyncErrorOB = 3,
		OModeTransitionEvent = 4,
		OModeSequenceEvent = 5,
		ComEvent = 6,
		HFSystemEvent = 7,
		DiagnosticData = 8,
		UserDiagnosticEvent = 9,
		FreeDef1 = 10,
		FreeDef2 = 11,
		/// <summary>
		/// NotCPU skips to 15, so the values 12 to 14 have no named member.
		/// </summary>
		NotCPU = 15
		#pragma warning restore CS1591
	}

	/// <summary>
	/// Event identifier constants.
	/// </summary>
	[PublicUse]
	public enum EventIdentifier
	{
		#pragma warning disable CS1591
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1027:MarkEnumsWithFlags", Justification = "Already marked...")]
		None = 0,
		/// <summary>
		/// Each value is a separate power of two, so values combine by OR: EventComing | IntError
		/// gives 5, and None (0) means no bit is set.
		/// </summary>
		EventComing = (1 << 0),
		DiagBuffer = (1 << 1),
		IntError = (1 << 2),
		ExtError = (1 << 3)
		#pragma warning restore CS1591
	}
}
