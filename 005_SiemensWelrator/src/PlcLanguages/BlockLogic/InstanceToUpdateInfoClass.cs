/*
 * Mutable class that implements IInstanceToUpdateInfo with four plain int auto-properties. Each
 * one defaults to 0, and nothing checks the values assigned.
 */
using System.Diagnostics;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	/// <summary>
	/// Wraps instance info in a class.
	/// </summary>
	[DebuggerDisplay( "Instance IOI={ InstanceIdentRefId}")]
	internal sealed class InstanceToUpdateInfoClass : IInstanceToUpdateInfo
	{
		public int InstanceIdentRefId { get; set; }

		public int InstructionIdentRefId { get; set; }

		public int NetId { get; set; }

		public int UId { get; set; }
	}
}
