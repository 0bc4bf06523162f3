namespace Siemens.Welrator.Lang.Model.Structures
{
    using NUTCP = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper;

    /// <summary>
    /// Provides IDs of the Sw.Hmm.TypeFC.InterfaceCommentsPartData class
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public static class InterfaceCommentsPartData
    {
        /// <summary>
        /// Creates a new instance of Sw.Hmm.TypeFC.InterfaceCommentsPartData in the context provided and without any parent object.
        /// </summary>
        /// <param name="context">The context to be used for the creation</param>
        public static Siemens.Automation.ObjectFrame.ICoreObject CreateInstance(Siemens.Automation.ObjectFrame.ICoreContext context)
        {
            return NUTCP.CreateInstance(context, TypeId, null, null);
        }

        /// <summary>
        /// Creates a new instance of Sw.Hmm.TypeFC.InterfaceCommentsPartData in the context provided and with the object provided as parent and some other create parameters.
        /// </summary>
        /// <param name="context">The context to be used for the creation</param>
        /// <param name="parent">The parent object to be associated to the creation</param>
        public static Siemens.Automation.ObjectFrame.ICoreObject CreateInstance(Siemens.Automation.ObjectFrame.ICoreContext context, Siemens.Automation.ObjectFrame.ICoreObject parent)
        {
            return NUTCP.CreateInstance(context, TypeId, parent, null);
        }

        /// <summary>
        /// Creates a new instance of Sw.Hmm.TypeFC.InterfaceCommentsPartData in the context provided and with the object provided as parent and some other create parameters.
        /// </summary>
        /// <param name="context">The context to be used for the creation</param>
        /// <param name="parent">The parent object to be associated to the creation</param>
        /// <param name="createParams">Additional create parameter being used for the creation.</param>
        public static Siemens.Automation.ObjectFrame.ICoreObject CreateInstance(Siemens.Automation.ObjectFrame.ICoreContext context, Siemens.Automation.ObjectFrame.ICoreObject parent, Siemens.Automation.ObjectFrame.ICreateParams createParams)
        {
            return NUTCP.CreateInstance(context, TypeId, parent, createParams);
        }

        /// <summary>
        /// Creates several new instances of Sw.Hmm.TypeFC.InterfaceCommentsPartData in the context provided and with the object provided as parent and some other create parameters.
        /// </summary>
        /// <param name="context">The context to be used for the creation</param>
        /// <param name="parent">The parent object to be associated to the creation</param>
        /// <param name="count">The number of objects to be created</param>
        public static Siemens.Automation.ObjectFrame.ICoreObjectCollection CreateInstances(Siemens.Automation.ObjectFrame.ICoreContext context, Siemens.Automation.ObjectFrame.ICoreObject parent, int count)
        {
            return NUTCP.CreateInstances(context, TypeId, parent, count, null);
        }

        /// <summary>
        /// Creates several new instances of Sw.Hmm.TypeFC.InterfaceCommentsPartData in the context provided and with the object provided as parent and some other create parameters.
        /// </summary>
        /// <param name="context">The context to be used for the creation</param>
        /// <param name="parent">The parent object to be associated to the creation</param>
        /// <param name="count">The number of objects to be created</param>
        /// <param name="createParams">Additional create parameter being used for the creation.</param>
        public static Siemens.Automation.ObjectFrame.ICoreObjectCollection CreateInstances(Siemens.Automation.ObjectFrame.ICoreContext context, Siemens.Automation.ObjectFrame.ICoreObject parent, int count, Siemens.Automation.ObjectFrame.ICreateParams createParams)
        {
            return NUTCP.CreateInstances(context, TypeId, parent, count, createParams);
        }

        /// <summary>
        /// The type id of Sw.Hmm.TypeFC.InterfaceCommentsPartData
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.TypeId TypeId = NUTCP.CreateTypeId(2233869);

        /// <summary>
        /// Relation to children of Sw.Child
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Children = NUTCP.CreateRelationId(73729);

        /// <summary>
        /// Relation to comments of Sw.Comment
        /// </summary>
        [System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Comment = NUTCP.CreateRelationId(73743);

        /// <summary>
        /// Relation to iDENTComment of eESIM.CoreObject2IdentContainer
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId CoreObject2IdentContainer = NUTCP.CreateRelationId(2236930);

        /// <summary>
        /// Relation to derivedTo of Sw.DerivedTo
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId DerivesTo = NUTCP.CreateRelationId(73739);

        /// <summary>
        /// Relation to environment of Sw.Env
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Environment = NUTCP.CreateRelationId(73740);

        /// <summary>
        /// Relation to inverseConsumer of Sw.Optional.InverseConsumer
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InverseConsumer = NUTCP.CreateRelationId(151589);

        /// <summary>
        /// Relation to inverseEntry of Sw.Optional.InverseEntry
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InverseEntry = NUTCP.CreateRelationId(172546);

        /// <summary>
        /// Relation to inverseInterfaceItems of DFU1.InterfaceContainerBase2InterfaceBase.InverseInterfaceItems
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InverseInterfaceItems = NUTCP.CreateRelationId(233998);

        /// <summary>
        /// Relation to inverseProvider of Sw.Optional.InverseProvider
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InverseProvider = NUTCP.CreateRelationId(151587);

        /// <summary>
        /// Relation to inverseReferences of Sw.TRef.InverseReferences
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InverseReferences = NUTCP.CreateRelationId(73771);

        /// <summary>
        /// Relation to inverseResourceAllocatorObjects of Sw.TRef.InverseReferences_ResourceAllocatorObjects
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InverseResourceAllocatorObjects = NUTCP.CreateRelationId(73783);

        /// <summary>
        /// Relation to invisiblePartInverse of Sw.TRef.InvisiblePartInverse
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InvisiblePartInverse = NUTCP.CreateRelationId(73779);

        /// <summary>
        /// Relation to derivedFrom of Sw.IsDerivedFrom
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId IsDerivedFrom = NUTCP.CreateRelationId(73738);

        /// <summary>
        /// Relation to instanceOf of Sw.IsInstanceOf
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId IsInstanceOf = NUTCP.CreateRelationId(73736);

        /// <summary>
        /// Relation to typeOf of Sw.IsTypeOf
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId IsTypeOf = NUTCP.CreateRelationId(73737);

        /// <summary>
        /// Relation to partInverse of Sw.TRef.PartInverse
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId PartInverse = NUTCP.CreateRelationId(73775);

        /// <summary>
        /// Relation to relatedPackage of HmmSw.RelatedPackage
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId RelatedPackage = NUTCP.CreateRelationId(270340);

        /// <summary>
        /// Relation to scopedLinkMaintainer of Sw.Optional.ScopedLinkMaintainer
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId ScopedLinkMaintainer = NUTCP.CreateRelationId(151598);

        /// <summary>
        /// Relation to sourceDocument of DFU1.SrcDocRel
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId SourceDocument = NUTCP.CreateRelationId(2240004);

        /// <summary>
        /// Relation to tRefParent of Sw.TRefParent
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId TRefParent = NUTCP.CreateRelationId(73746);

        /// <summary>
        /// Relation to target of Sw.TRef.Target
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Target = NUTCP.CreateRelationId(73731);

        /// <summary>
        /// Relation to textualReferences of Sw.TRef.TextualReferences
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId TextualReferences = NUTCP.CreateRelationId(73745);

        /// <summary>
        /// Relation to uDTInstSupervisionContainer of DFU1.UDTInstDataBase2UDTInstSupervisionContainer
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId UDTInstSupervisionContainer = NUTCP.CreateRelationId(4464667);

        /// <summary>
        /// Relation to visiblePartInverse of Sw.TRef.VisiblePartInverse
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId VisiblePartInverse = NUTCP.CreateRelationId(73777);

        /// <summary>
        /// Relation to inverseInterfaceComments of eESIM.InterfaceCommentsPartData2InterfaceData.InterfaceComments
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InverseInterfaceComments = NUTCP.CreateRelationId(2237975);

        /// <summary>
        /// Relation to parent of eESIM.InterfaceCommentsPartData2InterfaceData.InterfaceData
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Parent = NUTCP.CreateRelationId(2237959);

        /// <summary>
        /// Relation to usedByVersions of eESIM.InterfaceCommentsPartData2PartData
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId UsedByVersions = NUTCP.CreateRelationId(2237968);

        /// <summary>
        /// Gets the full unique name of Sw.Hmm.TypeFC.InterfaceCommentsPartData
        /// </summary>
        public static readonly string FullName = "Siemens.Welrator.Lang.Model.Structures.InterfaceCommentsPartData";

        /// <summary>
        /// Provides IDs of the incoming relations of the Sw.Hmm.TypeFC.InterfaceCommentsPartData class
        /// </summary>
        public static class InRelations
        {
            /// <summary>
            /// Relation from relatedObject of HmmSw.RelatedPackage
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId RelatedObject = NUTCP.CreateRelationId(270339);

            /// <summary>
            /// Relation from interfaceItems of DFU1.InterfaceContainerBase2InterfaceBase.InterfaceItems
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InterfaceItems = NUTCP.CreateRelationId(233997);

            /// <summary>
            /// Relation from consumer of Sw.Optional.Consumer
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Consumer = NUTCP.CreateRelationId(151588);

            /// <summary>
            /// Relation from inverseScopedLinkMaintainer of Sw.Optional.InverseScopedLinkMaintainer
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InverseScopedLinkMaintainer = NUTCP.CreateRelationId(151597);

            /// <summary>
            /// Relation from provider of Sw.Optional.Provider
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Provider = NUTCP.CreateRelationId(151586);

            /// <summary>
            /// Relation from entry of Sw.Optional.Entry
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Entry = NUTCP.CreateRelationId(172545);

            /// <summary>
            /// Relation from invisibleParts of Sw.TRef.InvisibleParts
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InvisibleParts = NUTCP.CreateRelationId(73778);

            /// <summary>
            /// Relation from parts of Sw.TRef.Parts
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Parts = NUTCP.CreateRelationId(73774);

            /// <summary>
            /// Relation from visibleParts of Sw.TRef.VisibleParts
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId VisibleParts = NUTCP.CreateRelationId(73776);

            /// <summary>
            /// Relation from children of Sw.Child
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Children = NUTCP.CreateRelationId(73729);

            /// <summary>
            /// Relation from derivedTo of Sw.DerivedTo
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId DerivesTo = NUTCP.CreateRelationId(73739);

            /// <summary>
            /// Relation from derivedFrom of Sw.IsDerivedFrom
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId IsDerivedFrom = NUTCP.CreateRelationId(73738);

            /// <summary>
            /// Relation from instanceOf of Sw.IsInstanceOf
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId IsInstanceOf = NUTCP.CreateRelationId(73736);

            /// <summary>
            /// Relation from typeOf of Sw.IsTypeOf
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId IsTypeOf = NUTCP.CreateRelationId(73737);

            /// <summary>
            /// Relation from parent of Sw.Parent
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Parent = NUTCP.CreateRelationId(73730);

            /// <summary>
            /// Relation from tRefParent of Sw.TRefParent
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId TRefParent = NUTCP.CreateRelationId(73746);

            /// <summary>
            /// Relation from textualReferences of Sw.TRef.TextualReferences
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId TextualReferences = NUTCP.CreateRelationId(73745);

            /// <summary>
            /// Relation from inverseTarget of Sw.TRef.Inverse.Target
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InverseTarget = NUTCP.CreateRelationId(73756);

            /// <summary>
            /// Relation from inverseComment of Sw.Comment
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InverseComment = NUTCP.CreateRelationId(73744);

            /// <summary>
            /// Relation from references of Sw.TRef.References
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId References = NUTCP.CreateRelationId(73770);

            /// <summary>
            /// Relation from resourceAllocatorObjects of Sw.TRef.References_ResourceAllocatorObjects
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId ResourceAllocatorObjects = NUTCP.CreateRelationId(73782);

            /// <summary>
            /// Relation from documentHandleDataToCoreObject of DFU1.DocumentHandleDataToData
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId DocumentHandleDataToCoreObject = NUTCP.CreateRelationId(2240003);

            /// <summary>
            /// Relation from iDENTContainerInverse of eESIM.CoreObject2IdentContainer
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId IdentContainerInverse = NUTCP.CreateRelationId(2236929);

            /// <summary>
            /// Relation from pARENT_OBJECT of DFU1.UDTInstDataBase2UDTInstSupervisionContainer.UDTInstSupervisionContainer
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId ParentObject = NUTCP.CreateRelationId(4464666);

            /// <summary>
            /// Relation from interfaceComments of eESIM.InterfaceCommentsPartData2InterfaceData.InterfaceComments
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InterfaceComments = NUTCP.CreateRelationId(2237976);

            /// <summary>
            /// Relation from interfaceParts of eESIM.BlockInterfaceContainerBase2InterfaceData
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InterfaceParts = NUTCP.CreateRelationId(2237960);

            /// <summary>
            /// Relation from usedParts of eESIM.InterfaceCommentsPartData2PartData
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId UsedParts = NUTCP.CreateRelationId(2237967);
        }
    }
}
