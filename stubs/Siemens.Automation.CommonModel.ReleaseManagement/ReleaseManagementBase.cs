// Stands in for the host framework's Siemens.Automation.CommonModel.ReleaseManagement class ReleaseManagementBase:
// the base type of the objects that belong to a released package. Only the relation its callers name; its id is the
// one every generated type of the tree gives to RelatedPackage (270340).
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Automation.CommonModel.ReleaseManagement
{
    public static class ReleaseManagementBase
    {
        public static readonly RelationId RelatedPackage = GeneratedCodeHelper.CreateRelationId(270340);
    }
}
