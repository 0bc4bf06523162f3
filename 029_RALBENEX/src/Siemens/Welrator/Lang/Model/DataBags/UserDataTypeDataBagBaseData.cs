namespace Siemens.Welrator.Lang.Model.DataBags {
    
    
    /// <summary>
    /// This is the list of all attributes of the "UserDataTypeDataBag" type, i.e. all
    /// literals inside its "Attributes" list child. The attributes are also written as literals
    /// in the corresponding meta object file
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public static class UserDataTypeDataBagBaseData {
        /// <summary>
        /// Creates a new instance of the type without a parent
        /// </summary>
        public static global::Siemens.Automation.ObjectFrame.ICoreObject CreateInstance(global::Siemens.Automation.ObjectFrame.ICoreContext context) {
            // Both the parent and the create parameters are passed as null, so this overload is
            // the same as calling the three-argument overload with no parent and no parameters.
            // Any defaulting or checking of a missing parent is left to GeneratedCodeHelper, not
            // done here. The instance's type comes from the static TypeId field, which is declared
            // further down. This is still fine, because the class's static initializers have all
            // run before any of its methods can execute.
            return global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstance(context, TypeId, null, null);
        }
        
        /// <summary>
        /// Creates a new instance of the type below the given parent
        /// </summary>
        public static global::Siemens.Automation.ObjectFrame.ICoreObject CreateInstance(global::Siemens.Automation.ObjectFrame.ICoreContext context, global::Siemens.Automation.ObjectFrame.ICoreObject parent) {
            // Only the create parameters are passed as null here, while the given parent is handed
            // through unchanged. Callers who need both a parent and parameters must use the next
            // overload. The type is always the one stored in TypeId, so this method cannot create
            // any other kind of object.
            return global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstance(context, TypeId, parent, null);
        }
        
        /// <summary>
        /// Creates a new instance of the type below the given parent with the given create parameters
        /// </summary>
        public static global::Siemens.Automation.ObjectFrame.ICoreObject CreateInstance(global::Siemens.Automation.ObjectFrame.ICoreContext context, global::Siemens.Automation.ObjectFrame.ICoreObject parent, global::Siemens.Automation.ObjectFrame.ICreateParams createParams) {
            // All the overloads above end in this same helper call, differing only in which
            // arguments they replace with null. A change to how instances of this type are created
            // therefore belongs in this one call shape, and the others should be kept in step with
            // it.
            return global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstance(context, TypeId, parent, createParams);
        }
        
        /// <summary>
        /// Creates the given number of instances of the type below the given parent
        /// </summary>
        public static global::Siemens.Automation.ObjectFrame.ICoreObjectCollection CreateInstances(global::Siemens.Automation.ObjectFrame.ICoreContext context, global::Siemens.Automation.ObjectFrame.ICoreObject parent, int count) {
            // The count is passed to the helper without any check, so what happens for zero or
            // negative values is decided by GeneratedCodeHelper.CreateInstances, not here. The
            // create parameters are null, so every instance in the returned collection is created
            // the same way below the one given parent.
            return global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstances(context, TypeId, parent, count, null);
        }
        
        /// <summary>
        /// Creates the given number of instances of the type below the given parent with the given create parameters
        /// </summary>
        public static global::Siemens.Automation.ObjectFrame.ICoreObjectCollection CreateInstances(global::Siemens.Automation.ObjectFrame.ICoreContext context, global::Siemens.Automation.ObjectFrame.ICoreObject parent, int count, global::Siemens.Automation.ObjectFrame.ICreateParams createParams) {
            // This is the only bulk overload that forwards create parameters. The same
            // createParams object is passed once for the whole batch, so with a count of 3 all
            // three instances receive the same parameters rather than one set each.
            return global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstances(context, TypeId, parent, count, createParams);
        }
        
        /// <summary>
        /// The GUID of the type
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.TypeId TypeId =
            global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateTypeId(2234376);
        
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
        /// Retrieves the ID of the outgoing "DataBagCoreTexts" relation
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId DataBagCoreTexts =
            global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2238465);
        
        /// <summary>
        /// Retrieves the ID of the outgoing "Parent" relation
        /// </summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Parent =
            global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2238473);
        
        /// <summary>
        /// This holds the namespace-qualified name of this static class as a plain literal.
        /// Renaming the class or moving it to another namespace does not update the string, so it
        /// must be edited by hand to stay equal to the real name.
        /// </summary>
        public static readonly string FullName = "Siemens.Simatic.Lang.Model.DataBags.UserDataTypeDataBagBaseData";
        
        /// <summary>
        /// This class lists all incoming relations from sub classes of the "UserDataTypeDataBag" type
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
            /// Retrieves the ID of the incoming "UserDataTypeExtensionDataBags" relation
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId UserDataTypeExtensionDataBags =
                global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2238474);
            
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
            /// Retrieves the ID of the incoming "ParentObject" relation
            /// </summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId ParentObject =
                global::Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4464666);
        }
    }
}
