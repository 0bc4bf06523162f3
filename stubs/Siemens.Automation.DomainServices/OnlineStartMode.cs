// Stands in for the host framework's Siemens.Automation.DomainServices enum OnlineStartMode, as the PLC languages name
// it: how a module that was stopped online is started again.
namespace Siemens.Automation.DomainServices
{
    public enum OnlineStartMode
    {
        Warm,
    }
}
