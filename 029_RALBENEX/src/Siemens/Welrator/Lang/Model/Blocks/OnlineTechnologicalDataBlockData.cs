using System;
using System.CodeDom.Compiler;
using System.ComponentModel;

using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame;
using Private = Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Welrator.Lang.Model.Blocks
{
    /// <summary>Container for type 'OnlineTechnologicalDataBlockData'. </summary>
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public static class OnlineTechnologicalDataBlockData
    {
    
        public static readonly TypeId TypeId = Private.GeneratedCodeHelper.CreateTypeId( 2234628 );


        public static class InRelations
        {
            public static readonly RelationId RelatedObject = Private.GeneratedCodeHelper.CreateRelationId( 270339 );
            public static readonly RelationId InterfaceItems = Private.GeneratedCodeHelper.CreateRelationId( 233997 );
            public static readonly RelationId CoreTag = Private.GeneratedCodeHelper.CreateRelationId( 139351 );
            public static readonly RelationId IsUsedBy = Private.GeneratedCodeHelper.CreateRelationId( 139368 );
            public static readonly RelationId NamespaceElements = Private.GeneratedCodeHelper.CreateRelationId( 139366 );
            public static readonly RelationId SWObjectsBelongingToMe = Private.GeneratedCodeHelper.CreateRelationId( 139355 );
            public static readonly RelationId SWObjectData_IUnitElementAttributes_BaseUnitData_Inverse = Private.GeneratedCodeHelper.CreateRelationId( 159789 );
            public static readonly RelationId DataTypeRefInverse = Private.GeneratedCodeHelper.CreateRelationId( 139265 );
            public static readonly RelationId AggregatedElements = Private.GeneratedCodeHelper.CreateRelationId( 139283 );
            public static readonly RelationId Interface2ParentDataBlock = Private.GeneratedCodeHelper.CreateRelationId( 2236438 );
            public static readonly RelationId Consumer = Private.GeneratedCodeHelper.CreateRelationId( 151588 );
            public static readonly RelationId InverseScopedLinkMaintainer = Private.GeneratedCodeHelper.CreateRelationId( 151597 );
            public static readonly RelationId Provider = Private.GeneratedCodeHelper.CreateRelationId( 151586 );
            public static readonly RelationId ReferencedControllerRoot = Private.GeneratedCodeHelper.CreateRelationId( 139347 );
            public static readonly RelationId Entry = Private.GeneratedCodeHelper.CreateRelationId( 172545 );
            public static readonly RelationId DataTypeRef = Private.GeneratedCodeHelper.CreateRelationId( 139325 );
            public static readonly RelationId ArrayElementsInverse = Private.GeneratedCodeHelper.CreateRelationId( 139328 );
            public static readonly RelationId MembersInverse = Private.GeneratedCodeHelper.CreateRelationId( 139327 );
            public static readonly RelationId Root = Private.GeneratedCodeHelper.CreateRelationId( 139331 );
            public static readonly RelationId InvisibleParts = Private.GeneratedCodeHelper.CreateRelationId( 73778 );
            public static readonly RelationId Parts = Private.GeneratedCodeHelper.CreateRelationId( 73774 );
            public static readonly RelationId VisibleParts = Private.GeneratedCodeHelper.CreateRelationId( 73776 );
            public static readonly RelationId Children = Private.GeneratedCodeHelper.CreateRelationId( 73729 );
            public static readonly RelationId DerivesTo = Private.GeneratedCodeHelper.CreateRelationId( 73739 );
            public static readonly RelationId IsDerivedFrom = Private.GeneratedCodeHelper.CreateRelationId( 73738 );
            public static readonly RelationId IsInstanceOf = Private.GeneratedCodeHelper.CreateRelationId( 73736 );
            public static readonly RelationId IsTypeOf = Private.GeneratedCodeHelper.CreateRelationId( 73737 );
            public static readonly RelationId TRefParent = Private.GeneratedCodeHelper.CreateRelationId( 73746 );
            public static readonly RelationId TextualReferences = Private.GeneratedCodeHelper.CreateRelationId( 73745 );
            public static readonly RelationId InverseTarget = Private.GeneratedCodeHelper.CreateRelationId( 73756 );
            public static readonly RelationId BlockTitle2ParentBlock = Private.GeneratedCodeHelper.CreateRelationId( 2236426 );
            public static readonly RelationId DisplayNameInverse = Private.GeneratedCodeHelper.CreateRelationId( 139322 );
            public static readonly RelationId InverseComment = Private.GeneratedCodeHelper.CreateRelationId( 73744 );
            public static readonly RelationId References = Private.GeneratedCodeHelper.CreateRelationId( 73770 );
            public static readonly RelationId ResourceAllocatorObjects = Private.GeneratedCodeHelper.CreateRelationId( 73782 );
            public static readonly RelationId LogicalAlarmParent = Private.GeneratedCodeHelper.CreateRelationId( 4202505 );
            public static readonly RelationId PhysicalParent = Private.GeneratedCodeHelper.CreateRelationId( 4202501 );
            public static readonly RelationId SubstituteAlarmContainer = Private.GeneratedCodeHelper.CreateRelationId( 4202589 );
            public static readonly RelationId SubstituteAlarmContainerInverse = Private.GeneratedCodeHelper.CreateRelationId( 4202590 );
            public static readonly RelationId AccessedTags = Private.GeneratedCodeHelper.CreateRelationId( 1056829 );
            public static readonly RelationId BracketGroupForSWObjectsToBracketChildren = Private.GeneratedCodeHelper.CreateRelationId( 2236421 );
            public static readonly RelationId GeneratedByThis = Private.GeneratedCodeHelper.CreateRelationId( 2236439 );
            [Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
            public static readonly RelationId FromCodedToCorrectionElementsAlwaysCopy = Private.GeneratedCodeHelper.CreateRelationId( 2236497 );
            [Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
            public static readonly RelationId FromCodedToCorrectionElementsNeverCopy = Private.GeneratedCodeHelper.CreateRelationId( 2236499 );
            [Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
            public static readonly RelationId FromCodedToPlainAlwaysCopy = Private.GeneratedCodeHelper.CreateRelationId( 2236494 );
            [Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
            public static readonly RelationId FromCodedToPlainNeverCopy = Private.GeneratedCodeHelper.CreateRelationId( 2236496 );
            [Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
            public static readonly RelationId FromCorrectionElementToCodedAlwaysCopy = Private.GeneratedCodeHelper.CreateRelationId( 2236498 );
            [Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
            public static readonly RelationId FromCorrectionElementToCodedNeverCopy = Private.GeneratedCodeHelper.CreateRelationId( 2236500 );
            [Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
            public static readonly RelationId FromPlainToCodedAlwaysCopy = Private.GeneratedCodeHelper.CreateRelationId( 2236493 );
            [Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
            public static readonly RelationId FromPlainToCodedNeverCopy = Private.GeneratedCodeHelper.CreateRelationId( 2236495 );
            public static readonly RelationId TOProxySource = Private.GeneratedCodeHelper.CreateRelationId( 2236523 );
            public static readonly RelationId Parent = Private.GeneratedCodeHelper.CreateRelationId( 2238471 );
            public static readonly RelationId DocumentHandleDataToCoreObject = Private.GeneratedCodeHelper.CreateRelationId( 2240003 );
            public static readonly RelationId ConstDataToTagData = Private.GeneratedCodeHelper.CreateRelationId( 2236941 );
            public static readonly RelationId GlobalConstDataToTagData = Private.GeneratedCodeHelper.CreateRelationId( 2236933 );
            public static readonly RelationId IdentContainerInverse = Private.GeneratedCodeHelper.CreateRelationId( 2236929 );
            public static readonly RelationId SimpleAccessDataToTagData = Private.GeneratedCodeHelper.CreateRelationId( 2236937 );
            public static readonly RelationId TypeOperandToProgramObj = Private.GeneratedCodeHelper.CreateRelationId( 2236939 );
            public static readonly RelationId SimpleAccDataToTagData = Private.GeneratedCodeHelper.CreateRelationId( 2236949 );
            public static readonly RelationId TypeOperandToProgramObject = Private.GeneratedCodeHelper.CreateRelationId( 2236951 );
            public static readonly RelationId ParentIDB = Private.GeneratedCodeHelper.CreateRelationId( 4464659 );
            public static readonly RelationId ParentObject = Private.GeneratedCodeHelper.CreateRelationId( 4464666 );
            public static readonly RelationId ReferencesDataBlock = Private.GeneratedCodeHelper.CreateRelationId( 2239747 );
            public static readonly RelationId InverseInterfaceComments = Private.GeneratedCodeHelper.CreateRelationId( 2237975 );
            public static readonly RelationId UsedByBlock = Private.GeneratedCodeHelper.CreateRelationId( 2237961 );
            public static readonly RelationId UsedByLibraryBlocks = Private.GeneratedCodeHelper.CreateRelationId( 2237963 );
            public static readonly RelationId UsedTypeLibElements = Private.GeneratedCodeHelper.CreateRelationId( 2237969 );
            public static readonly RelationId VersionElementToBlock = Private.GeneratedCodeHelper.CreateRelationId( 2237965 );
            public static readonly RelationId InverseSnapshotData = Private.GeneratedCodeHelper.CreateRelationId( 2237953 );
        }

        public static readonly RelationId BelongsTo = Private.GeneratedCodeHelper.CreateRelationId( 139334 );
        public static readonly RelationId DataTypeRefInverse = Private.GeneratedCodeHelper.CreateRelationId( 139265 );
        public static readonly RelationId IsGeneratedFrom = Private.GeneratedCodeHelper.CreateRelationId( 139340 );
        public static readonly RelationId ReferencedByRefTagAsRoot = Private.GeneratedCodeHelper.CreateRelationId( 139349 );
        public static readonly RelationId AccessingDeviceItem = Private.GeneratedCodeHelper.CreateRelationId( 1056960 );
        public static readonly RelationId AccessingModule = Private.GeneratedCodeHelper.CreateRelationId( 1056830 );
        public static readonly RelationId ReferencedByRefTag = Private.GeneratedCodeHelper.CreateRelationId( 139345 );
        public static readonly RelationId AggregatingTag = Private.GeneratedCodeHelper.CreateRelationId( 139348 );
        public static readonly RelationId AggregatingFolder = Private.GeneratedCodeHelper.CreateRelationId( 139280 );
        public static readonly RelationId DisplayName = Private.GeneratedCodeHelper.CreateRelationId( 139321 );
        public static readonly RelationId IsUsing = Private.GeneratedCodeHelper.CreateRelationId( 139367 );
        public static readonly RelationId Namespace = Private.GeneratedCodeHelper.CreateRelationId( 139365 );
        public static readonly RelationId LoadableBinaries = Private.GeneratedCodeHelper.CreateRelationId( 139342 );
        public static readonly RelationId Sources = Private.GeneratedCodeHelper.CreateRelationId( 139341 );
        public static readonly RelationId BracketOwnerToBracketGroupForSWObjects = Private.GeneratedCodeHelper.CreateRelationId( 2236420 );
        public static readonly RelationId ChildToParentBracketGroupForSwObjects = Private.GeneratedCodeHelper.CreateRelationId( 2236422 );
        public static readonly RelationId SWObjectData2TypeOperandData = Private.GeneratedCodeHelper.CreateRelationId( 2236952 );
        public static readonly RelationId SWObjectData2TypeOperandIdentContainerData = Private.GeneratedCodeHelper.CreateRelationId( 2236940 );
        public static readonly RelationId SWObjectData_IUnitElementAttributes_BaseUnitData = Private.GeneratedCodeHelper.CreateRelationId( 159788 );
        public static readonly RelationId TagData2GlobalConstIdentContainerData = Private.GeneratedCodeHelper.CreateRelationId( 2236934 );
        public static readonly RelationId TagData2SimpleAccessIdentContainerData = Private.GeneratedCodeHelper.CreateRelationId( 2236938 );
        public static readonly RelationId TagDataToConstData2 = Private.GeneratedCodeHelper.CreateRelationId( 2236942 );
        public static readonly RelationId TagDataToSimpleAccData2 = Private.GeneratedCodeHelper.CreateRelationId( 2236950 );
        public static readonly RelationId ArrayElements = Private.GeneratedCodeHelper.CreateRelationId( 139326 );
        public static readonly RelationId DataTypeRef = Private.GeneratedCodeHelper.CreateRelationId( 139325 );
        public static readonly RelationId Members = Private.GeneratedCodeHelper.CreateRelationId( 139324 );
        public static readonly RelationId Children = Private.GeneratedCodeHelper.CreateRelationId( 73729 );
        [Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
        public static readonly RelationId Comment = Private.GeneratedCodeHelper.CreateRelationId( 73743 );
        public static readonly RelationId CoreObject2IdentContainer = Private.GeneratedCodeHelper.CreateRelationId( 2236930 );
        public static readonly RelationId DerivesTo = Private.GeneratedCodeHelper.CreateRelationId( 73739 );
        public static readonly RelationId Environment = Private.GeneratedCodeHelper.CreateRelationId( 73740 );
        public static readonly RelationId InverseConsumer = Private.GeneratedCodeHelper.CreateRelationId( 151589 );
        public static readonly RelationId InverseEntry = Private.GeneratedCodeHelper.CreateRelationId( 172546 );
        public static readonly RelationId InverseInterfaceItems = Private.GeneratedCodeHelper.CreateRelationId( 233998 );
        public static readonly RelationId InverseProvider = Private.GeneratedCodeHelper.CreateRelationId( 151587 );
        public static readonly RelationId InverseReferences = Private.GeneratedCodeHelper.CreateRelationId( 73771 );
        public static readonly RelationId InverseResourceAllocatorObjects = Private.GeneratedCodeHelper.CreateRelationId( 73783 );
        public static readonly RelationId InvisiblePartInverse = Private.GeneratedCodeHelper.CreateRelationId( 73779 );
        public static readonly RelationId IsDerivedFrom = Private.GeneratedCodeHelper.CreateRelationId( 73738 );
        public static readonly RelationId IsInstanceOf = Private.GeneratedCodeHelper.CreateRelationId( 73736 );
        public static readonly RelationId IsTypeOf = Private.GeneratedCodeHelper.CreateRelationId( 73737 );
        public static readonly RelationId Parent = Private.GeneratedCodeHelper.CreateRelationId( 73730 );
        public static readonly RelationId PartInverse = Private.GeneratedCodeHelper.CreateRelationId( 73775 );
        public static readonly RelationId RelatedPackage = Private.GeneratedCodeHelper.CreateRelationId( 270340 );
        public static readonly RelationId ScopedLinkMaintainer = Private.GeneratedCodeHelper.CreateRelationId( 151598 );
        public static readonly RelationId SourceDocument = Private.GeneratedCodeHelper.CreateRelationId( 2240004 );
        public static readonly RelationId TRefParent = Private.GeneratedCodeHelper.CreateRelationId( 73746 );
        public static readonly RelationId Target = Private.GeneratedCodeHelper.CreateRelationId( 73731 );
        public static readonly RelationId TextualReferences = Private.GeneratedCodeHelper.CreateRelationId( 73745 );
        public static readonly RelationId UDTInstSupervisionContainer = Private.GeneratedCodeHelper.CreateRelationId( 4464667 );
        public static readonly RelationId VisiblePartInverse = Private.GeneratedCodeHelper.CreateRelationId( 73777 );
        public static readonly RelationId LinkedAlarms = Private.GeneratedCodeHelper.CreateRelationId( 4202506 );
        public static readonly RelationId AttachedAlarms = Private.GeneratedCodeHelper.CreateRelationId( 4202502 );
        public static readonly RelationId SubstituteAlarmContainer = Private.GeneratedCodeHelper.CreateRelationId( 4202589 );
        public static readonly RelationId SubstituteAlarmContainerInverse = Private.GeneratedCodeHelper.CreateRelationId( 4202590 );
        public static readonly RelationId BlockInstSupervisionContainer = Private.GeneratedCodeHelper.CreateRelationId( 4464660 );
        public static readonly RelationId DataBlockExtensionDataBags = Private.GeneratedCodeHelper.CreateRelationId( 2238472 );
        public static readonly RelationId GeneratedFromMaster = Private.GeneratedCodeHelper.CreateRelationId( 2236440 );
        public static readonly RelationId Interface = Private.GeneratedCodeHelper.CreateRelationId( 2236437 );
        public static readonly RelationId ReferencedByUnit = Private.GeneratedCodeHelper.CreateRelationId( 2239748 );
        public static readonly RelationId SnapshotData = Private.GeneratedCodeHelper.CreateRelationId( 2237954 );
        public static readonly RelationId BlockComment = Private.GeneratedCodeHelper.CreateRelationId( 2236425 );
        [Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
        public static readonly RelationId FromCodedToCorrectionElementsAlwaysCopy = Private.GeneratedCodeHelper.CreateRelationId( 2236497 );
        [Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
        public static readonly RelationId FromCodedToCorrectionElementsNeverCopy = Private.GeneratedCodeHelper.CreateRelationId( 2236499 );
        [Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
        public static readonly RelationId FromCodedToPlainAlwaysCopy = Private.GeneratedCodeHelper.CreateRelationId( 2236494 );
        [Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
        public static readonly RelationId FromCodedToPlainNeverCopy = Private.GeneratedCodeHelper.CreateRelationId( 2236496 );
        [Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
        public static readonly RelationId FromCorrectionElementToCodedAlwaysCopy = Private.GeneratedCodeHelper.CreateRelationId( 2236498 );
        [Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
        public static readonly RelationId FromCorrectionElementToCodedNeverCopy = Private.GeneratedCodeHelper.CreateRelationId( 2236500 );
        [Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
        public static readonly RelationId FromPlainToCodedAlwaysCopy = Private.GeneratedCodeHelper.CreateRelationId( 2236493 );
        [Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
        public static readonly RelationId FromPlainToCodedNeverCopy = Private.GeneratedCodeHelper.CreateRelationId( 2236495 );
        public static readonly RelationId TOProxy = Private.GeneratedCodeHelper.CreateRelationId( 2236524 );
        public static readonly RelationId BlockToVersionElements = Private.GeneratedCodeHelper.CreateRelationId( 2237966 );
        public static readonly RelationId CurrentInterface = Private.GeneratedCodeHelper.CreateRelationId( 2237962 );
        public static readonly RelationId CurrentLibraryInterface = Private.GeneratedCodeHelper.CreateRelationId( 2237964 );
        public static readonly RelationId InterfaceComments = Private.GeneratedCodeHelper.CreateRelationId( 2237976 );
        public static readonly RelationId TypeLibElementUsedByVersions = Private.GeneratedCodeHelper.CreateRelationId( 2237970 );

        public static ICoreObject CreateInstance( ICoreContext context )
        {
            return Private.GeneratedCodeHelper.CreateInstance( context, TypeId, null, null );
        }

        public static ICoreObject CreateInstance( ICoreContext context, ICoreObject parent )
        {
            return Private.GeneratedCodeHelper.CreateInstance( context, TypeId, parent, null );
        }

        public static ICoreObject CreateInstance( ICoreContext context, ICoreObject parent, ICreateParams createParams )
        {
            return Private.GeneratedCodeHelper.CreateInstance( context, TypeId, parent, createParams );
        }

        public static ICoreObjectCollection CreateInstances( ICoreContext context, ICoreObject parent, int count )
        {
            return Private.GeneratedCodeHelper.CreateInstances( context, TypeId, parent, count, null );
        }

        public static ICoreObjectCollection CreateInstances( ICoreContext context, ICoreObject parent, int count, ICreateParams createParams )
        {
            return Private.GeneratedCodeHelper.CreateInstances( context, TypeId, parent, count, createParams );
        }

        public static readonly string FullName = "Siemens.Simatic.Lang.Model.Blocks.OnlineTechnologicalDataBlockData";
    }

}
