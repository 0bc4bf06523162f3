// Stands in for the host framework's Siemens.Automation.DomainServices.DomainGrid interface IDomainGrid, as the PLC languages name it.
namespace Siemens.Automation.DomainServices.DomainGrid
{
    public interface IDomainGrid
    {
    }
}
