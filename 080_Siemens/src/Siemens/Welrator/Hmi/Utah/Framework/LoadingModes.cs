namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>
	/// How the configuration service loads a project; the service keeps the mode it is set to.
	/// No caller names a mode.
	/// </summary>
	public enum LoadingModes
	{
	}
}
