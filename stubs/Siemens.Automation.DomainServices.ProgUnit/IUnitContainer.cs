// Stands in for the host framework's Siemens.Automation.DomainServices.ProgUnit interface IUnitContainer: what holds a controller's software units.
namespace Siemens.Automation.DomainServices.ProgUnit
{
    public interface IUnitContainer
    {
    }
}
