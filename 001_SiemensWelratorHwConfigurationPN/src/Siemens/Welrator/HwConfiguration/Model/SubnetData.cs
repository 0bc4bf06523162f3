namespace Siemens.Welrator.HwConfiguration.Model
{
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;

    /// <summary>Type name and the relations of a subnet.</summary>
    public static class SubnetData
    {
        /// <summary>Name of the object type.</summary>
        public const string FullName = "Siemens.Welrator.HwConfiguration.Model.SubnetData";

        public static readonly RelationId Domains = GeneratedCodeHelper.CreateRelationId(221211);

        /// <summary>The relations that point to a subnet.</summary>
        public static class InRelations
        {
            public static readonly RelationId ProjectSubnets = GeneratedCodeHelper.CreateRelationId(221212);
        }
    }
}
