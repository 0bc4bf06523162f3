// Stands in for the host framework's Siemens.Automation.ObjectFrame.Events interface ICoreObjectManagerEvents, as the PLC languages name it.
namespace Siemens.Automation.ObjectFrame.Events
{
    public interface ICoreObjectManagerEvents
    {
        /// <summary>Raised when an object of the type was created.</summary>
        event CoreObjectEventHandler ObjectCreatedEvent;

        /// <summary>Raised when an object of the type was deleted.</summary>
        event CoreObjectEventHandler ObjectDeletedEvent;
    }
}
