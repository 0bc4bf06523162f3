// Stands in for the host framework's Siemens.Automation.DomainModel.HWObjectData: the relations of the base of the
// hardware objects (devices and device items). The ids are those the hardware model's DeviceItemData declares for
// the same relations, as a device item is a hardware object.
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Automation.DomainModel
{
    public static class HWObjectData
    {
        public static readonly RelationId Children = DeviceItemData.Children;
        public static readonly RelationId Elements = DeviceItemData.Elements;
        public static readonly RelationId DeviceItems = GeneratedCodeHelper.CreateRelationId(221188);
        public static readonly RelationId LogicalElements = GeneratedCodeHelper.CreateRelationId(221217);

        /// <summary>The relations that lead to a hardware object: its container and its logical container.</summary>
        public static class InRelations
        {
            public static readonly RelationId Container = DeviceItemData.Container;
            public static readonly RelationId LogicalContainer = BaseDeviceItemData.LogicalContainer;
        }
    }
}
