namespace Siemens.Welrator.SystemDiagnosis.Model
{
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;

    /// <summary>
    /// The object type of a project's system diagnosis settings container, in the manner of the object frame's
    /// generated model types: the relations from the project to the container and from it to its alarm settings.
    /// </summary>
    public static class SysDiagSettingsContainerData
    {
        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(9150003);

        /// <summary>From the container to its alarm settings.</summary>
        public static readonly RelationId AlarmSettings = GeneratedCodeHelper.CreateRelationId(9150104);

        /// <summary>The relations that point to the container.</summary>
        public static class InRelations
        {
            /// <summary>From a project to its system diagnosis settings container.</summary>
            public static readonly RelationId SysDiagSettingsContainer = GeneratedCodeHelper.CreateRelationId(9150105);
        }
    }
}
