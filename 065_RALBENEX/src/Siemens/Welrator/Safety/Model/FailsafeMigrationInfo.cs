namespace Siemens.Welrator.Safety.Model
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;

    /// <summary>
    /// The object type of the migration information below the failsafe information of a migrated program (who migrated it,
    /// when, from which program, and the migration's status in its attribute set IFailsafeMigrationInfo), in the manner of
    /// the object frame's generated model types.
    /// </summary>
    public static class FailsafeMigrationInfo
    {
        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(9173050);

        /// <summary>The type's full name.</summary>
        public static readonly string FullName = "Siemens.Welrator.Safety.Model.FailsafeMigrationInfo";

        public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent, ICreateParams createParams)
        {
            return GeneratedCodeHelper.CreateInstance(context, TypeId, parent, createParams);
        }
    }
}
