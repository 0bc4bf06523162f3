namespace Siemens.Welrator.Lang.Model.DataBags {
    
    
    /// <summary>
    /// This is the list of all attributes of the "ClassBlockDataBag" type, i.e. all
    /// literals inside its "Attributes" list child. The attributes are also written as literals
    /// in the corresponding meta object file
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public static class ClassBlockDataBagBaseData {
        /// <summary>
        /// Creates a new instance of the type without a parent
        /// </summary>
        public static global::Siemens.Automation.ObjectFrame.ICoreObject CreateInstance(global::Siemens.Automation.ObjectFrame.ICoreContext context) {
            // Both the parent and the create parameters are passed as null, as in the matching
            // UserDataTypeDataBag helper. The only difference is the TypeId used, which makes the
            // new object a ClassBlockDataBag. TypeId is declared below, but it is initialized
            // before any of these methods can run.
            return global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstance(context, TypeId, null, null);
        }
        
        /// <summary>
        /// Creates a new instance of the type below the given parent
        /// </summary>
        public static global::Siemens.Automation.ObjectFrame.ICoreObject CreateInstance(global::Siemens.Automation.ObjectFrame.ICoreContext context, global::Siemens.Automation.ObjectFrame.ICoreObject parent) {
            // The given parent is forwarded unchanged and only the create parameters are null.
            // Nothing here checks that the parent may hold this type, so that rule lies with the
            // helper and the object context.
            return global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstance(context, TypeId, parent, null);
        }
        
        /// <summary>
        /// Creates a new instance of the type below the given parent with the given create parameters
        /// </summary>
        public static global::Siemens.Automation.ObjectFrame.ICoreObject CreateInstance(global::Siemens.Automation.ObjectFrame.ICoreContext context, global::Siemens.Automation.ObjectFrame.ICoreObject parent, global::Siemens.Automation.ObjectFrame.ICreateParams createParams) {
            // This overload forwards every argument. The other creation overloads are shorthand
            // for it, with null in place of the arguments they leave out.
            return global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstance(context, TypeId, parent, createParams);
        }
        
        /// <summary>
        /// Creates the given number of instances of the type below the given parent
        /// </summary>
        public static global::Siemens.Automation.ObjectFrame.ICoreObjectCollection CreateInstances(global::Siemens.Automation.ObjectFrame.ICoreContext context, global::Siemens.Automation.ObjectFrame.ICoreObject parent, int count) {
            // The count goes to the helper without any range check, and the create parameters are
            // null. How zero or negative counts behave is therefore decided by
            // GeneratedCodeHelper.CreateInstances.
            return global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstances(context, TypeId, parent, count, null);
        }
        
        /// <summary>
        /// Creates the given number of instances of the type below the given parent with the given create parameters
        /// </summary>
        public static global::Siemens.Automation.ObjectFrame.ICoreObjectCollection CreateInstances(global::Siemens.Automation.ObjectFrame.ICoreContext context, global::Siemens.Automation.ObjectFrame.ICoreObject parent, int count, global::Siemens.Automation.ObjectFrame.ICreateParams createParams) {
            // A single createParams object is shared by every instance made in this call. With a
            // count of 2, both instances are created using the same parameters.
            return global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstances(context, TypeId, parent, count, createParams);
        }
        
        /// <summary>
        /// The GUID of the type
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.TypeId TypeId =
            global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateTypeId(2234378);
        
        /// <summary>
        /// Retrieves the ID of the outgoing "Children" relation
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Children =
            global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73729);
        
        /// <summary>
        /// Retrieves the ID of the outgoing "Comment" relation
        /// </summary>
        [global::System.ObsoleteAttribute("The relation is marked as \'obsolete\' in the meta model and is about to be removed la" +
            "ter on, its use should be avoided")]
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Comment =
            global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73743);
        
        /// <summary>
        /// Retrieves the ID of the outgoing "CoreObject2IdentContainer" relation
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId CoreObject2IdentContainer =
            global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236930);
        
        /// <summary>
        /// Retrieves the ID of the outgoing "DerivesTo" relation
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId DerivesTo =
            global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73739);
        
        /// <summary>
        /// Retrieves the ID of the outgoing "Environment" relation
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Environment =
            global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73740);
        
        /// <summary>
        /// Retrieves the ID of the outgoing "InverseConsumer" relation
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseConsumer =
            global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151589);
        
        /// <summary>
        /// Retrieves the ID of the outgoing "InverseEntry" relation
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseEntry =
            global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(172546);
        
        /// <summary>
        /// Retrieves the ID of the outgoing "InverseInterfaceItems" relation
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseInterfaceItems =
            global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(233998);
        
        /// <summary>
        /// Retrieves the ID of the outgoing "InverseProvider" relation
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseProvider =
            global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151587);
        
        /// <summary>
        /// Retrieves the ID of the outgoing "InverseReferences" relation
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseReferences =
            global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73771);
        
        /// <summary>
        /// Retrieves the ID of the outgoing "InverseResourceAllocatorObjects" relation
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseResourceAllocatorObjects =
            global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73783);
        
        /// <summary>
        /// Retrieves the ID of the outgoing "InvisiblePartInverse" relation
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InvisiblePartInverse =
            global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73779);
        
        /// <summary>
        /// Retrieves the ID of the outgoing "IsDerivedFrom" relation
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsDerivedFrom =
            global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73738);
        
        /// <summary>
        /// Retrieves the ID of the outgoing "IsInstanceOf" relation
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsInstanceOf =
            global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73736);
        
        /// <summary>
        /// Retrieves the ID of the outgoing "IsTypeOf" relation
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsTypeOf =
            global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73737);
        
        /// <summary>
        /// Retrieves the ID of the outgoing "PartInverse" relation
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId PartInverse =
            global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73775);
        
        /// <summary>
        /// Retrieves the ID of the outgoing "RelatedPackage" relation
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId RelatedPackage =
            global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(270340);
        
        /// <summary>
        /// Retrieves the ID of the outgoing "ScopedLinkMaintainer" relation
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId ScopedLinkMaintainer =
            global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151598);
        
        /// <summary>
        /// Retrieves the ID of the outgoing "SourceDocument" relation
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId SourceDocument =
            global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2240004);
        
        /// <summary>
        /// Retrieves the ID of the outgoing "TRefParent" relation
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TRefParent =
            global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73746);
        
        /// <summary>
        /// Retrieves the ID of the outgoing "Target" relation
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Target =
            global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73731);
        
        /// <summary>
        /// Retrieves the ID of the outgoing "TextualReferences" relation
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TextualReferences =
            global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73745);
        
        /// <summary>
        /// Retrieves the ID of the outgoing "UDTInstSupervisionContainer" relation
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId UDTInstSupervisionContainer =
            global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4464667);
        
        /// <summary>
        /// Retrieves the ID of the outgoing "VisiblePartInverse" relation
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId VisiblePartInverse =
            global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73777);
        
        /// <summary>
        /// Retrieves the ID of the outgoing "Parent" relation
        /// </summary>
        internal static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Parent =
            global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2238475);
        
        /// <summary>
        /// Retrieves the ID of the outgoing "DataBagCoreTexts" relation
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId DataBagCoreTexts =
            global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2238465);
        
        /// <summary>
        /// This must match the namespace-qualified class name by hand. Unlike the
        /// UserDataTypeDataBag class, the outgoing Parent relation above is internal and uses ID
        /// 2238475, not 2238473. The incoming Parent in InRelations also uses 73730, which is a
        /// different ID again. Because of this, Parent IDs must not be copied between the two
        /// types.
        /// </summary>
        public static readonly string FullName = "Siemens.Simatic.Lang.Model.DataBags.ClassBlockDataBagBaseData";
        
        /// <summary>
        /// This class lists all incoming relations from sub classes of the "ClassBlockDataBag" type
        /// </summary>
        public static class InRelations {
            /// <summary>
            /// Retrieves the ID of the incoming "RelatedObject" relation
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId RelatedObject =
                global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(270339);
            
            /// <summary>
            /// Retrieves the ID of the incoming "InterfaceItems" relation
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InterfaceItems =
                global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(233997);
            
            /// <summary>
            /// Retrieves the ID of the incoming "Consumer" relation
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Consumer =
                global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151588);
            
            /// <summary>
            /// Retrieves the ID of the incoming "InverseScopedLinkMaintainer" relation
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseScopedLinkMaintainer =
                global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151597);
            
            /// <summary>
            /// Retrieves the ID of the incoming "Provider" relation
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Provider =
                global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151586);
            
            /// <summary>
            /// Retrieves the ID of the incoming "Entry" relation
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Entry =
                global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(172545);
            
            /// <summary>
            /// Retrieves the ID of the incoming "InvisibleParts" relation
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InvisibleParts =
                global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73778);
            
            /// <summary>
            /// Retrieves the ID of the incoming "Parts" relation
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Parts =
                global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73774);
            
            /// <summary>
            /// Retrieves the ID of the incoming "VisibleParts" relation
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId VisibleParts =
                global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73776);
            
            /// <summary>
            /// Retrieves the ID of the incoming "Children" relation
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Children =
                global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73729);
            
            /// <summary>
            /// Retrieves the ID of the incoming "DerivesTo" relation
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId DerivesTo =
                global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73739);
            
            /// <summary>
            /// Retrieves the ID of the incoming "IsDerivedFrom" relation
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsDerivedFrom =
                global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73738);
            
            /// <summary>
            /// Retrieves the ID of the incoming "IsInstanceOf" relation
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsInstanceOf =
                global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73736);
            
            /// <summary>
            /// Retrieves the ID of the incoming "IsTypeOf" relation
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsTypeOf =
                global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73737);
            
            /// <summary>
            /// Retrieves the ID of the incoming "Parent" relation
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Parent =
                global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73730);
            
            /// <summary>
            /// Retrieves the ID of the incoming "TRefParent" relation
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TRefParent =
                global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73746);
            
            /// <summary>
            /// Retrieves the ID of the incoming "TextualReferences" relation
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TextualReferences =
                global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73745);
            
            /// <summary>
            /// Retrieves the ID of the incoming "InverseTarget" relation
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseTarget =
                global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73756);
            
            /// <summary>
            /// Retrieves the ID of the incoming "CoreText2ExtensionDataBagBaseData" relation
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId CoreText2ExtensionDataBagBaseData =
                global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2238466);
            
            /// <summary>
            /// Retrieves the ID of the incoming "InverseComment" relation
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseComment =
                global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73744);
            
            /// <summary>
            /// Retrieves the ID of the incoming "References" relation
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId References =
                global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73770);
            
            /// <summary>
            /// Retrieves the ID of the incoming "ResourceAllocatorObjects" relation
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId ResourceAllocatorObjects =
                global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73782);
            
            /// <summary>
            /// Retrieves the ID of the incoming "DocumentHandleDataToCoreObject" relation
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId DocumentHandleDataToCoreObject =
                global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2240003);
            
            /// <summary>
            /// Retrieves the ID of the incoming "IdentContainerInverse" relation
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IdentContainerInverse =
                global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236929);
            
            /// <summary>
            /// Retrieves the ID of the incoming "ClassBlockExtensionDataBags" relation
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId ClassBlockExtensionDataBags =
                global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2238476);
            
            /// <summary>
            /// Retrieves the ID of the incoming "ParentObject" relation
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId ParentObject =
                global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4464666);
        }
    }
}
