namespace Siemens.Welrator.HwConfiguration.Model
{
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;

    /// <summary>Type name and the relations of a domain (sync, MRP) of a subnet.</summary>
    public static class DomainData
    {
        /// <summary>The id of the object type (no number in the tree names it: one not taken).</summary>
        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(221408);

        /// <summary>Name of the object type.</summary>
        public const string FullName = "Siemens.Welrator.HwConfiguration.Model.DomainData";

        public static readonly RelationId InterfaceSubmodules = GeneratedCodeHelper.CreateRelationId(221214);

        public static readonly RelationId Subnet = GeneratedCodeHelper.CreateRelationId(221215);

        public static readonly RelationId DomainToDomainInstances = GeneratedCodeHelper.CreateRelationId(221266);

        /// <summary>The relations that point to a domain (the same relations the domain instances name).</summary>
        public static class InRelations
        {
            public static readonly RelationId DomainInstanceToDomain = DomainInstanceData.DomainInstanceToDomain;
        }
    }
}
