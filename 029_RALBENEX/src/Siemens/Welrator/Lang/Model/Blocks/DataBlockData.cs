namespace Siemens.Welrator.Lang.Model.Blocks
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public sealed class DataBlockData
    {
        public static global::Siemens.Automation.ObjectFrame.ICoreObject CreateInstance(global::Siemens.Automation.ObjectFrame.ICoreContext context)
        {
            return global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstance(context, @TypeId, null, null);
        }
        
        public static global::Siemens.Automation.ObjectFrame.ICoreObject CreateInstance(global::Siemens.Automation.ObjectFrame.ICoreContext context, global::Siemens.Automation.ObjectFrame.ICoreObject parent)
        {
            return global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstance(context, @TypeId, parent, null);
        }
        
        public static global::Siemens.Automation.ObjectFrame.ICoreObject CreateInstance(global::Siemens.Automation.ObjectFrame.ICoreContext context, global::Siemens.Automation.ObjectFrame.ICoreObject parent, global::Siemens.Automation.ObjectFrame.ICreateParams createParams)
        {
            return global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstance(context, @TypeId, parent, createParams);
        }

        public static global::Siemens.Automation.ObjectFrame.ICoreObjectCollection CreateInstances(global::Siemens.Automation.ObjectFrame.ICoreContext context, global::Siemens.Automation.ObjectFrame.ICoreObject parent, int count)
        {
            return global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstances(context, @TypeId, parent, count, null);
        }

        public static global::Siemens.Automation.ObjectFrame.ICoreObjectCollection CreateInstances(global::Siemens.Automation.ObjectFrame.ICoreContext context, global::Siemens.Automation.ObjectFrame.ICoreObject parent, int count, global::Siemens.Automation.ObjectFrame.ICreateParams createParams)
        {
            return global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstances(context, @TypeId, parent, count, createParams);
        }

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.TypeId TypeId = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateTypeId(2232322);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId BelongsTo = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139334);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId DataTypeRefInverse = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139265);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsGeneratedFrom = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139340);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId ReferencedByRefTagAsRoot = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139349);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId AccessingDeviceItem = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(1056960);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId AccessingModule = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(1056830);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId ReferencedByRefTag = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139345);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId AggregatingTag = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139348);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId AggregatingFolder = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139280);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId DisplayName = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139321);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsUsing = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139367);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Namespace = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139365);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId LoadableBinaries = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139342);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Sources = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139341);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId BracketOwnerToBracketGroupForSWObjects = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236420);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId ChildToParentBracketGroupForSwObjects = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236422);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId SWObjectData2TypeOperandData = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236952);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId SWObjectData2TypeOperandIdentContainerData = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236940);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId SWObjectData_IUnitElementAttributes_BaseUnitData = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(159788);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TagData2GlobalConstIdentContainerData = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236934);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TagData2SimpleAccessIdentContainerData = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236938);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TagDataToConstData2 = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236942);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TagDataToSimpleAccData2 = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236950);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId ArrayElements = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139326);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId DataTypeRef = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139325);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Members = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139324);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Children = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73729);

        [System.Obsolete(@"The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided", false)]
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Comment = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73743);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId CoreObject2IdentContainer = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236930);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId DerivesTo = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73739);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Environment = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73740);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseConsumer = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151589);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseEntry = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(172546);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseInterfaceItems = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(233998);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseProvider = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151587);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseReferences = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73771);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseResourceAllocatorObjects = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73783);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InvisiblePartInverse = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73779);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsDerivedFrom = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73738);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsInstanceOf = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73736);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsTypeOf = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73737);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Parent = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73730);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId PartInverse = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73775);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId RelatedPackage = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(270340);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId ScopedLinkMaintainer = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151598);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId SourceDocument = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2240004);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TRefParent = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73746);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Target = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73731);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TextualReferences = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73745);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId UDTInstSupervisionContainer = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4464667);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId VisiblePartInverse = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73777);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId LinkedAlarms = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4202506);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId AttachedAlarms = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4202502);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId SubstituteAlarmContainer = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4202589);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId SubstituteAlarmContainerInverse = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4202590);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId BlockInstSupervisionContainer = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4464660);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId DataBlockExtensionDataBags = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2238472);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId GeneratedFromMaster = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236440);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Interface = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236437);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId ReferencedByUnit = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2239748);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId SnapshotData = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237954);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId BlockComment = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236425);

        [System.Obsolete(@"The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided", false)]
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId FromCodedToCorrectionElementsAlwaysCopy = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236497);

        [System.Obsolete(@"The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided", false)]
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId FromCodedToCorrectionElementsNeverCopy = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236499);

        [System.Obsolete(@"The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided", false)]
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId FromCodedToPlainAlwaysCopy = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236494);

        [System.Obsolete(@"The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided", false)]
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId FromCodedToPlainNeverCopy = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236496);

        [System.Obsolete(@"The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided", false)]
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId FromCorrectionElementToCodedAlwaysCopy = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236498);

        [System.Obsolete(@"The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided", false)]
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId FromCorrectionElementToCodedNeverCopy = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236500);

        [System.Obsolete(@"The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided", false)]
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId FromPlainToCodedAlwaysCopy = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236493);

        [System.Obsolete(@"The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided", false)]
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId FromPlainToCodedNeverCopy = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236495);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TOProxy = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236524);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId BlockToVersionElements = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237966);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId CurrentInterface = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237962);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId CurrentLibraryInterface = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237964);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InterfaceComments = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237976);

        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TypeLibElementUsedByVersions = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237970);

        /// <summary>
        /// Siemens.Simatic.Lang.Model.Blocks.DataBlockData
        /// </summary>
        public static readonly string FullName = "Siemens.Simatic.Lang.Model.Blocks.DataBlockData";

        public static class InRelations
        {
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId RelatedObject = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(270339);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InterfaceItems = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(233997);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId CoreTag = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139351);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsUsedBy = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139368);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId NamespaceElements = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139366);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId SWObjectsBelongingToMe = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139355);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId SWObjectData_IUnitElementAttributes_BaseUnitData_Inverse = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(159789);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId DataTypeRefInverse = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139265);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId AggregatedElements = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139283);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Interface2ParentDataBlock = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236438);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Consumer = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151588);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseScopedLinkMaintainer = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151597);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Provider = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151586);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId ReferencedControllerRoot = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139347);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Entry = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(172545);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId DataTypeRef = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139325);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId ArrayElementsInverse = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139328);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId MembersInverse = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139327);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Root = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139331);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InvisibleParts = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73778);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Parts = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73774);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId VisibleParts = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73776);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Children = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73729);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId DerivesTo = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73739);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsDerivedFrom = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73738);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsInstanceOf = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73736);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsTypeOf = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73737);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TRefParent = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73746);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TextualReferences = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73745);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseTarget = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73756);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId BlockTitle2ParentBlock = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236426);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId DisplayNameInverse = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139322);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseComment = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73744);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId References = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73770);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId ResourceAllocatorObjects = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73782);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId LogicalAlarmParent = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4202505);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId PhysicalParent = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4202501);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId SubstituteAlarmContainer = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4202589);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId SubstituteAlarmContainerInverse = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4202590);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId AccessedTags = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(1056829);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId BracketGroupForSWObjectsToBracketChildren = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236421);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId GeneratedByThis = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236439);

            [System.Obsolete(@"The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided", false)]
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId FromCodedToCorrectionElementsAlwaysCopy = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236497);

            [System.Obsolete(@"The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided", false)]
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId FromCodedToCorrectionElementsNeverCopy = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236499);

            [System.Obsolete(@"The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided", false)]
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId FromCodedToPlainAlwaysCopy = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236494);

            [System.Obsolete(@"The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided", false)]
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId FromCodedToPlainNeverCopy = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236496);

            [System.Obsolete(@"The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided", false)]
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId FromCorrectionElementToCodedAlwaysCopy = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236498);

            [System.Obsolete(@"The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided", false)]
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId FromCorrectionElementToCodedNeverCopy = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236500);

            [System.Obsolete(@"The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided", false)]
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId FromPlainToCodedAlwaysCopy = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236493);

            [System.Obsolete(@"The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided", false)]
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId FromPlainToCodedNeverCopy = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236495);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TOProxySource = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236523);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Parent = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2238471);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId DocumentHandleDataToCoreObject = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2240003);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId ConstDataToTagData = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236941);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId GlobalConstDataToTagData = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236933);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IdentContainerInverse = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236929);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId SimpleAccessDataToTagData = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236937);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TypeOperandToProgramObj = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236939);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId SimpleAccDataToTagData = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236949);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TypeOperandToProgramObject = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236951);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId ParentIDB = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4464659);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId ParentObject = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4464666);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId ReferencesDataBlock = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2239747);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseInterfaceComments = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237975);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId UsedByBlock = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237961);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId UsedByLibraryBlocks = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237963);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId UsedTypeLibElements = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237969);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId VersionElementToBlock = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237965);

            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseSnapshotData = global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237953);
        }
    }
}
