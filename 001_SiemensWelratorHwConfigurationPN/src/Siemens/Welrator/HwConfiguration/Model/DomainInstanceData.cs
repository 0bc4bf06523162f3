namespace Siemens.Welrator.HwConfiguration.Model
{
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;

    /// <summary>Type name and the relations of a domain instance of an interface.</summary>
    public static class DomainInstanceData
    {
        /// <summary>Name of the object type.</summary>
        public const string FullName = "Siemens.Welrator.HwConfiguration.Model.DomainInstanceData";

        public static readonly RelationId DomainInstanceToPorts = GeneratedCodeHelper.CreateRelationId(221216);

        public static readonly RelationId DomainInstanceToDomain = GeneratedCodeHelper.CreateRelationId(221267);

        public static readonly RelationId DomainInstanceToInterface = GeneratedCodeHelper.CreateRelationId(221268);
    }
}
