// Stands in for the host framework's Siemens.Automation.DomainServices.DomainGrid class PSCollectionBase, as the PLC languages name it.
namespace Siemens.Automation.DomainServices.DomainGrid
{
    public class PSCollectionBase
    {
    }
}
