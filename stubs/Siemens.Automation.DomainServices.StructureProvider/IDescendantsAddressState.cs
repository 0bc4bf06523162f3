// Stands in for the host framework's Siemens.Automation.DomainServices.StructureProvider interface IDescendantsAddressState:
// whether the descendants of a structure root can be addressed generically and have valid generic addresses (the
// hardware configuration's OPC tags and the VAT read it from a structure item's root).
namespace Siemens.Automation.DomainServices.StructureProvider
{
    public interface IDescendantsAddressState
    {
        bool SupportsGenericAddressing { get; }

        bool HasValidGenericAdresses { get; }
    }
}
