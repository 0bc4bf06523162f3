namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// A collection that follows its manager's events by name and queues its changes: the queued
	/// (delayed) events are sent as FlushDelayedEvents is called.
	/// </summary>
	public interface IHmiObjectCollectionEvents2 : IHmiObjectCollectionEvents
	{
		event RecordDelayEventHandler DelayedObjectAddedEvent;
		event RecordDelayEventHandler DelayedObjectRemovedEvent;
		event RecordDelayEventHandler DelayedObjectPositionChangedEvent;
		event RecordDelayEventHandler DelayedHierarchyChangedEvent;

		void ConnectToEvent(string eventName);

		void DisconnectFromEvent(string eventName);

		void FlushDelayedEvents();
	}
}
