namespace Siemens.Welrator.Lang.Model.DataBags
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.Private;
    
    
    #region StandardCompileUnitDataBagData
    /// <summary>
    /// Offers creation support and static access to meta model information for type <see cref="DataBags.StandardCompileUnitDataBagData"/>
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public static class StandardCompileUnitDataBagData
    {
        
        /// <summary>Creates a new <see cref="DataBags.StandardCompileUnitDataBagData"/> instance</summary>
        /// <param name="context">the context to work with</param>
        /// <returns>a new instance</returns>
        public static ICoreObject CreateInstance(ICoreContext context)
        {
            // Calls with only a context pass null for both the parent and the creation parameters,
            // so the new object has no parent. No argument is checked here. Null or failing input
            // is left to the shared helper, and its exceptions pass through. TypeId 2234371 is the
            // only thing that separates this factory from the code-block one, which uses 2234373.
            // The methods are otherwise identical, so an edit that swaps the two values silently
            // creates objects of the wrong kind. TypeId is assigned by the static initializer
            // before any method here runs, so declaring it after the methods is harmless.
            return GeneratedCodeHelper.CreateInstance(context, TypeId, null, null);
        }
        
        /// <summary>Creates a new <see cref="DataBags.StandardCompileUnitDataBagData"/> instance</summary>
        /// <param name="context">the context to work with</param>
        /// <param name="parent">the parent object</param>
        /// <returns>a new instance</returns>
        public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent)
        {
            // Supplies a parent and leaves the creation parameters null. A null parent is
            // forwarded as is, which makes this call the same as the context-only overload. The
            // outgoing Parent relation of this type is 2238467. That differs both from the
            // code-block data bag's 2238469 and from InRelations.Parent, 73730, so navigation code
            // has to pick the relation from this class.
            return GeneratedCodeHelper.CreateInstance(context, TypeId, parent, null);
        }
        
        /// <summary>Creates a new <see cref="DataBags.StandardCompileUnitDataBagData"/> instance</summary>
        /// <param name="context">the context to work with</param>
        /// <param name="parent">the parent object</param>
        /// <param name="createParams">additional creation parameters</param>
        /// <returns>a new instance</returns>
        public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent, ICreateParams createParams)
        {
            // The full single-object form, which the two shorter overloads repeat with nulls.
            // Keeping every path on the same TypeId means changing only that one field. The
            // in-relation through which compile units hold these bags,
            // CompileUnitExtensionDataBags 2238468, sits apart from the code-block counterpart,
            // 2238470.
            return GeneratedCodeHelper.CreateInstance(context, TypeId, parent, createParams);
        }
        
        /// <summary>Creates a multiple new <see cref="DataBags.StandardCompileUnitDataBagData"/> instances</summary>
        /// <param name="context">the context to work with</param>
        /// <param name="parent">the parent object</param>
        /// <param name="count">how many objects to create</param>
        /// <returns>the instances created</returns>
        public static ICoreObjectCollection CreateInstances(ICoreContext context, ICoreObject parent, int count)
        {
            // Count goes to the helper unchanged and the creation parameters are null. Zero,
            // negative or excessive values are not rejected here, and what they produce depends
            // only on the helper.
            return GeneratedCodeHelper.CreateInstances(context, TypeId, parent, count, null);
        }
        
        /// <summary>Creates a multiple new <see cref="DataBags.StandardCompileUnitDataBagData"/> instances</summary>
        /// <param name="context">the context to work with</param>
        /// <param name="parent">the parent object</param>
        /// <param name="count">how many objects to create</param>
        /// <param name="createParams">additional creation parameters</param>
        /// <returns>the instances created</returns>
        public static ICoreObjectCollection CreateInstances(ICoreContext context, ICoreObject parent, int count, ICreateParams createParams)
        {
            // The bulk form of the three-argument CreateInstance. All the created objects share
            // one parent and one set of creation parameters, and count is not validated before the
            // call.
            return GeneratedCodeHelper.CreateInstances(context, TypeId, parent, count, createParams);
        }
        
        /// <summary>Type Key/Id of <see cref="DataBags.StandardCompileUnitDataBagData"/></summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.TypeId TypeId = GeneratedCodeHelper.CreateTypeId(2234371);
        
        /// <summary>Key/Id of <see cref="DataBags.StandardCompileUnitDataBagData.Children"/></summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Children = GeneratedCodeHelper.CreateRelationId(73729);
        
        /// <summary>Key/Id of <see cref="DataBags.StandardCompileUnitDataBagData.Comment"/></summary>
        [global::System.ObsoleteAttribute("The relation is marked as \'obsolete\' in the meta model and is about to be removed later on, its" +
            " use should be avoided")]
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Comment = GeneratedCodeHelper.CreateRelationId(73743);
        
        /// <summary>Key/Id of <see cref="DataBags.StandardCompileUnitDataBagData.CoreObject2IdentContainer"/></summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId CoreObject2IdentContainer = GeneratedCodeHelper.CreateRelationId(2236930);
        
        /// <summary>Key/Id of <see cref="DataBags.StandardCompileUnitDataBagData.DerivesTo"/></summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId DerivesTo = GeneratedCodeHelper.CreateRelationId(73739);
        
        /// <summary>Key/Id of <see cref="DataBags.StandardCompileUnitDataBagData.Environment"/></summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Environment = GeneratedCodeHelper.CreateRelationId(73740);
        
        /// <summary>Key/Id of <see cref="DataBags.StandardCompileUnitDataBagData.InverseConsumer"/></summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseConsumer = GeneratedCodeHelper.CreateRelationId(151589);
        
        /// <summary>Key/Id of <see cref="DataBags.StandardCompileUnitDataBagData.InverseEntry"/></summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseEntry = GeneratedCodeHelper.CreateRelationId(172546);
        
        /// <summary>Key/Id of <see cref="DataBags.StandardCompileUnitDataBagData.InverseInterfaceItems"/></summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseInterfaceItems = GeneratedCodeHelper.CreateRelationId(233998);
        
        /// <summary>Key/Id of <see cref="DataBags.StandardCompileUnitDataBagData.InverseProvider"/></summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseProvider = GeneratedCodeHelper.CreateRelationId(151587);
        
        /// <summary>Key/Id of <see cref="DataBags.StandardCompileUnitDataBagData.InverseReferences"/></summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseReferences = GeneratedCodeHelper.CreateRelationId(73771);
        
        /// <summary>Key/Id of <see cref="DataBags.StandardCompileUnitDataBagData.InverseResourceAllocatorObjects"/></summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseResourceAllocatorObjects = GeneratedCodeHelper.CreateRelationId(73783);
        
        /// <summary>Key/Id of <see cref="DataBags.StandardCompileUnitDataBagData.InvisiblePartInverse"/></summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InvisiblePartInverse = GeneratedCodeHelper.CreateRelationId(73779);
        
        /// <summary>Key/Id of <see cref="DataBags.StandardCompileUnitDataBagData.IsDerivedFrom"/></summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsDerivedFrom = GeneratedCodeHelper.CreateRelationId(73738);
        
        /// <summary>Key/Id of <see cref="DataBags.StandardCompileUnitDataBagData.IsInstanceOf"/></summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsInstanceOf = GeneratedCodeHelper.CreateRelationId(73736);
        
        /// <summary>Key/Id of <see cref="DataBags.StandardCompileUnitDataBagData.IsTypeOf"/></summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsTypeOf = GeneratedCodeHelper.CreateRelationId(73737);
        
        /// <summary>Key/Id of <see cref="DataBags.StandardCompileUnitDataBagData.PartInverse"/></summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId PartInverse = GeneratedCodeHelper.CreateRelationId(73775);
        
        /// <summary>Key/Id of <see cref="DataBags.StandardCompileUnitDataBagData.RelatedPackage"/></summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId RelatedPackage = GeneratedCodeHelper.CreateRelationId(270340);
        
        /// <summary>Key/Id of <see cref="DataBags.StandardCompileUnitDataBagData.ScopedLinkMaintainer"/></summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId ScopedLinkMaintainer = GeneratedCodeHelper.CreateRelationId(151598);
        
        /// <summary>Key/Id of <see cref="DataBags.StandardCompileUnitDataBagData.SourceDocument"/></summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId SourceDocument = GeneratedCodeHelper.CreateRelationId(2240004);
        
        /// <summary>Key/Id of <see cref="DataBags.StandardCompileUnitDataBagData.TRefParent"/></summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TRefParent = GeneratedCodeHelper.CreateRelationId(73746);
        
        /// <summary>Key/Id of <see cref="DataBags.StandardCompileUnitDataBagData.Target"/></summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Target = GeneratedCodeHelper.CreateRelationId(73731);
        
        /// <summary>Key/Id of <see cref="DataBags.StandardCompileUnitDataBagData.TextualReferences"/></summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TextualReferences = GeneratedCodeHelper.CreateRelationId(73745);
        
        /// <summary>Key/Id of <see cref="DataBags.StandardCompileUnitDataBagData.UDTInstSupervisionContainer"/></summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId UDTInstSupervisionContainer = GeneratedCodeHelper.CreateRelationId(4464667);
        
        /// <summary>Key/Id of <see cref="DataBags.StandardCompileUnitDataBagData.VisiblePartInverse"/></summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId VisiblePartInverse = GeneratedCodeHelper.CreateRelationId(73777);
        
        /// <summary>Key/Id of <see cref="DataBags.StandardCompileUnitDataBagData.Parent"/></summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Parent = GeneratedCodeHelper.CreateRelationId(2238467);
        
        /// <summary>Key/Id of <see cref="DataBags.StandardCompileUnitDataBagData.DataBagCoreTexts"/></summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId DataBagCoreTexts = GeneratedCodeHelper.CreateRelationId(2238465);
        
        /// <summary>Fully qualified name of the code element</summary>
        public static readonly string FullName = "Siemens.Welrator.Lang.Model.DataBags.StandardCompileUnitDataBagData";
        
        /// <summary>Information about all existing <see cref="DataBags.StandardCompileUnitDataBagData"/> in-relationships</summary>
        public static class InRelations
        {
            
            /// <summary>Key/Id of <see cref="DataBags.StandardCompileUnitDataBagData.RelatedObject"/></summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId RelatedObject = GeneratedCodeHelper.CreateRelationId(270339);
            
            /// <summary>Key/Id of <see cref="DataBags.StandardCompileUnitDataBagData.InterfaceItems"/></summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InterfaceItems = GeneratedCodeHelper.CreateRelationId(233997);
            
            /// <summary>Key/Id of <see cref="DataBags.StandardCompileUnitDataBagData.Consumer"/></summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Consumer = GeneratedCodeHelper.CreateRelationId(151588);
            
            /// <summary>Key/Id of <see cref="DataBags.StandardCompileUnitDataBagData.InverseScopedLinkMaintainer"/></summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseScopedLinkMaintainer = GeneratedCodeHelper.CreateRelationId(151597);
            
            /// <summary>Key/Id of <see cref="DataBags.StandardCompileUnitDataBagData.Provider"/></summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Provider = GeneratedCodeHelper.CreateRelationId(151586);
            
            /// <summary>Key/Id of <see cref="DataBags.StandardCompileUnitDataBagData.Entry"/></summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Entry = GeneratedCodeHelper.CreateRelationId(172545);
            
            /// <summary>Key/Id of <see cref="DataBags.StandardCompileUnitDataBagData.InvisibleParts"/></summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InvisibleParts = GeneratedCodeHelper.CreateRelationId(73778);
            
            /// <summary>Key/Id of <see cref="DataBags.StandardCompileUnitDataBagData.Parts"/></summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Parts = GeneratedCodeHelper.CreateRelationId(73774);
            
            /// <summary>Key/Id of <see cref="DataBags.StandardCompileUnitDataBagData.VisibleParts"/></summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId VisibleParts = GeneratedCodeHelper.CreateRelationId(73776);
            
            /// <summary>Key/Id of <see cref="DataBags.StandardCompileUnitDataBagData.Children"/></summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Children = GeneratedCodeHelper.CreateRelationId(73729);
            
            /// <summary>Key/Id of <see cref="DataBags.StandardCompileUnitDataBagData.DerivesTo"/></summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId DerivesTo = GeneratedCodeHelper.CreateRelationId(73739);
            
            /// <summary>Key/Id of <see cref="DataBags.StandardCompileUnitDataBagData.IsDerivedFrom"/></summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsDerivedFrom = GeneratedCodeHelper.CreateRelationId(73738);
            
            /// <summary>Key/Id of <see cref="DataBags.StandardCompileUnitDataBagData.IsInstanceOf"/></summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsInstanceOf = GeneratedCodeHelper.CreateRelationId(73736);
            
            /// <summary>Key/Id of <see cref="DataBags.StandardCompileUnitDataBagData.IsTypeOf"/></summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsTypeOf = GeneratedCodeHelper.CreateRelationId(73737);
            
            /// <summary>Key/Id of <see cref="DataBags.StandardCompileUnitDataBagData.Parent"/></summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Parent = GeneratedCodeHelper.CreateRelationId(73730);
            
            /// <summary>Key/Id of <see cref="DataBags.StandardCompileUnitDataBagData.TRefParent"/></summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TRefParent = GeneratedCodeHelper.CreateRelationId(73746);
            
            /// <summary>Key/Id of <see cref="DataBags.StandardCompileUnitDataBagData.TextualReferences"/></summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TextualReferences = GeneratedCodeHelper.CreateRelationId(73745);
            
            /// <summary>Key/Id of <see cref="DataBags.StandardCompileUnitDataBagData.InverseTarget"/></summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseTarget = GeneratedCodeHelper.CreateRelationId(73756);
            
            /// <summary>Key/Id of <see cref="DataBags.StandardCompileUnitDataBagData.CoreText2ExtensionDataBagBaseData"/></summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId CoreText2ExtensionDataBagBaseData = GeneratedCodeHelper.CreateRelationId(2238466);
            
            /// <summary>Key/Id of <see cref="DataBags.StandardCompileUnitDataBagData.InverseComment"/></summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseComment = GeneratedCodeHelper.CreateRelationId(73744);
            
            /// <summary>Key/Id of <see cref="DataBags.StandardCompileUnitDataBagData.References"/></summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId References = GeneratedCodeHelper.CreateRelationId(73770);
            
            /// <summary>Key/Id of <see cref="DataBags.StandardCompileUnitDataBagData.ResourceAllocatorObjects"/></summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId ResourceAllocatorObjects = GeneratedCodeHelper.CreateRelationId(73782);
            
            /// <summary>Key/Id of <see cref="DataBags.StandardCompileUnitDataBagData.CompileUnitExtensionDataBags"/></summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId CompileUnitExtensionDataBags = GeneratedCodeHelper.CreateRelationId(2238468);
            
            /// <summary>Key/Id of <see cref="DataBags.StandardCompileUnitDataBagData.DocumentHandleDataToCoreObject"/></summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId DocumentHandleDataToCoreObject = GeneratedCodeHelper.CreateRelationId(2240003);
            
            /// <summary>Key/Id of <see cref="DataBags.StandardCompileUnitDataBagData.IdentContainerInverse"/></summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IdentContainerInverse = GeneratedCodeHelper.CreateRelationId(2236929);
            
            /// <summary>Key/Id of <see cref="DataBags.StandardCompileUnitDataBagData.ParentObject"/></summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId ParentObject = GeneratedCodeHelper.CreateRelationId(4464666);
        }
    }
    #endregion
}
