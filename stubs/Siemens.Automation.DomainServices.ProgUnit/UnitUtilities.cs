// Stands in for the host framework's Siemens.Automation.DomainServices.ProgUnit class UnitUtilities, as the PLC languages name it.
namespace Siemens.Automation.DomainServices.ProgUnit
{
    public class UnitUtilities
    {
    }
}
