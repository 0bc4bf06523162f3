namespace Siemens.Welrator.Lang.IPI.File.Model
{
    [System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public static class IpiType
    {
        public static Siemens.Automation.ObjectFrame.ICoreObject CreateInstance(Siemens.Automation.ObjectFrame.ICoreContext context) => Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstance(context, TypeId, parent: null, createParams: null);

        public static Siemens.Automation.ObjectFrame.ICoreObject CreateInstance(Siemens.Automation.ObjectFrame.ICoreContext context, Siemens.Automation.ObjectFrame.ICoreObject parent) => Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstance(context, TypeId, parent, createParams: null);

        public static Siemens.Automation.ObjectFrame.ICoreObject CreateInstance(Siemens.Automation.ObjectFrame.ICoreContext context, Siemens.Automation.ObjectFrame.ICoreObject parent, Siemens.Automation.ObjectFrame.ICreateParams createParams) => Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstance(context, TypeId, parent, createParams);

        public static Siemens.Automation.ObjectFrame.ICoreObjectCollection CreateInstances(Siemens.Automation.ObjectFrame.ICoreContext context, Siemens.Automation.ObjectFrame.ICoreObject parent, int count) => Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstances(context, TypeId, parent, count, createParams: null);

        public static Siemens.Automation.ObjectFrame.ICoreObjectCollection CreateInstances(Siemens.Automation.ObjectFrame.ICoreContext context, Siemens.Automation.ObjectFrame.ICoreObject parent, int count, Siemens.Automation.ObjectFrame.ICreateParams createParams) => Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstances(context, TypeId, parent, count, createParams);

        public static readonly Siemens.Automation.ObjectFrame.Meta.TypeId TypeId = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateTypeId(2166785);

        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId ReferencingTags = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139364);

        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Target = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(233990);

        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Children = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73729);

        [System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided", false)]
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Comment = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73743);

        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId DerivesTo = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73739);

        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Environment = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73740);

        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InverseConsumer = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151589);

        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InverseEntry = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(172546);

        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InverseInterfaceItems = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(233998);

        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InverseProvider = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151587);

        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InverseReferences = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73771);

        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InverseResourceAllocatorObjects = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73783);

        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InvisiblePartInverse = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73779);

        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId IsDerivedFrom = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73738);

        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId IsInstanceOf = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73736);

        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId IsTypeOf = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73737);

        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Parent = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73730);

        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId PartInverse = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73775);

        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId ScopedLinkMaintainer = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151598);

        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId TRefParent = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73746);

        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId TextualReferences = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73745);

        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId VisiblePartInverse = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73777);

        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Instances = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2170881);

        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId ReferencingTypes = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2170884);

        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId UsedTypes = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2170883);

        public static readonly string FullName = "Siemens.Simatic.Lang.IPI.File.Model.IpiType";

        public static class InRelations
        {
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId TargetItems = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(233989);

            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InterfaceItems = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(233997);

            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Consumer = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151588);

            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InverseScopedLinkMaintainer = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151597);

            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Provider = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151586);

            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Entry = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(172545);

            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId DataType = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139363);

            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InvisibleParts = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73778);

            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Parts = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73774);

            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId VisibleParts = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73776);

            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Children = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73729);

            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId DerivesTo = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73739);

            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId IsDerivedFrom = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73738);

            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId IsInstanceOf = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73736);

            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId IsTypeOf = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73737);

            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Parent = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73730);

            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId TRefParent = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73746);

            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId TextualReferences = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73745);

            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InverseTarget = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73756);

            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InverseComment = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73744);

            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId References = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73770);

            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId ResourceAllocatorObjects = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73782);

            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InstancesReverse = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2170882);

            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId ReferencingTypes = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2170884);

            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId UsedTypes = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2170883);
        }
    }
}
