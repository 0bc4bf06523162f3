namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// The events of a dynamic object collection: an object came in, went out, or moved.
	/// </summary>
	public interface IHmiObjectCollectionEvents
	{
		event HmiObjectEventHandler ObjectAddedEvent;
		event HmiObjectEventHandler ObjectRemovedEvent;
		event HmiObjectEventHandler ObjectPositionChangedEvent;
	}
}
