namespace Siemens.Welrator.Rse.Model
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;

    /// <summary>
    /// The object type of a CPU's RSE settings (its attribute set is IRseCpuSettingsData), in the manner of the
    /// object frame's generated model types: its type id, how an instance is created below a controller target,
    /// and the relations between the settings and their controller target.
    /// </summary>
    public static class RseCpuSettingsData
    {
        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(9150001);

        /// <summary>The type's full name, as scripting names the type to create.</summary>
        public static readonly string FullName = "Siemens.Welrator.Rse.Model.RseCpuSettingsData";

        /// <summary>From the settings to the controller target they belong to.</summary>
        public static readonly RelationId RseCpuSettingsDataToControlTargetData = GeneratedCodeHelper.CreateRelationId(9150101);

        public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent)
        {
            return GeneratedCodeHelper.CreateInstance(context, TypeId, parent, null);
        }

        public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent, ICreateParams createParams)
        {
            return GeneratedCodeHelper.CreateInstance(context, TypeId, parent, createParams);
        }

        /// <summary>The relations that point to the settings.</summary>
        public static class InRelations
        {
            /// <summary>From a controller target to its RSE settings.</summary>
            public static readonly RelationId ControllerTargetDataToRseCpuSettingsData = GeneratedCodeHelper.CreateRelationId(9150102);
        }
    }
}
