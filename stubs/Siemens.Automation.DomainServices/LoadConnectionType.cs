// Stands in for the host framework's Siemens.Automation.DomainServices enum LoadConnectionType: the kind of connection a
// load runs over.
namespace Siemens.Automation.DomainServices
{
    public enum LoadConnectionType
    {
        Oms
    }
}
