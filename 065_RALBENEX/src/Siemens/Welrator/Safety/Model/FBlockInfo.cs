namespace Siemens.Welrator.Safety.Model
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;

    /// <summary>
    /// The object type of the failsafe information of a block: its type id, how an instance is created below the block, and its relations to the plain, coded and correction blocks and the block data, in the manner of
    /// the object frame's generated model types.
    /// </summary>
    public static class FBlockInfo
    {
        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(9173002);

        /// <summary>The type's full name.</summary>
        public static readonly string FullName = "Siemens.Welrator.Safety.Model.FBlockInfo";

        public static readonly RelationId BlockInfoToFSignatures = GeneratedCodeHelper.CreateRelationId(9173125);
        public static readonly RelationId BlockInfoToGeneralBlockSourceData = GeneratedCodeHelper.CreateRelationId(9173126);
        public static readonly RelationId BlockInfoToUserTypeData = GeneratedCodeHelper.CreateRelationId(9173127);
        public static readonly RelationId CodeBlock = GeneratedCodeHelper.CreateRelationId(9173128);
        public static readonly RelationId DataBlock = GeneratedCodeHelper.CreateRelationId(9173129);
        public static readonly RelationId FromCodedToCorrectionElementsNeverCopy = GeneratedCodeHelper.CreateRelationId(9173130);
        public static readonly RelationId FromCodedToPlainAlwaysCopy = GeneratedCodeHelper.CreateRelationId(9173131);
        public static readonly RelationId FromCodedToPlainNeverCopy = GeneratedCodeHelper.CreateRelationId(9173132);
        public static readonly RelationId FromCorrectionElementToCodedNeverCopy = GeneratedCodeHelper.CreateRelationId(9173133);
        public static readonly RelationId FromPlainToCodedAlwaysCopy = GeneratedCodeHelper.CreateRelationId(9173134);
        public static readonly RelationId FromPlainToCodedNeverCopy = GeneratedCodeHelper.CreateRelationId(9173135);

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
            public static readonly RelationId GeneralBlockSourceDataToBlockInfo = GeneratedCodeHelper.CreateRelationId(9173136);
        }
    }
}
