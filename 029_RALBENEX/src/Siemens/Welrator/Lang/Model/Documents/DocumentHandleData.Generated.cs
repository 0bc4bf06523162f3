namespace Siemens.Welrator.Lang.Model.Documents {
    #region Using Directives
    using System;
    using System.CodeDom.Compiler;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;
    using Siemens.Welrator.Lang.Model.Documents;
    #endregion
    
    
    #region Type Class
    /// <summary>
    /// Type class for the object type 'DocumentHandleData' (2235905).
    /// </summary>
    [GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public sealed class DocumentHandleData {
        #region Public Fields
        
        /// <summary>
        /// TypeId of this type, 'DocumentHandleData' (2235905).
        /// </summary>
        public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(2235905);
        
        /// <summary>
        /// Full name of this type.
        /// </summary>
        public static readonly string FullName = "Siemens.Simatic.Lang.Model.Documents.DocumentHandleData";
        #endregion
        
        #region Relations
        
        /// <summary>
        /// AggregatingFolder (139280), SubObject:Folder:0..1:AggregatedElements:0..n:CoreObject:frozen
        /// </summary>
        public static readonly RelationId AggregatingFolder = GeneratedCodeHelper.CreateRelationId(139280);
        
        public static class InRelations {
            
            public static readonly RelationId RelatedObject = GeneratedCodeHelper.CreateRelationId(270339);
            
            public static readonly RelationId InterfaceItems = GeneratedCodeHelper.CreateRelationId(233997);
            
            public static readonly RelationId AggregatedElements = GeneratedCodeHelper.CreateRelationId(139283);
            
            public static readonly RelationId Consumer = GeneratedCodeHelper.CreateRelationId(151588);
            
            public static readonly RelationId InverseScopedLinkMaintainer = GeneratedCodeHelper.CreateRelationId(151597);
            
            public static readonly RelationId Provider = GeneratedCodeHelper.CreateRelationId(151586);
            
            public static readonly RelationId Entry = GeneratedCodeHelper.CreateRelationId(172545);
            
            public static readonly RelationId InvisibleParts = GeneratedCodeHelper.CreateRelationId(73778);
            
            public static readonly RelationId Parts = GeneratedCodeHelper.CreateRelationId(73774);
            
            public static readonly RelationId VisibleParts = GeneratedCodeHelper.CreateRelationId(73776);
            
            public static readonly RelationId Children = GeneratedCodeHelper.CreateRelationId(73729);
            
            public static readonly RelationId DerivesTo = GeneratedCodeHelper.CreateRelationId(73739);
            
            public static readonly RelationId IsDerivedFrom = GeneratedCodeHelper.CreateRelationId(73738);
            
            public static readonly RelationId IsInstanceOf = GeneratedCodeHelper.CreateRelationId(73736);
            
            public static readonly RelationId IsTypeOf = GeneratedCodeHelper.CreateRelationId(73737);
            
            public static readonly RelationId Parent = GeneratedCodeHelper.CreateRelationId(73730);
            
            public static readonly RelationId SourceDocument = GeneratedCodeHelper.CreateRelationId(2240004);
            
            public static readonly RelationId TRefParent = GeneratedCodeHelper.CreateRelationId(73746);
            
            public static readonly RelationId TextualReferences = GeneratedCodeHelper.CreateRelationId(73745);
            
            public static readonly RelationId InverseTarget = GeneratedCodeHelper.CreateRelationId(73756);
            
            public static readonly RelationId InverseComment = GeneratedCodeHelper.CreateRelationId(73744);
            
            public static readonly RelationId References = GeneratedCodeHelper.CreateRelationId(73770);
            
            public static readonly RelationId ResourceAllocatorObjects = GeneratedCodeHelper.CreateRelationId(73782);
            
            public static readonly RelationId DocumentHandleDataToCoreObject = GeneratedCodeHelper.CreateRelationId(2240003);
            
            public static readonly RelationId IdentContainerInverse = GeneratedCodeHelper.CreateRelationId(2236929);
            
            public static readonly RelationId ParentObject = GeneratedCodeHelper.CreateRelationId(4464666);
        }
        
        /// <summary>
        /// Children (73729), SuperObject:CoreObject:0..n:Parent:0..1
        /// Children of the object. [frozen]
        /// </summary>
        public static readonly RelationId Children = GeneratedCodeHelper.CreateRelationId(73729);
        
        /// <summary>
        /// Comment (73743), SuperObject:Comment:0..n:InverseComment:0..1
        /// Object-specific comment or note to be stored with the object in the
        ///                 persistent storage. [frozen]
        /// </summary>
        [Obsolete("The relation is marked as \'obsolete\' in the meta model and " +
            "is about to be removed later on, its use should be avoided")]
        public static readonly RelationId Comment = GeneratedCodeHelper.CreateRelationId(73743);
        
        /// <summary>
        /// CoreObject2IdentContainer (2236930), SuperObject:IdentContainer:0..1:CoreObject:0..1
        /// Ident-container of the object. [frozen]
        /// </summary>
        public static readonly RelationId CoreObject2IdentContainer = GeneratedCodeHelper.CreateRelationId(2236930);
        
        /// <summary>
        /// DerivesTo (73739), Source:CoreObject:1:Derivation:0..n
        /// </summary>
        public static readonly RelationId DerivesTo = GeneratedCodeHelper.CreateRelationId(73739);
        
        /// <summary>
        /// Environment (73740), Source:CoreObject:0..n:Environment:0..1
        /// </summary>
        public static readonly RelationId Environment = GeneratedCodeHelper.CreateRelationId(73740);
        
        /// <summary>
        /// InverseConsumer (151589), SubObject:ScopedLinkMaintainer:Consumer:CoreObject:frozen
        /// </summary>
        public static readonly RelationId InverseConsumer = GeneratedCodeHelper.CreateRelationId(151589);
        
        /// <summary>
        /// InverseEntry (172546), SubObject:Container:Entry:IECTypeObject:frozen
        /// </summary>
        public static readonly RelationId InverseEntry = GeneratedCodeHelper.CreateRelationId(172546);
        
        /// <summary>
        /// InverseInterfaceItems (233998), SubObject:Interface:InterfaceItems:CoreObject:frozen
        /// </summary>
        public static readonly RelationId InverseInterfaceItems = GeneratedCodeHelper.CreateRelationId(233998);
        
        /// <summary>
        /// InverseProvider (151587), SubObject:ScopedLinkMaintainer:Provider:CoreObject:frozen
        /// </summary>
        public static readonly RelationId InverseProvider = GeneratedCodeHelper.CreateRelationId(151587);
        
        /// <summary>
        /// InverseReferences (73771), SubObject:TRefHolder:References:TRef:frozen
        /// </summary>
        public static readonly RelationId InverseReferences = GeneratedCodeHelper.CreateRelationId(73771);
        
        /// <summary>
        /// InverseResourceAllocatorObjects (73783), SubObject:ResourceAllocator:ResourceAllocatorObjects:CoreObject:frozen
        /// </summary>
        public static readonly RelationId InverseResourceAllocatorObjects = GeneratedCodeHelper.CreateRelationId(73783);
        
        /// <summary>
        /// InvisiblePartInverse (73779), SubObject:TRefHolder:InvisibleParts:TRef:frozen
        /// </summary>
        public static readonly RelationId InvisiblePartInverse = GeneratedCodeHelper.CreateRelationId(73779);
        
        /// <summary>
        /// IsDerivedFrom (73738), SuperObject:Derivation:0..n:DerivesTo:1
        /// </summary>
        public static readonly RelationId IsDerivedFrom = GeneratedCodeHelper.CreateRelationId(73738);
        
        /// <summary>
        /// IsInstanceOf (73736), SuperObject:CoreObject:0..n:IsTypeOf:0..1
        /// </summary>
        public static readonly RelationId IsInstanceOf = GeneratedCodeHelper.CreateRelationId(73736);
        
        /// <summary>
        /// IsTypeOf (73737), SubObject:CoreObject:0..1:IsInstanceOf:0..n
        /// </summary>
        public static readonly RelationId IsTypeOf = GeneratedCodeHelper.CreateRelationId(73737);
        
        /// <summary>
        /// Parent (73730), SubObject:CoreObject:0..1:Children:0..n
        /// </summary>
        public static readonly RelationId Parent = GeneratedCodeHelper.CreateRelationId(73730);
        
        /// <summary>
        /// PartInverse (73775), SubObject:TRefHolder:Parts:TRef:frozen
        /// </summary>
        public static readonly RelationId PartInverse = GeneratedCodeHelper.CreateRelationId(73775);
        
        /// <summary>
        /// RelatedPackage (270340), SuperObject:DocumentPackageStructureObject:0..n:RelatedObject:0..1
        /// The document package structure object this object is related with.
        /// </summary>
        public static readonly RelationId RelatedPackage = GeneratedCodeHelper.CreateRelationId(270340);
        
        /// <summary>
        /// ScopedLinkMaintainer (151598), SuperObject:ScopedLinkMaintainer:0..n:InverseScopedLinkMaintainer:0..1
        /// <para>Documentation:</para>
        /// Remove the source as well on deleting the target.
        /// <para />
        /// </summary>
        public static readonly RelationId ScopedLinkMaintainer = GeneratedCodeHelper.CreateRelationId(151598);
        
        /// <summary>
        /// SourceDocument (2240004), SuperObject:Document:0..1:DocumentHandleDataToCoreObject:0..n:frozen
        /// </summary>
        public static readonly RelationId SourceDocument = GeneratedCodeHelper.CreateRelationId(2240004);
        
        /// <summary>
        /// TRefParent (73746), SubObject:CoreObject:0..n:TRefs:0..1:frozen
        /// </summary>
        public static readonly RelationId TRefParent = GeneratedCodeHelper.CreateRelationId(73746);
        
        /// <summary>
        /// Target (73731), SubObject:CoreObject:0..n:TextualReferences:0..1:frozen
        /// </summary>
        public static readonly RelationId Target = GeneratedCodeHelper.CreateRelationId(73731);
        
        /// <summary>
        /// TextualReferences (73745), SubObject:TRefHolder:0..n:TRef:0..1
        /// </summary>
        public static readonly RelationId TextualReferences = GeneratedCodeHelper.CreateRelationId(73745);
        
        /// <summary>
        /// UDTInstSupervisionContainer (4464667), SuperObject:UDTInstance:0..n:UDTInstSupervisionContainer:0..1:frozen
        /// </summary>
        public static readonly RelationId UDTInstSupervisionContainer = GeneratedCodeHelper.CreateRelationId(4464667);
        
        /// <summary>
        /// VisiblePartInverse (73777), SubObject:TRefHolder:VisibleParts:TRef:frozen
        /// </summary>
        public static readonly RelationId VisiblePartInverse = GeneratedCodeHelper.CreateRelationId(73777);
        
        /// <summary>
        /// DocumentHandleDataToCoreObject (2240003), SubObject:Document:0..n:SourceDocument:0..1
        /// </summary>
        public static readonly RelationId DocumentHandleDataToCoreObject = GeneratedCodeHelper.CreateRelationId(2240003);
        #endregion
        
        #region Public Methods
        
        #region CreateInstance
        /// <summary>
        /// Creates an instance of <see cref="ICoreObject"/> as type DocumentHandleData.
        /// </summary>
        /// <param name="context">CoreContext this instance should be created in.</param>
        /// <returns>An instance of <see cref="ICoreObject"/>.</returns>
        public static ICoreObject CreateInstance(ICoreContext context) {
            return GeneratedCodeHelper.CreateInstance(context, TypeId);
        }
        
        /// <summary>
        /// Creates an instance of <see cref="ICoreObject"/> as type DocumentHandleData.
        /// </summary>
        /// <param name="context">CoreContext this instance should be created in.</param>
        /// <param name="parent">The parent to mount the instance to.</param>
        /// <returns>An instance of <see cref="ICoreObject"/>.</returns>
        public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent) {
            return GeneratedCodeHelper.CreateInstance(context, TypeId, parent);
        }
        
        /// <summary>
        /// Creates an instance of <see cref="ICoreObject"/> as type DocumentHandleData.
        /// </summary>
        /// <param name="context">CoreContext this instance should be created in.</param>
        /// <param name="parent">The parent to mount the instance to.</param>
        /// <param name="createParams">The optional <see cref="ICreateParams"/> for
        /// the instance. For example you can specify a name for the instance, if
        /// you rather want to retrieve an unique one automatically.</param>
        /// <returns>An instance of <see cref="ICoreObject"/>.</returns>
        public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent, ICreateParams createParams) {
            return GeneratedCodeHelper.CreateInstance(context, TypeId, parent, createParams);
        }
        
        /// <summary>
        /// Creates multiple instances of type DocumentHandleData in one call, which is faster
        ///                 than creating them one by one. Be aware that using this
        ///                 methods causes the for the object type specified created instances to
        ///                 not be childs of this object type
        /// <para> its parent is used for new instances instead).</para>
        /// </summary>
        /// <param name="context">CoreContext this instance should be created in.</param>
        /// <param name="parent">The parent to mount the instance to.</param>
        /// <param name="count">The amount of objects to be created.</param>
        /// <returns>Collection of ICoreObjects.</returns>
        public static ICoreObjectCollection CreateInstances(ICoreContext context, ICoreObject parent, int count) {
            return GeneratedCodeHelper.CreateInstances(context, TypeId, parent, count);
        }
        
        /// <summary>
        /// Creates multiple instances of type DocumentHandleData in one call, which is faster
        ///                 than creating them one by one. Be aware that using this
        ///                 methods causes the for the object type specified created instances to
        ///                 not be childs of this object type
        /// <para> its parent is used for new instances instead).</para>
        /// </summary>
        /// <param name="context">CoreContext this instance should be created in.</param>
        /// <param name="parent">The parent to mount the instance to.</param>
        /// <param name="count">The amount of objects to be created.</param>
        /// <param name="createParams">The optional <see cref="ICreateParams"/> for
        /// the instance. For example you can specify a name for the instance, if
        /// you rather want to retrieve an unique one automatically.</param>
        /// <returns>Collection of ICoreObjects.</returns>
        public static ICoreObjectCollection CreateInstances(ICoreContext context, ICoreObject parent, int count, ICreateParams createParams) {
            return GeneratedCodeHelper.CreateInstances(context, TypeId, parent, count, createParams);
        }
        #endregion
        #endregion
    }
    #endregion
}
