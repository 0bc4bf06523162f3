namespace Siemens.Welrator.Lang.Model.Structures
{
    using System;
    using System.CodeDom.Compiler;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;
    
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public static class BlockInterfaceBaseData
    {
        #region StaticBasics
        
        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(2233857);
        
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
        #endregion
        
        #region Targets
        public static readonly RelationId Children = GeneratedCodeHelper.CreateRelationId(73729);
        
        [Obsolete("The relation is marked as \'obsolete\' in the meta model and is about to be removed later on, its use should be avoided")]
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
        
        public static readonly RelationId BlockToVersionElements = GeneratedCodeHelper.CreateRelationId(2237966);
        
        public static readonly RelationId CurrentInterface = GeneratedCodeHelper.CreateRelationId(2237962);
        
        public static readonly RelationId CurrentLibraryInterface = GeneratedCodeHelper.CreateRelationId(2237964);
        
        public static readonly RelationId InterfaceComments = GeneratedCodeHelper.CreateRelationId(2237976);
        
        public static readonly RelationId TypeLibElementUsedByVersions = GeneratedCodeHelper.CreateRelationId(2237970);
        #endregion

        public static class InRelations
        {
            #region SourceRelationsOfPackagedObject
            public static readonly RelationId RelatedObject = GeneratedCodeHelper.CreateRelationId(270339);
            #endregion
            
            #region SourceRelationsOfAlarmConfiguration
            public static readonly RelationId InterfaceItems = GeneratedCodeHelper.CreateRelationId(233997);
            #endregion
            
            #region SourceRelationsOfScopedLinkConsumerType
            public static readonly RelationId Consumer = GeneratedCodeHelper.CreateRelationId(151588);
            
            public static readonly RelationId InverseScopedLinkMaintainer = GeneratedCodeHelper.CreateRelationId(151597);
            #endregion
            
            #region SourceRelationsOfScopedLinkProviderType
            public static readonly RelationId Provider = GeneratedCodeHelper.CreateRelationId(151586);
            #endregion
            
            #region SourceRelationsOfTargetInterfaceAccess
            public static readonly RelationId Entry = GeneratedCodeHelper.CreateRelationId(172545);
            #endregion
            
            #region SourceRelationsOfContainerView
            public static readonly RelationId InvisibleParts = GeneratedCodeHelper.CreateRelationId(73778);
            
            public static readonly RelationId Parts = GeneratedCodeHelper.CreateRelationId(73774);
            
            public static readonly RelationId VisibleParts = GeneratedCodeHelper.CreateRelationId(73776);
            #endregion
            
            #region SourceRelationsOfTypeHierarchy
            public static readonly RelationId Children = GeneratedCodeHelper.CreateRelationId(73729);
            
            public static readonly RelationId DerivesTo = GeneratedCodeHelper.CreateRelationId(73739);
            
            public static readonly RelationId IsDerivedFrom = GeneratedCodeHelper.CreateRelationId(73738);
            
            public static readonly RelationId IsInstanceOf = GeneratedCodeHelper.CreateRelationId(73736);
            
            public static readonly RelationId IsTypeOf = GeneratedCodeHelper.CreateRelationId(73737);
            
            public static readonly RelationId Parent = GeneratedCodeHelper.CreateRelationId(73730);
            
            public static readonly RelationId TRefParent = GeneratedCodeHelper.CreateRelationId(73746);
            #endregion
            
            #region SourceRelationsOfTotalReferences
            public static readonly RelationId TextualReferences = GeneratedCodeHelper.CreateRelationId(73745);
            #endregion
            
            #region SourceRelationsOfComment
            public static readonly RelationId InverseTarget = GeneratedCodeHelper.CreateRelationId(73756);
            
            public static readonly RelationId InverseComment = GeneratedCodeHelper.CreateRelationId(73744);
            #endregion
            
            #region SourceRelationsOfMemberInterfaceType
            public static readonly RelationId References = GeneratedCodeHelper.CreateRelationId(73770);
            
            public static readonly RelationId ResourceAllocatorObjects = GeneratedCodeHelper.CreateRelationId(73782);
            #endregion
            
            #region SourceRelationsOfLogicalAlarmConfigurationType
            public static readonly RelationId LogicalAlarmParent = GeneratedCodeHelper.CreateRelationId(4202505);
            #endregion
            
            #region SourceRelationsOfPhysicalAlarmConfigurationType
            public static readonly RelationId PhysicalParent = GeneratedCodeHelper.CreateRelationId(4202501);
            #endregion
            
            #region SourceRelationsOfAlarmConfigurationType
            public static readonly RelationId SubstituteAlarmContainer = GeneratedCodeHelper.CreateRelationId(4202589);
            
            public static readonly RelationId SubstituteAlarmContainerInverse = GeneratedCodeHelper.CreateRelationId(4202590);
            #endregion
            
            #region SourceRelationsOfSourceDocumentDataToCoreObject
            public static readonly RelationId DocumentHandleDataToCoreObject = GeneratedCodeHelper.CreateRelationId(2240003);
            #endregion
            
            #region SourceRelationsOfIdentContainerClientType
            public static readonly RelationId IdentContainerInverse = GeneratedCodeHelper.CreateRelationId(2236929);
            
            public static readonly RelationId ParentObject = GeneratedCodeHelper.CreateRelationId(4464666);
            
            public static readonly RelationId InverseInterfaceComments = GeneratedCodeHelper.CreateRelationId(2237975);
            
            public static readonly RelationId UsedByBlock = GeneratedCodeHelper.CreateRelationId(2237961);
            
            public static readonly RelationId UsedByLibraryBlocks = GeneratedCodeHelper.CreateRelationId(2237963);
            
            public static readonly RelationId UsedTypeLibElements = GeneratedCodeHelper.CreateRelationId(2237969);
            #endregion
            
            #region SourceRelationsOfVersionElement
            public static readonly RelationId VersionElementToBlock = GeneratedCodeHelper.CreateRelationId(2237965);
            #endregion
        }
        
        #region TypeSpecificMembers
        
        public static readonly string FullName = "Siemens.Welrator.Lang.Model.Structures.BlockInterfaceBaseData";
        #endregion
    }
}
