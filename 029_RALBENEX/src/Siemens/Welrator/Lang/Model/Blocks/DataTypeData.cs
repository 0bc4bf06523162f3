namespace Siemens.Welrator.Lang.Model.Blocks
{
    // Generated code
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public static class DataTypeData
    {
        public static Siemens.Automation.ObjectFrame.ICoreObject CreateInstance(Siemens.Automation.ObjectFrame.ICoreContext context)
        {
            return Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstance(context, TypeId, null, null);
        }

        public static Siemens.Automation.ObjectFrame.ICoreObject CreateInstance(Siemens.Automation.ObjectFrame.ICoreContext context, Siemens.Automation.ObjectFrame.ICoreObject parent)
        {
            return Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstance(context, TypeId, parent, null);
        }

        public static Siemens.Automation.ObjectFrame.ICoreObject CreateInstance(Siemens.Automation.ObjectFrame.ICoreContext context, Siemens.Automation.ObjectFrame.ICoreObject parent, Siemens.Automation.ObjectFrame.ICreateParams createParams)
        {
            return Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstance(context, TypeId, parent, createParams);
        }

        public static Siemens.Automation.ObjectFrame.ICoreObjectCollection CreateInstances(Siemens.Automation.ObjectFrame.ICoreContext context, Siemens.Automation.ObjectFrame.ICoreObject parent, int count)
        {
            return Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstances(context, TypeId, parent, count, null);
        }

        public static Siemens.Automation.ObjectFrame.ICoreObjectCollection CreateInstances(Siemens.Automation.ObjectFrame.ICoreContext context, Siemens.Automation.ObjectFrame.ICoreObject parent, int count, Siemens.Automation.ObjectFrame.ICreateParams createParams)
        {
            return Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstances(context, TypeId, parent, count, createParams);
        }

        public static readonly Siemens.Automation.ObjectFrame.Meta.TypeId TypeId = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateTypeId(2232341);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId LoadableBinaries = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139342);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Children = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73729);
        [System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Comment = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73743);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId CoreObject2IdentContainer = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236930);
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
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId RelatedPackage = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(270340);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId ScopedLinkMaintainer = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151598);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId SourceDocument = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2240004);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId TRefParent = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73746);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Target = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73731);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId TextualReferences = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73745);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId UDTInstSupervisionContainer = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4464667);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId VisiblePartInverse = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73777);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId LinkedAlarms = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4202506);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId AttachedAlarms = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4202502);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId SubstituteAlarmContainer = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4202589);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId SubstituteAlarmContainerInverse = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4202590);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId GeneratedByThis = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236439);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId BlockComment = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236425);
        [System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId FromCodedToCorrectionElementsAlwaysCopy = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236497);
        [System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId FromCodedToCorrectionElementsNeverCopy = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236499);
        [System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId FromCodedToPlainAlwaysCopy = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236494);
        [System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId FromCodedToPlainNeverCopy = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236496);
        [System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId FromCorrectionElementToCodedAlwaysCopy = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236498);
        [System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId FromCorrectionElementToCodedNeverCopy = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236500);
        [System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId FromPlainToCodedAlwaysCopy = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236493);
        [System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId FromPlainToCodedNeverCopy = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236495);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId TOProxy = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236524);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId BlockToVersionElements = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237966);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId CurrentInterface = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237962);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId CurrentLibraryInterface = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237964);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InterfaceComments = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237976);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId TypeLibElementUsedByVersions = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237970);
        public static readonly string FullName = "Siemens.Welrator.Lang.Model.Blocks.DataTypeData";

        public static class InRelations
        {
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId RelatedObject = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(270339);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InterfaceItems = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(233997);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Consumer = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151588);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InverseScopedLinkMaintainer = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151597);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Provider = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151586);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Parent = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139339);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Entry = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(172545);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InvisibleParts = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73778);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Parts = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73774);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId VisibleParts = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73776);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Children = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73729);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId DerivesTo = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73739);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId IsDerivedFrom = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73738);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId IsInstanceOf = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73736);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId IsTypeOf = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73737);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId TRefParent = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73746);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId TextualReferences = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73745);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InverseTarget = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73756);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId BlockTitle2ParentBlock = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236426);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InverseComment = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73744);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId References = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73770);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId ResourceAllocatorObjects = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73782);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId LogicalAlarmParent = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4202505);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId PhysicalParent = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4202501);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId SubstituteAlarmContainer = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4202589);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId SubstituteAlarmContainerInverse = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4202590);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId GeneratedFromMaster = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236440);
            [System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId FromCodedToCorrectionElementsAlwaysCopy = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236497);
            [System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId FromCodedToCorrectionElementsNeverCopy = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236499);
            [System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId FromCodedToPlainAlwaysCopy = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236494);
            [System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId FromCodedToPlainNeverCopy = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236496);
            [System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId FromCorrectionElementToCodedAlwaysCopy = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236498);
            [System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId FromCorrectionElementToCodedNeverCopy = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236500);
            [System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId FromPlainToCodedAlwaysCopy = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236493);
            [System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId FromPlainToCodedNeverCopy = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236495);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId TOProxySource = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236523);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId DocumentHandleDataToCoreObject = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2240003);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId IdentContainerInverse = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236929);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId ParentObject = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4464666);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InverseInterfaceComments = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237975);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId UsedByBlock = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237961);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId UsedByLibraryBlocks = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237963);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId UsedTypeLibElements = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237969);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId VersionElementToBlock = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237965);
        }
    }
}
