// Stands in for the host framework's Siemens.Automation.DomainServices.StructureProvider interface ITypesafeAddressCRCProvider, as the PLC languages name it:
// the checksums of type-safe addresses, computed from the contributors (a member, its structure and their parents).
namespace Siemens.Automation.DomainServices.StructureProvider
{
    public interface ITypesafeAddressCRCProvider
    {
        uint CalculateTypesafeAddressCRCV1(ITypesafeAddressCRCContributor contributor);

        uint CalculateTypesafeAddressCRCV2(ITypesafeAddressCRCContributor contributor);

        /// <summary>The checksum of the member alone (not of the structure it holds).</summary>
        uint CalculateTypesafeAddressLocalMemberCRCV2(ITypesafeAddressCRCContributor contributor);

        /// <summary>The checksum of the structure the contributor holds.</summary>
        uint CalculateTypesafeAddressStructureCRCV2(ITypesafeAddressCRCContributor contributor);
    }
}
