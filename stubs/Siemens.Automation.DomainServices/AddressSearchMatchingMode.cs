// Stands in for the host framework's Siemens.Automation.DomainServices enum AddressSearchMatchingMode, as the PLC languages
// and the safety part name it: how the tags an address finder returns meet the address range searched.
namespace Siemens.Automation.DomainServices
{
    public enum AddressSearchMatchingMode
    {
        Equals,
        LiesWithinRange,
        PartialInclusion
    }
}
