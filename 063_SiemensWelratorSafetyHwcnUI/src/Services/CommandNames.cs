namespace Siemens.Welrator.Safety.Hwcn.UI.Services
{
	/// <summary>
	/// Command names are plain strings, so the compiler never checks them against a registration.
	/// </summary>
	internal static class CommandNames
	{
		//Command name for Assign F Address
		internal const string CmdAssignFAddress = "Safety.Hwcn.PnioAssignFAddress";
	}
}
