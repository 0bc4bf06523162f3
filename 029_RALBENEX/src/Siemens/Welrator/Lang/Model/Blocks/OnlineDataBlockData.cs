namespace Siemens.Welrator.Lang.Model.Blocks {
    
    
    /// <summary>
    /// Code generator based type model for 'OnlineDataBlockData'
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public static class OnlineDataBlockData {
        
        /// <summary>
        /// Creates instance of the type without a parent object
        /// </summary> 
        /// <param name="context">The core context</param>
        /// <returns>Creates a new instance</returns>
        public static Siemens.Automation.ObjectFrame.ICoreObject CreateInstance(Siemens.Automation.ObjectFrame.ICoreContext context) {
            return Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstance(context, OnlineDataBlockData.TypeId, null, null);
        }

        /// <summary>
        /// Creates instance of the type with a parent object
        /// </summary> 
        /// <param name="context">The core context</param>
        /// <param name="parent">The parent object</param>
        /// <returns>Creates a new instance</returns>
        public static Siemens.Automation.ObjectFrame.ICoreObject CreateInstance(Siemens.Automation.ObjectFrame.ICoreContext context, Siemens.Automation.ObjectFrame.ICoreObject parent) {
            return Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstance(context, OnlineDataBlockData.TypeId, parent, null);
        }

        /// <summary>
        /// Creates instance of the type with parameter
        /// </summary> 
        /// <param name="context">The core context</param>
        /// <param name="parent">The parent object</param>
        /// <param name="createParams">Additional parameters</param>
        /// <returns>Creates a new instance</returns>
        public static Siemens.Automation.ObjectFrame.ICoreObject CreateInstance(Siemens.Automation.ObjectFrame.ICoreContext context, Siemens.Automation.ObjectFrame.ICoreObject parent, Siemens.Automation.ObjectFrame.ICreateParams createParams) {
            return Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstance(context, OnlineDataBlockData.TypeId, parent, createParams);
        }

        /// <summary>
        /// Creates specified number of instances (1 to infinite) with a parent object
        /// </summary>
        /// <param name="context">The core context</param>
        /// <param name="parent">The parent object</param>
        /// <param name="count">Specifies how many instances should be created</param>
        /// <returns>Creates a core object collection</returns>
        public static Siemens.Automation.ObjectFrame.ICoreObjectCollection CreateInstances(Siemens.Automation.ObjectFrame.ICoreContext context, Siemens.Automation.ObjectFrame.ICoreObject parent, int count) {
            return Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstances(context, OnlineDataBlockData.TypeId, parent, count, null);
        }

        /// <summary>
        /// Creates specified number of instances (1 to infinite) with a parent object
        /// </summary>
        /// <param name="context">The core context</param>
        /// <param name="parent">The parent object</param>
        /// <param name="count">Specifies how many instances should be created</param>
        /// <param name="createParams">Additional parameters</param>
        /// <returns>Creates a core object collection</returns>
        public static Siemens.Automation.ObjectFrame.ICoreObjectCollection CreateInstances(Siemens.Automation.ObjectFrame.ICoreContext context, Siemens.Automation.ObjectFrame.ICoreObject parent, int count, Siemens.Automation.ObjectFrame.ICreateParams createParams) {
            return Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstances(context, OnlineDataBlockData.TypeId, parent, count, createParams);
        }

        /// <summary>
        /// Identifies the type 'OnlineDataBlockData'. To get the type use the ClassFactory by passing the ID:
        /// (context.ClassFactory.GetClass(typeId) as Siemens.Automation.ObjectFrame.Meta.IClassMd)
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.TypeId TypeId = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateTypeId(2234626);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId BelongsTo = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139334);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId DataTypeRefInverse = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139265);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId IsGeneratedFrom = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139340);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId ReferencedByRefTagAsRoot = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139349);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId AccessingDeviceItem = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(1056960);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId AccessingModule = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(1056830);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId ReferencedByRefTag = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139345);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId AggregatingTag = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139348);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId AggregatingFolder = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139280);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId DisplayName = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139321);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId IsUsing = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139367);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Namespace = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139365);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId LoadableBinaries = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139342);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Sources = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139341);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId BracketOwnerToBracketGroupForSWObjects = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236420);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId ChildToParentBracketGroupForSwObjects = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236422);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId SWObjectData2TypeOperandData = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236952);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId SWObjectData2TypeOperandIdentContainerData = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236940);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId SWObjectData_IUnitElementAttributes_BaseUnitData = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(159788);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId TagData2GlobalConstIdentContainerData = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236934);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId TagData2SimpleAccessIdentContainerData = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236938);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId TagDataToConstData2 = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236942);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId TagDataToSimpleAccData2 = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236950);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId ArrayElements = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139326);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId DataTypeRef = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139325);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Members = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139324);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Children = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73729);
        
        [System.Obsolete(@"The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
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
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId BlockInstSupervisionContainer = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4464660);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId DataBlockExtensionDataBags = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2238472);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId GeneratedFromMaster = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236440);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Interface = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236437);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId ReferencedByUnit = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2239748);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId SnapshotData = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237954);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId BlockComment = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236425);
        
        [System.Obsolete(@"The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId FromCodedToCorrectionElementsAlwaysCopy = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236497);
        
        [System.Obsolete(@"The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId FromCodedToCorrectionElementsNeverCopy = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236499);
        
        [System.Obsolete(@"The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId FromCodedToPlainAlwaysCopy = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236494);
        
        [System.Obsolete(@"The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId FromCodedToPlainNeverCopy = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236496);
        
        [System.Obsolete(@"The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId FromCorrectionElementToCodedAlwaysCopy = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236498);
        
        [System.Obsolete(@"The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId FromCorrectionElementToCodedNeverCopy = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236500);
        
        [System.Obsolete(@"The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId FromPlainToCodedAlwaysCopy = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236493);
        
        [System.Obsolete(@"The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId FromPlainToCodedNeverCopy = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236495);
        
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId TOProxy = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236524);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId BlockToVersionElements = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237966);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId CurrentInterface = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237962);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId CurrentLibraryInterface = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237964);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InterfaceComments = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237976);
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId TypeLibElementUsedByVersions = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237970);
        
        /// <summary>
        /// Provides the FullName for the code generator based type
        /// </summary>
        public static readonly string FullName = "Siemens.Simatic.Lang.Model.Blocks.OnlineDataBlockData";

        /// <summary>
        /// Provides the mode access for relations, where the type OnlineDataBlockData is the Target
        /// </summary>
        public static class InRelations {
            
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId RelatedObject = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(270339);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InterfaceItems = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(233997);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId CoreTag = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139351);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId IsUsedBy = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139368);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId NamespaceElements = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139366);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId SWObjectsBelongingToMe = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139355);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId SWObjectData_IUnitElementAttributes_BaseUnitData_Inverse = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(159789);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId DataTypeRefInverse = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139265);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId AggregatedElements = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139283);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Interface2ParentDataBlock = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236438);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Consumer = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151588);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InverseScopedLinkMaintainer = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151597);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Provider = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151586);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId ReferencedControllerRoot = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139347);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Entry = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(172545);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId DataTypeRef = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139325);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId ArrayElementsInverse = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139328);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId MembersInverse = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139327);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Root = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139331);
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
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId DisplayNameInverse = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139322);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InverseComment = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73744);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId References = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73770);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId ResourceAllocatorObjects = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73782);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId LogicalAlarmParent = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4202505);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId PhysicalParent = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4202501);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId SubstituteAlarmContainer = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4202589);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId SubstituteAlarmContainerInverse = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4202590);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId AccessedTags = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(1056829);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId BracketGroupForSWObjectsToBracketChildren = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236421);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId GeneratedByThis = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236439);
            
            [System.Obsolete(@"The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId FromCodedToCorrectionElementsAlwaysCopy = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236497);
            
            [System.Obsolete(@"The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId FromCodedToCorrectionElementsNeverCopy = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236499);
            
            [System.Obsolete(@"The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId FromCodedToPlainAlwaysCopy = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236494);
            
            [System.Obsolete(@"The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId FromCodedToPlainNeverCopy = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236496);
            
            [System.Obsolete(@"The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId FromCorrectionElementToCodedAlwaysCopy = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236498);
            
            [System.Obsolete(@"The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId FromCorrectionElementToCodedNeverCopy = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236500);
            
            [System.Obsolete(@"The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId FromPlainToCodedAlwaysCopy = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236493);
            
            [System.Obsolete(@"The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId FromPlainToCodedNeverCopy = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236495);
            
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId TOProxySource = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236523);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Parent = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2238471);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId DocumentHandleDataToCoreObject = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2240003);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId ConstDataToTagData = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236941);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId GlobalConstDataToTagData = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236933);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId IdentContainerInverse = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236929);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId SimpleAccessDataToTagData = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236937);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId TypeOperandToProgramObj = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236939);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId SimpleAccDataToTagData = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236949);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId TypeOperandToProgramObject = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236951);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId ParentIDB = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4464659);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId ParentObject = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4464666);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId ReferencesDataBlock = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2239747);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InverseInterfaceComments = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237975);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId UsedByBlock = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237961);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId UsedByLibraryBlocks = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237963);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId UsedTypeLibElements = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237969);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId VersionElementToBlock = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237965);
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InverseSnapshotData = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237953);
        }
    }
}
