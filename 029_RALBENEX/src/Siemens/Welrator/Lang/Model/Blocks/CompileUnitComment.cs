namespace Siemens.Welrator.Lang.Model.Blocks
{
    using System;
    using System.CodeDom.Compiler;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;
    
    /// <summary>
    /// Class having static members to create instances of type 'Siemens.Simatic.Lang.Model.Blocks.CompileUnitComment'
    /// </summary>
    [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public static class CompileUnitComment
    {
        /// <summary>
        /// The 'TypeId' of the type 'Siemens.Simatic.Lang.Model.Blocks.CompileUnitComment'
        /// </summary>
        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(2232383);

        #region Static methods to create instances of the type 'Siemens.Welrator.Lang.Model.Blocks.CompileUnitComment'

        /// <summary>
        /// Creates an instance of the type 'Siemens.Simatic.Lang.Model.Blocks.CompileUnitComment'
        /// </summary>
        /// <param name="context">The context to create the instance within</param>
        /// <returns>The instance of the type 'Siemens.Simatic.Lang.Model.Blocks.CompileUnitComment'</returns>
        public static ICoreObject CreateInstance(ICoreContext context)
        {
            return GeneratedCodeHelper.CreateInstance(context, TypeId, null, null);
        }

        /// <summary>
        /// Creates an instance of the type 'Siemens.Simatic.Lang.Model.Blocks.CompileUnitComment'
        /// </summary>
        /// <param name="context">The context to create the instance within</param>
        /// <param name="parent">The parent core object to create the new instance below</param>
        /// <returns>The instance of the type 'Siemens.Simatic.Lang.Model.Blocks.CompileUnitComment'</returns>
        public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent)
        {
            return GeneratedCodeHelper.CreateInstance(context, TypeId, parent, null);
        }

        /// <summary>
        /// Creates an instance of the type 'Siemens.Simatic.Lang.Model.Blocks.CompileUnitComment'
        /// </summary>
        /// <param name="context">The context to create the instance within</param>
        /// <param name="parent">The parent core object to create the new instance below</param>
        /// <param name="createParams">Additional parameters to use for the instance creation</param>
        /// <returns>The instance of the type 'Siemens.Simatic.Lang.Model.Blocks.CompileUnitComment'</returns>
        public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent, ICreateParams createParams)
        {
            return GeneratedCodeHelper.CreateInstance(context, TypeId, parent, createParams);
        }

        /// <summary>
        /// Creates 'count' instances of the type 'Siemens.Simatic.Lang.Model.Blocks.CompileUnitComment'
        /// </summary>
        /// <param name="context">The context to create the instances within</param>
        /// <param name="parent">The parent core object to create the new instances below</param>
        /// <param name="count">How many instances to create</param>
        /// <returns>The collection of 'count' instances of type 'Siemens.Simatic.Lang.Model.Blocks.CompileUnitComment'</returns>
        public static ICoreObjectCollection CreateInstances(ICoreContext context, ICoreObject parent, int count)
        {
            return GeneratedCodeHelper.CreateInstances(context, TypeId, parent, count, null);
        }

        /// <summary>
        /// Creates 'count' instances of the type 'Siemens.Simatic.Lang.Model.Blocks.CompileUnitComment'
        /// </summary>
        /// <param name="context">The context to create the instances within</param>
        /// <param name="parent">The parent core object to create the new instances below</param>
        /// <param name="count">How many instances to create</param>
        /// <param name="createParams">Additional parameters to use for the instance creation</param>
        /// <returns>The collection of 'count' instances of type 'Siemens.Simatic.Lang.Model.Blocks.CompileUnitComment'</returns>
        public static ICoreObjectCollection CreateInstances(ICoreContext context, ICoreObject parent, int count, ICreateParams createParams)
        {
            return GeneratedCodeHelper.CreateInstances(context, TypeId, parent, count, createParams);
        }

        #endregion

        #region String definitions of all relations of 'Siemens.Welrator.Lang.Model.Blocks.CompileUnitComment'
        
        /// <summary>
        /// The 'RelationId' of the relation 'Children'
        /// </summary>
        public static readonly RelationId Children = GeneratedCodeHelper.CreateRelationId(73729);
        
        /// <summary>
        /// The 'RelationId' of the relation 'Comment'
        /// </summary>
        [System.ObsoleteAttribute("The relation is marked as \'obsolete\' in the meta model and is about to be removed later on, " +
            "its use should be avoided")]
        public static readonly RelationId Comment = GeneratedCodeHelper.CreateRelationId(73743);
        
        /// <summary>
        /// The 'RelationId' of the relation 'CoreObject2IdentContainer'
        /// </summary>
        public static readonly RelationId CoreObject2IdentContainer = GeneratedCodeHelper.CreateRelationId(2236930);
        
        /// <summary>
        /// The 'RelationId' of the relation 'DerivesTo'
        /// </summary>
        public static readonly RelationId DerivesTo = GeneratedCodeHelper.CreateRelationId(73739);
        
        /// <summary>
        /// The 'RelationId' of the relation 'Environment'
        /// </summary>
        public static readonly RelationId Environment = GeneratedCodeHelper.CreateRelationId(73740);
        
        /// <summary>
        /// The 'RelationId' of the relation 'InverseConsumer'
        /// </summary>
        public static readonly RelationId InverseConsumer = GeneratedCodeHelper.CreateRelationId(151589);
        
        /// <summary>
        /// The 'RelationId' of the relation 'InverseEntry'
        /// </summary>
        public static readonly RelationId InverseEntry = GeneratedCodeHelper.CreateRelationId(172546);
        
        /// <summary>
        /// The 'RelationId' of the relation 'InverseInterfaceItems'
        /// </summary>
        public static readonly RelationId InverseInterfaceItems = GeneratedCodeHelper.CreateRelationId(233998);
        
        /// <summary>
        /// The 'RelationId' of the relation 'InverseProvider'
        /// </summary>
        public static readonly RelationId InverseProvider = GeneratedCodeHelper.CreateRelationId(151587);
        
        /// <summary>
        /// The 'RelationId' of the relation 'InverseReferences'
        /// </summary>
        public static readonly RelationId InverseReferences = GeneratedCodeHelper.CreateRelationId(73771);
        
        /// <summary>
        /// The 'RelationId' of the relation 'InverseResourceAllocatorObjects'
        /// </summary>
        public static readonly RelationId InverseResourceAllocatorObjects = GeneratedCodeHelper.CreateRelationId(73783);
        
        /// <summary>
        /// The 'RelationId' of the relation 'InvisiblePartInverse'
        /// </summary>
        public static readonly RelationId InvisiblePartInverse = GeneratedCodeHelper.CreateRelationId(73779);
        
        /// <summary>
        /// The 'RelationId' of the relation 'IsDerivedFrom'
        /// </summary>
        public static readonly RelationId IsDerivedFrom = GeneratedCodeHelper.CreateRelationId(73738);
        
        /// <summary>
        /// The 'RelationId' of the relation 'IsInstanceOf'
        /// </summary>
        public static readonly RelationId IsInstanceOf = GeneratedCodeHelper.CreateRelationId(73736);
        
        /// <summary>
        /// The 'RelationId' of the relation 'IsTypeOf'
        /// </summary>
        public static readonly RelationId IsTypeOf = GeneratedCodeHelper.CreateRelationId(73737);
        
        /// <summary>
        /// The 'RelationId' of the relation 'Parent'
        /// </summary>
        public static readonly RelationId Parent = GeneratedCodeHelper.CreateRelationId(73730);
        
        /// <summary>
        /// The 'RelationId' of the relation 'PartInverse'
        /// </summary>
        public static readonly RelationId PartInverse = GeneratedCodeHelper.CreateRelationId(73775);
        
        /// <summary>
        /// The 'RelationId' of the relation 'RelatedPackage'
        /// </summary>
        public static readonly RelationId RelatedPackage = GeneratedCodeHelper.CreateRelationId(270340);
        
        /// <summary>
        /// The 'RelationId' of the relation 'ScopedLinkMaintainer'
        /// </summary>
        public static readonly RelationId ScopedLinkMaintainer = GeneratedCodeHelper.CreateRelationId(151598);
        
        /// <summary>
        /// The 'RelationId' of the relation 'SourceDocument'
        /// </summary>
        public static readonly RelationId SourceDocument = GeneratedCodeHelper.CreateRelationId(2240004);
        
        /// <summary>
        /// The 'RelationId' of the relation 'TRefParent'
        /// </summary>
        public static readonly RelationId TRefParent = GeneratedCodeHelper.CreateRelationId(73746);
        
        /// <summary>
        /// The 'RelationId' of the relation 'Target'
        /// </summary>
        public static readonly RelationId Target = GeneratedCodeHelper.CreateRelationId(73731);
        
        /// <summary>
        /// The 'RelationId' of the relation 'TextualReferences'
        /// </summary>
        public static readonly RelationId TextualReferences = GeneratedCodeHelper.CreateRelationId(73745);
        
        /// <summary>
        /// The 'RelationId' of the relation 'UDTInstSupervisionContainer'
        /// </summary>
        public static readonly RelationId UDTInstSupervisionContainer = GeneratedCodeHelper.CreateRelationId(4464667);
        
        /// <summary>
        /// The 'RelationId' of the relation 'VisiblePartInverse'
        /// </summary>
        public static readonly RelationId VisiblePartInverse = GeneratedCodeHelper.CreateRelationId(73777);
        
        /// <summary>
        /// The 'RelationId' of the relation 'InverseCompileUnitComments'
        /// </summary>
        public static readonly RelationId InverseCompileUnitComments = GeneratedCodeHelper.CreateRelationId(2236521);
        
        #endregion
        #region Full name of 'Siemens.Welrator.Lang.Model.Blocks.CompileUnitComment'
        
        /// <summary>
        /// The full name of the class
        /// </summary>
        public static readonly string FullName = "Siemens.Simatic.Lang.Model.Blocks.CompileUnitComment";
        #endregion
        #region InRelations

        /// <summary>
        /// Class holding all 'InRelations' of the class 'CompileUnitComment'
        /// </summary>
        public static class InRelations
        {
            /// <summary>
            /// The 'InRelation' 'RelatedObject'
            /// </summary>
            public static readonly RelationId RelatedObject = GeneratedCodeHelper.CreateRelationId(270339);
            
            /// <summary>
            /// The 'InRelation' 'InterfaceItems'
            /// </summary>
            public static readonly RelationId InterfaceItems = GeneratedCodeHelper.CreateRelationId(233997);
            
            /// <summary>
            /// The 'InRelation' 'Consumer'
            /// </summary>
            public static readonly RelationId Consumer = GeneratedCodeHelper.CreateRelationId(151588);
            
            /// <summary>
            /// The 'InRelation' 'InverseScopedLinkMaintainer'
            /// </summary>
            public static readonly RelationId InverseScopedLinkMaintainer = GeneratedCodeHelper.CreateRelationId(151597);
            
            /// <summary>
            /// The 'InRelation' 'Provider'
            /// </summary>
            public static readonly RelationId Provider = GeneratedCodeHelper.CreateRelationId(151586);
            
            /// <summary>
            /// The 'InRelation' 'Entry'
            /// </summary>
            public static readonly RelationId Entry = GeneratedCodeHelper.CreateRelationId(172545);
            
            /// <summary>
            /// The 'InRelation' 'InvisibleParts'
            /// </summary>
            public static readonly RelationId InvisibleParts = GeneratedCodeHelper.CreateRelationId(73778);
            
            /// <summary>
            /// The 'InRelation' 'Parts'
            /// </summary>
            public static readonly RelationId Parts = GeneratedCodeHelper.CreateRelationId(73774);
            
            /// <summary>
            /// The 'InRelation' 'VisibleParts'
            /// </summary>
            public static readonly RelationId VisibleParts = GeneratedCodeHelper.CreateRelationId(73776);
            
            /// <summary>
            /// The 'InRelation' 'Children'
            /// </summary>
            public static readonly RelationId Children = GeneratedCodeHelper.CreateRelationId(73729);
            
            /// <summary>
            /// The 'InRelation' 'DerivesTo'
            /// </summary>
            public static readonly RelationId DerivesTo = GeneratedCodeHelper.CreateRelationId(73739);
            
            /// <summary>
            /// The 'InRelation' 'IsDerivedFrom'
            /// </summary>
            public static readonly RelationId IsDerivedFrom = GeneratedCodeHelper.CreateRelationId(73738);
            
            /// <summary>
            /// The 'InRelation' 'IsInstanceOf'
            /// </summary>
            public static readonly RelationId IsInstanceOf = GeneratedCodeHelper.CreateRelationId(73736);
            
            /// <summary>
            /// The 'InRelation' 'IsTypeOf'
            /// </summary>
            public static readonly RelationId IsTypeOf = GeneratedCodeHelper.CreateRelationId(73737);
            
            /// <summary>
            /// The 'InRelation' 'Parent'
            /// </summary>
            public static readonly RelationId Parent = GeneratedCodeHelper.CreateRelationId(73730);
            
            /// <summary>
            /// The 'InRelation' 'TRefParent'
            /// </summary>
            public static readonly RelationId TRefParent = GeneratedCodeHelper.CreateRelationId(73746);
            
            /// <summary>
            /// The 'InRelation' 'TextualReferences'
            /// </summary>
            public static readonly RelationId TextualReferences = GeneratedCodeHelper.CreateRelationId(73745);
            
            /// <summary>
            /// The 'InRelation' 'InverseTarget'
            /// </summary>
            public static readonly RelationId InverseTarget = GeneratedCodeHelper.CreateRelationId(73756);
            
            /// <summary>
            /// The 'InRelation' 'InverseComment'
            /// </summary>
            public static readonly RelationId InverseComment = GeneratedCodeHelper.CreateRelationId(73744);
            
            /// <summary>
            /// The 'InRelation' 'References'
            /// </summary>
            public static readonly RelationId References = GeneratedCodeHelper.CreateRelationId(73770);
            
            /// <summary>
            /// The 'InRelation' 'ResourceAllocatorObjects'
            /// </summary>
            public static readonly RelationId ResourceAllocatorObjects = GeneratedCodeHelper.CreateRelationId(73782);
            
            /// <summary>
            /// The 'InRelation' 'CompileUnitComments'
            /// </summary>
            public static readonly RelationId CompileUnitComments = GeneratedCodeHelper.CreateRelationId(2236522);
            
            /// <summary>
            /// The 'InRelation' 'DocumentHandleDataToCoreObject'
            /// </summary>
            public static readonly RelationId DocumentHandleDataToCoreObject = GeneratedCodeHelper.CreateRelationId(2240003);
            
            /// <summary>
            /// The 'InRelation' 'IdentContainerInverse'
            /// </summary>
            public static readonly RelationId IdentContainerInverse = GeneratedCodeHelper.CreateRelationId(2236929);
            
            /// <summary>
            /// The 'InRelation' 'ParentObject'
            /// </summary>
            public static readonly RelationId ParentObject = GeneratedCodeHelper.CreateRelationId(4464666);
        }
        #endregion
    }
}
