namespace Siemens.Welrator.Lang.Model.Idents
{
    using System.CodeDom.Compiler;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;
    using System;

    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public static class ConstantData
    {
        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(2232841);

        public static ICoreObject CreateInstance(ICoreContext context)
        {
            return GeneratedCodeHelper.CreateInstance(context, TypeId, null, null);
        }

        public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent)
        {
            return GeneratedCodeHelper.CreateInstance(context, TypeId, parent, null);
        }

        public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent, ICreateParams createParams)
        {
            return GeneratedCodeHelper.CreateInstance(context, TypeId, parent, createParams);
        }

        public static ICoreObjectCollection CreateInstances(ICoreContext context, ICoreObject parent, int count)
        {
            return GeneratedCodeHelper.CreateInstances(context, TypeId, parent, count, null);
        }

        public static ICoreObjectCollection CreateInstances(ICoreContext context, ICoreObject parent, int count, ICreateParams createParams)
        {
            return GeneratedCodeHelper.CreateInstances(context, TypeId, parent, count, createParams);
        }

        public static readonly RelationId Children = GeneratedCodeHelper.CreateRelationId(73729);

        [Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
        public static readonly RelationId Comment = GeneratedCodeHelper.CreateRelationId(73743);

        public static readonly RelationId CoreObject2IdentContainer = GeneratedCodeHelper.CreateRelationId(2236930);

        public static readonly RelationId DerivesTo = GeneratedCodeHelper.CreateRelationId(73739);

        public static readonly RelationId Environment = GeneratedCodeHelper.CreateRelationId(73740);

        public static readonly RelationId InverseConsumer = GeneratedCodeHelper.CreateRelationId(151589);

        public static readonly RelationId InverseEntry = GeneratedCodeHelper.CreateRelationId(172546);

        public static readonly RelationId InverseInterfaceItems = GeneratedCodeHelper.CreateRelationId(233998);

        public static readonly RelationId InverseProvider = GeneratedCodeHelper.CreateRelationId(151587);

        public static readonly RelationId InverseReferences = GeneratedCodeHelper.CreateRelationId(73771);

        public static readonly RelationId InverseResourceAllocatorObjects = GeneratedCodeHelper.CreateRelationId(73783);

        public static readonly RelationId InvisiblePartInverse = GeneratedCodeHelper.CreateRelationId(73779);

        public static readonly RelationId IsDerivedFrom = GeneratedCodeHelper.CreateRelationId(73738);

        public static readonly RelationId IsInstanceOf = GeneratedCodeHelper.CreateRelationId(73736);

        public static readonly RelationId IsTypeOf = GeneratedCodeHelper.CreateRelationId(73737);

        public static readonly RelationId Parent = GeneratedCodeHelper.CreateRelationId(73730);

        public static readonly RelationId PartInverse = GeneratedCodeHelper.CreateRelationId(73775);

        public static readonly RelationId RelatedPackage = GeneratedCodeHelper.CreateRelationId(270340);

        public static readonly RelationId ScopedLinkMaintainer = GeneratedCodeHelper.CreateRelationId(151598);

        public static readonly RelationId SourceDocument = GeneratedCodeHelper.CreateRelationId(2240004);

        public static readonly RelationId TRefParent = GeneratedCodeHelper.CreateRelationId(73746);

        public static readonly RelationId Target = GeneratedCodeHelper.CreateRelationId(73731);

        public static readonly RelationId TextualReferences = GeneratedCodeHelper.CreateRelationId(73745);

        public static readonly RelationId UDTInstSupervisionContainer = GeneratedCodeHelper.CreateRelationId(4464667);

        public static readonly RelationId VisiblePartInverse = GeneratedCodeHelper.CreateRelationId(73777);

        public static readonly RelationId ConstDataToTagData = GeneratedCodeHelper.CreateRelationId(2236941);

        public static readonly RelationId IdentCoreObjectsInverse = GeneratedCodeHelper.CreateRelationId(2236943);

        public static readonly String FullName = "Siemens.Welrator.Lang.Model.Idents.ConstantData";

        public static class InRelations
        {
            public static readonly RelationId RelatedObject = GeneratedCodeHelper.CreateRelationId(270339);

            public static readonly RelationId InterfaceItems = GeneratedCodeHelper.CreateRelationId(233997);

            public static readonly RelationId Consumer = GeneratedCodeHelper.CreateRelationId(151588);

            public static readonly RelationId InverseScopedLinkMaintainer = GeneratedCodeHelper.CreateRelationId(151597);

            public static readonly RelationId Provider = GeneratedCodeHelper.CreateRelationId(151586);

            public static readonly RelationId TagDataToConstData2 = GeneratedCodeHelper.CreateRelationId(2236942);

            public static readonly RelationId Entry = GeneratedCodeHelper.CreateRelationId(172545);

            public static readonly RelationId InvisibleParts = GeneratedCodeHelper.CreateRelationId(73778);

            public static readonly RelationId Parts = GeneratedCodeHelper.CreateRelationId(73774);

            public static readonly RelationId VisibleParts = GeneratedCodeHelper.CreateRelationId(73776);

            public static readonly RelationId Children = GeneratedCodeHelper.CreateRelationId(73729);

            public static readonly RelationId DerivesTo = GeneratedCodeHelper.CreateRelationId(73739);

            public static readonly RelationId IsDerivedFrom = GeneratedCodeHelper.CreateRelationId(73738);

            public static readonly RelationId IsInstanceOf = GeneratedCodeHelper.CreateRelationId(73736);

            public static readonly RelationId IsTypeOf = GeneratedCodeHelper.CreateRelationId(73737);

            public static readonly RelationId Parent = GeneratedCodeHelper.CreateRelationId(73730);

            public static readonly RelationId TRefParent = GeneratedCodeHelper.CreateRelationId(73746);

            public static readonly RelationId TextualReferences = GeneratedCodeHelper.CreateRelationId(73745);

            public static readonly RelationId InverseTarget = GeneratedCodeHelper.CreateRelationId(73756);

            public static readonly RelationId InverseComment = GeneratedCodeHelper.CreateRelationId(73744);

            public static readonly RelationId References = GeneratedCodeHelper.CreateRelationId(73770);

            public static readonly RelationId ResourceAllocatorObjects = GeneratedCodeHelper.CreateRelationId(73782);

            public static readonly RelationId DocumentHandleDataToCoreObject = GeneratedCodeHelper.CreateRelationId(2240003);

            public static readonly RelationId IdentContainerInverse = GeneratedCodeHelper.CreateRelationId(2236929);

            public static readonly RelationId IdentCoreObjects = GeneratedCodeHelper.CreateRelationId(2236944);

            public static readonly RelationId ParentObject = GeneratedCodeHelper.CreateRelationId(4464666);
        }
    }
}
