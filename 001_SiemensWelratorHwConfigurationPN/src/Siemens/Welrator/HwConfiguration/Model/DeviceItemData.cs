namespace Siemens.Welrator.HwConfiguration.Model
{
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;

    /// <summary>Type name and the relations of a device item (module, submodule, interface) of the hardware model.</summary>
    public static class DeviceItemData
    {
        /// <summary>Name of the object type.</summary>
        public const string FullName = "Siemens.Welrator.HwConfiguration.Model.DeviceItemData";

        public static readonly RelationId Children = GeneratedCodeHelper.CreateRelationId(221185);

        public static readonly RelationId Container = GeneratedCodeHelper.CreateRelationId(221186);

        public static readonly RelationId DeviceItemNodes = GeneratedCodeHelper.CreateRelationId(221187);

        public static readonly RelationId DeviceItems = GeneratedCodeHelper.CreateRelationId(221188);

        public static readonly RelationId Domains = GeneratedCodeHelper.CreateRelationId(221189);

        public static readonly RelationId Elements = GeneratedCodeHelper.CreateRelationId(221190);

        public static readonly RelationId HeadModuleToMastersystem = GeneratedCodeHelper.CreateRelationId(221191);

        public static readonly RelationId Heads = GeneratedCodeHelper.CreateRelationId(221192);

        public static readonly RelationId Interface = GeneratedCodeHelper.CreateRelationId(221193);

        public static readonly RelationId MasterToMastersystem = GeneratedCodeHelper.CreateRelationId(221194);

        public static readonly RelationId PortToPorts = GeneratedCodeHelper.CreateRelationId(221195);

        public static readonly RelationId TransferredIOData = GeneratedCodeHelper.CreateRelationId(221196);

        public static readonly RelationId VirtualSlave = GeneratedCodeHelper.CreateRelationId(221197);
    }
}
