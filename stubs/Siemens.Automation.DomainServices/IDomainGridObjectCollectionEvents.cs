// Stands in for the host framework's Siemens.Automation.DomainServices interface IDomainGridObjectCollectionEvents, as the PLC languages name it.
namespace Siemens.Automation.DomainServices
{
    public interface IDomainGridObjectCollectionEvents
    {
        event DomainGridObjectCollectionEventHandler ObjectAddedToCollectionEvent;
        event DomainGridObjectCollectionEventHandler ObjectRemovedFromCollectionEvent;
        void ResumeEvents();
        void SuspendEvents();
    }
}
