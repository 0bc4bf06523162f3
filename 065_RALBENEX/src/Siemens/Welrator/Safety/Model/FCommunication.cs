namespace Siemens.Welrator.Safety.Model
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;

    /// <summary>
    /// The object type of a safety communication: its type id, how an instance is created, and its relations to the cover blocks and the user data type, in the manner of
    /// the object frame's generated model types.
    /// </summary>
    public static class FCommunication
    {
        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(9173005);

        /// <summary>The type's full name.</summary>
        public static readonly string FullName = "Siemens.Welrator.Safety.Model.FCommunication";

        public static readonly RelationId FCommunicationToCoverFunctionBlock = GeneratedCodeHelper.CreateRelationId(9173143);
        public static readonly RelationId FCommunicationToCoverInstanceDataBlock = GeneratedCodeHelper.CreateRelationId(9173144);
        public static readonly RelationId FCommunicationToUserTypeData = GeneratedCodeHelper.CreateRelationId(9173145);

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
            public static readonly RelationId CoverFunctionBlockToFCommunication = GeneratedCodeHelper.CreateRelationId(9173146);
            public static readonly RelationId CoverInstanceDataBlockToFCommunication = GeneratedCodeHelper.CreateRelationId(9173147);
            public static readonly RelationId UserTypeDataToFCommunication = GeneratedCodeHelper.CreateRelationId(9173148);
        }
    }
}
