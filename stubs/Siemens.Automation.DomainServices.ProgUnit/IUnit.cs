// Stands in for the host framework's Siemens.Automation.DomainServices.ProgUnit interface IUnit: a software unit of a controller's program.
namespace Siemens.Automation.DomainServices.ProgUnit
{
    public interface IUnit
    {
        bool IsDefaultUnit { get; }
    }
}
