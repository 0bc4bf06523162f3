namespace Siemens.Welrator.Lang.Model.DataBags
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;
    
    
    #region StandardCodeBlockDataBagData
    /// <summary>
    /// Offers creation support and static access to meta model information for type <see cref="DataBags.StandardCodeBlockDataBagData"/>
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public static class StandardCodeBlockDataBagData
    {
        
        /// <summary>Creates a new <see cref="DataBags.StandardCodeBlockDataBagData"/> instance</summary>
        /// <param name="context">the context to work with</param>
        /// <returns>a new instance</returns>
        public static ICoreObject CreateInstance(ICoreContext context)
        {
            // Calls with only a context go to the shared helper with both the parent and the
            // creation parameters set to null, so the new object starts without a parent. This
            // class checks none of the arguments itself. A null context or any creation failure is
            // handled by the helper, and its exception reaches the caller unchanged. Every
            // overload in this class passes the same TypeId. TypeId is a static readonly field
            // with an initializer, so the type initializer sets it before any of these methods can
            // run, even though it is declared below them. The value 2234373 is what marks the
            // result as a code-block data bag rather than a compile-unit data bag, whose TypeId is
            // 2234371. If that field is changed or copied from the other class, every overload
            // here creates the other kind of object, and the compiler gives no warning.
            return GeneratedCodeHelper.CreateInstance(context, TypeId, null, null);
        }
        
        /// <summary>Creates a new <see cref="DataBags.StandardCodeBlockDataBagData"/> instance</summary>
        /// <param name="context">the context to work with</param>
        /// <param name="parent">the parent object</param>
        /// <returns>a new instance</returns>
        public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent)
        {
            // Passes the given parent and leaves the creation parameters null. This class does not
            // check the parent. A null parent reaches the helper exactly as in the context-only
            // overload, so the two calls end up in the same helper call. The parent link this type
            // uses is its own Parent relation, 2238469. It is not InRelations.Parent, 73730, and
            // not the compile-unit Parent, 2238467. Code that later walks from the data bag to its
            // owner must use the relation that belongs to this class.
            return GeneratedCodeHelper.CreateInstance(context, TypeId, parent, null);
        }
        
        /// <summary>Creates a new <see cref="DataBags.StandardCodeBlockDataBagData"/> instance</summary>
        /// <param name="context">the context to work with</param>
        /// <param name="parent">the parent object</param>
        /// <param name="createParams">additional creation parameters</param>
        /// <returns>a new instance</returns>
        public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent, ICreateParams createParams)
        {
            // This is the most general single-object overload, and the two shorter ones are this
            // call with trailing nulls. Any new default for parent or creation parameters belongs
            // in those shorter overloads, so that all overloads keep sending the same TypeId.
            return GeneratedCodeHelper.CreateInstance(context, TypeId, parent, createParams);
        }
        
        /// <summary>Creates a multiple new <see cref="DataBags.StandardCodeBlockDataBagData"/> instances</summary>
        /// <param name="context">the context to work with</param>
        /// <param name="parent">the parent object</param>
        /// <param name="count">how many objects to create</param>
        /// <returns>the instances created</returns>
        public static ICoreObjectCollection CreateInstances(ICoreContext context, ICoreObject parent, int count)
        {
            // Forwards count unchanged, with null creation parameters. Zero, negative or very
            // large counts are not checked here. What they produce is decided entirely by the
            // helper, including whether an empty collection or an exception comes back.
            return GeneratedCodeHelper.CreateInstances(context, TypeId, parent, count, null);
        }
        
        /// <summary>Creates a multiple new <see cref="DataBags.StandardCodeBlockDataBagData"/> instances</summary>
        /// <param name="context">the context to work with</param>
        /// <param name="parent">the parent object</param>
        /// <param name="count">how many objects to create</param>
        /// <param name="createParams">additional creation parameters</param>
        /// <returns>the instances created</returns>
        public static ICoreObjectCollection CreateInstances(ICoreContext context, ICoreObject parent, int count, ICreateParams createParams)
        {
            // The bulk version of the three-argument CreateInstance. Every object it creates gets
            // the same parent and the same creation parameters. The count is passed to the helper
            // without any range check.
            return GeneratedCodeHelper.CreateInstances(context, TypeId, parent, count, createParams);
        }
        
        /// <summary>Type Key/Id of <see cref="DataBags.StandardCodeBlockDataBagData"/></summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.TypeId TypeId = GeneratedCodeHelper.CreateTypeId(2234373);
        
        /// <summary>Key/Id of <see cref="DataBags.StandardCodeBlockDataBagData.Children"/></summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Children = GeneratedCodeHelper.CreateRelationId(73729);
        
        /// <summary>Key/Id of <see cref="DataBags.StandardCodeBlockDataBagData.Comment"/></summary>
        [global::System.ObsoleteAttribute("The relation is marked as \'obsolete\' in the meta model and is about to be removed later on, its" +
            " use should be avoided")]
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Comment = GeneratedCodeHelper.CreateRelationId(73743);
        
        /// <summary>Key/Id of <see cref="DataBags.StandardCodeBlockDataBagData.CoreObject2IdentContainer"/></summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId CoreObject2IdentContainer = GeneratedCodeHelper.CreateRelationId(2236930);
        
        /// <summary>Key/Id of <see cref="DataBags.StandardCodeBlockDataBagData.DerivesTo"/></summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId DerivesTo = GeneratedCodeHelper.CreateRelationId(73739);
        
        /// <summary>Key/Id of <see cref="DataBags.StandardCodeBlockDataBagData.Environment"/></summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Environment = GeneratedCodeHelper.CreateRelationId(73740);
        
        /// <summary>Key/Id of <see cref="DataBags.StandardCodeBlockDataBagData.InverseConsumer"/></summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseConsumer = GeneratedCodeHelper.CreateRelationId(151589);
        
        /// <summary>Key/Id of <see cref="DataBags.StandardCodeBlockDataBagData.InverseEntry"/></summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseEntry = GeneratedCodeHelper.CreateRelationId(172546);
        
        /// <summary>Key/Id of <see cref="DataBags.StandardCodeBlockDataBagData.InverseInterfaceItems"/></summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseInterfaceItems = GeneratedCodeHelper.CreateRelationId(233998);
        
        /// <summary>Key/Id of <see cref="DataBags.StandardCodeBlockDataBagData.InverseProvider"/></summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseProvider = GeneratedCodeHelper.CreateRelationId(151587);
        
        /// <summary>Key/Id of <see cref="DataBags.StandardCodeBlockDataBagData.InverseReferences"/></summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseReferences = GeneratedCodeHelper.CreateRelationId(73771);
        
        /// <summary>Key/Id of <see cref="DataBags.StandardCodeBlockDataBagData.InverseResourceAllocatorObjects"/></summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseResourceAllocatorObjects = GeneratedCodeHelper.CreateRelationId(73783);
        
        /// <summary>Key/Id of <see cref="DataBags.StandardCodeBlockDataBagData.InvisiblePartInverse"/></summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InvisiblePartInverse = GeneratedCodeHelper.CreateRelationId(73779);
        
        /// <summary>Key/Id of <see cref="DataBags.StandardCodeBlockDataBagData.IsDerivedFrom"/></summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsDerivedFrom = GeneratedCodeHelper.CreateRelationId(73738);
        
        /// <summary>Key/Id of <see cref="DataBags.StandardCodeBlockDataBagData.IsInstanceOf"/></summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsInstanceOf = GeneratedCodeHelper.CreateRelationId(73736);
        
        /// <summary>Key/Id of <see cref="DataBags.StandardCodeBlockDataBagData.IsTypeOf"/></summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsTypeOf = GeneratedCodeHelper.CreateRelationId(73737);
        
        /// <summary>Key/Id of <see cref="DataBags.StandardCodeBlockDataBagData.PartInverse"/></summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId PartInverse = GeneratedCodeHelper.CreateRelationId(73775);
        
        /// <summary>Key/Id of <see cref="DataBags.StandardCodeBlockDataBagData.RelatedPackage"/></summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId RelatedPackage = GeneratedCodeHelper.CreateRelationId(270340);
        
        /// <summary>Key/Id of <see cref="DataBags.StandardCodeBlockDataBagData.ScopedLinkMaintainer"/></summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId ScopedLinkMaintainer = GeneratedCodeHelper.CreateRelationId(151598);
        
        /// <summary>Key/Id of <see cref="DataBags.StandardCodeBlockDataBagData.SourceDocument"/></summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId SourceDocument = GeneratedCodeHelper.CreateRelationId(2240004);
        
        /// <summary>Key/Id of <see cref="DataBags.StandardCodeBlockDataBagData.TRefParent"/></summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TRefParent = GeneratedCodeHelper.CreateRelationId(73746);
        
        /// <summary>Key/Id of <see cref="DataBags.StandardCodeBlockDataBagData.Target"/></summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Target = GeneratedCodeHelper.CreateRelationId(73731);
        
        /// <summary>Key/Id of <see cref="DataBags.StandardCodeBlockDataBagData.TextualReferences"/></summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TextualReferences = GeneratedCodeHelper.CreateRelationId(73745);
        
        /// <summary>Key/Id of <see cref="DataBags.StandardCodeBlockDataBagData.UDTInstSupervisionContainer"/></summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId UDTInstSupervisionContainer = GeneratedCodeHelper.CreateRelationId(4464667);
        
        /// <summary>Key/Id of <see cref="DataBags.StandardCodeBlockDataBagData.VisiblePartInverse"/></summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId VisiblePartInverse = GeneratedCodeHelper.CreateRelationId(73777);
        
        /// <summary>Key/Id of <see cref="DataBags.StandardCodeBlockDataBagData.Parent"/></summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Parent = GeneratedCodeHelper.CreateRelationId(2238469);
        
        /// <summary>Key/Id of <see cref="DataBags.StandardCodeBlockDataBagData.DataBagCoreTexts"/></summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId DataBagCoreTexts = GeneratedCodeHelper.CreateRelationId(2238465);
        
        /// <summary>Fully qualified name of the code element</summary>
        public static readonly string FullName = "Siemens.Welrator.Lang.Model.DataBags.StandardCodeBlockDataBagData";
        
        /// <summary>Information about all existing <see cref="DataBags.StandardCodeBlockDataBagData"/> in-relationships</summary>
        public static class InRelations
        {
            
            /// <summary>Key/Id of <see cref="DataBags.StandardCodeBlockDataBagData.RelatedObject"/></summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId RelatedObject = GeneratedCodeHelper.CreateRelationId(270339);
            
            /// <summary>Key/Id of <see cref="DataBags.StandardCodeBlockDataBagData.InterfaceItems"/></summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InterfaceItems = GeneratedCodeHelper.CreateRelationId(233997);
            
            /// <summary>Key/Id of <see cref="DataBags.StandardCodeBlockDataBagData.Consumer"/></summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Consumer = GeneratedCodeHelper.CreateRelationId(151588);
            
            /// <summary>Key/Id of <see cref="DataBags.StandardCodeBlockDataBagData.InverseScopedLinkMaintainer"/></summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseScopedLinkMaintainer = GeneratedCodeHelper.CreateRelationId(151597);
            
            /// <summary>Key/Id of <see cref="DataBags.StandardCodeBlockDataBagData.Provider"/></summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Provider = GeneratedCodeHelper.CreateRelationId(151586);
            
            /// <summary>Key/Id of <see cref="DataBags.StandardCodeBlockDataBagData.Entry"/></summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Entry = GeneratedCodeHelper.CreateRelationId(172545);
            
            /// <summary>Key/Id of <see cref="DataBags.StandardCodeBlockDataBagData.InvisibleParts"/></summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InvisibleParts = GeneratedCodeHelper.CreateRelationId(73778);
            
            /// <summary>Key/Id of <see cref="DataBags.StandardCodeBlockDataBagData.Parts"/></summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Parts = GeneratedCodeHelper.CreateRelationId(73774);
            
            /// <summary>Key/Id of <see cref="DataBags.StandardCodeBlockDataBagData.VisibleParts"/></summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId VisibleParts = GeneratedCodeHelper.CreateRelationId(73776);
            
            /// <summary>Key/Id of <see cref="DataBags.StandardCodeBlockDataBagData.Children"/></summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Children = GeneratedCodeHelper.CreateRelationId(73729);
            
            /// <summary>Key/Id of <see cref="DataBags.StandardCodeBlockDataBagData.DerivesTo"/></summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId DerivesTo = GeneratedCodeHelper.CreateRelationId(73739);
            
            /// <summary>Key/Id of <see cref="DataBags.StandardCodeBlockDataBagData.IsDerivedFrom"/></summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsDerivedFrom = GeneratedCodeHelper.CreateRelationId(73738);
            
            /// <summary>Key/Id of <see cref="DataBags.StandardCodeBlockDataBagData.IsInstanceOf"/></summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsInstanceOf = GeneratedCodeHelper.CreateRelationId(73736);
            
            /// <summary>Key/Id of <see cref="DataBags.StandardCodeBlockDataBagData.IsTypeOf"/></summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsTypeOf = GeneratedCodeHelper.CreateRelationId(73737);
            
            /// <summary>Key/Id of <see cref="DataBags.StandardCodeBlockDataBagData.Parent"/></summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Parent = GeneratedCodeHelper.CreateRelationId(73730);
            
            /// <summary>Key/Id of <see cref="DataBags.StandardCodeBlockDataBagData.TRefParent"/></summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TRefParent = GeneratedCodeHelper.CreateRelationId(73746);
            
            /// <summary>Key/Id of <see cref="DataBags.StandardCodeBlockDataBagData.TextualReferences"/></summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TextualReferences = GeneratedCodeHelper.CreateRelationId(73745);
            
            /// <summary>Key/Id of <see cref="DataBags.StandardCodeBlockDataBagData.InverseTarget"/></summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseTarget = GeneratedCodeHelper.CreateRelationId(73756);
            
            /// <summary>Key/Id of <see cref="DataBags.StandardCodeBlockDataBagData.CoreText2ExtensionDataBagBaseData"/></summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId CoreText2ExtensionDataBagBaseData = GeneratedCodeHelper.CreateRelationId(2238466);
            
            /// <summary>Key/Id of <see cref="DataBags.StandardCodeBlockDataBagData.InverseComment"/></summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseComment = GeneratedCodeHelper.CreateRelationId(73744);
            
            /// <summary>Key/Id of <see cref="DataBags.StandardCodeBlockDataBagData.References"/></summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId References = GeneratedCodeHelper.CreateRelationId(73770);
            
            /// <summary>Key/Id of <see cref="DataBags.StandardCodeBlockDataBagData.ResourceAllocatorObjects"/></summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId ResourceAllocatorObjects = GeneratedCodeHelper.CreateRelationId(73782);
            
            /// <summary>Key/Id of <see cref="DataBags.StandardCodeBlockDataBagData.CodeBlockExtensionDataBags"/></summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId CodeBlockExtensionDataBags = GeneratedCodeHelper.CreateRelationId(2238470);
            
            /// <summary>Key/Id of <see cref="DataBags.StandardCodeBlockDataBagData.DocumentHandleDataToCoreObject"/></summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId DocumentHandleDataToCoreObject = GeneratedCodeHelper.CreateRelationId(2240003);
            
            /// <summary>Key/Id of <see cref="DataBags.StandardCodeBlockDataBagData.IdentContainerInverse"/></summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IdentContainerInverse = GeneratedCodeHelper.CreateRelationId(2236929);
            
            /// <summary>Key/Id of <see cref="DataBags.StandardCodeBlockDataBagData.ParentObject"/></summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId ParentObject = GeneratedCodeHelper.CreateRelationId(4464666);
        }
    }
    #endregion
}
