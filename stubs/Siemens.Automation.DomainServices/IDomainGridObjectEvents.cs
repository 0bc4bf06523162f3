// Stands in for the host framework's Siemens.Automation.DomainServices interface IDomainGridObjectEvents, as the PLC languages name it.
namespace Siemens.Automation.DomainServices
{
    public interface IDomainGridObjectEvents
    {
        event DomainGridObjectEventHandler ObjectChangedEvent;
        event DomainGridObjectEventHandler ObjectDeletedEvent;
        void SuspendEvents();
        void ResumeEvents();
    }
}
