// Stand-in for the host framework: Siemens.Automation.DomainServices.StructureProvider interface
// IStructureRootTypeInfoFactory, which makes the type info of a structure root (with the CRC provider of its type-safe
// address).
using Siemens.Automation.DomainServices.StructureProvider.TypeSystem;

namespace Siemens.Automation.DomainServices.StructureProvider
{
    public interface IStructureRootTypeInfoFactory
    {
        IStructureRootTypeInfo CreateStructureRootTypeInfo(IStructureRoot root, ITypesafeAddressCRCProvider crcProvider);
    }
}
