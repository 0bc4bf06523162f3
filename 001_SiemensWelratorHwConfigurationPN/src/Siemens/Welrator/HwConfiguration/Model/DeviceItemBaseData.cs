namespace Siemens.Welrator.HwConfiguration.Model
{
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;

    /// <summary>Type name and the relations that every device item has.</summary>
    public static class DeviceItemBaseData
    {
        /// <summary>Name of the object type.</summary>
        public const string FullName = "Siemens.Welrator.HwConfiguration.Model.DeviceItemBaseData";

        public static readonly RelationId HeadModuleToMastersystem = GeneratedCodeHelper.CreateRelationId(221198);

        public static readonly RelationId Heads = GeneratedCodeHelper.CreateRelationId(221199);

        public static readonly RelationId InterfaceToDomainInstances = GeneratedCodeHelper.CreateRelationId(221200);

        public static readonly RelationId LeadingRedundantPartner = GeneratedCodeHelper.CreateRelationId(221201);

        public static readonly RelationId LogicallyDependentItems = GeneratedCodeHelper.CreateRelationId(221202);

        public static readonly RelationId MasterToMastersystem = GeneratedCodeHelper.CreateRelationId(221203);

        public static readonly RelationId RedundantPartner = GeneratedCodeHelper.CreateRelationId(221204);

        public static readonly RelationId Domains = GeneratedCodeHelper.CreateRelationId(221189);

        public static readonly RelationId Controller = GeneratedCodeHelper.CreateRelationId(221250);

        public static readonly RelationId Interface = GeneratedCodeHelper.CreateRelationId(221193);

        public static readonly RelationId PortToPorts = GeneratedCodeHelper.CreateRelationId(221195);

        public static readonly RelationId VirtualSlave = GeneratedCodeHelper.CreateRelationId(221197);

        public static readonly RelationId ISlave = GeneratedCodeHelper.CreateRelationId(221259);

        public static readonly RelationId AddressManagers = GeneratedCodeHelper.CreateRelationId(221260);

        public static readonly RelationId Children = GeneratedCodeHelper.CreateRelationId(221185);

        public static readonly RelationId Ports = GeneratedCodeHelper.CreateRelationId(221253);

        public static readonly RelationId PortToDomainInstances = GeneratedCodeHelper.CreateRelationId(221261);

        public static readonly RelationId InterfaceOwner = GeneratedCodeHelper.CreateRelationId(221262);

        public static readonly RelationId DeviceItemToAssignedArTwo = GeneratedCodeHelper.CreateRelationId(221263);

        public static readonly RelationId OwnedInterfaces = GeneratedCodeHelper.CreateRelationId(221264);

        public static readonly RelationId OwnedAddressManagers = GeneratedCodeHelper.CreateRelationId(221265);
    }
}
