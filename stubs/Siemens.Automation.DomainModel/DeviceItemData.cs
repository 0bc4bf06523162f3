// Stands in for the host framework's Siemens.Automation.DomainModel.DeviceItemData: the relations and
// attribute names of a device item (the relation ids are those of the hardware model's DeviceItemData).
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Automation.DomainModel
{
    public static class DeviceItemData
    {
        public const string IoType = "IoType";
        public const string PnSubslotNumber = "PnSubslotNumber";
        public const string PositionNumber = "PositionNumber";

        public static readonly RelationId Children = GeneratedCodeHelper.CreateRelationId(221185);
        public static readonly RelationId Container = GeneratedCodeHelper.CreateRelationId(221186);

        /// <summary>The object the device item is aggregated in: its container.</summary>
        public static readonly RelationId Parent = Container;
        public static readonly RelationId Elements = GeneratedCodeHelper.CreateRelationId(221190);
        public static readonly RelationId VirtualSlave = GeneratedCodeHelper.CreateRelationId(221197);
        public static readonly RelationId LogicalContainer = BaseDeviceItemData.LogicalContainer;
    }
}
