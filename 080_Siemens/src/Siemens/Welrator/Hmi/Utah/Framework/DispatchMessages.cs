namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>
	/// Which window messages a synchronizer dispatches while it waits.
	/// </summary>
	public enum DispatchMessages
	{
		DispatchNone = 0,
		DispatchAll = 1
	}
}
