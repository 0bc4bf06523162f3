// Stands in for the host framework's Siemens.Automation.DomainServices enum OnlineCompareMode, as the PLC languages name
// it (how an offline object is compared with its online counterpart); no member is named.
namespace Siemens.Automation.DomainServices
{
    public enum OnlineCompareMode
    {
    }
}
