namespace Siemens.Welrator.Safety.Model
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;

    /// <summary>
    /// The object type of the information of the global F-I/O status block: its type id, how an instance is created below the block, and its relation to the code block, in the manner of
    /// the object frame's generated model types.
    /// </summary>
    public static class GlobalFIOStatusBlockInfo
    {
        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(9173004);

        /// <summary>The type's full name.</summary>
        public static readonly string FullName = "Siemens.Welrator.Safety.Model.GlobalFIOStatusBlockInfo";

        public static readonly RelationId GlobalFIOStatusBlockToCodeBlock = GeneratedCodeHelper.CreateRelationId(9173141);

        public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent)
        {
            return GeneratedCodeHelper.CreateInstance(context, TypeId, parent, null);
        }

        public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent, ICreateParams createParams)
        {
            return GeneratedCodeHelper.CreateInstance(context, TypeId, parent, createParams);
        }

        /// <summary>The relations that point to the object.</summary>
        public static class InRelations
        {
            public static readonly RelationId CodeBlockToGlobalFIOStatusBlock = GeneratedCodeHelper.CreateRelationId(9173142);
        }
    }
}
