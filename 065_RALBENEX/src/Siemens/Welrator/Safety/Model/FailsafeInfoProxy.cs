namespace Siemens.Welrator.Safety.Model
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;

    /// <summary>
    /// The object type of the failsafe information proxy: the failsafe information object placed in the program folder of
    /// the CPU object instead of below the controller target (the online accessor follows its relation to the folder where
    /// a failsafe info has none to the target): its type id, how an instance is created below the folder, and its relation to
    /// the folder, in the manner of the object frame's generated model types.
    /// </summary>
    public static class FailsafeInfoProxy
    {
        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(9173301);

        /// <summary>The type's full name.</summary>
        public static readonly string FullName = "Siemens.Welrator.Safety.Model.FailsafeInfoProxy";

        public static readonly RelationId FailsafeInfoProxyToFolder = GeneratedCodeHelper.CreateRelationId(9173302);

        public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent)
        {
            return GeneratedCodeHelper.CreateInstance(context, TypeId, parent, null);
        }

        /// <summary>The relations that point to the object.</summary>
        public static class InRelations
        {
            public static readonly RelationId FolderToFailsafeInfoProxy = GeneratedCodeHelper.CreateRelationId(9173303);
        }
    }
}
