namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	/// <summary>
	/// Passed to IConsistencyCheckable.PrepareInstance to say which phase the instance is prepared
	/// for.
	/// </summary>
	public enum ConsistencyCheckMode
	{ 
		Create,
		Check,
		Release,
		// Members the PLC languages name that this copy lacked (values follow the last one).
		Build = 3,
		BuildWithForceRebuild = 4,
		CanRelease = 5,
		CheckConsistency = 6,
		Consistency = 7,
		Prepare = 8,
		PrepareFailure = 9,
		// The modes the prepare batch tells apart (interactive shows the message views first).
		StopCheckInteractive = 10,
		StopCheckSilent = 11,
		CompileSilent = 12,
	}
}
