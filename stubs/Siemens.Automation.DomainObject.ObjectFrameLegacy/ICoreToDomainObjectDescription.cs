// Stands in for the host framework's Siemens.Automation.DomainObject.ObjectFrameLegacy interface ICoreToDomainObjectDescription, as the PLC languages name it.
namespace Siemens.Automation.DomainObject.ObjectFrameLegacy
{
    public interface ICoreToDomainObjectDescription
    {
    }
}
