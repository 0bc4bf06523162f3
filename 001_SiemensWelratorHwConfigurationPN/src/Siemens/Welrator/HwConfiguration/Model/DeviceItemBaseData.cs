namespace Siemens.Welrator.HwConfiguration.Model
{
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;

    /// <summary>Type name and the relations that every device item has (those of <see cref="DeviceItemData"/>).</summary>
    public static class DeviceItemBaseData
    {
        /// <summary>Name of the object type.</summary>
        public const string FullName = "Siemens.Welrator.HwConfiguration.Model.DeviceItemBaseData";

        public static readonly RelationId HeadModuleToMastersystem = DeviceItemData.HeadModuleToMastersystem;

        public static readonly RelationId Heads = DeviceItemData.Heads;

        public static readonly RelationId InterfaceToDomainInstances = GeneratedCodeHelper.CreateRelationId(221200);

        public static readonly RelationId LeadingRedundantPartner = DeviceItemData.LeadingRedundantPartner;

        public static readonly RelationId LogicallyDependentItems = DeviceItemData.LogicallyDependentItems;

        public static readonly RelationId MasterToMastersystem = DeviceItemData.MasterToMastersystem;

        public static readonly RelationId RedundantPartner = DeviceItemData.RedundantPartner;

        public static readonly RelationId Domains = DeviceItemData.Domains;

        public static readonly RelationId Controller = DeviceItemData.Controller;

        public static readonly RelationId Interface = DeviceItemData.Interface;

        public static readonly RelationId PortToPorts = DeviceItemData.PortToPorts;

        public static readonly RelationId VirtualSlave = DeviceItemData.VirtualSlave;

        public static readonly RelationId ISlave = DeviceItemData.ISlave;

        public static readonly RelationId AddressManagers = DeviceItemData.AddressManagers;

        public static readonly RelationId Children = DeviceItemData.Children;

        public static readonly RelationId Ports = DeviceItemData.Ports;

        public static readonly RelationId PortToDomainInstances = GeneratedCodeHelper.CreateRelationId(221261);

        public static readonly RelationId InterfaceOwner = GeneratedCodeHelper.CreateRelationId(221262);

        public static readonly RelationId DeviceItemToAssignedArTwo = GeneratedCodeHelper.CreateRelationId(221263);

        public static readonly RelationId OwnedInterfaces = GeneratedCodeHelper.CreateRelationId(221264);

        public static readonly RelationId OwnedAddressManagers = GeneratedCodeHelper.CreateRelationId(221265);

        /// <summary>The port of the sending interface module a receiving port is linked to.</summary>
        public static readonly RelationId Sender = GeneratedCodeHelper.CreateRelationId(221290);

        /// <summary>The port of the receiving interface module a sending port is linked to.</summary>
        public static readonly RelationId Receiver = GeneratedCodeHelper.CreateRelationId(221291);

        /// <summary>The objects the device item raises hardware events for.</summary>
        public static readonly RelationId CreateHwEventFor = GeneratedCodeHelper.CreateRelationId(221292);

        /// <summary>The constant tags (hardware identifiers) the device item has in its PLC's tag table.</summary>
        public static readonly RelationId ConstantTags = GeneratedCodeHelper.CreateRelationId(221600);

        /// <summary>The relations that lead to a device item from other objects.</summary>
        public static class InRelations
        {
            /// <summary>From an address manager to the device items registered with it.</summary>
            public static readonly RelationId RegisteredDeviceItems = GeneratedCodeHelper.CreateRelationId(221601);
        }
    }
}
