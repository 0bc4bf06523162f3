// Stands in for the host framework's Siemens.Automation.DomainModel enum TagAddressMode: how a PLC tag is addressed
// (NotApplicable: it has no address).
namespace Siemens.Automation.DomainModel
{
    public enum TagAddressMode
    {
        NotApplicable = 0
    }
}
