namespace Siemens.Welrator.Rse.Model.IPI.File.Private
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;

    /// <summary>
    /// The object type of the RSE settings of an IPI target (its attribute set is IIPIRseCpuSettingsData), in the
    /// manner of the object frame's generated model types.
    /// </summary>
    public static class IPIRseCpuSettingsData
    {
        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(9150002);

        public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent, ICreateParams createParams)
        {
            return GeneratedCodeHelper.CreateInstance(context, TypeId, parent, createParams);
        }

        /// <summary>The relations that point to the IPI settings.</summary>
        public static class InRelations
        {
            /// <summary>From an IPI target to its RSE settings.</summary>
            public static readonly RelationId RseCpuSettingsData = GeneratedCodeHelper.CreateRelationId(9150103);
        }
    }
}
