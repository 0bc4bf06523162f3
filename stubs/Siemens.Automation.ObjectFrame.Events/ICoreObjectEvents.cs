// Stands in for the host framework's Siemens.Automation.ObjectFrame.Events interface ICoreObjectEvents, as the PLC languages name it.
namespace Siemens.Automation.ObjectFrame.Events
{
    public interface ICoreObjectEvents
    {
        /// <summary>Raised when attributes of the object changed.</summary>
        event ObjectChangedEventHandler ObjectChangedEvent;

        /// <summary>Raised when the object was deleted.</summary>
        event CoreObjectEventHandler ObjectDeletedEvent;

        /// <summary>Raised when a link from the object was created (the event data are LinkCreatedEventArgs).</summary>
        event CoreObjectEventHandler LinkCreatedEvent;

        /// <summary>Raised when a link from the object was deleted.</summary>
        event CoreObjectEventHandler LinkDeletedEvent;

        [System.Obsolete("Obsolete", true)]
        void SuspendEvents();

        [System.Obsolete("Obsolete", true)]
        void ResumeEvents();
    }
}
