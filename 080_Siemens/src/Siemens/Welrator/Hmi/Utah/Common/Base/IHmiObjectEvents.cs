namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// The events an HMI object raises when it is created, changed, renamed, deleted or
	/// restored, or gains or loses a child.
	/// </summary>
	public interface IHmiObjectEvents
	{
		event HmiObjectEventHandler ObjectCreatedEvent;
		event ObjectChangedEventHandler ObjectChangedEvent;
		event ObjectRenamedEventHandler ObjectRenamedEvent;
		event HmiObjectEventHandler ObjectDeletedEvent;
		event HmiObjectEventHandler ObjectUnDeletedEvent;
		event HmiObjectEventHandler ObjectAddedEvent;
		event HmiObjectEventHandler ObjectRemovedEvent;
		void SuspendEvents();
		void ResumeEvents();
	}
}
