namespace Siemens.Welrator.Lang.Model.Blocks
{
    using System;
    using System.ComponentModel;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Core;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Markup;
    using Siemens.Automation.ObjectFrame.Probing;
    using Siemens.Automation.ObjectFrame.Collections;
    using Siemens.Automation.ObjectFrame.Annotations;
    using Siemens.Automation.ObjectFrame.Workbench;
    using Siemens.Automation.ObjectFrame.Trail;
    using Siemens.Automation.ObjectFrame.Journals;
    using Siemens.Automation.ObjectFrame.Reporting;
    using Siemens.Welrator.Lang.Model.Blocks;
    using Siemens.Automation.ObjectFrame.Private;
    [System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public static class SystemDatatypeData
    {
        /// <summary>
        /// Create new SystemDatatypeData instance
        /// </summary>
        public static ICoreObject CreateInstance(ICoreContext context)
        {
            var result = GeneratedCodeHelper.CreateInstance(context, TypeId, null, null);
            return result as ICoreObject;
        }

        /// <summary>
        /// Create new SystemDatatypeData instance
        /// </summary>
        public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent)
        {
            var result = GeneratedCodeHelper.CreateInstance(context, TypeId, parent, null);
            return result as ICoreObject;
        }

        /// <summary>
        /// Create new SystemDatatypeData instance
        /// </summary>
        public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent, ICreateParams createParams)
        {
            var result = GeneratedCodeHelper.CreateInstance(context, TypeId, parent, createParams);
            return result as ICoreObject;
        }

        /// <summary>
        /// Create new SystemDatatypeData instances
        /// </summary>
        public static ICoreObjectCollection CreateInstances(ICoreContext context, ICoreObject parent, int count)
        {
            return GeneratedCodeHelper.CreateInstances(context, TypeId, parent, count, null);
        }

        /// <summary>
        /// Create new SystemDatatypeData instances
        /// </summary>
         public static ICoreObjectCollection CreateInstances(ICoreContext context, ICoreObject parent, int count, ICreateParams createParams)
         {
             return GeneratedCodeHelper.CreateInstances(context, TypeId, parent, count, createParams);
        }
        
        /// <summary>
        /// BelongsTo
        /// </summary>
        public static readonly RelationId BelongsTo = GeneratedCodeHelper.CreateRelationId(139334);

        /// <summary>
        /// DataTypeRef -> : DataTypeRefInverse
        /// </summary>
        public static readonly RelationId DataTypeRefInverse = GeneratedCodeHelper.CreateRelationId(139265);

        /// <summary>
        /// AggregatingFolder
        /// </summary>
        public static readonly RelationId AggregatingFolder = GeneratedCodeHelper.CreateRelationId(139280);

        /// <summary>
        /// DisplayName -> UnlocalizedString
        /// </summary>
        public static readonly RelationId DisplayName = GeneratedCodeHelper.CreateRelationId(139321);

        /// <summary>
        /// IsUsing -> IsUsedBy
        /// </summary>
        public static readonly RelationId IsUsing = GeneratedCodeHelper.CreateRelationId(139367);

        /// <summary>
        /// Namespace -> NamespaceElements
        /// </summary>
        public static readonly RelationId Namespace = GeneratedCodeHelper.CreateRelationId(139365);

        /// <summary>
        /// LoadableBinaries
        /// </summary>
        public static readonly RelationId LoadableBinaries = GeneratedCodeHelper.CreateRelationId(139342);

        /// <summary>
        /// BracketOwner -> BracketGroup : BracketGroupForSWObjectsToBracketChildren
        /// </summary>
        public static readonly RelationId BracketOwnerToBracketGroupForSWObjects = GeneratedCodeHelper.CreateRelationId(2236420);

        /// <summary>
        /// ChildToParent -> BracketGroupForSwObjects
        /// </summary>
        public static readonly RelationId ChildToParentBracketGroupForSwObjects = GeneratedCodeHelper.CreateRelationId(2236422);

        /// <summary>
        /// SWObjectData2TypeOperandData
        /// </summary>
        public static readonly RelationId SWObjectData2TypeOperandData = GeneratedCodeHelper.CreateRelationId(2236952);

