namespace Siemens.Welrator.HwConfiguration.Model
{
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;

    /// <summary>Type name and the relations that every submodule has.</summary>
    public static class SubmoduleBaseData
    {
        /// <summary>Name of the object type.</summary>
        public const string FullName = "Siemens.Welrator.HwConfiguration.Model.SubmoduleBaseData";

        public static readonly RelationId LogicallyDependentItems = GeneratedCodeHelper.CreateRelationId(221218);
    }
}
