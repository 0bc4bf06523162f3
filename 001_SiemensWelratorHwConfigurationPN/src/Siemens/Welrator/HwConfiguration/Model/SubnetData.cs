namespace Siemens.Welrator.HwConfiguration.Model
{
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;

    /// <summary>Type name and the relations of a subnet.</summary>
    public static class SubnetData
    {
        /// <summary>The id of the object type (no number in the tree names it: one not taken).</summary>
        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(221409);

        /// <summary>Name of the object type.</summary>
        public const string FullName = "Siemens.Welrator.HwConfiguration.Model.SubnetData";

        public static readonly RelationId Domains = GeneratedCodeHelper.CreateRelationId(221211);

        /// <summary>The nodes connected to the subnet (the other side of a node's subnet relation).</summary>
        public static readonly RelationId SubnetNodes = GeneratedCodeHelper.CreateRelationId(221500);

        /// <summary>The master systems (IO systems) on the subnet.</summary>
        public static readonly RelationId Mastersystems = GeneratedCodeHelper.CreateRelationId(221501);

        /// <summary>The relations that point to a subnet.</summary>
        public static class InRelations
        {
            public static readonly RelationId ProjectSubnets = GeneratedCodeHelper.CreateRelationId(221212);
        }
    }
}
