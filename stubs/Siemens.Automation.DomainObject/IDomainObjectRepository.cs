// Stands in for the host framework's Siemens.Automation.DomainObject interface IDomainObjectRepository, as the PLC languages name it.
namespace Siemens.Automation.DomainObject
{
    public interface IDomainObjectRepository
    {
        /// <summary>The domain object of the id given, as a T; null where there is none or it is no T.</summary>
        T TryGet<T>(DomainEntityId entityId) where T : class;
    }
}
