// Stands in for the host framework's Siemens.Automation.DomainServices.IHSystemInformation.
namespace Siemens.Automation.DomainServices
{
    public interface IHSystemInformation
    {
    }
}
