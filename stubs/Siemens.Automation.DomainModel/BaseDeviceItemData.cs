// Stands in for the host framework's Siemens.Automation.DomainModel.BaseDeviceItemData: the type name and the
// relations of the base of device items (its container - its parent - as DeviceItemData's, and its logical container).
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Automation.DomainModel
{
    public static class BaseDeviceItemData
    {
        public const string FullName = "Siemens.Automation.DomainModel.BaseDeviceItemData";

        // The id of DeviceItemData's container, not read from it: DeviceItemData reads this class, and a class that reads
        // the one whose initialisation is running sees its fields unset.
        public static readonly RelationId Container = GeneratedCodeHelper.CreateRelationId(221186);
        public static readonly RelationId Parent = Container;
        public static readonly RelationId LogicalContainer = GeneratedCodeHelper.CreateRelationId(221249);
        public static readonly RelationId DeviceItems = GeneratedCodeHelper.CreateRelationId(221188);
        public static readonly RelationId Elements = GeneratedCodeHelper.CreateRelationId(221190);
    }
}