        /// <summary>
        /// SWObjectData2TypeOperandIdentContainerData
        /// </summary>
        public static readonly RelationId SWObjectData2TypeOperandIdentContainerData = GeneratedCodeHelper.CreateRelationId(2236940);

        /// <summary>
        /// SWObjectData_IUnitElementAttributes_BaseUnitData
        /// </summary>
        public static readonly RelationId SWObjectData_IUnitElementAttributes_BaseUnitData = GeneratedCodeHelper.CreateRelationId(159788);

        /// <summary>
        /// ArrayElements
        /// </summary>
        public static readonly RelationId ArrayElements = GeneratedCodeHelper.CreateRelationId(139326);

        /// <summary>
        /// DataTypeRef -> IDataTypeAttributes/DataTypeRef
        /// </summary>
        public static readonly RelationId DataTypeRef = GeneratedCodeHelper.CreateRelationId(139325);

        /// <summary>
        /// Members
        /// </summary>
        public static readonly RelationId Members = GeneratedCodeHelper.CreateRelationId(139324);

        /// <summary>
        /// Children
        /// </summary>
        public static readonly RelationId Children = GeneratedCodeHelper.CreateRelationId(73729);

        /// <summary>
        /// Comment
        /// </summary>
        [System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
        public static readonly RelationId Comment = GeneratedCodeHelper.CreateRelationId(73743);

        /// <summary>
        /// CoreObject2IdentContainer
        /// </summary>
        public static readonly RelationId CoreObject2IdentContainer = GeneratedCodeHelper.CreateRelationId(2236930);

        /// <summary>
        /// DerivesTo
        /// </summary>
        public static readonly RelationId DerivesTo = GeneratedCodeHelper.CreateRelationId(73739);

        /// <summary>
        /// Environment
        /// </summary>
        public static readonly RelationId Environment = GeneratedCodeHelper.CreateRelationId(73740);

        /// <summary>
        /// Inverse -> Consumer
        /// </summary>
        public static readonly RelationId InverseConsumer = GeneratedCodeHelper.CreateRelationId(151589);

        /// <summary>
        /// Inverse -> Entry
        /// </summary>
        public static readonly RelationId InverseEntry = GeneratedCodeHelper.CreateRelationId(172546);

        /// <summary>
        /// Inverse -> InterfaceItems
        /// </summary>
        public static readonly RelationId InverseInterfaceItems = GeneratedCodeHelper.CreateRelationId(233998);

        /// <summary>
        /// Inverse -> Provider
        /// </summary>
        public static readonly RelationId InverseProvider = GeneratedCodeHelper.CreateRelationId(151587);

        /// <summary>
        /// InverseReferences
        /// </summary>
        public static readonly RelationId InverseReferences = GeneratedCodeHelper.CreateRelationId(73771);

        /// <summary>
        /// InverseResourceAllocatorObjects
        /// </summary>
        public static readonly RelationId InverseResourceAllocatorObjects = GeneratedCodeHelper.CreateRelationId(73783);

        /// <summary>
        /// InvisiblePartInverse
        /// </summary>
        public static readonly RelationId InvisiblePartInverse = GeneratedCodeHelper.CreateRelationId(73779);

        /// <summary>
        /// IsDerivedFrom
        /// </summary>
        public static readonly RelationId IsDerivedFrom = GeneratedCodeHelper.CreateRelationId(73738);

        /// <summary>
        /// IsInstanceOf
        /// </summary>
        public static readonly RelationId IsInstanceOf = GeneratedCodeHelper.CreateRelationId(73736);

        /// <summary>
        /// IsTypeOf
        /// </summary>
        public static readonly RelationId IsTypeOf = GeneratedCodeHelper.CreateRelationId(73737);

        /// <summary>
        /// Parent
        /// </summary>
        public static readonly RelationId Parent = GeneratedCodeHelper.CreateRelationId(73730);

        /// <summary>
        /// PartInverse
        /// </summary>
        public static readonly RelationId PartInverse = GeneratedCodeHelper.CreateRelationId(73775);

        /// <summary>
        /// RelatedPackage
        /// </summary>
        public static readonly RelationId RelatedPackage = GeneratedCodeHelper.CreateRelationId(270340);

        /// <summary>
        /// ScopedLinkMaintainer -> Consumer
        /// </summary>
        public static readonly RelationId ScopedLinkMaintainer = GeneratedCodeHelper.CreateRelationId(151598);

        /// <summary>
        /// SourceDocument
        /// </summary>
        public static readonly RelationId SourceDocument = GeneratedCodeHelper.CreateRelationId(2240004);

        /// <summary>
        /// TRefParent
        /// </summary>
        public static readonly RelationId TRefParent = GeneratedCodeHelper.CreateRelationId(73746);

        /// <summary>
        /// Target
        /// </summary>
        public static readonly RelationId Target = GeneratedCodeHelper.CreateRelationId(73731);

        /// <summary>
        /// TextualReferences
        /// </summary>
        public static readonly RelationId TextualReferences = GeneratedCodeHelper.CreateRelationId(73745);

        /// <summary>
        /// UDTInstSupervisionContainer
        /// </summary>
        public static readonly RelationId UDTInstSupervisionContainer = GeneratedCodeHelper.CreateRelationId(4464667);

        /// <summary>
        /// VisiblePartInverse
        /// </summary>
        public static readonly RelationId VisiblePartInverse = GeneratedCodeHelper.CreateRelationId(73777);

        /// <summary>
        /// LinkedAlarms
        /// </summary>
        public static readonly RelationId LinkedAlarms = GeneratedCodeHelper.CreateRelationId(4202506);

        /// <summary>
        /// AttachedAlarms
        /// </summary>
        public static readonly RelationId AttachedAlarms = GeneratedCodeHelper.CreateRelationId(4202502);

        /// <summary>
        /// SubstituteAlarmContainer
        /// </summary>
        public static readonly RelationId SubstituteAlarmContainer = GeneratedCodeHelper.CreateRelationId(4202589);

        /// <summary>
        /// SubstituteAlarmContainerInverse
        /// </summary>
        public static readonly RelationId SubstituteAlarmContainerInverse = GeneratedCodeHelper.CreateRelationId(4202590);

        /// <summary>
        /// Origin -> GeneratedByThis
        /// </summary>
        public static readonly RelationId GeneratedByThis = GeneratedCodeHelper.CreateRelationId(2236439);

        /// <summary>
        /// BlockComment
        /// </summary>
        public static readonly RelationId BlockComment = GeneratedCodeHelper.CreateRelationId(2236425);

        /// <summary>
        /// FromCodedToCorrectionElements_AlwaysCopy
        /// </summary>
        [System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
        public static readonly RelationId FromCodedToCorrectionElementsAlwaysCopy = GeneratedCodeHelper.CreateRelationId(2236497);

        /// <summary>
        /// FromCodedToCorrectionElements_NeverCopy
        /// </summary>
        [System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
        public static readonly RelationId FromCodedToCorrectionElementsNeverCopy = GeneratedCodeHelper.CreateRelationId(2236499);

        /// <summary>
        /// FromCodedToPlain_AlwaysCopy
        /// </summary>
        [System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
        public static readonly RelationId FromCodedToPlainAlwaysCopy = GeneratedCodeHelper.CreateRelationId(2236494);

        /// <summary>
        /// FromCodedToPlain_NeverCopy
        /// </summary>
        [System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
        public static readonly RelationId FromCodedToPlainNeverCopy = GeneratedCodeHelper.CreateRelationId(2236496);

        /// <summary>
        /// FromCorrectionElementToCoded_AlwaysCopy
        /// </summary>
        [System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
        public static readonly RelationId FromCorrectionElementToCodedAlwaysCopy = GeneratedCodeHelper.CreateRelationId(2236498);

        /// <summary>
        /// FromCorrectionElementToCoded_NeverCopy
        /// </summary>
        [System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
        public static readonly RelationId FromCorrectionElementToCodedNeverCopy = GeneratedCodeHelper.CreateRelationId(2236500);

        /// <summary>
        /// FromPlainToCoded_AlwaysCopy
        /// </summary>
        [System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
        public static readonly RelationId FromPlainToCodedAlwaysCopy = GeneratedCodeHelper.CreateRelationId(2236493);

        /// <summary>
        /// FromPlainToCoded_NeverCopy
        /// </summary>
        [System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
        public static readonly RelationId FromPlainToCodedNeverCopy = GeneratedCodeHelper.CreateRelationId(2236495);

        /// <summary>
        /// TOProxy
        /// </summary>
        public static readonly RelationId TOProxy = GeneratedCodeHelper.CreateRelationId(2236524);

        /// <summary>
        /// BlockToVersionElements
        /// </summary>
        public static readonly RelationId BlockToVersionElements = GeneratedCodeHelper.CreateRelationId(2237966);

        /// <summary>
        /// CurrentInterface
        /// </summary>
        public static readonly RelationId CurrentInterface = GeneratedCodeHelper.CreateRelationId(2237962);

        /// <summary>
        /// CurrentLibraryInterface
        /// </summary>
        public static readonly RelationId CurrentLibraryInterface = GeneratedCodeHelper.CreateRelationId(2237964);

        /// <summary>
        /// InterfaceComments
        /// </summary>
        public static readonly RelationId InterfaceComments = GeneratedCodeHelper.CreateRelationId(2237976);

        /// <summary>
        /// TypeLibElementUsedByVersions
        /// </summary>
        public static readonly RelationId TypeLibElementUsedByVersions = GeneratedCodeHelper.CreateRelationId(2237970);

        /// <summary>
        /// TypeId: SystemDatatypeData
        /// </summary>
        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(2232324); 

        /// <summary>
        /// Full Type Name
        /// </summary>
        public static readonly string FullName = "Siemens.Welrator.Lang.Model.Blocks.SystemDatatypeData";
        
            /// <summary>
            /// InRelations of SystemDatatypeData
            /// </summary>
            public static class InRelations
            {
                /// <summary>
                /// RelatedObject -> : LoadableBinaries
                /// </summary>
                public static readonly RelationId RelatedObject = GeneratedCodeHelper.CreateRelationId(270339);
        
                /// <summary>
                /// InterfaceItems
                /// </summary>
                public static readonly RelationId InterfaceItems = GeneratedCodeHelper.CreateRelationId(233997);
        
                /// <summary>
                /// IsUsedBy : IsUsing
                /// </summary>
                public static readonly RelationId IsUsedBy = GeneratedCodeHelper.CreateRelationId(139368);
        
                /// <summary>
                /// NamespaceElements : Namespace
                /// </summary>
                public static readonly RelationId NamespaceElements = GeneratedCodeHelper.CreateRelationId(139366);
        
                /// <summary>
                /// SWObjectsBelongingToMe
                /// </summary>
                public static readonly RelationId SWObjectsBelongingToMe = GeneratedCodeHelper.CreateRelationId(139355);
        
                /// <summary>
                /// SWObjectData_IUnitElementAttributes_BaseUnitData_Inverse
                /// </summary>
                public static readonly RelationId SWObjectData_IUnitElementAttributes_BaseUnitData_Inverse = GeneratedCodeHelper.CreateRelationId(159789);
        
                /// <summary>
                /// DataTypeRefInverse : DataTypeRef
                /// </summary>
                public static readonly RelationId DataTypeRefInverse = GeneratedCodeHelper.CreateRelationId(139265);
        
                /// <summary>
                /// AggregatedElements
                /// </summary>
                public static readonly RelationId AggregatedElements = GeneratedCodeHelper.CreateRelationId(139283);
        
                /// <summary>
                /// Consumer : InverseConsumer
                /// </summary>
                public static readonly RelationId Consumer = GeneratedCodeHelper.CreateRelationId(151588);
        
                /// <summary>
                /// InverseScopedLinkMaintainer
                /// </summary>
                public static readonly RelationId InverseScopedLinkMaintainer = GeneratedCodeHelper.CreateRelationId(151597);
        
                /// <summary>
                /// Provider : InverseProvider
                /// </summary>
                public static readonly RelationId Provider = GeneratedCodeHelper.CreateRelationId(151586);
        
                /// <summary>
                /// Entry : InverseEntry
                /// </summary>
                public static readonly RelationId Entry = GeneratedCodeHelper.CreateRelationId(172545);
        
                /// <summary>
                /// DataTypeRef -> IDataTypeAttributes/DataTypeRef
                /// </summary>
                public static readonly RelationId DataTypeRef = GeneratedCodeHelper.CreateRelationId(139325);
        
                /// <summary>
                /// ArrayElementsInverse
                /// </summary>
                public static readonly RelationId ArrayElementsInverse = GeneratedCodeHelper.CreateRelationId(139328);
        
                /// <summary>
                /// MembersInverse
                /// </summary>
                public static readonly RelationId MembersInverse = GeneratedCodeHelper.CreateRelationId(139327);
        
                /// <summary>
                /// Root
                /// </summary>
                public static readonly RelationId Root = GeneratedCodeHelper.CreateRelationId(139331);
        
                /// <summary>
                /// InvisibleParts
                /// </summary>
                public static readonly RelationId InvisibleParts = GeneratedCodeHelper.CreateRelationId(73778);
        
                /// <summary>
                /// Parts
                /// </summary>
                public static readonly RelationId Parts = GeneratedCodeHelper.CreateRelationId(73774);
        
                /// <summary>
                /// VisibleParts
                /// </summary>
                public static readonly RelationId VisibleParts = GeneratedCodeHelper.CreateRelationId(73776);
        
                /// <summary>
                /// Children
                /// </summary>
                public static readonly RelationId Children = GeneratedCodeHelper.CreateRelationId(73729);
        
                /// <summary>
                /// DerivesTo
                /// </summary>
                public static readonly RelationId DerivesTo = GeneratedCodeHelper.CreateRelationId(73739);
        
                /// <summary>
                /// IsDerivedFrom
                /// </summary>
                public static readonly RelationId IsDerivedFrom = GeneratedCodeHelper.CreateRelationId(73738);
        
                /// <summary>
                /// IsInstanceOf
                /// </summary>
                public static readonly RelationId IsInstanceOf = GeneratedCodeHelper.CreateRelationId(73736);
        
                /// <summary>
                /// IsTypeOf
                /// </summary>
                public static readonly RelationId IsTypeOf = GeneratedCodeHelper.CreateRelationId(73737);
        
                /// <summary>
                /// TRefParent
                /// </summary>
                public static readonly RelationId TRefParent = GeneratedCodeHelper.CreateRelationId(73746);
        
                /// <summary>
                /// TextualReferences
                /// </summary>
                public static readonly RelationId TextualReferences = GeneratedCodeHelper.CreateRelationId(73745);
        
                /// <summary>
                /// Target -> : InverseTarget
                /// </summary>
                public static readonly RelationId InverseTarget = GeneratedCodeHelper.CreateRelationId(73756);
        
                /// <summary>
                /// BlockTitle2ParentBlock
                /// </summary>
                public static readonly RelationId BlockTitle2ParentBlock = GeneratedCodeHelper.CreateRelationId(2236426);
        
                /// <summary>
                /// DisplayNameInverse
                /// </summary>
                public static readonly RelationId DisplayNameInverse = GeneratedCodeHelper.CreateRelationId(139322);
        
                /// <summary>
                /// InverseComment
                /// </summary>
                public static readonly RelationId InverseComment = GeneratedCodeHelper.CreateRelationId(73744);
        
                /// <summary>
                /// References
                /// </summary>
                public static readonly RelationId References = GeneratedCodeHelper.CreateRelationId(73770);
        
                /// <summary>
                /// ResourceAllocatorObjects
                /// </summary>
                public static readonly RelationId ResourceAllocatorObjects = GeneratedCodeHelper.CreateRelationId(73782);
        
                /// <summary>
                /// LogicalAlarmParent
                /// </summary>
                public static readonly RelationId LogicalAlarmParent = GeneratedCodeHelper.CreateRelationId(4202505);
        
                /// <summary>
                /// PhysicalParent
                /// </summary>
                public static readonly RelationId PhysicalParent = GeneratedCodeHelper.CreateRelationId(4202501);
        
                /// <summary>
                /// SubstituteAlarmContainer
                /// </summary>
                public static readonly RelationId SubstituteAlarmContainer = GeneratedCodeHelper.CreateRelationId(4202589);
        
                /// <summary>
                /// SubstituteAlarmContainerInverse
                /// </summary>
                public static readonly RelationId SubstituteAlarmContainerInverse = GeneratedCodeHelper.CreateRelationId(4202590);
        
                /// <summary>
                /// BracketGroupForSWObjectsToBracketChildren
                /// </summary>
                public static readonly RelationId BracketGroupForSWObjectsToBracketChildren = GeneratedCodeHelper.CreateRelationId(2236421);
        
                /// <summary>
                /// GeneratedFromMaster
                /// </summary>
                public static readonly RelationId GeneratedFromMaster = GeneratedCodeHelper.CreateRelationId(2236440);
        
                /// <summary>
                /// FromCodedToCorrectionElements_AlwaysCopy
                /// </summary>
                [System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
                public static readonly RelationId FromCodedToCorrectionElementsAlwaysCopy = GeneratedCodeHelper.CreateRelationId(2236497);
        
                /// <summary>
                /// FromCodedToCorrectionElements_NeverCopy
                /// </summary>
                [System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
                public static readonly RelationId FromCodedToCorrectionElementsNeverCopy = GeneratedCodeHelper.CreateRelationId(2236499);
        
                /// <summary>
                /// FromCodedToPlain_AlwaysCopy
                /// </summary>
                [System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
                public static readonly RelationId FromCodedToPlainAlwaysCopy = GeneratedCodeHelper.CreateRelationId(2236494);
        
                /// <summary>
                /// FromCodedToPlain_NeverCopy
                /// </summary>
                [System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
                public static readonly RelationId FromCodedToPlainNeverCopy = GeneratedCodeHelper.CreateRelationId(2236496);
        
                /// <summary>
                /// FromCorrectionElementToCoded_AlwaysCopy
                /// </summary>
                [System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
                public static readonly RelationId FromCorrectionElementToCodedAlwaysCopy = GeneratedCodeHelper.CreateRelationId(2236498);
        
                /// <summary>
                /// FromCorrectionElementToCoded_NeverCopy
                /// </summary>
                [System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
                public static readonly RelationId FromCorrectionElementToCodedNeverCopy = GeneratedCodeHelper.CreateRelationId(2236500);
        
                /// <summary>
                /// FromPlainToCoded_AlwaysCopy
                /// </summary>
                [System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
                public static readonly RelationId FromPlainToCodedAlwaysCopy = GeneratedCodeHelper.CreateRelationId(2236493);
        
                /// <summary>
                /// FromPlainToCoded_NeverCopy
                /// </summary>
                [System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
                public static readonly RelationId FromPlainToCodedNeverCopy = GeneratedCodeHelper.CreateRelationId(2236495);
        
                /// <summary>
                /// TOProxySource
                /// </summary>
                public static readonly RelationId TOProxySource = GeneratedCodeHelper.CreateRelationId(2236523);
        
                /// <summary>
                /// DocumentHandleDataToCoreObject
                /// </summary>
                public static readonly RelationId DocumentHandleDataToCoreObject = GeneratedCodeHelper.CreateRelationId(2240003);
        
                /// <summary>
                /// IdentContainerInverse
                /// </summary>
                public static readonly RelationId IdentContainerInverse = GeneratedCodeHelper.CreateRelationId(2236929);
        
                /// <summary>
                /// TypeOperandToProgramObj
                /// </summary>
                public static readonly RelationId TypeOperandToProgramObj = GeneratedCodeHelper.CreateRelationId(2236939);
        
                /// <summary>
                /// TypeOperandToProgramObject
                /// </summary>
                public static readonly RelationId TypeOperandToProgramObject = GeneratedCodeHelper.CreateRelationId(2236951);
        
                /// <summary>
                /// ParentObject
                /// </summary>
                public static readonly RelationId ParentObject = GeneratedCodeHelper.CreateRelationId(4464666);
        
                /// <summary>
                /// InverseInterfaceComments
                /// </summary>
                public static readonly RelationId InverseInterfaceComments = GeneratedCodeHelper.CreateRelationId(2237975);
        
                /// <summary>
                /// UsedByBlock
                /// </summary>
                public static readonly RelationId UsedByBlock = GeneratedCodeHelper.CreateRelationId(2237961);
        
                /// <summary>
                /// UsedByLibraryBlocks
                /// </summary>
                public static readonly RelationId UsedByLibraryBlocks = GeneratedCodeHelper.CreateRelationId(2237963);
        
                /// <summary>
                /// UsedTypeLibElements
                /// </summary>
                public static readonly RelationId UsedTypeLibElements = GeneratedCodeHelper.CreateRelationId(2237969);
        
                /// <summary>
                /// VersionElementToBlock
                /// </summary>
                public static readonly RelationId VersionElementToBlock = GeneratedCodeHelper.CreateRelationId(2237965);
            }
    }
}
