namespace Siemens.Welrator.Lang.Model.Blocks
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;
    using System;
    using System.CodeDom.Compiler;
    
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public sealed class UserTypeData
    {
        
        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(2232323);
        
        public static readonly RelationId BelongsTo = GeneratedCodeHelper.CreateRelationId(139334);
        
        public static readonly RelationId DataTypeRefInverse = GeneratedCodeHelper.CreateRelationId(139265);
        
        public static readonly RelationId AggregatingFolder = GeneratedCodeHelper.CreateRelationId(139280);
        
        public static readonly RelationId DisplayName = GeneratedCodeHelper.CreateRelationId(139321);
        
        public static readonly RelationId IsUsing = GeneratedCodeHelper.CreateRelationId(139367);
        
        public static readonly RelationId Namespace = GeneratedCodeHelper.CreateRelationId(139365);
        
        public static readonly RelationId LoadableBinaries = GeneratedCodeHelper.CreateRelationId(139342);
        
        public static readonly RelationId BracketOwnerToBracketGroupForSWObjects = GeneratedCodeHelper.CreateRelationId(2236420);
        
        public static readonly RelationId ChildToParentBracketGroupForSwObjects = GeneratedCodeHelper.CreateRelationId(2236422);
        
        public static readonly RelationId SWObjectData2TypeOperandData = GeneratedCodeHelper.CreateRelationId(2236952);
        
        public static readonly RelationId SWObjectData2TypeOperandIdentContainerData = GeneratedCodeHelper.CreateRelationId(2236940);
        
        public static readonly RelationId SWObjectData_IUnitElementAttributes_BaseUnitData = GeneratedCodeHelper.CreateRelationId(159788);
        
        public static readonly RelationId ArrayElements = GeneratedCodeHelper.CreateRelationId(139326);
        
        public static readonly RelationId DataTypeRef = GeneratedCodeHelper.CreateRelationId(139325);
        
        public static readonly RelationId Members = GeneratedCodeHelper.CreateRelationId(139324);
        
        public static readonly RelationId Children = GeneratedCodeHelper.CreateRelationId(73729);
        
        [Obsolete("The relation is marked as \'obsolete\' in the meta model and is about to be removed later on, " +
            "its use should be avoided")]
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
        
        public static readonly RelationId LinkedAlarms = GeneratedCodeHelper.CreateRelationId(4202506);
        
        public static readonly RelationId AttachedAlarms = GeneratedCodeHelper.CreateRelationId(4202502);
        
        public static readonly RelationId SubstituteAlarmContainer = GeneratedCodeHelper.CreateRelationId(4202589);
        
        public static readonly RelationId SubstituteAlarmContainerInverse = GeneratedCodeHelper.CreateRelationId(4202590);
        
        public static readonly RelationId GeneratedByThis = GeneratedCodeHelper.CreateRelationId(2236439);
        
        public static readonly RelationId BlockComment = GeneratedCodeHelper.CreateRelationId(2236425);
        
        [Obsolete("The relation is marked as \'obsolete\' in the meta model and is about to be removed later on, " +
            "its use should be avoided")]
        public static readonly RelationId FromCodedToCorrectionElementsAlwaysCopy = GeneratedCodeHelper.CreateRelationId(2236497);
        
        [Obsolete("The relation is marked as \'obsolete\' in the meta model and is about to be removed later on, " +
            "its use should be avoided")]
        public static readonly RelationId FromCodedToCorrectionElementsNeverCopy = GeneratedCodeHelper.CreateRelationId(2236499);
        
        [Obsolete("The relation is marked as \'obsolete\' in the meta model and is about to be removed later on, " +
            "its use should be avoided")]
        public static readonly RelationId FromCodedToPlainAlwaysCopy = GeneratedCodeHelper.CreateRelationId(2236494);
        
        [Obsolete("The relation is marked as \'obsolete\' in the meta model and is about to be removed later on, " +
            "its use should be avoided")]
        public static readonly RelationId FromCodedToPlainNeverCopy = GeneratedCodeHelper.CreateRelationId(2236496);
        
        [Obsolete("The relation is marked as \'obsolete\' in the meta model and is about to be removed later on, " +
            "its use should be avoided")]
        public static readonly RelationId FromCorrectionElementToCodedAlwaysCopy = GeneratedCodeHelper.CreateRelationId(2236498);
        
        [Obsolete("The relation is marked as \'obsolete\' in the meta model and is about to be removed later on, " +
            "its use should be avoided")]
        public static readonly RelationId FromCorrectionElementToCodedNeverCopy = GeneratedCodeHelper.CreateRelationId(2236500);
        
        [Obsolete("The relation is marked as \'obsolete\' in the meta model and is about to be removed later on, " +
            "its use should be avoided")]
        public static readonly RelationId FromPlainToCodedAlwaysCopy = GeneratedCodeHelper.CreateRelationId(2236493);
        
        [Obsolete("The relation is marked as \'obsolete\' in the meta model and is about to be removed later on, " +
            "its use should be avoided")]
        public static readonly RelationId FromPlainToCodedNeverCopy = GeneratedCodeHelper.CreateRelationId(2236495);
        
        public static readonly RelationId TOProxy = GeneratedCodeHelper.CreateRelationId(2236524);
        
        public static readonly RelationId Interface = GeneratedCodeHelper.CreateRelationId(2236441);
        
        public static readonly RelationId UDTTypeSupervisionContainer = GeneratedCodeHelper.CreateRelationId(4464664);
        
        public static readonly RelationId UserDataTypeExtensionDataBags = GeneratedCodeHelper.CreateRelationId(2238474);
        
        public static readonly RelationId BlockToVersionElements = GeneratedCodeHelper.CreateRelationId(2237966);
        
        public static readonly RelationId CurrentInterface = GeneratedCodeHelper.CreateRelationId(2237962);
        
        public static readonly RelationId CurrentLibraryInterface = GeneratedCodeHelper.CreateRelationId(2237964);
        
        public static readonly RelationId InterfaceComments = GeneratedCodeHelper.CreateRelationId(2237976);
        
        public static readonly RelationId TypeLibElementUsedByVersions = GeneratedCodeHelper.CreateRelationId(2237970);
        
        public static readonly string FullName = "Siemens.Welrator.Lang.Model.Blocks.UserTypeData";
        
        public static ICoreObject CreateInstance(ICoreContext context)
        {
            return GeneratedCodeHelper.CreateInstance(context, UserTypeData.TypeId, null, null);
        }
        
        public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent)
        {
            return GeneratedCodeHelper.CreateInstance(context, UserTypeData.TypeId, parent, null);
        }
        
        public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent, ICreateParams createParams)
        {
            return GeneratedCodeHelper.CreateInstance(context, UserTypeData.TypeId, parent, createParams);
        }
        
        public static ICoreObjectCollection CreateInstances(ICoreContext context, ICoreObject parent, int count)
        {
            return GeneratedCodeHelper.CreateInstances(context, UserTypeData.TypeId, parent, count, null);
        }
        
        public static ICoreObjectCollection CreateInstances(ICoreContext context, ICoreObject parent, int count, ICreateParams createParams)
        {
            return GeneratedCodeHelper.CreateInstances(context, UserTypeData.TypeId, parent, count, createParams);
        }
        
        public static class InRelations
        {
            
            public static readonly RelationId RelatedObject = GeneratedCodeHelper.CreateRelationId(270339);
            
            public static readonly RelationId InterfaceItems = GeneratedCodeHelper.CreateRelationId(233997);
            
            public static readonly RelationId IsUsedBy = GeneratedCodeHelper.CreateRelationId(139368);
            
            public static readonly RelationId NamespaceElements = GeneratedCodeHelper.CreateRelationId(139366);
            
            public static readonly RelationId SWObjectsBelongingToMe = GeneratedCodeHelper.CreateRelationId(139355);
            
            public static readonly RelationId SWObjectData_IUnitElementAttributes_BaseUnitData_Inverse = GeneratedCodeHelper.CreateRelationId(159789);
            
            public static readonly RelationId DataTypeRefInverse = GeneratedCodeHelper.CreateRelationId(139265);
            
            public static readonly RelationId AggregatedElements = GeneratedCodeHelper.CreateRelationId(139283);
            
            public static readonly RelationId InterfaceData2UserTypeData = GeneratedCodeHelper.CreateRelationId(2236442);
            
            public static readonly RelationId Consumer = GeneratedCodeHelper.CreateRelationId(151588);
            
            public static readonly RelationId InverseScopedLinkMaintainer = GeneratedCodeHelper.CreateRelationId(151597);
            
            public static readonly RelationId Provider = GeneratedCodeHelper.CreateRelationId(151586);
            
            public static readonly RelationId Entry = GeneratedCodeHelper.CreateRelationId(172545);
            
            public static readonly RelationId DataTypeRef = GeneratedCodeHelper.CreateRelationId(139325);
            
            public static readonly RelationId ArrayElementsInverse = GeneratedCodeHelper.CreateRelationId(139328);
            
            public static readonly RelationId MembersInverse = GeneratedCodeHelper.CreateRelationId(139327);
            
            public static readonly RelationId Root = GeneratedCodeHelper.CreateRelationId(139331);
            
            public static readonly RelationId InvisibleParts = GeneratedCodeHelper.CreateRelationId(73778);
            
            public static readonly RelationId Parts = GeneratedCodeHelper.CreateRelationId(73774);
            
            public static readonly RelationId VisibleParts = GeneratedCodeHelper.CreateRelationId(73776);
            
            public static readonly RelationId Children = GeneratedCodeHelper.CreateRelationId(73729);
            
            public static readonly RelationId DerivesTo = GeneratedCodeHelper.CreateRelationId(73739);
            
            public static readonly RelationId IsDerivedFrom = GeneratedCodeHelper.CreateRelationId(73738);
            
            public static readonly RelationId IsInstanceOf = GeneratedCodeHelper.CreateRelationId(73736);
            
            public static readonly RelationId IsTypeOf = GeneratedCodeHelper.CreateRelationId(73737);
            
            public static readonly RelationId TRefParent = GeneratedCodeHelper.CreateRelationId(73746);
            
            public static readonly RelationId TextualReferences = GeneratedCodeHelper.CreateRelationId(73745);
            
            public static readonly RelationId InverseTarget = GeneratedCodeHelper.CreateRelationId(73756);
            
            public static readonly RelationId BlockTitle2ParentBlock = GeneratedCodeHelper.CreateRelationId(2236426);
            
            public static readonly RelationId DisplayNameInverse = GeneratedCodeHelper.CreateRelationId(139322);
            
            public static readonly RelationId InverseComment = GeneratedCodeHelper.CreateRelationId(73744);
            
            public static readonly RelationId References = GeneratedCodeHelper.CreateRelationId(73770);
            
            public static readonly RelationId ResourceAllocatorObjects = GeneratedCodeHelper.CreateRelationId(73782);
            
            public static readonly RelationId LogicalAlarmParent = GeneratedCodeHelper.CreateRelationId(4202505);
            
            public static readonly RelationId PhysicalParent = GeneratedCodeHelper.CreateRelationId(4202501);
            
            public static readonly RelationId SubstituteAlarmContainer = GeneratedCodeHelper.CreateRelationId(4202589);
            
            public static readonly RelationId SubstituteAlarmContainerInverse = GeneratedCodeHelper.CreateRelationId(4202590);
            
            public static readonly RelationId BracketGroupForSWObjectsToBracketChildren = GeneratedCodeHelper.CreateRelationId(2236421);
            
            public static readonly RelationId GeneratedFromMaster = GeneratedCodeHelper.CreateRelationId(2236440);
            
            [Obsolete("The relation is marked as \'obsolete\' in the meta model and is about to be removed later on, " +
                "its use should be avoided")]
            public static readonly RelationId FromCodedToCorrectionElementsAlwaysCopy = GeneratedCodeHelper.CreateRelationId(2236497);
            
            [Obsolete("The relation is marked as \'obsolete\' in the meta model and is about to be removed later on, " +
                "its use should be avoided")]
            public static readonly RelationId FromCodedToCorrectionElementsNeverCopy = GeneratedCodeHelper.CreateRelationId(2236499);
            
            [Obsolete("The relation is marked as \'obsolete\' in the meta model and is about to be removed later on, " +
                "its use should be avoided")]
            public static readonly RelationId FromCodedToPlainAlwaysCopy = GeneratedCodeHelper.CreateRelationId(2236494);
            
            [Obsolete("The relation is marked as \'obsolete\' in the meta model and is about to be removed later on, " +
                "its use should be avoided")]
            public static readonly RelationId FromCodedToPlainNeverCopy = GeneratedCodeHelper.CreateRelationId(2236496);
            
            [Obsolete("The relation is marked as \'obsolete\' in the meta model and is about to be removed later on, " +
                "its use should be avoided")]
            public static readonly RelationId FromCorrectionElementToCodedAlwaysCopy = GeneratedCodeHelper.CreateRelationId(2236498);
            
            [Obsolete("The relation is marked as \'obsolete\' in the meta model and is about to be removed later on, " +
                "its use should be avoided")]
            public static readonly RelationId FromCorrectionElementToCodedNeverCopy = GeneratedCodeHelper.CreateRelationId(2236500);
            
            [Obsolete("The relation is marked as \'obsolete\' in the meta model and is about to be removed later on, " +
                "its use should be avoided")]
            public static readonly RelationId FromPlainToCodedAlwaysCopy = GeneratedCodeHelper.CreateRelationId(2236493);
            
            [Obsolete("The relation is marked as \'obsolete\' in the meta model and is about to be removed later on, " +
                "its use should be avoided")]
            public static readonly RelationId FromPlainToCodedNeverCopy = GeneratedCodeHelper.CreateRelationId(2236495);
            
            public static readonly RelationId TOProxySource = GeneratedCodeHelper.CreateRelationId(2236523);
            
            public static readonly RelationId Parent = GeneratedCodeHelper.CreateRelationId(2238473);
            
            public static readonly RelationId DocumentHandleDataToCoreObject = GeneratedCodeHelper.CreateRelationId(2240003);
            
            public static readonly RelationId IdentContainerInverse = GeneratedCodeHelper.CreateRelationId(2236929);
            
            public static readonly RelationId TypeOperandToProgramObj = GeneratedCodeHelper.CreateRelationId(2236939);
            
            public static readonly RelationId TypeOperandToProgramObject = GeneratedCodeHelper.CreateRelationId(2236951);
            
            public static readonly RelationId ParentObject = GeneratedCodeHelper.CreateRelationId(4464666);
            
            public static readonly RelationId ParentUDT = GeneratedCodeHelper.CreateRelationId(4464663);
            
            public static readonly RelationId InverseInterfaceComments = GeneratedCodeHelper.CreateRelationId(2237975);
            
            public static readonly RelationId UsedByBlock = GeneratedCodeHelper.CreateRelationId(2237961);
            
            public static readonly RelationId UsedByLibraryBlocks = GeneratedCodeHelper.CreateRelationId(2237963);
            
            public static readonly RelationId UsedTypeLibElements = GeneratedCodeHelper.CreateRelationId(2237969);
            
            public static readonly RelationId VersionElementToBlock = GeneratedCodeHelper.CreateRelationId(2237965);
        }
    }
}
