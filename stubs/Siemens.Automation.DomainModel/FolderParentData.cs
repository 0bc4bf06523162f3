// Stands in for the host framework's domain model: the relation from an object (a device, a folder) to
// the folders below it.
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Automation.DomainModel
{
    public static class FolderParentData
    {
        public static readonly RelationId Folders = GeneratedCodeHelper.CreateRelationId(135169);
    }
}
