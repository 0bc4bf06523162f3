/*
 * Declares the device item type's id, its relation ids and the names of attributes read from
 * device items. Most ids are created from numbers here; LogicalContainer comes from the domain
 * model and Parent repeats Container. DeviceItemBaseData, ConfigDeviceItemData, DeviceData and
 * ConfigDeviceData copy these fields or reuse their numbers, so a changed number changes their
 * relations as well.
 */
namespace Siemens.Welrator.HwConfiguration.Model
{
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;

    /// <summary>Type name and the relations of a device item (module, submodule, interface) of the hardware model.</summary>
    public static class DeviceItemData
    {
        /// <summary>Name of the object type.</summary>
        public const string FullName = "Siemens.Welrator.HwConfiguration.Model.DeviceItemData";

        /// <summary>The object type (the safety program watches its changes); an id after the model's others.</summary>
        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(221412);

        /// <summary>
        /// Has its own id; ConfigDeviceData.Children instead names the DeviceItems relation.
        /// </summary>
        public static readonly RelationId Children = GeneratedCodeHelper.CreateRelationId(221185);

        /// <summary>
        /// Parent further down is assigned from this field; static fields initialize in text order,
        /// so Container must stay above Parent or Parent would get the default id.
        /// </summary>
        public static readonly RelationId Container = GeneratedCodeHelper.CreateRelationId(221186);

        public static readonly RelationId DeviceItemNodes = GeneratedCodeHelper.CreateRelationId(221187);

        /// <summary>
        /// ConfigDeviceData creates DeviceItems, Elements, LogicalElements and AddressManagers from
        /// the same numbers as here, so both types share these relations.
        /// </summary>
        public static readonly RelationId DeviceItems = GeneratedCodeHelper.CreateRelationId(221188);

        public static readonly RelationId Domains = GeneratedCodeHelper.CreateRelationId(221189);

        /// <summary>
        /// DeviceData.Elements, a device's racks, is this field, so devices and device items share
        /// the relation.
        /// </summary>
        public static readonly RelationId Elements = GeneratedCodeHelper.CreateRelationId(221190);

        public static readonly RelationId HeadModuleToMastersystem = GeneratedCodeHelper.CreateRelationId(221191);

        public static readonly RelationId Heads = GeneratedCodeHelper.CreateRelationId(221192);

        public static readonly RelationId Interface = GeneratedCodeHelper.CreateRelationId(221193);

        public static readonly RelationId MasterToMastersystem = GeneratedCodeHelper.CreateRelationId(221194);

        public static readonly RelationId PortToPorts = GeneratedCodeHelper.CreateRelationId(221195);

        public static readonly RelationId TransferredIOData = GeneratedCodeHelper.CreateRelationId(221196);

        public static readonly RelationId VirtualSlave = GeneratedCodeHelper.CreateRelationId(221197);

        /// <summary>The object the device item is aggregated in: its container.</summary>
        public static readonly RelationId Parent = Container;

        public static readonly RelationId Controller = GeneratedCodeHelper.CreateRelationId(221250);

        public static readonly RelationId DeviceItemToAssignedAr = GeneratedCodeHelper.CreateRelationId(221251);

        public static readonly RelationId LogicalElements = GeneratedCodeHelper.CreateRelationId(221217);

        public static readonly RelationId Ports = GeneratedCodeHelper.CreateRelationId(221253);

        public static readonly RelationId DirectDataExchange = GeneratedCodeHelper.CreateRelationId(221254);

        public static readonly RelationId TransferDeviceItems = GeneratedCodeHelper.CreateRelationId(221209);

        public static readonly RelationId Target = GeneratedCodeHelper.CreateRelationId(221256);

        public static readonly RelationId Publisher2DirectDataExchange = GeneratedCodeHelper.CreateRelationId(221257);

        public static readonly RelationId Consumer2DirectDataExchange = GeneratedCodeHelper.CreateRelationId(221258);

        public static readonly RelationId ISlave = GeneratedCodeHelper.CreateRelationId(221259);

        /// <summary>
        /// DeviceItemBaseData.AddressManagers copies this field, and DeviceData.AddressManagers
        /// leads to the same number through ConfigDeviceData.
        /// </summary>
        public static readonly RelationId AddressManagers = GeneratedCodeHelper.CreateRelationId(221260);

        /// <summary>
        /// Not created here but taken from the domain model's BaseDeviceItemData, so its id follows
        /// that library.
        /// </summary>
        public static readonly RelationId LogicalContainer = Siemens.Automation.DomainModel.BaseDeviceItemData.LogicalContainer;

        public static readonly RelationId LeadingRedundantPartner = GeneratedCodeHelper.CreateRelationId(221201);

        public static readonly RelationId RedundantPartner = GeneratedCodeHelper.CreateRelationId(221204);

        public static readonly RelationId LogicallyDependentItems = GeneratedCodeHelper.CreateRelationId(221202);

        /// <summary>The hardware (process) events of the device item's channels.</summary>
        public static readonly RelationId ProcessEvents = GeneratedCodeHelper.CreateRelationId(221522);

        /// <summary>
        /// Attribute names as const strings: the C# compiler copies a const's value into every
        /// assembly that uses it, so a changed value takes effect there only once those are
        /// rebuilt. PositionNumber is also the name DeviceItemDataAttributeSet reads, giving -1
        /// when the attribute is absent.
        /// </summary>
        public const string PositionNumber = "PositionNumber";

        public const string PnIoOperatingMode = "PnIoOperatingMode";

        public const string SharedIoAssignment = "SharedIoAssignment";

        public const string PnIoSharedDeviceSupported = "PnIoSharedDeviceSupported";

        public const string PnIoMaxDeviceInputDataLength = "PnIoMaxDeviceInputDataLength";

        public const string PnIoMaxDeviceOutputDataLength = "PnIoMaxDeviceOutputDataLength";

        public const string PnIoNumberOfAdditionalInputCR = "PnIoNumberOfAdditionalInputCR";

        public const string PnIoNumberOfAdditionalOutputCR = "PnIoNumberOfAdditionalOutputCR";

        public const string GsdName = "GsdName";

        public const string PnIoSupportsMultipleIOCRs = "PnIoSupportsMultipleIOCRs";

        public const string PnUpdateTimeMode = "PnUpdateTimeMode";
    }
}
