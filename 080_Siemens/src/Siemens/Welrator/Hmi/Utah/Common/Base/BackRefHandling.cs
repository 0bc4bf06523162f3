namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// How the back references of the referred objects are kept when a reference property is set.
	/// No caller names a way.
	/// </summary>
	public enum BackRefHandling
	{
	}
}
