// Stands in for the host framework's Siemens.Automation.DomainServices.DomainGrid class DomainGrid: the domain grid
// the PLC languages' views create and configure (its base control is the grid they show).
namespace Siemens.Automation.DomainServices.DomainGrid
{
    public class DomainGrid : IDomainGrid
    {
    }
}
