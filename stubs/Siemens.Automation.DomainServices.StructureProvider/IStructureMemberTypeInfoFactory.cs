// Stand-in for the host framework: Siemens.Automation.DomainServices.StructureProvider interface
// IStructureMemberTypeInfoFactory, which makes the type info of a member of a structure (with the CRC provider of its
// type-safe address).
namespace Siemens.Automation.DomainServices.StructureProvider
{
    public interface IStructureMemberTypeInfoFactory
    {
        IStructureMemberTypeInfo CreateStructureMemberTypeInfo(IStructureItem item, ITypesafeAddressCRCProvider crcProvider);
    }
}
