namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// What preparing an object for a change did to its lock: nothing, or locked it now.
	/// </summary>
	public enum LockTypes
	{
		UnChanged,
		Locked
	}
}
