namespace Siemens.Welrator.Safety.Model
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;

    /// <summary>
    /// The object type of the information of a communication between F-runtime groups: its type id, how an instance is created below a runtime group, and its relations, in the manner of
    /// the object frame's generated model types.
    /// </summary>
    public static class RuntimegroupCommunicationInfo
    {
        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(9173003);

        /// <summary>The type's full name.</summary>
        public static readonly string FullName = "Siemens.Welrator.Safety.Model.RuntimegroupCommunicationInfo";

        public static readonly RelationId RuntimegroupCommunicationInfoToPartnerRuntimegroupInfos = GeneratedCodeHelper.CreateRelationId(9173137);
        public static readonly RelationId RuntimegroupCommunicationInfoToRuntimegroupInfo = GeneratedCodeHelper.CreateRelationId(9173138);
        public static readonly RelationId RuntimegroupCommunicationInfoToSafetyCommunicationDataBlock = GeneratedCodeHelper.CreateRelationId(9173139);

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
            public static readonly RelationId SafetyCommunicationDataBlockToRuntimegroupCommunicationInfo = GeneratedCodeHelper.CreateRelationId(9173140);
        }
    }
}
