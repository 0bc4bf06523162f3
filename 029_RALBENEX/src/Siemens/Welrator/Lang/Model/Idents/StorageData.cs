namespace Siemens.Welrator.Lang.Model.Idents {
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;
    using System.CodeDom.Compiler;
    
    
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public static class StorageData {
        
        /// <summary>
        /// creates a new instance of StorageData
        /// </summary>
        /// <param name="context">The context to use</param>
        /// <returns>The created object</returns>
        public static global::Siemens.Automation.ObjectFrame.ICoreObject CreateInstance(global::Siemens.Automation.ObjectFrame.ICoreContext context) {
            return GeneratedCodeHelper.CreateInstance(context, TypeId, null, null);
        }
        
        /// <summary>
        /// creates a new instance of StorageData
        /// </summary>
        /// <param name="context">The context to use</param>
        /// <param name="parent">The parent to use</param>
        /// <returns>The created object</returns>
        public static global::Siemens.Automation.ObjectFrame.ICoreObject CreateInstance(global::Siemens.Automation.ObjectFrame.ICoreContext context, global::Siemens.Automation.ObjectFrame.ICoreObject parent) {
            return GeneratedCodeHelper.CreateInstance(context, TypeId, parent, null);
        }
        
        /// <summary>
        /// creates a new instance of StorageData
        /// </summary>
        /// <param name="context">The context to use</param>
        /// <param name="parent">The parent to use</param>
        /// <param name="createParams">The parameters used to configue the creation</param>
        /// <returns>The created object</returns>
        public static global::Siemens.Automation.ObjectFrame.ICoreObject CreateInstance(global::Siemens.Automation.ObjectFrame.ICoreContext context, global::Siemens.Automation.ObjectFrame.ICoreObject parent, global::Siemens.Automation.ObjectFrame.ICreateParams createParams) {
            return GeneratedCodeHelper.CreateInstance(context, TypeId, parent, createParams);
        }
        
        /// <summary>
        /// creates multiple new instances of StorageData
        /// </summary>
        /// <param name="context">The context to use</param>
        /// <param name="parent">The parent to use</param>
        /// <param name="count">The number of instances to create</param>
        /// <returns>The created objects</returns>
        public static global::Siemens.Automation.ObjectFrame.ICoreObjectCollection CreateInstances(global::Siemens.Automation.ObjectFrame.ICoreContext context, global::Siemens.Automation.ObjectFrame.ICoreObject parent, int count) {
            return GeneratedCodeHelper.CreateInstances(context, TypeId, parent, count, null);
        }
        
        /// <summary>
        /// creates multiple new instances of StorageData
        /// </summary>
        /// <param name="context">The context to use</param>
        /// <param name="parent">The parent to use</param>
        /// <param name="count">The number of instances to create</param>
        /// <param name="createParams">The parameters used to configue the creation</param>
        /// <returns>The created objects</returns>
        public static global::Siemens.Automation.ObjectFrame.ICoreObjectCollection CreateInstances(global::Siemens.Automation.ObjectFrame.ICoreContext context, global::Siemens.Automation.ObjectFrame.ICoreObject parent, int count, global::Siemens.Automation.ObjectFrame.ICreateParams createParams) {
            return GeneratedCodeHelper.CreateInstances(context, TypeId, parent, count, createParams);
        }
        
        /// <summary>
        /// The type id of the modeled type this class is representing
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.TypeId TypeId = GeneratedCodeHelper.CreateTypeId(2232857);
        
        /// <summary>
        /// name='Children'
        /// target type='CoreObject' (Id=65557)
        /// inverse name='Parent'
        /// inverse target type='CoreObject' (Id=65557)
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Children = GeneratedCodeHelper.CreateRelationId(73729);
        
        /// <summary>
        /// name='Comment'
        /// target type='CoreObject' (Id=65557)
        /// inverse name='InverseComment'
        /// inverse target type='CoreObject' (Id=65557)
        /// This element was marked as 'obsolete' in the meta model. It might be removed in the future.
        /// </summary>
        [System.ObsoleteAttribute("The relation is marked as \'obsolete\' in the meta model and is about to be removed l" +
            "ater on, its use should be avoided")]
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Comment = GeneratedCodeHelper.CreateRelationId(73743);
        
        /// <summary>
        /// name='CoreObject2IdentContainer'
        /// target type='IdentContainer' (Id=2228513)
        /// inverse name='IdentContainerInverse'
        /// inverse target type='CoreObject' (Id=65557)
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId CoreObject2IdentContainer = GeneratedCodeHelper.CreateRelationId(2236930);
        
        /// <summary>
        /// name='DerivesTo'
        /// target type='CoreObject' (Id=65557)
        /// inverse name='IsDerivedFrom'
        /// inverse target type='CoreObject' (Id=65557)
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId DerivesTo = GeneratedCodeHelper.CreateRelationId(73739);
        
        /// <summary>
        /// name='Environment'
        /// target type='Scope' (Id=65894)
        /// inverse name='Reference2Empty'
        /// inverse target type='CoreObject' (Id=65557)
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Environment = GeneratedCodeHelper.CreateRelationId(73740);
        
        /// <summary>
        /// name='InverseConsumer'
        /// target type='CrossWiring' (Id=151589)
        /// inverse name='Consumer'
        /// inverse target type='CoreObject' (Id=65557)
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseConsumer = GeneratedCodeHelper.CreateRelationId(151589);
        
        /// <summary>
        /// name='InverseEntry'
        /// target type='Property' (Id=172545)
        /// inverse name='Entry'
        /// inverse target type='CoreObject' (Id=65557)
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseEntry = GeneratedCodeHelper.CreateRelationId(172546);
        
        /// <summary>
        /// name='InverseInterfaceItems'
        /// target type='InterfaceItem' (Id=2116927)
        /// inverse name='InterfaceItems'
        /// inverse target type='CoreObject' (Id=65557)
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseInterfaceItems = GeneratedCodeHelper.CreateRelationId(233998);
        
        /// <summary>
        /// name='InverseProvider'
        /// target type='CrossWiring' (Id=151587)
        /// inverse name='Provider'
        /// inverse target type='CoreObject' (Id=65557)
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseProvider = GeneratedCodeHelper.CreateRelationId(151587);
        
        /// <summary>
        /// name='InverseReferences'
        /// target type='TextualReference' (Id=65941)
        /// inverse name='TextualReferences'
        /// inverse target type='CoreObject' (Id=65557)
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseReferences = GeneratedCodeHelper.CreateRelationId(73771);
        
        /// <summary>
        /// name='InverseResourceAllocatorObjects'
        /// target type='ResourceAllocator' (Id=90180)
        /// inverse name='ResourceAllocatorObjects'
        /// inverse target type='CoreObject' (Id=65557)
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseResourceAllocatorObjects = GeneratedCodeHelper.CreateRelationId(73783);
        
        /// <summary>
        /// name='InvisiblePartInverse'
        /// target type='CoreObject' (Id=65557)
        /// inverse name='InvisibleParts'
        /// inverse target type='CoreObject' (Id=65557)
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InvisiblePartInverse = GeneratedCodeHelper.CreateRelationId(73779);
        
        /// <summary>
        /// name='IsDerivedFrom'
        /// target type='CoreObject' (Id=65557)
        /// inverse name='DerivesTo'
        /// inverse target type='CoreObject' (Id=65557)
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsDerivedFrom = GeneratedCodeHelper.CreateRelationId(73738);
        
        /// <summary>
        /// name='IsInstanceOf'
        /// target type='Type' (Id=65647)
        /// inverse name='InstancesInverse'
        /// inverse target type='CoreObject' (Id=65557)
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsInstanceOf = GeneratedCodeHelper.CreateRelationId(73736);
        
        /// <summary>
        /// name='IsTypeOf'
        /// target type='CoreObject' (Id=65557)
        /// inverse name='Overrides'
        /// inverse target type='CoreObject' (Id=65557)
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsTypeOf = GeneratedCodeHelper.CreateRelationId(73737);
        
        /// <summary>
        /// name='Parent'
        /// target type='CoreObject' (Id=65557)
        /// inverse name='Children'
        /// inverse target type='CoreObject' (Id=65557)
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Parent = GeneratedCodeHelper.CreateRelationId(73730);
        
        /// <summary>
        /// name='PartInverse'
        /// target type='CoreObject' (Id=65557)
        /// inverse name='Parts'
        /// inverse target type='CoreObject' (Id=65557)
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId PartInverse = GeneratedCodeHelper.CreateRelationId(73775);
        
        /// <summary>
        /// name='RelatedPackage'
        /// target type='Package' (Id=67358)
        /// inverse name='RelatedObject'
        /// inverse target type='CoreObject' (Id=65557)
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId RelatedPackage = GeneratedCodeHelper.CreateRelationId(270340);
        
        /// <summary>
        /// name='ScopedLinkMaintainer'
        /// target type='SCLE_Link' (Id=234486)
        /// inverse name='InverseScopedLinkMaintainer'
        /// inverse target type='CoreObject' (Id=65557)
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId ScopedLinkMaintainer = GeneratedCodeHelper.CreateRelationId(151598);
        
        /// <summary>
        /// name='SourceDocument'
        /// target type='WelratorSourceDocument' (Id=67400)
        /// inverse name='CoreObjects'
        /// inverse target type='CoreObject' (Id=65557)
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId SourceDocument = GeneratedCodeHelper.CreateRelationId(2240004);
        
        /// <summary>
        /// name='TRefParent'
        /// target type='CoreObject' (Id=65557)
        /// inverse name='TextualReferences'
        /// inverse target type='CoreObject' (Id=65557)
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TRefParent = GeneratedCodeHelper.CreateRelationId(73746);
        
        /// <summary>
        /// name='Target'
        /// target type='CoreObject' (Id=65557)
        /// inverse name='InverseTarget'
        /// inverse target type='CoreObject' (Id=65557)
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Target = GeneratedCodeHelper.CreateRelationId(73731);
        
        /// <summary>
        /// name='TextualReferences'
        /// target type='TextualReference' (Id=65941)
        /// inverse name='TRefParent'
        /// inverse target type='CoreObject' (Id=65557)
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TextualReferences = GeneratedCodeHelper.CreateRelationId(73745);
        
        /// <summary>
        /// name='UDTInstSupervisionContainer'
        /// target type='UserDefinedData' (Id=145389)
        /// inverse name='UDTInstSupPrograms'
        /// inverse target type='CoreObject' (Id=65557)
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId UDTInstSupervisionContainer = GeneratedCodeHelper.CreateRelationId(4464667);
        
        /// <summary>
        /// name='VisiblePartInverse'
        /// target type='CoreObject' (Id=65557)
        /// inverse name='VisibleParts'
        /// inverse target type='CoreObject' (Id=65557)
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId VisiblePartInverse = GeneratedCodeHelper.CreateRelationId(73777);
        
        /// <summary>
        /// name='IdentCoreObjectsInverse'
        /// target type='Ident' (Id=2228520)
        /// inverse name='Type'
        /// inverse target type='CoreObject' (Id=65557)
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IdentCoreObjectsInverse = GeneratedCodeHelper.CreateRelationId(2236943);
        
        /// <summary>
        /// The full name of this type
        /// </summary>
        public static readonly string FullName = "Siemens.Welrator.Lang.Model.Idents.StorageData";
        
        /// <summary>
        /// Defines all relations available as in relations
        /// </summary>
        public static class InRelations {
            
            /// <summary>
            /// name='RelatedObject'
            /// source type='CoreObject' (Id=65557)
            /// inverse name='RelatedPackage'
            /// inverse source type='Package' (Id=67358)
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId RelatedObject = GeneratedCodeHelper.CreateRelationId(270339);
            
            /// <summary>
            /// name='InterfaceItems'
            /// source type='CoreObject' (Id=65557)
            /// inverse name='InverseInterfaceItems'
            /// inverse source type='InterfaceItem' (Id=2116927)
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InterfaceItems = GeneratedCodeHelper.CreateRelationId(233997);
            
            /// <summary>
            /// name='Consumer'
            /// source type='CrossWiring' (Id=151589)
            /// inverse name='InverseConsumer'
            /// inverse source type='CoreObject' (Id=65557)
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Consumer = GeneratedCodeHelper.CreateRelationId(151588);
            
            /// <summary>
            /// name='InverseScopedLinkMaintainer'
            /// source type='SCLE_Link' (Id=234486)
            /// inverse name='ScopedLinkMaintainer'
            /// inverse source type='CoreObject' (Id=65557)
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseScopedLinkMaintainer = GeneratedCodeHelper.CreateRelationId(151597);
            
            /// <summary>
            /// name='Provider'
            /// source type='CrossWiring' (Id=151587)
            /// inverse name='InverseProvider'
            /// inverse source type='CoreObject' (Id=65557)
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Provider = GeneratedCodeHelper.CreateRelationId(151586);
            
            /// <summary>
            /// name='Entry'
            /// source type='Property' (Id=172545)
            /// inverse name='InverseEntry'
            /// inverse source type='CoreObject' (Id=65557)
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Entry = GeneratedCodeHelper.CreateRelationId(172545);
            
            /// <summary>
            /// name='InvisibleParts'
            /// source type='CoreObject' (Id=65557)
            /// inverse name='InvisiblePartInverse'
            /// inverse source type='CoreObject' (Id=65557)
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InvisibleParts = GeneratedCodeHelper.CreateRelationId(73778);
            
            /// <summary>
            /// name='Parts'
            /// source type='CoreObject' (Id=65557)
            /// inverse name='PartInverse'
            /// inverse source type='CoreObject' (Id=65557)
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Parts = GeneratedCodeHelper.CreateRelationId(73774);
            
            /// <summary>
            /// name='VisibleParts'
            /// source type='CoreObject' (Id=65557)
            /// inverse name='VisiblePartInverse'
            /// inverse source type='CoreObject' (Id=65557)
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId VisibleParts = GeneratedCodeHelper.CreateRelationId(73776);
            
            /// <summary>
            /// name='Children'
            /// source type='CoreObject' (Id=65557)
            /// inverse name='Parent'
            /// inverse source type='CoreObject' (Id=65557)
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Children = GeneratedCodeHelper.CreateRelationId(73729);
            
            /// <summary>
            /// name='DerivesTo'
            /// source type='CoreObject' (Id=65557)
            /// inverse name='IsDerivedFrom'
            /// inverse source type='CoreObject' (Id=65557)
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId DerivesTo = GeneratedCodeHelper.CreateRelationId(73739);
            
            /// <summary>
            /// name='IsDerivedFrom'
            /// source type='CoreObject' (Id=65557)
            /// inverse name='DerivesTo'
            /// inverse source type='CoreObject' (Id=65557)
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsDerivedFrom = GeneratedCodeHelper.CreateRelationId(73738);
            
            /// <summary>
            /// name='IsInstanceOf'
            /// source type='CoreObject' (Id=65557)
            /// inverse name='InstancesInverse'
            /// inverse source type='Type' (Id=65647)
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsInstanceOf = GeneratedCodeHelper.CreateRelationId(73736);
            
            /// <summary>
            /// name='IsTypeOf'
            /// source type='CoreObject' (Id=65557)
            /// inverse name='Overrides'
            /// inverse source type='CoreObject' (Id=65557)
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsTypeOf = GeneratedCodeHelper.CreateRelationId(73737);
            
            /// <summary>
            /// name='Parent'
            /// source type='CoreObject' (Id=65557)
            /// inverse name='Children'
            /// inverse source type='CoreObject' (Id=65557)
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Parent = GeneratedCodeHelper.CreateRelationId(73730);
            
            /// <summary>
            /// name='TRefParent'
            /// source type='CoreObject' (Id=65557)
            /// inverse name='TextualReferences'
            /// inverse source type='CoreObject' (Id=65557)
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TRefParent = GeneratedCodeHelper.CreateRelationId(73746);
            
            /// <summary>
            /// name='TextualReferences'
            /// source type='CoreObject' (Id=65557)
            /// inverse name='TRefParent'
            /// inverse source type='CoreObject' (Id=65557)
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TextualReferences = GeneratedCodeHelper.CreateRelationId(73745);
            
            /// <summary>
            /// name='InverseTarget'
            /// source type='ProgramReference' (Id=73760)
            /// inverse name='Target'
            /// inverse source type='CoreObject' (Id=65557)
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseTarget = GeneratedCodeHelper.CreateRelationId(73756);
            
            /// <summary>
            /// name='InverseComment'
            /// source type='TextualReference' (Id=65941)
            /// inverse name='Comment'
            /// inverse source type='CoreObject' (Id=65557)
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseComment = GeneratedCodeHelper.CreateRelationId(73744);
            
            /// <summary>
            /// name='References'
            /// source type='CrossWiring' (Id=151586)
            /// inverse name=''
            /// inverse source type='CoreObject' (Id=65557)
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId References = GeneratedCodeHelper.CreateRelationId(73770);
            
            /// <summary>
            /// name='ResourceAllocatorObjects'
            /// source type='CoreObject' (Id=65557)
            /// inverse name='InverseResourceAllocatorObjects'
            /// inverse source type='ResourceAllocator' (Id=90180)
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId ResourceAllocatorObjects = GeneratedCodeHelper.CreateRelationId(73782);
            
            /// <summary>
            /// name='DocumentHandleDataToCoreObject'
            /// source type='DocumentHandle' (Id=2232855)
            /// inverse name='CoreObject2'
            /// inverse source type='DocumentHandleData' (Id=2240002)
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId DocumentHandleDataToCoreObject = GeneratedCodeHelper.CreateRelationId(2240003);
            
            /// <summary>
            /// name='IdentContainerInverse'
            /// source type='IdentContainer' (Id=2228513)
            /// inverse name='CoreObject2IdentContainer'
            /// inverse source type='CoreObject' (Id=65557)
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IdentContainerInverse = GeneratedCodeHelper.CreateRelationId(2236929);
            
            /// <summary>
            /// name='IdentCoreObjects'
            /// source type='CoreObject' (Id=65557)
            /// inverse name='IdentCoreObjectsInverse'
            /// inverse source type='Ident' (Id=2228520)
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IdentCoreObjects = GeneratedCodeHelper.CreateRelationId(2236944);
            
            /// <summary>
            /// name='ParentObject'
            /// source type='CoreObject' (Id=65557)
            /// inverse name='UDTInstSupervisionContainer'
            /// inverse source type='UserDefinedData' (Id=145389)
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId ParentObject = GeneratedCodeHelper.CreateRelationId(4464666);
        }
    }
}
