namespace Siemens.Welrator.HwConfiguration.Model
{
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;

    /// <summary>Type name and the relations of a device.</summary>
    public static class DeviceData
    {
        /// <summary>The id of the object type.</summary>
        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(221406);

        /// <summary>Name of the object type.</summary>
        public const string FullName = "Siemens.Welrator.HwConfiguration.Model.DeviceData";

        /// <summary>The device items of the device (its racks): the same relation as a device item's elements.</summary>
        public static readonly RelationId Elements = DeviceItemData.Elements;

        public static readonly RelationId LogicalElements = GeneratedCodeHelper.CreateRelationId(221217);

        /// <summary>The object an item is aggregated in (its container), as device items name it.</summary>
        public static readonly RelationId Parent = DeviceItemData.Parent;

        /// <summary>The address managers of the device (as those of its configuration).</summary>
        public static readonly RelationId AddressManagers = ConfigDeviceData.AddressManagers;
    }
}
