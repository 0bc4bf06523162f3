#pragma warning disable 1591
#pragma warning disable 1573
#pragma warning disable 0108
namespace Siemens.Welrator.Lang.Model.Blocks
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public static class OnlineUnitData
    {
        /// <summary>
        /// Creates a new instance of the type 'OnlineUnitData'.
        /// </summary>
        /// <param name="context">The context within which the instance shall be created. Must not be null.</param>
        /// <returns>A new instance of the type 'OnlineUnitData'. Never null.</returns>
        public static Siemens.Automation.ObjectFrame.ICoreObject CreateInstance(Siemens.Automation.ObjectFrame.ICoreContext context)
        {
            return Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstance(context, OnlineUnitData.TypeId, null, null);
        }
        
        /// <summary>
        /// Creates a new instance of the type 'OnlineUnitData'.
        /// </summary>
        /// <param name="context">The context within which the instance shall be created. Must not be null.</param>
        /// <param name="parent">The parent. Shall be in the same context. Can be null if the object is going to be added to a collection relation.</param>
        /// <returns>A new instance of the type 'OnlineUnitData'. Never null.</returns>
        public static Siemens.Automation.ObjectFrame.ICoreObject CreateInstance(Siemens.Automation.ObjectFrame.ICoreContext context, Siemens.Automation.ObjectFrame.ICoreObject parent)
        {
            return Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstance(context, OnlineUnitData.TypeId, parent, null);
        }
        
        /// <summary>
        /// Creates a new instance of the type 'OnlineUnitData'.
        /// </summary>
        /// <param name="context">The context within which the instance shall be created. Must not be null.</param>
        /// <param name="parent">The parent. Shall be in the same context. Can be null if the object is going to be added to a collection relation.</param>
        /// <param name="createParams">The paramaters for the creation. Can be null.</param>
        /// <returns>A new instance of the type 'OnlineUnitData'. Never null.</returns>
        public static Siemens.Automation.ObjectFrame.ICoreObject CreateInstance(Siemens.Automation.ObjectFrame.ICoreContext context, Siemens.Automation.ObjectFrame.ICoreObject parent, Siemens.Automation.ObjectFrame.ICreateParams createParams)
        {
            return Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstance(context, OnlineUnitData.TypeId, parent, createParams);
        }
        
        /// <summary>
        /// Creates multiple new instances of the type 'OnlineUnitData'.
        /// </summary>
        /// <param name="context">The context within which the instances shall be created. Must not be null.</param>
        /// <param name="parent">The parent. Shall be in the same context. Can be null if the objects are going to be added to a collection relation.</param>
        /// <param name="count">The number of instances to be created. Can be 0.</param>
        /// <returns>A new collection of instances of the type 'OnlineUnitData'. The collection is never null, but may be empty if count is 0.</returns>
        public static Siemens.Automation.ObjectFrame.ICoreObjectCollection CreateInstances(Siemens.Automation.ObjectFrame.ICoreContext context, Siemens.Automation.ObjectFrame.ICoreObject parent, int count)
        {
            return Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstances(context, OnlineUnitData.TypeId, parent, count, null);
        }
        
        /// <summary>
        /// Creates multiple new instances of the type 'OnlineUnitData'.
        /// </summary>
        /// <param name="context">The context within which the instances shall be created. Must not be null.</param>
        /// <param name="parent">The parent. Shall be in the same context. Can be null if the objects are going to be added to a collection relation.</param>
        /// <param name="count">The number of instances to be created. Can be 0.</param>
        /// <param name="createParams">The paramaters for the creation. Can be null.</param>
        /// <returns>A new collection of instances of the type 'OnlineUnitData'. The collection is never null, but may be empty if count is 0.</returns>
        public static Siemens.Automation.ObjectFrame.ICoreObjectCollection CreateInstances(Siemens.Automation.ObjectFrame.ICoreContext context, Siemens.Automation.ObjectFrame.ICoreObject parent, int count, Siemens.Automation.ObjectFrame.ICreateParams createParams)
        {
            return Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstances(context, OnlineUnitData.TypeId, parent, count, createParams);
        }
        
        /// <summary>
        /// The implemented type.
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.TypeId TypeId = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateTypeId(2234631);
        
        /// <summary>
        /// Relation Id for 'DefaultNamespace'.
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId DefaultNamespace = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139376);
        
        /// <summary>
        /// Relation Id for 'EAMTZTagTableData_IUnitElementAttributes_BaseUnitData_Inverse'.
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId EAMTZTagTableData_IUnitElementAttributes_BaseUnitData_Inverse = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(159791);
        
        /// <summary>
        /// Relation Id for 'OnlineEAMTZTagTableData_IUnitElementAttributes_BaseUnitData_Inverse'.
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId OnlineEAMTZTagTableData_IUnitElementAttributes_BaseUnitData_Inverse = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2238722);
        
        /// <summary>
        /// Relation Id for 'SWObjectData_IUnitElementAttributes_BaseUnitData_Inverse'.
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId SWObjectData_IUnitElementAttributes_BaseUnitData_Inverse = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(159789);
        
        /// <summary>
        /// Relation Id for 'AggregatingFolder'.
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId AggregatingFolder = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139280);
        
        /// <summary>
        /// Relation Id for 'Folders'.
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Folders = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139281);
        
        /// <summary>
        /// Relation Id for 'Children'.
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Children = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73729);
        
        /// <summary>
        /// Relation Id for 'Comment'.
        /// </summary>
        [System.ObsoleteAttribute("The relation is marked as \'obsolete\' in the meta model and is about to be removed later" +
            " on, its use should be avoided")]
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Comment = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73743);
        
        /// <summary>
        /// Relation Id for 'CoreObject2IdentContainer'.
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId CoreObject2IdentContainer = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236930);
        
        /// <summary>
        /// Relation Id for 'DerivesTo'.
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId DerivesTo = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73739);
        
        /// <summary>
        /// Relation Id for 'Environment'.
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Environment = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73740);
        
        /// <summary>
        /// Relation Id for 'InverseConsumer'.
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InverseConsumer = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151589);
        
        /// <summary>
        /// Relation Id for 'InverseEntry'.
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InverseEntry = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(172546);
        
        /// <summary>
        /// Relation Id for 'InverseInterfaceItems'.
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InverseInterfaceItems = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(233998);
        
        /// <summary>
        /// Relation Id for 'InverseProvider'.
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InverseProvider = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151587);
        
        /// <summary>
        /// Relation Id for 'InverseReferences'.
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InverseReferences = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73771);
        
        /// <summary>
        /// Relation Id for 'InverseResourceAllocatorObjects'.
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InverseResourceAllocatorObjects = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73783);
        
        /// <summary>
        /// Relation Id for 'InvisiblePartInverse'.
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InvisiblePartInverse = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73779);
        
        /// <summary>
        /// Relation Id for 'IsDerivedFrom'.
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId IsDerivedFrom = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73738);
        
        /// <summary>
        /// Relation Id for 'IsInstanceOf'.
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId IsInstanceOf = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73736);
        
        /// <summary>
        /// Relation Id for 'IsTypeOf'.
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId IsTypeOf = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73737);
        
        /// <summary>
        /// Relation Id for 'Parent'.
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Parent = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73730);
        
        /// <summary>
        /// Relation Id for 'PartInverse'.
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId PartInverse = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73775);
        
        /// <summary>
        /// Relation Id for 'RelatedPackage'.
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId RelatedPackage = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(270340);
        
        /// <summary>
        /// Relation Id for 'ScopedLinkMaintainer'.
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId ScopedLinkMaintainer = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151598);
        
        /// <summary>
        /// Relation Id for 'SourceDocument'.
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId SourceDocument = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2240004);
        
        /// <summary>
        /// Relation Id for 'TRefParent'.
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId TRefParent = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73746);
        
        /// <summary>
        /// Relation Id for 'Target'.
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Target = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73731);
        
        /// <summary>
        /// Relation Id for 'TextualReferences'.
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId TextualReferences = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73745);
        
        /// <summary>
        /// Relation Id for 'UDTInstSupervisionContainer'.
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId UDTInstSupervisionContainer = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4464667);
        
        /// <summary>
        /// Relation Id for 'VisiblePartInverse'.
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId VisiblePartInverse = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73777);
        
        /// <summary>
        /// Relation Id for 'IdentCoreObjectsInverse'.
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId IdentCoreObjectsInverse = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236943);
        
        /// <summary>
        /// Relation Id for 'ReferencedBy'.
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId ReferencedBy = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2239746);
        
        /// <summary>
        /// Relation Id for 'References'.
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId References = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2239745);
        
        /// <summary>
        /// Relation Id for 'ReferencesDataBlock'.
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId ReferencesDataBlock = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2239747);
        
        /// <summary>
        /// Relation Id for 'TextLists'.
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId TextLists = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2239749);
        
        /// <summary>
        /// Full name of the implemented type.
        /// </summary>
        public static readonly string FullName = "Siemens.Welrator.Lang.Model.Blocks.OnlineUnitData";
        
        /// <summary>
        /// Ids for 'IN' relations used by OnlineUnitData.
        /// </summary>
        public static class InRelations
        {
            /// <summary>
            /// Relation Id for 'RelatedObject'.
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId RelatedObject = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(270339);
            
            /// <summary>
            /// Relation Id for 'InterfaceItems'.
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InterfaceItems = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(233997);
            
            /// <summary>
            /// Relation Id for 'DefaultNamespaceProvider'.
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId DefaultNamespaceProvider = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139369);
            
            /// <summary>
            /// Relation Id for 'EAMTZTagTableData_IUnitElementAttributes_BaseUnitData'.
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId EAMTZTagTableData_IUnitElementAttributes_BaseUnitData = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(159790);
            
            /// <summary>
            /// Relation Id for 'AggregatedElements'.
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId AggregatedElements = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139283);
            
            /// <summary>
            /// Relation Id for 'FolderParent'.
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId FolderParent = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139282);
            
            /// <summary>
            /// Relation Id for 'Consumer'.
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Consumer = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151588);
            
            /// <summary>
            /// Relation Id for 'InverseScopedLinkMaintainer'.
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InverseScopedLinkMaintainer = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151597);
            
            /// <summary>
            /// Relation Id for 'Provider'.
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Provider = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151586);
            
            /// <summary>
            /// Relation Id for 'SWObjectData_IUnitElementAttributes_BaseUnitData'.
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId SWObjectData_IUnitElementAttributes_BaseUnitData = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(159788);
            
            /// <summary>
            /// Relation Id for 'Unit'.
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Unit = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2239750);
            
            /// <summary>
            /// Relation Id for 'Entry'.
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Entry = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(172545);
            
            /// <summary>
            /// Relation Id for 'InvisibleParts'.
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InvisibleParts = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73778);
            
            /// <summary>
            /// Relation Id for 'Parts'.
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Parts = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73774);
            
            /// <summary>
            /// Relation Id for 'VisibleParts'.
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId VisibleParts = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73776);
            
            /// <summary>
            /// Relation Id for 'Children'.
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Children = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73729);
            
            /// <summary>
            /// Relation Id for 'DerivesTo'.
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId DerivesTo = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73739);
            
            /// <summary>
            /// Relation Id for 'IsDerivedFrom'.
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId IsDerivedFrom = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73738);
            
            /// <summary>
            /// Relation Id for 'IsInstanceOf'.
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId IsInstanceOf = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73736);
            
            /// <summary>
            /// Relation Id for 'IsTypeOf'.
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId IsTypeOf = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73737);
            
            /// <summary>
            /// Relation Id for 'Parent'.
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Parent = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73730);
            
            /// <summary>
            /// Relation Id for 'TRefParent'.
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId TRefParent = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73746);
            
            /// <summary>
            /// Relation Id for 'TextualReferences'.
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId TextualReferences = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73745);
            
            /// <summary>
            /// Relation Id for 'InverseTarget'.
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InverseTarget = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73756);
            
            /// <summary>
            /// Relation Id for 'InverseComment'.
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InverseComment = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73744);
            
            /// <summary>
            /// Relation Id for 'ResourceAllocatorObjects'.
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId ResourceAllocatorObjects = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73782);
            
            /// <summary>
            /// Relation Id for 'ReferencedByUnit'.
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId ReferencedByUnit = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2239748);
            
            /// <summary>
            /// Relation Id for 'OnlineEAMTZTagTableData_IUnitElementAttributes_BaseUnitData'.
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId OnlineEAMTZTagTableData_IUnitElementAttributes_BaseUnitData = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2238721);
            
            /// <summary>
            /// Relation Id for 'DocumentHandleDataToCoreObject'.
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId DocumentHandleDataToCoreObject = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2240003);
            
            /// <summary>
            /// Relation Id for 'IdentContainerInverse'.
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId IdentContainerInverse = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236929);
            
            /// <summary>
            /// Relation Id for 'IdentCoreObjects'.
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId IdentCoreObjects = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236944);
            
            /// <summary>
            /// Relation Id for 'ParentObject'.
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId ParentObject = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4464666);
            
            /// <summary>
            /// Relation Id for 'ReferencedBy'.
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId ReferencedBy = Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2239746);
        }
    }
}
#pragma warning restore 1591
#pragma warning restore 1573
#pragma warning restore 0108
