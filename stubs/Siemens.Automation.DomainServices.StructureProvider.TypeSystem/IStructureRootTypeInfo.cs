// Stand-in for the host framework: the type of the root of a structure (a tag or data block) the structure provider walks.
namespace Siemens.Automation.DomainServices.StructureProvider.TypeSystem
{
    public interface IStructureRootTypeInfo
    {
        uint TypeRID { get; }

        bool IsConsistentAndCompiled { get; }

        /// <summary>The identifiers of the types the root is configured with.</summary>
        System.Collections.Generic.IEnumerable<byte[]> ConfiguredTypes { get; }
    }
}
