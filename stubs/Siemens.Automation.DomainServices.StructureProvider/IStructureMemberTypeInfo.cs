// Stand-in for the host framework: Siemens.Automation.DomainServices.StructureProvider interface IStructureMemberTypeInfo,
// the type facts of a structure member: its type's runtime id, whether its structure has no type of its own, and the
// checksums of the member and of its structure.
namespace Siemens.Automation.DomainServices.StructureProvider
{
    public interface IStructureMemberTypeInfo
    {
        bool IsAnonymousStructure { get; }

        uint TypeRID { get; }

        uint MemberCRC { get; }

        uint StructureCRC { get; }
    }
}
