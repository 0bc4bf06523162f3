namespace Siemens.Welrator.HwConfiguration.Model
{
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;

    /// <summary>Type name and the relations of a configurable non-programmable target.</summary>
    public static class ConfigNonProgrammableTargetData
    {
        /// <summary>Name of the object type.</summary>
        public const string FullName = "Siemens.Welrator.HwConfiguration.Model.ConfigNonProgrammableTargetData";

        public static readonly RelationId AccessedTags = GeneratedCodeHelper.CreateRelationId(221219);

        /// <summary>The connection points the target (an OPC server) reaches its tags through.</summary>
        public static readonly RelationId AccessedConnectionPoints = GeneratedCodeHelper.CreateRelationId(221433);
    }
}
