namespace Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization
{
	/// <summary>
	/// How the engineering runs: interactively or from a script.
	/// </summary>
	public enum ApplicationModes
	{
		Default,
		Script
	}
}
