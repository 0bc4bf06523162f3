/*
 * Repeats device item relations under the configuration type's name: each field copies an id from
 * DeviceItemData or DeviceItemBaseData and none is created here, so a number changed there changes
 * these too.
 */
namespace Siemens.Welrator.HwConfiguration.Model
{
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;

    /// <summary>Type name and the relations of a configurable device item (those of <see cref="DeviceItemData"/>).</summary>
    public static class ConfigDeviceItemData
    {
        /// <summary>Name of the object type.</summary>
        public const string FullName = "Siemens.Welrator.HwConfiguration.Model.ConfigDeviceItemData";

        public static readonly RelationId DeviceItems = DeviceItemData.DeviceItems;

        public static readonly RelationId Elements = DeviceItemData.Elements;

        public static readonly RelationId TransferDeviceItems = DeviceItemData.TransferDeviceItems;

        public static readonly RelationId TransferredIOData = DeviceItemData.TransferredIOData;

        public static readonly RelationId Container = DeviceItemData.Container;

        /// <summary>
        /// Reaches through DeviceItemData to the domain model's BaseDeviceItemData relation.
        /// </summary>
        public static readonly RelationId LogicalContainer = DeviceItemData.LogicalContainer;

        public static readonly RelationId Publisher2DirectDataExchange = DeviceItemData.Publisher2DirectDataExchange;

        public static readonly RelationId Consumer2DirectDataExchange = DeviceItemData.Consumer2DirectDataExchange;

        /// <summary>
        /// Sender and Receiver come from DeviceItemBaseData, which creates its own ids for them,
        /// not from DeviceItemData.
        /// </summary>
        public static readonly RelationId Sender = DeviceItemBaseData.Sender;

        public static readonly RelationId Receiver = DeviceItemBaseData.Receiver;
    }
}
