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
    }
}
