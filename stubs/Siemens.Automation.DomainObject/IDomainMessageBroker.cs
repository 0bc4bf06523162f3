// Stands in for the host framework's Siemens.Automation.DomainObject interface IDomainMessageBroker, as the PLC languages name it.
namespace Siemens.Automation.DomainObject
{
    public interface IDomainMessageBroker
    {
        /// <summary>Publishes the message about the domain entity to the message's subscribers.</summary>
        void Publish<TMessage>(TMessage message, DomainEntityId domainEntityId);
    }
}
