namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// How far a service of a container is loaded.
	/// </summary>
	public enum ServiceLoadStates
	{
		Unhandled = 0,
		NotAvailable,
		Passive,
		DelayedReady,
		SynchronousReady,
		Started
	}
}
