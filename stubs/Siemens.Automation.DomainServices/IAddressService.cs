// Stands in for the host framework's Siemens.Automation.DomainServices interface IAddressService, as the PLC languages name it.
namespace Siemens.Automation.DomainServices
{
    public interface IAddressService
    {
    }
}
