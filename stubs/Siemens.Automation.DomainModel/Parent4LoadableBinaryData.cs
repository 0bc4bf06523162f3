// Stands in for the host framework's domain model: the relation from an object (a block, a class) to its
// loadable binaries.
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Automation.DomainModel
{
    public static class Parent4LoadableBinaryData
    {
        public static readonly RelationId LoadableBinaries = GeneratedCodeHelper.CreateRelationId(139342);
    }
}
