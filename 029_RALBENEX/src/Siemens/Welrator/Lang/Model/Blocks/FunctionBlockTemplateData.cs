namespace Siemens.Welrator.Lang.Model.Blocks
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Meta;
    using System;
    
    
    /// <summary>Singleton for type 'Siemens.Simatic.Lang.Model.Blocks.FunctionBlockTemplateData'</summary>
    [global::System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public static class FunctionBlockTemplateData
    {
        /// <summary>Instantiates a new 'Siemens.Simatic.Lang.Model.Blocks.FunctionBlockTemplateData' object</summary>
        /// <param name="context">The <see cref="ICoreContext"/> that contains this object.<see cref="ICoreContext"/> is described as a rule 
        ///  which binds together the databases which provide the object data.</param>
        /// <returns>The created <see cref="ICoreObject"/>.</returns>
        public static ICoreObject CreateInstance(ICoreContext context)
        {
            // This passes null for both parent and createParams. Because the parameter notes
            // require InRelations.ParentObject in the create params whenever parent is null, this
            // overload leaves the object's placement entirely to what the helper does with no
            // parent and no params. Use the three-argument overload when the parent link or start
            // values must be set at creation.
            return Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstance(context, FunctionBlockTemplateData.TypeId, null, null);
        }
        
        /// <summary>Instantiates a new 'Siemens.Simatic.Lang.Model.Blocks.FunctionBlockTemplateData' object</summary>
        /// <param name="context">The <see cref="ICoreContext"/> that contains this object.<see cref="ICoreContext"/> is 
        ///  described as a rule which binds together the databases which provide the object data.</param>
        /// <param name="parent">The parent <see cref="ICoreObject"/> of the new created object.
        /// <list type="bullet">
        ///  <listheader>
        ///   <description>If parent is null the following relation(s) must be defined in the create params:</description>
        ///  </listheader>
        ///  <item>
        ///   <description><see cref="FunctionBlockTemplateData.InRelations.ParentObject"/></description>
        ///  </item>
        /// </list>
        /// </param>
        /// <returns>The created <see cref="ICoreObject"/>.</returns>
        public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent)
        {
            // The create params are passed as null, so only the parent places the new object. A
            // null parent here gives no way to supply InRelations.ParentObject, which the
            // parameter notes require when parent is null.
            return Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstance(context, FunctionBlockTemplateData.TypeId, parent, null);
        }
        
        /// <summary>Instantiates a new 'Siemens.Simatic.Lang.Model.Blocks.FunctionBlockTemplateData' object</summary>
        /// <param name="context">The <see cref="ICoreContext"/> that contains this object.<see cref="ICoreContext"/> is 
        ///  described as a rule which binds together the databases which provide the object data.</param>
        /// <param name="parent">The parent <see cref="ICoreObject"/> of the new created object.
        /// <list type="bullet">
        ///  <listheader>
        ///   <description>If parent is null the following relation(s) must be defined in the create params:</description>
        ///  </listheader>
        ///  <item>
        ///   <description><see cref="FunctionBlockTemplateData.InRelations.ParentObject"/></description>
        ///  </item>
        /// </list>
        /// </param>
        /// <param name="createParams">The create parameters, which can be used to pass DB values to the create process.</param>
        /// <returns>The created <see cref="ICoreObject"/>.</returns>
        public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent, ICreateParams createParams)
        {
            // This is the single-object form of CreateInstances with the same arguments. The
            // helper receives the same TypeId, so objects made here and in bulk are of one type.
            // If parent is given, the create params may still carry DB start values; if parent is
            // null, they must define InRelations.ParentObject.
            return Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstance(context, FunctionBlockTemplateData.TypeId, parent, createParams);
        }
        
        /// <summary>Instantiates a new 'Siemens.Simatic.Lang.Model.Blocks.FunctionBlockTemplateData' object</summary>
        /// <param name="context">The <see cref="ICoreContext"/> that contains this object. <see cref="ICoreContext"/> is 
        ///  described as a rule which binds together the databases which provide the object data.</param>
        /// <param name="parent">The parent <see cref="ICoreObject"/> of the new created object.
        /// <list type="bullet">
        ///  <listheader>
        ///   <description>If parent is null the following relation(s) must be defined in the create params:</description>
        ///  </listheader>
        ///  <item>
        ///   <description><see cref="FunctionBlockTemplateData.InRelations.ParentObject"/></description>
        ///  </item>
        /// </list>
        /// </param>
        /// <param name="count">The number of instances to be created.</param>
        /// <returns>A <see cref="ICoreObjectCollection"/> containing the created <see cref="ICoreObject"/>.</returns>
        public static ICoreObjectCollection CreateInstances(ICoreContext context, ICoreObject parent, int count)
        {
            // This is the same as the overload below, with createParams passed as null. So when
            // parent is null, nothing here supplies InRelations.ParentObject, which the parameter
            // notes require in that case; callers without a parent should use the overload that
            // takes create params. count is handed on unchecked. How zero, negative or very large
            // values behave is left to the helper.
            return Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstances(context, FunctionBlockTemplateData.TypeId, parent, count, null);
        }
        
        /// <summary>Instantiates a new 'Siemens.Simatic.Lang.Model.Blocks.FunctionBlockTemplateData' object</summary>
        /// <param name="context">The <see cref="ICoreContext"/> that contains this object. <see cref="ICoreContext"/> is
        ///  described as a rule which binds together the databases which provide the object data.</param>
        /// <param name="parent">The parent <see cref="ICoreObject"/> of the new created object.
        /// <list type="bullet">
        ///  <listheader>
        ///   <description>If parent is null the following relation(s) must be defined in the create params:</description>
        ///  </listheader>
        ///  <item>
        ///   <description><see cref="FunctionBlockTemplateData.InRelations.ParentObject"/></description>
        ///  </item>
        /// </list>
        /// </param>
        /// <param name="count">The number of objects to be created.</param>
        /// <param name="createParams">The create parameters, which can be used to pass DB values to the create process.</param>
        /// <returns>A <see cref="ICoreObjectCollection"/> containing the created <see cref="ICoreObject"/>.</returns>
        public static ICoreObjectCollection CreateInstances(ICoreContext context, ICoreObject parent, int count, ICreateParams createParams)
        {
            // This is the most general overload, and every other Create method here forwards to
            // the same helper with fewer arguments filled in. The type is always the static TypeId
            // of this class, so callers cannot choose a different type through these methods. Per
            // the parameter notes, when parent is null the create params must define the
            // InRelations.ParentObject relation. ParentObject is the in-relation whose identifier
            // lives in the nested InRelations class, not in the outer list. The create params
            // carry the start values that are applied to every object created in this call.
            return Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstances(context, FunctionBlockTemplateData.TypeId, parent, count, createParams);
        }

        /// <summary>Type ID of 'Siemens.Simatic.Lang.Model.Blocks.FunctionBlockTemplateData'</summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.TypeId TypeId = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateTypeId(2232325);
        
        /// <summary>Relation ID of role 'BelongsTo'</summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId BelongsTo = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139334);
        
        /// <summary>Relation ID of role 'AggregatingFolder'</summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId AggregatingFolder = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139280);
        
        /// <summary>Relation ID of role 'DisplayName'</summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId DisplayName = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139321);
        
        /// <summary>Relation ID of role 'IsUsing'</summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsUsing = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139367);
        
        /// <summary>Relation ID of role 'Namespace'</summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Namespace = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139365);
        
        /// <summary>Relation ID of role 'LoadableBinaries'</summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId LoadableBinaries = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139342);
        
        /// <summary>Relation ID of role 'BracketOwnerToBracketGroupForSWObjects'</summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId BracketOwnerToBracketGroupForSWObjects = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236420);
        
        /// <summary>Relation ID of role 'ChildToParentBracketGroupForSwObjects'</summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId ChildToParentBracketGroupForSwObjects = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236422);
        
        /// <summary>Relation ID of role 'SWObjectData2TypeOperandData'</summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId SWObjectData2TypeOperandData = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236952);
        
        /// <summary>Relation ID of role 'SWObjectData2TypeOperandIdentContainerData'</summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId SWObjectData2TypeOperandIdentContainerData = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236940);
        
        /// <summary>Relation ID of role 'SWObjectData_IUnitElementAttributes_BaseUnitData'</summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId SWObjectData_IUnitElementAttributes_BaseUnitData = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(159788);
        
        /// <summary>Relation ID of role 'Children'</summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Children = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73729);
        
        /// <summary>Relation ID of role 'Comment'</summary>
        [global::System.Obsolete("The relation is marked as \'obsolete\' in the meta model and is about to be removed late" +
            "r on, its use should be avoided")]
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Comment = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73743);
        
        /// <summary>Relation ID of role 'CoreObject2IdentContainer'</summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId CoreObject2IdentContainer = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236930);
        
        /// <summary>Relation ID of role 'DerivesTo'</summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId DerivesTo = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73739);
        
        /// <summary>Relation ID of role 'Environment'</summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Environment = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73740);
        
        /// <summary>Relation ID of role 'InverseConsumer'</summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseConsumer = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151589);
        
        /// <summary>Relation ID of role 'InverseEntry'</summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseEntry = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(172546);
        
        /// <summary>Relation ID of role 'InverseInterfaceItems'</summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseInterfaceItems = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(233998);
        
        /// <summary>Relation ID of role 'InverseProvider'</summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseProvider = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151587);
        
        /// <summary>Relation ID of role 'InverseReferences'</summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseReferences = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73771);
        
        /// <summary>Relation ID of role 'InverseResourceAllocatorObjects'</summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseResourceAllocatorObjects = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73783);
        
        /// <summary>Relation ID of role 'InvisiblePartInverse'</summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InvisiblePartInverse = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73779);
        
        /// <summary>Relation ID of role 'IsDerivedFrom'</summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsDerivedFrom = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73738);
        
        /// <summary>Relation ID of role 'IsInstanceOf'</summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsInstanceOf = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73736);
        
        /// <summary>Relation ID of role 'IsTypeOf'</summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsTypeOf = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73737);
        
        /// <summary>Relation ID of role 'Parent'</summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Parent = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73730);
        
        /// <summary>Relation ID of role 'PartInverse'</summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId PartInverse = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73775);
        
        /// <summary>Relation ID of role 'RelatedPackage'</summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId RelatedPackage = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(270340);
        
        /// <summary>Relation ID of role 'ScopedLinkMaintainer'</summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId ScopedLinkMaintainer = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151598);
        
        /// <summary>Relation ID of role 'SourceDocument'</summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId SourceDocument = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2240004);
        
        /// <summary>Relation ID of role 'TRefParent'</summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TRefParent = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73746);
        
        /// <summary>Relation ID of role 'Target'</summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Target = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73731);
        
        /// <summary>Relation ID of role 'TextualReferences'</summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TextualReferences = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73745);
        
        /// <summary>Relation ID of role 'UDTInstSupervisionContainer'</summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId UDTInstSupervisionContainer = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4464667);
        
        /// <summary>Relation ID of role 'VisiblePartInverse'</summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId VisiblePartInverse = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73777);
        
        /// <summary>Relation ID of role 'LinkedAlarms'</summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId LinkedAlarms = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4202506);
        
        /// <summary>Relation ID of role 'AttachedAlarms'</summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId AttachedAlarms = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4202502);
        
        /// <summary>Relation ID of role 'SubstituteAlarmContainer'</summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId SubstituteAlarmContainer = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4202589);
        
        /// <summary>Relation ID of role 'SubstituteAlarmContainerInverse'</summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId SubstituteAlarmContainerInverse = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4202590);
        
        /// <summary>Relation ID of role 'GeneratedByThis'</summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId GeneratedByThis = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236439);
        
        /// <summary>Relation ID of role 'BlockComment'</summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId BlockComment = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236425);
        
        /// <summary>Relation ID of role 'FromCodedToCorrectionElementsAlwaysCopy'</summary>
        [global::System.Obsolete("The relation is marked as \'obsolete\' in the meta model and is about to be removed late" +
            "r on, its use should be avoided")]
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId FromCodedToCorrectionElementsAlwaysCopy = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236497);
        
        /// <summary>Relation ID of role 'FromCodedToCorrectionElementsNeverCopy'</summary>
        [global::System.Obsolete("The relation is marked as \'obsolete\' in the meta model and is about to be removed late" +
            "r on, its use should be avoided")]
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId FromCodedToCorrectionElementsNeverCopy = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236499);
        
        /// <summary>Relation ID of role 'FromCodedToPlainAlwaysCopy'</summary>
        [global::System.Obsolete("The relation is marked as \'obsolete\' in the meta model and is about to be removed late" +
            "r on, its use should be avoided")]
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId FromCodedToPlainAlwaysCopy = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236494);
        
        /// <summary>Relation ID of role 'FromCodedToPlainNeverCopy'</summary>
        [global::System.Obsolete("The relation is marked as \'obsolete\' in the meta model and is about to be removed late" +
            "r on, its use should be avoided")]
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId FromCodedToPlainNeverCopy = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236496);
        
        /// <summary>Relation ID of role 'FromCorrectionElementToCodedAlwaysCopy'</summary>
        [global::System.Obsolete("The relation is marked as \'obsolete\' in the meta model and is about to be removed late" +
            "r on, its use should be avoided")]
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId FromCorrectionElementToCodedAlwaysCopy = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236498);
        
        /// <summary>Relation ID of role 'FromCorrectionElementToCodedNeverCopy'</summary>
        [global::System.Obsolete("The relation is marked as \'obsolete\' in the meta model and is about to be removed late" +
            "r on, its use should be avoided")]
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId FromCorrectionElementToCodedNeverCopy = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236500);
        
        /// <summary>Relation ID of role 'FromPlainToCodedAlwaysCopy'</summary>
        [global::System.Obsolete("The relation is marked as \'obsolete\' in the meta model and is about to be removed late" +
            "r on, its use should be avoided")]
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId FromPlainToCodedAlwaysCopy = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236493);
        
        /// <summary>Relation ID of role 'FromPlainToCodedNeverCopy'</summary>
        [global::System.Obsolete("The relation is marked as \'obsolete\' in the meta model and is about to be removed late" +
            "r on, its use should be avoided")]
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId FromPlainToCodedNeverCopy = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236495);
        
        /// <summary>Relation ID of role 'TOProxy'</summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TOProxy = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236524);
        
        /// <summary>Relation ID of role 'BlockToVersionElements'</summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId BlockToVersionElements = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237966);
        
        /// <summary>Relation ID of role 'CurrentInterface'</summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId CurrentInterface = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237962);
        
        /// <summary>Relation ID of role 'CurrentLibraryInterface'</summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId CurrentLibraryInterface = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237964);
        
        /// <summary>Relation ID of role 'InterfaceComments'</summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InterfaceComments = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237976);
        
        /// <summary>Relation ID of role 'TypeLibElementUsedByVersions'</summary>
        public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TypeLibElementUsedByVersions = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237970);

        /// <summary>
        /// Singleton for the in relations for the object template 'Siemens.Simatic.Lang.Model.Blocks.FunctionBlockTemplateData'
        /// </summary>
        public static class InRelations
        {
            /// <summary>Relation ID of role 'RelatedObject'</summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId RelatedObject = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(270339);
            
            /// <summary>Relation ID of role 'InterfaceItems'</summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InterfaceItems = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(233997);
            
            /// <summary>Relation ID of role 'IsUsedBy'</summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsUsedBy = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139368);
            
            /// <summary>Relation ID of role 'NamespaceElements'</summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId NamespaceElements = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139366);
            
            /// <summary>Relation ID of role 'SWObjectsBelongingToMe'</summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId SWObjectsBelongingToMe = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139355);
            
            /// <summary>Relation ID of role 'SWObjectData_IUnitElementAttributes_BaseUnitData_Inverse'</summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId SWObjectData_IUnitElementAttributes_BaseUnitData_Inverse = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(159789);
            
            /// <summary>Relation ID of role 'AggregatedElements'</summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId AggregatedElements = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139283);
            
            /// <summary>Relation ID of role 'Consumer'</summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Consumer = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151588);
            
            /// <summary>Relation ID of role 'InverseScopedLinkMaintainer'</summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseScopedLinkMaintainer = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151597);
            
            /// <summary>Relation ID of role 'Provider'</summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Provider = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(151586);
            
            /// <summary>Relation ID of role 'Entry'</summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Entry = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(172545);
            
            /// <summary>Relation ID of role 'InvisibleParts'</summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InvisibleParts = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73778);
            
            /// <summary>Relation ID of role 'Parts'</summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Parts = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73774);
            
            /// <summary>Relation ID of role 'VisibleParts'</summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId VisibleParts = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73776);
            
            /// <summary>Relation ID of role 'Children'</summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId Children = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73729);
            
            /// <summary>Relation ID of role 'DerivesTo'</summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId DerivesTo = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73739);
            
            /// <summary>Relation ID of role 'IsDerivedFrom'</summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsDerivedFrom = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73738);
            
            /// <summary>Relation ID of role 'IsInstanceOf'</summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsInstanceOf = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73736);
            
            /// <summary>Relation ID of role 'IsTypeOf'</summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IsTypeOf = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73737);
            
            /// <summary>Relation ID of role 'TRefParent'</summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TRefParent = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73746);
            
            /// <summary>Relation ID of role 'TextualReferences'</summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TextualReferences = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73745);
            
            /// <summary>Relation ID of role 'InverseTarget'</summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseTarget = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73756);
            
            /// <summary>Relation ID of role 'BlockTitle2ParentBlock'</summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId BlockTitle2ParentBlock = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236426);
            
            /// <summary>Relation ID of role 'DisplayNameInverse'</summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId DisplayNameInverse = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(139322);
            
            /// <summary>Relation ID of role 'InverseComment'</summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseComment = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73744);
            
            /// <summary>Relation ID of role 'References'</summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId References = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73770);
            
            /// <summary>Relation ID of role 'ResourceAllocatorObjects'</summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId ResourceAllocatorObjects = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(73782);
            
            /// <summary>Relation ID of role 'LogicalAlarmParent'</summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId LogicalAlarmParent = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4202505);
            
            /// <summary>Relation ID of role 'PhysicalParent'</summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId PhysicalParent = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4202501);
            
            /// <summary>Relation ID of role 'SubstituteAlarmContainer'</summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId SubstituteAlarmContainer = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4202589);
            
            /// <summary>Relation ID of role 'SubstituteAlarmContainerInverse'</summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId SubstituteAlarmContainerInverse = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4202590);
            
            /// <summary>Relation ID of role 'BracketGroupForSWObjectsToBracketChildren'</summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId BracketGroupForSWObjectsToBracketChildren = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236421);
            
            /// <summary>Relation ID of role 'GeneratedFromMaster'</summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId GeneratedFromMaster = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236440);
            
            /// <summary>Relation ID of role 'FromCodedToCorrectionElementsAlwaysCopy'</summary>
            [global::System.Obsolete("The relation is marked as \'obsolete\' in the meta model and is about to be removed late" +
                "r on, its use should be avoided")]
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId FromCodedToCorrectionElementsAlwaysCopy = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236497);
            
            /// <summary>Relation ID of role 'FromCodedToCorrectionElementsNeverCopy'</summary>
            [global::System.Obsolete("The relation is marked as \'obsolete\' in the meta model and is about to be removed late" +
                "r on, its use should be avoided")]
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId FromCodedToCorrectionElementsNeverCopy = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236499);
            
            /// <summary>Relation ID of role 'FromCodedToPlainAlwaysCopy'</summary>
            [global::System.Obsolete("The relation is marked as \'obsolete\' in the meta model and is about to be removed late" +
                "r on, its use should be avoided")]
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId FromCodedToPlainAlwaysCopy = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236494);
            
            /// <summary>Relation ID of role 'FromCodedToPlainNeverCopy'</summary>
            [global::System.Obsolete("The relation is marked as \'obsolete\' in the meta model and is about to be removed late" +
                "r on, its use should be avoided")]
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId FromCodedToPlainNeverCopy = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236496);
            
            /// <summary>Relation ID of role 'FromCorrectionElementToCodedAlwaysCopy'</summary>
            [global::System.Obsolete("The relation is marked as \'obsolete\' in the meta model and is about to be removed late" +
                "r on, its use should be avoided")]
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId FromCorrectionElementToCodedAlwaysCopy = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236498);
            
            /// <summary>Relation ID of role 'FromCorrectionElementToCodedNeverCopy'</summary>
            [global::System.Obsolete("The relation is marked as \'obsolete\' in the meta model and is about to be removed late" +
                "r on, its use should be avoided")]
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId FromCorrectionElementToCodedNeverCopy = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236500);
            
            /// <summary>Relation ID of role 'FromPlainToCodedAlwaysCopy'</summary>
            [global::System.Obsolete("The relation is marked as \'obsolete\' in the meta model and is about to be removed late" +
                "r on, its use should be avoided")]
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId FromPlainToCodedAlwaysCopy = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236493);
            
            /// <summary>Relation ID of role 'FromPlainToCodedNeverCopy'</summary>
            [global::System.Obsolete("The relation is marked as \'obsolete\' in the meta model and is about to be removed late" +
                "r on, its use should be avoided")]
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId FromPlainToCodedNeverCopy = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236495);
            
            /// <summary>Relation ID of role 'TOProxySource'</summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TOProxySource = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236523);
            
            /// <summary>Relation ID of role 'DocumentHandleDataToCoreObject'</summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId DocumentHandleDataToCoreObject = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2240003);
            
            /// <summary>Relation ID of role 'IdentContainerInverse'</summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId IdentContainerInverse = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236929);
            
            /// <summary>Relation ID of role 'TypeOperandToProgramObj'</summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TypeOperandToProgramObj = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236939);
            
            /// <summary>Relation ID of role 'TypeOperandToProgramObject'</summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId TypeOperandToProgramObject = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2236951);
            
            /// <summary>Relation ID of role 'ParentObject'</summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId ParentObject = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(4464666);
            
            /// <summary>Relation ID of role 'InverseInterfaceComments'</summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId InverseInterfaceComments = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237975);
            
            /// <summary>Relation ID of role 'UsedByBlock'</summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId UsedByBlock = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237961);
            
            /// <summary>Relation ID of role 'UsedByLibraryBlocks'</summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId UsedByLibraryBlocks = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237963);
            
            /// <summary>Relation ID of role 'UsedTypeLibElements'</summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId UsedTypeLibElements = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237969);
            
            /// <summary>Relation ID of role 'VersionElementToBlock'</summary>
            public static readonly global::Siemens.Automation.ObjectFrame.Meta.RelationId VersionElementToBlock = Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateRelationId(2237965);
        }

        /// <summary>Full name of 'Siemens.Simatic.Lang.Model.Blocks.FunctionBlockTemplateData'</summary>
        public static readonly string FullName = "Siemens.Simatic.Lang.Model.Blocks.FunctionBlockTemplateData";
    }
}
