namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>
	/// The named events of a context; an event is created on first request where asked to.
	/// </summary>
	public interface IEventManager
	{
		IEvent this[string name] { get; }
		IEvent GetEvent(string name);
		IEvent GetEvent(string name, bool create);
		IEvent GetEvent(string name, bool create, EventPromoteFlags promoteFlags);
		/// <summary>An event whose calls are collected and passed on after the given delay in ms.</summary>
		IEvent GetDelayedEvent(string name, int delay, EventPromoteFlags promoteFlags, bool create);
	}
}
