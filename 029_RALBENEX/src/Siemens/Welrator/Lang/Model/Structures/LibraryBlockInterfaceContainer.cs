namespace Siemens.Welrator.Lang.Model.Structures {
    using System;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public static class LibraryBlockInterfaceContainer {
        
        /// <summary>Creates a new instance of type LibraryBlockInterfaceContainer.</summary>
        /// <param name="context">The context in which the new object should be created.</param>
        public static Siemens.Automation.ObjectFrame.ICoreObject CreateInstance(Siemens.Automation.ObjectFrame.ICoreContext context) {
            return GeneratedCodeHelper.CreateInstance(context, TypeId);
        }
        
        /// <summary>Creates a new instance of type LibraryBlockInterfaceContainer.</summary>
        /// <param name="context">The context in which the new object should be created.</param>
        /// <param name="parent">The parent object to use for the new instance.</param>
        public static Siemens.Automation.ObjectFrame.ICoreObject CreateInstance(Siemens.Automation.ObjectFrame.ICoreContext context, Siemens.Automation.ObjectFrame.ICoreObject parent) {
            return GeneratedCodeHelper.CreateInstance(context, TypeId, parent);
        }
        
        /// <summary>Creates a new instance of type LibraryBlockInterfaceContainer.</summary>
        /// <param name="context">The context in which the new object should be created.</param>
        /// <param name="parent">The parent object to use for the new instance.</param>
        /// <param name="createParams">Parameters passed when creating new object instances.</param>
        public static Siemens.Automation.ObjectFrame.ICoreObject CreateInstance(Siemens.Automation.ObjectFrame.ICoreContext context, Siemens.Automation.ObjectFrame.ICoreObject parent, Siemens.Automation.ObjectFrame.ICreateParams createParams) {
            return GeneratedCodeHelper.CreateInstance(context, TypeId, parent, createParams);
        }
        
        /// <summary>Creates multiple new instances of type LibraryBlockInterfaceContainer.</summary>
        /// <param name="context">The context in which the new objects should be created.</param>
        /// <param name="parent">The parent object to use for the new instances.</param>
        /// <param name="count">The count of how many instances should be created.</param>
        public static Siemens.Automation.ObjectFrame.ICoreObjectCollection CreateInstances(Siemens.Automation.ObjectFrame.ICoreContext context, Siemens.Automation.ObjectFrame.ICoreObject parent, int count) {
            return GeneratedCodeHelper.CreateInstances(context, TypeId, parent, count);
        }
        
        /// <summary>Creates multiple new instances of type LibraryBlockInterfaceContainer.</summary>
        /// <param name="context">The context in which the new objects should be created.</param>
        /// <param name="parent">The parent object to use for the new instances.</param>
        /// <param name="count">The count of how many instances should be created.</param>
        /// <param name="createParams">Parameters passed when creating new object instances.</param>
        public static Siemens.Automation.ObjectFrame.ICoreObjectCollection CreateInstances(Siemens.Automation.ObjectFrame.ICoreContext context, Siemens.Automation.ObjectFrame.ICoreObject parent, int count, Siemens.Automation.ObjectFrame.ICreateParams createParams) {
            return GeneratedCodeHelper.CreateInstances(context, TypeId, parent, count, createParams);
        }
        
        /// <summary>TypeId of this type</summary>
        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(2233865);
        
        /// <summary>Defines the relation Parent</summary>
        public static readonly RelationId Parent = GeneratedCodeHelper.CreateRelationId(2237957);
        
        /// <summary>Defines the relation SourceDocument</summary>
        public static readonly RelationId SourceDocument = GeneratedCodeHelper.CreateRelationId(2240004);
        
        /// <summary>Defines the relation CoreObject2IdentContainer</summary>
        public static readonly RelationId CoreObject2IdentContainer = GeneratedCodeHelper.CreateRelationId(2236930);
        
        /// <summary>Defines the relation InterfaceParts</summary>
        public static readonly RelationId InterfaceParts = GeneratedCodeHelper.CreateRelationId(2237960);
        
        /// <summary>Defines the relation RelatedPackage</summary>
        public static readonly RelationId RelatedPackage = GeneratedCodeHelper.CreateRelationId(270340);
        
        /// <summary>Defines the relation IsDerivedFrom</summary>
        public static readonly RelationId IsDerivedFrom = GeneratedCodeHelper.CreateRelationId(73738);
        
        /// <summary>Defines the relation IsInstanceOf</summary>
        public static readonly RelationId IsInstanceOf = GeneratedCodeHelper.CreateRelationId(73736);
        
        /// <summary>Defines the relation IsTypeOf</summary>
        public static readonly RelationId IsTypeOf = GeneratedCodeHelper.CreateRelationId(73737);
        
        /// <summary>Defines the relation DerivesTo</summary>
        public static readonly RelationId DerivesTo = GeneratedCodeHelper.CreateRelationId(73739);
        
        /// <summary>Defines the relation Environment</summary>
        public static readonly RelationId Environment = GeneratedCodeHelper.CreateRelationId(73740);
        
        /// <summary>Defines the relation Children</summary>
        public static readonly RelationId Children = GeneratedCodeHelper.CreateRelationId(73729);
        
        /// <summary>Defines the relation Comment</summary>
        [Obsolete("The relation is marked as \'obsolete\' in the meta model and is about to be removed later on, i" +
            "ts use should be avoided")]
        public static readonly RelationId Comment = GeneratedCodeHelper.CreateRelationId(73743);
        
        /// <summary>Defines the relation TRefParent</summary>
        public static readonly RelationId TRefParent = GeneratedCodeHelper.CreateRelationId(73746);
        
        /// <summary>Defines the relation TextualReferences</summary>
        public static readonly RelationId TextualReferences = GeneratedCodeHelper.CreateRelationId(73745);
        
        /// <summary>Defines the relation Target</summary>
        public static readonly RelationId Target = GeneratedCodeHelper.CreateRelationId(73731);
        
        /// <summary>Defines the relation InverseReferences</summary>
        public static readonly RelationId InverseReferences = GeneratedCodeHelper.CreateRelationId(73771);
        
        /// <summary>Defines the relation InverseConsumer</summary>
        public static readonly RelationId InverseConsumer = GeneratedCodeHelper.CreateRelationId(151589);
        
        /// <summary>Defines the relation ScopedLinkMaintainer</summary>
        public static readonly RelationId ScopedLinkMaintainer = GeneratedCodeHelper.CreateRelationId(151598);
        
        /// <summary>Defines the relation InverseProvider</summary>
        public static readonly RelationId InverseProvider = GeneratedCodeHelper.CreateRelationId(151587);
        
        /// <summary>Defines the relation InverseEntry</summary>
        public static readonly RelationId InverseEntry = GeneratedCodeHelper.CreateRelationId(172546);
        
        /// <summary>Defines the relation PartInverse</summary>
        public static readonly RelationId PartInverse = GeneratedCodeHelper.CreateRelationId(73775);
        
        /// <summary>Defines the relation VisiblePartInverse</summary>
        public static readonly RelationId VisiblePartInverse = GeneratedCodeHelper.CreateRelationId(73777);
        
        /// <summary>Defines the relation InvisiblePartInverse</summary>
        public static readonly RelationId InvisiblePartInverse = GeneratedCodeHelper.CreateRelationId(73779);
        
        /// <summary>Defines the relation UDTInstSupervisionContainer</summary>
        public static readonly RelationId UDTInstSupervisionContainer = GeneratedCodeHelper.CreateRelationId(4464667);
        
        /// <summary>Defines the relation InverseInterfaceItems</summary>
        public static readonly RelationId InverseInterfaceItems = GeneratedCodeHelper.CreateRelationId(233998);
        
        /// <summary>Defines the relation InverseResourceAllocatorObjects</summary>
        public static readonly RelationId InverseResourceAllocatorObjects = GeneratedCodeHelper.CreateRelationId(73783);
        
        /// <summary>Full name of this type</summary>
        public static readonly string FullName = "Siemens.Simatic.Lang.Model.Structures.LibraryBlockInterfaceContainer";
        
        public static class InRelations {
            
            /// <summary>Defines the relation Consumer</summary>
            public static readonly RelationId Consumer = GeneratedCodeHelper.CreateRelationId(151588);
            
            /// <summary>Defines the relation Provider</summary>
            public static readonly RelationId Provider = GeneratedCodeHelper.CreateRelationId(151586);
            
            /// <summary>Defines the relation Entry</summary>
            public static readonly RelationId Entry = GeneratedCodeHelper.CreateRelationId(172545);
            
            /// <summary>Defines the relation VisibleParts</summary>
            public static readonly RelationId VisibleParts = GeneratedCodeHelper.CreateRelationId(73776);
            
            /// <summary>Defines the relation InvisibleParts</summary>
            public static readonly RelationId InvisibleParts = GeneratedCodeHelper.CreateRelationId(73778);
            
            /// <summary>Defines the relation IsDerivedFrom</summary>
            public static readonly RelationId IsDerivedFrom = GeneratedCodeHelper.CreateRelationId(73738);
            
            /// <summary>Defines the relation IsInstanceOf</summary>
            public static readonly RelationId IsInstanceOf = GeneratedCodeHelper.CreateRelationId(73736);
            
            /// <summary>Defines the relation IsTypeOf</summary>
            public static readonly RelationId IsTypeOf = GeneratedCodeHelper.CreateRelationId(73737);
            
            /// <summary>Defines the relation DerivesTo</summary>
            public static readonly RelationId DerivesTo = GeneratedCodeHelper.CreateRelationId(73739);
            
            /// <summary>Defines the relation Children</summary>
            public static readonly RelationId Children = GeneratedCodeHelper.CreateRelationId(73729);
            
            /// <summary>Defines the relation BlockInterfaceContainer</summary>
            public static readonly RelationId BlockInterfaceContainer = GeneratedCodeHelper.CreateRelationId(2237958);
            
            /// <summary>Defines the relation Parent</summary>
            public static readonly RelationId Parent = GeneratedCodeHelper.CreateRelationId(2237959);
            
            /// <summary>Defines the relation TRefParent</summary>
            public static readonly RelationId TRefParent = GeneratedCodeHelper.CreateRelationId(73746);
            
            /// <summary>Defines the relation TextualReferences</summary>
            public static readonly RelationId TextualReferences = GeneratedCodeHelper.CreateRelationId(73745);
            
            /// <summary>Defines the relation InverseTarget</summary>
            public static readonly RelationId InverseTarget = GeneratedCodeHelper.CreateRelationId(73756);
            
            /// <summary>Defines the relation InverseComment</summary>
            public static readonly RelationId InverseComment = GeneratedCodeHelper.CreateRelationId(73744);
            
            /// <summary>Defines the relation References</summary>
            public static readonly RelationId References = GeneratedCodeHelper.CreateRelationId(73770);
            
            /// <summary>Defines the relation Parts</summary>
            public static readonly RelationId Parts = GeneratedCodeHelper.CreateRelationId(73774);
            
            /// <summary>Defines the relation InterfaceItems</summary>
            public static readonly RelationId InterfaceItems = GeneratedCodeHelper.CreateRelationId(233997);
            
            /// <summary>Defines the relation ResourceAllocatorObjects</summary>
            public static readonly RelationId ResourceAllocatorObjects = GeneratedCodeHelper.CreateRelationId(73782);
            
            /// <summary>Defines the relation DocumentHandleDataToCoreObject</summary>
            public static readonly RelationId DocumentHandleDataToCoreObject = GeneratedCodeHelper.CreateRelationId(2240003);
            
            /// <summary>Defines the relation RelatedObject</summary>
            public static readonly RelationId RelatedObject = GeneratedCodeHelper.CreateRelationId(270339);
            
            /// <summary>Defines the relation IdentContainerInverse</summary>
            public static readonly RelationId IdentContainerInverse = GeneratedCodeHelper.CreateRelationId(2236929);
            
            /// <summary>Defines the relation ParentObject</summary>
            public static readonly RelationId ParentObject = GeneratedCodeHelper.CreateRelationId(4464666);
            
            /// <summary>Defines the relation InverseScopedLinkMaintainer</summary>
            public static readonly RelationId InverseScopedLinkMaintainer = GeneratedCodeHelper.CreateRelationId(151597);
        }
    }
}
