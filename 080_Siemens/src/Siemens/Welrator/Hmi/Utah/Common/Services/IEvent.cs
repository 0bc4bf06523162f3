namespace Siemens.Welrator.Hmi.Utah.Common.Services
{
	/// <summary>
	/// A named event of an event manager, with the handlers it calls.
	/// </summary>
	public interface IEvent
	{
		EventTargets Targets { get; set; }
		bool HasTargets { get; }
	}
}
