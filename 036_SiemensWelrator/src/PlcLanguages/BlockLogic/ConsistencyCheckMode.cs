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
		Release
	}
}
