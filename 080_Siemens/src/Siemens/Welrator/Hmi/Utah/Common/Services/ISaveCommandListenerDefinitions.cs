using System.Collections.Generic;

namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>
	/// The commands before which the editors take over the values being edited (as before a save):
	/// the explicit takeover, stopping and leaving the program, and loading to the device.
	/// </summary>
	public static class ISaveCommandListenerDefinitions
	{
		public static readonly ICollection<string> CommandsToEnforceTakeover = new HashSet<string>
		{
			"EnforceTakeover",
			"Project.Stop",
			"Project.Exit",
			"Transfer.Transfer"
		};
	}
}
