/*
 * Names the configurable device type and its relations; four of its five numbers equal those
 * DeviceItemData uses, so those relations coincide with a device item's.
 */
namespace Siemens.Welrator.HwConfiguration.Model
{
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;

    /// <summary>Type name and a configurable device.</summary>
    public static class ConfigDeviceData
    {
        /// <summary>Name of the object type.</summary>
        public const string FullName = "Siemens.Welrator.HwConfiguration.Model.ConfigDeviceData";

        public static readonly RelationId Elements = GeneratedCodeHelper.CreateRelationId(221190);

        /// <summary>
        /// Children below is this same relation, unlike DeviceItemData.Children with its own id;
        /// static fields initialize in text order, so Children must stay after this line.
        /// </summary>
        public static readonly RelationId DeviceItems = GeneratedCodeHelper.CreateRelationId(221188);

        /// <summary>The device items below the device (its children).</summary>
        public static readonly RelationId Children = DeviceItems;

        public static readonly RelationId LogicalElements = GeneratedCodeHelper.CreateRelationId(221217);

        public static readonly RelationId AddressManagers = GeneratedCodeHelper.CreateRelationId(221260);

        public static readonly RelationId Mastersystems = GeneratedCodeHelper.CreateRelationId(221269);
    }
}
