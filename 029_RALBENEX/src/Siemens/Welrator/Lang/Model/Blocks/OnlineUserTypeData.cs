using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Welrator.Lang.Model.Blocks
{
    /// <summary>
    /// Contains meta class facilities for the class type 'OnlineUserTypeData'.<br />
    /// Created via Siemens.Automation.ObjectFrame.MetaModelManager.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
    public static class OnlineUserTypeData
    {
        /// <summary>
        /// Creates an instance of type 'OnlineUserTypeData'.<br />
        /// </summary>
        /// <param name="context">The context in which the new instance shall be created in.</param>
        /// <exception cref="Siemens.Automation.ObjectFrame.ObjectFrameException">Something went wrong while creating the object. Make sure your parameters are correct.</exception>
        /// <returns>The new instance.</returns>
        public static Siemens.Automation.ObjectFrame.ICoreObject CreateInstance(Siemens.Automation.ObjectFrame.ICoreContext context)
        {
            return Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstance(context, TypeId, (Siemens.Automation.ObjectFrame.ICoreObject)null, (Siemens.Automation.ObjectFrame.ICreateParams)null);
        }

        /// <summary>
        /// Creates an instance of type 'OnlineUserTypeData' with the given parent.<br />
        /// </summary>
        /// <exception cref="Siemens.Automation.ObjectFrame.ObjectFrameException">Something went wrong while creating the object. Make sure your parameters are correct.</exception>
        /// <param name="parent">The parent relation model object.</param>
        /// <returns>The new instance.</returns>
        public static Siemens.Automation.ObjectFrame.ICoreObject CreateInstance(Siemens.Automation.ObjectFrame.ICoreContext context, Siemens.Automation.ObjectFrame.ICoreObject parent)
        {
            return Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstance(context, TypeId, parent, (Siemens.Automation.ObjectFrame.ICreateParams)null);
        }


        /// <summary>
        /// Creates an instance of type 'OnlineUserTypeData' with the given parent.<br />
        /// </summary>
        /// <exception cref="Siemens.Automation.ObjectFrame.ObjectFrameException">Something went wrong while creating the object. Make sure your parameters are correct.</exception>
        /// <param name="parent">The parent relation model object.</param>
        /// <param name="createParams">parameters.</param>
        /// <returns>The new instance.</returns>
        public static Siemens.Automation.ObjectFrame.ICoreObject CreateInstance(
            Siemens.Automation.ObjectFrame.ICoreContext context, 
            Siemens.Automation.ObjectFrame.ICoreObject parent, 
            Siemens.Automation.ObjectFrame.ICreateParams createParams)
        {
            return 
                Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.
                CreateInstance(context, TypeId, parent, createParams);
        }


        /// <summary>
        /// Creates instances of type 'OnlineUserTypeData'.<br />
        /// <param name="parent">The parent relation model object.</param>
        /// </summary>
        /// <exception cref="Siemens.Automation.ObjectFrame.ObjectFrameException">Something went wrong while creating the objects. Make sure your parameters are correct.</exception>
        /// <param name="count">The number of instances to create</param>
        /// <returns>The new instances.</returns>
        public static Siemens.Automation.ObjectFrame.ICoreObjectCollection CreateInstances(Siemens.Automation.ObjectFrame.ICoreContext context, Siemens.Automation.ObjectFrame.ICoreObject parent, int count)
        {
            return Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstances(context, TypeId, parent, count, (Siemens.Automation.ObjectFrame.ICreateParams)null);
        }

        /// <summary>
        /// Creates instances of type 'OnlineUserTypeData'.<br />
        /// <param name="parent">The parent relation model object.</param>
        /// <param name="createParams">parameters.</param>
        /// </summary>
        /// <exception cref="Siemens.Automation.ObjectFrame.ObjectFrameException">Something went wrong while creating the objects. Make sure your parameters are correct.</exception>
        /// <param name="count">The number of instances to create</param>
        /// <returns>The new instances.</returns>
        public static Siemens.Automation.ObjectFrame.ICoreObjectCollection CreateInstances(
            Siemens.Automation.ObjectFrame.ICoreContext context, 
            Siemens.Automation.ObjectFrame.ICoreObject parent, 
            int count, 
            Siemens.Automation.ObjectFrame.ICreateParams createParams)
        {
            return Siemens.Automation.ObjectFrame.Private.GeneratedCodeHelper.CreateInstances(context, TypeId, parent, count, createParams);
        }



        /// <summary>
        /// Meta information for type 'OnlineUserTypeData'.
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.TypeId TypeId = GeneratedCodeHelper.CreateTypeId(2234629);

        /// <summary>
        /// Relation 'BelongsTo':<br />
        /// Relates an object to a 'belonging to'-object.<br />
        /// An arbitrary instance relates—via the 'BelongsTo' relation—to its 'belonging to'-object.<br />
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId BelongsTo = GeneratedCodeHelper.CreateRelationId(139334);

        /// <summary>
        /// Relation 'DataTypeRefInverse':<br />
        /// A reverse relation from an elementary data type to all elementary data types with the same elementary data type.<br />
        /// An instance relates - via the 'DataTypeRefInverse' relation - to its direct derived instances with equal definition.<br />
        /// Corresponding forward relation 'DataTypeRef'.<br />
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId DataTypeRefInverse = GeneratedCodeHelper.CreateRelationId(139265);

        /// <summary>
        /// Relation 'AggregatingFolder':<br />
        /// A model element directly belonging to an aggregated folder.<br />
        /// An instance relates—via the 'AggregatingFolder' relation—to the 'AggregatedFolder' instance that contains.<br />
        /// Corresponding inverse relation 'AggregatedElements'.<br />
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId AggregatingFolder = GeneratedCodeHelper.CreateRelationId(139280);

        /// <summary>
        /// Relation 'DisplayName':<br />
        /// A user-defined name for the object.<br />
        /// An instance relates—via the 'DisplayName' relation—to its alias instances.<br />
        /// Corresponding inverse relation 'DisplayNameInverse'.<br />
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId DisplayName = GeneratedCodeHelper.CreateRelationId(139321);

        /// <summary>
        /// Relation 'IsUsing':<br />
        /// A namespace that is accessed by another namespace or block, for example.<br />
        /// An instance has the following relation to other occurrences of instances of the 'Namespace' class: #n<br />
        /// - Forward navigation for relation 'IsUsing': The instance has a reference to an instance of 'Namespace', which is meant to become 'used'.<br />
        /// - Inverse navigation for relation 'IsUsing': The instance has a reference to an instance of 'Namespace', which is using this instance.<br />
        /// The corresponding inverse relation for the forward relation is 'IsUsing.IsUsedBy'.<br />
        /// The corresponding inverse relation for the inverse relation is 'IsUsing.IsUsing'.<br />
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId IsUsing = GeneratedCodeHelper.CreateRelationId(139367);

        /// <summary>
        /// Relation 'Namespace':<br />
        /// A reference model element that refers to another namespace in the Simatic Project.<br />
        /// Corresponding inverse relation 'NamespaceElements'.<br />
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Namespace = GeneratedCodeHelper.CreateRelationId(139365);

        /// <summary>
        /// Relation 'LoadableBinaries':<br />
        /// An instance relates - via the 'LoadableBinaries' relation - to each instance which must be loaded to use the referring instances in an online CPU.<br />
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId LoadableBinaries = GeneratedCodeHelper.CreateRelationId(139342);

        /// <summary>
        /// Relation 'BracketOwnerToBracketGroupForSWObjects':<br />
        /// A relation between main and sub instruction, between main instruction and statement, ...<br />
        /// Edge direction: From the owner (main instruction, ...) to the child (sub instruction, ...).<br />
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId BracketOwnerToBracketGroupForSWObjects = GeneratedCodeHelper.CreateRelationId(2236420);

        /// <summary>
        /// Relation 'ChildToParentBracketGroupForSwObjects':<br />
        /// A relation between main and sub instruction, between main instruction and statement, and between sub instruction and statement.<br />
        /// Edge direction: From the child to the owner (main instruction, ...).<br />
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId ChildToParentBracketGroupForSwObjects = GeneratedCodeHelper.CreateRelationId(2236422);

        /// <summary>
        /// Relation 'SWObjectData2TypeOperandData':<br />
        /// Links an SW object to its owned type operands.<br />
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId SWObjectData2TypeOperandData = GeneratedCodeHelper.CreateRelationId(2236952);

        /// <summary>
        /// Relation 'SWObjectData2TypeOperandIdentContainerData':<br />
        /// Links an SW object to its owned identifier containers.<br />
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId SWObjectData2TypeOperandIdentContainerData = GeneratedCodeHelper.CreateRelationId(2236940);

        /// <summary>
        /// Relation 'SWObjectData_IUnitElementAttributes_BaseUnitData':<br />
        /// Is the unit instance for reference.<br />
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId SWObjectData_IUnitElementAttributes_BaseUnitData = GeneratedCodeHelper.CreateRelationId(159788);

        /// <summary>
        /// Relation 'ArrayElements':<br />
        /// A (sparse) subarray.<br />
        /// Corresponding inverse relation 'ArrayElementsInverse'.<br />
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId ArrayElements = GeneratedCodeHelper.CreateRelationId(139326);

        /// <summary>
        /// Relation 'DataTypeRef':<br />
        /// An instance relates—via the 'DataTypeRef' relation—to an instance that is derived from a 'ElementaryDataType'-instance.<br />
        /// Corresponding inverse relation 'DataTypeRefInverse'.<br />
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId DataTypeRef = GeneratedCodeHelper.CreateRelationId(139325);

        /// <summary>
        /// Relation 'Members':<br />
        /// A typed collection, which contains type or field instances.<br />
        /// Aggregation of UDT_Data instances.<br />
        /// Corresponding inverse relation 'MembersInverse'.<br />
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Members = GeneratedCodeHelper.CreateRelationId(139324);

        /// <summary>
        /// Relation 'Children':<br />
        /// A relation between two objects of which one is a parent object.<br />
        /// An instance relates—via the 'Children' relation—to its encapsulated/owned instances.<br />
        /// Corresponding inverse relation 'Parent'.<br />
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Children = GeneratedCodeHelper.CreateRelationId(73729);

        /// <summary>
        /// Relation 'Comment':<br />
        /// A comment instance, adds e.g. comment, revisions, markup capabilities.<br />
        /// This relation is marked as 'obsolete' in the meta model and is about to be removed later on.<br />
        /// Corresponding inverse relation 'InverseComment'.<br />
        /// </summary>
        [System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Comment = GeneratedCodeHelper.CreateRelationId(73743);

        /// <summary>
        /// Relation 'CoreObject2IdentContainer':<br />
        /// An instance of CoreObject referencing ident containers.<br />
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId CoreObject2IdentContainer = GeneratedCodeHelper.CreateRelationId(2236930);

        /// <summary>
        /// Relation 'DerivesTo':<br />
        /// OriginalInstance - Instance.<br />
        /// Corresponding inverse relation 'IsDerivedFrom'.<br />
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId DerivesTo = GeneratedCodeHelper.CreateRelationId(73739);

        /// <summary>
        /// Relation 'Environment':<br />
        /// The source object witch is associated to the client.<br />
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Environment = GeneratedCodeHelper.CreateRelationId(73740);

        /// <summary>
        /// Relation 'InverseConsumer':<br />
        /// A relation for an inverse link.<br />
        /// An instance relates—via the 'InverseConsumer' relation—to the 'Consumer'-instance from which the 'Inverse'-instance derives.<br />
        /// Corresponding forward relation 'Consumer'.<br />
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InverseConsumer = GeneratedCodeHelper.CreateRelationId(151589);

        /// <summary>
        /// Relation 'InverseEntry':<br />
        /// A relation for an inverse link.<br />
        /// An instance relates—via the 'InverseEntry' relation—to the 'Entry'-instance from which the 'Inverse'-instance derives.<br />
        /// Corresponding forward relation 'Entry'.<br />
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InverseEntry = GeneratedCodeHelper.CreateRelationId(172546);

        /// <summary>
        /// Relation 'InverseInterfaceItems':<br />
        /// A relation instance for an inverse link from 'InterfaceItems'.<br />
        /// An instance relates—via the 'InverseInterfaceItems' relation—to its 'InterfaceItems' relation instance.<br />
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InverseInterfaceItems = GeneratedCodeHelper.CreateRelationId(233998);

        /// <summary>
        /// Relation 'InverseProvider':<br />
        /// A relation for an inverse link.<br />
        /// An instance relates—via the 'InverseProvider' relation—to the 'Provider'-instance from which the 'Inverse'-instance derives.<br />
        /// Corresponding forward relation 'Provider'.<br />
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InverseProvider = GeneratedCodeHelper.CreateRelationId(151587);

        /// <summary>
        /// Relation 'InverseReferences':<br />
        /// An instance relates - via the 'InverseReferences' relation - to its link references (inverse).<br />
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InverseReferences = GeneratedCodeHelper.CreateRelationId(73771);

        /// <summary>
        /// Relation 'InverseResourceAllocatorObjects':<br />
        /// Inverse relation to the other side.<br />
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InverseResourceAllocatorObjects = GeneratedCodeHelper.CreateRelationId(73783);

        /// <summary>
        /// Relation 'InvisiblePartInverse':<br />
        /// Inverse relation to the other side.<br />
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InvisiblePartInverse = GeneratedCodeHelper.CreateRelationId(73779);

        /// <summary>
        /// Relation 'IsDerivedFrom':<br />
        /// Instance - OriginalInstance.<br />
        /// Corresponding inverse relation 'DerivesTo'.<br />
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId IsDerivedFrom = GeneratedCodeHelper.CreateRelationId(73738);

        /// <summary>
        /// Relation 'IsInstanceOf':<br />
        /// Inverse relation to the other side.<br />
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId IsInstanceOf = GeneratedCodeHelper.CreateRelationId(73736);

        /// <summary>
        /// Relation 'IsTypeOf':<br />
        /// Inverse relation to the other side.<br />
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId IsTypeOf = GeneratedCodeHelper.CreateRelationId(73737);

        /// <summary>
        /// Relation 'Parent':<br />
        /// A relation between two objects of which one is a parent object.<br />
        /// An instance relates—via the 'Parent' relation—to its encapsulating instance.<br />
        /// Corresponding inverse relation 'Children'.<br />
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Parent = GeneratedCodeHelper.CreateRelationId(73730);

        /// <summary>
        /// Relation 'PartInverse':<br />
        /// A relation of a CoreObject to its LinkMaintainerDescriptor.<br />
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId PartInverse = GeneratedCodeHelper.CreateRelationId(73775);

        /// <summary>
        /// Relation 'RelatedPackage':<br />
        /// An instance relates—via the 'RelatedPackage' relation—to each instance which must be loaded to use the referring instances in an online CPU.<br />
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId RelatedPackage = GeneratedCodeHelper.CreateRelationId(270340);

        /// <summary>
        /// Relation 'ScopedLinkMaintainer':<br />
        /// A CoreObject may be used as root to maintain instance links within the subtree.<br />
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId ScopedLinkMaintainer = GeneratedCodeHelper.CreateRelationId(151598);

        /// <summary>
        /// Relation 'SourceDocument':<br />
        /// A relation between a CoreObject which is imported from a document and a document handle data.<br />
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId SourceDocument = GeneratedCodeHelper.CreateRelationId(2240004);

        /// <summary>
        /// Relation 'TRefParent':<br />
        /// An relation to a parent TextualReference.<br />
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId TRefParent = GeneratedCodeHelper.CreateRelationId(73746);

        /// <summary>
        /// Relation 'Target':<br />
        /// A relation for a referenced instance.<br />
        /// Corresponding inverse relation 'InverseTarget'.<br />
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Target = GeneratedCodeHelper.CreateRelationId(73731);

        /// <summary>
        /// Relation 'TextualReferences':<br />
        /// An instance relates—via the 'TextualReferences' relation—to its textual references.<br />
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId TextualReferences = GeneratedCodeHelper.CreateRelationId(73745);

        /// <summary>
        /// Relation 'UDTInstSupervisionContainer':<br />
        /// Supervision container for UDT instances related to a block.<br />
        /// Shortcut from UDT block to instance: UDTBlock_Instance_2_Relation.<br />
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId UDTInstSupervisionContainer = GeneratedCodeHelper.CreateRelationId(4464667);

        /// <summary>
        /// Relation 'VisiblePartInverse':<br />
        /// A relation to get the container object for a 'LogicalAlarm'.<br />
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId VisiblePartInverse = GeneratedCodeHelper.CreateRelationId(73777);

        /// <summary>
        /// Relation 'LinkedAlarms':<br />
        /// Apply multiple alarm entries to one DbVariable.<br />
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId LinkedAlarms = GeneratedCodeHelper.CreateRelationId(4202506);

        /// <summary>
        /// Relation 'AttachedAlarms':<br />
        /// Attach an external alarm to a block.<br />
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId AttachedAlarms = GeneratedCodeHelper.CreateRelationId(4202502);

        /// <summary>
        /// Relation 'SubstituteAlarmContainer':<br />
        /// Container element for the SubstituteAlarm if relevant.<br />
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId SubstituteAlarmContainer = GeneratedCodeHelper.CreateRelationId(4202589);

        /// <summary>
        /// Relation 'SubstituteAlarmContainerInverse':<br />
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId SubstituteAlarmContainerInverse = GeneratedCodeHelper.CreateRelationId(4202590);

        /// <summary>
        /// Relation 'GeneratedByThis':<br />
        /// A DataStatement instance relates—via the 'GeneratedByThis' relation—to generated data instances (e.g. Version id).<br />
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId GeneratedByThis = GeneratedCodeHelper.CreateRelationId(2236439);

        /// <summary>
        /// Relation 'BlockComment':<br />
        /// A Bracket may have the role of a comment.<br />
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId BlockComment = GeneratedCodeHelper.CreateRelationId(2236425);

        /// <summary>
        /// Relation 'FromCodedToCorrectionElementsAlwaysCopy':<br />
        /// Link to coded correction element that are always copied with langchange<br />
        /// This relation is marked as 'obsolete' in the meta model and is about to be removed later on.<br />
        /// </summary>
        [System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId FromCodedToCorrectionElementsAlwaysCopy = GeneratedCodeHelper.CreateRelationId(2236497);

        /// <summary>
        /// Relation 'FromCodedToCorrectionElementsNeverCopy':<br />
        /// Link to coded correction element that are never copied with langchange<br />
        /// This relation is marked as 'obsolete' in the meta model and is about to be removed later on.<br />
        /// </summary>
        [System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId FromCodedToCorrectionElementsNeverCopy = GeneratedCodeHelper.CreateRelationId(2236499);

        /// <summary>
        /// Relation 'FromCodedToPlainAlwaysCopy':<br />
        /// Link to plain element that are always copied with langchange<br />
        /// This relation is marked as 'obsolete' in the meta model and is about to be removed later on.<br />
        /// </summary>
        [System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId FromCodedToPlainAlwaysCopy = GeneratedCodeHelper.CreateRelationId(2236494);

        /// <summary>
        /// Relation 'FromCodedToPlainNeverCopy':<br />
        /// Relation for link to plain elements that are switched synchrone but not automatically copied<br />
        /// This relation is marked as 'obsolete' in the meta model and is about to be removed later on.<br />
        /// </summary>
        [System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId FromCodedToPlainNeverCopy = GeneratedCodeHelper.CreateRelationId(2236496);

        /// <summary>
        /// Relation 'FromCorrectionElementToCodedAlwaysCopy':<br />
        /// Link to coded module that are always copied with langchange<br />
        /// This relation is marked as 'obsolete' in the meta model and is about to be removed later on.<br />
        /// </summary>
        [System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId FromCorrectionElementToCodedAlwaysCopy = GeneratedCodeHelper.CreateRelationId(2236498);

        /// <summary>
        /// Relation 'FromCorrectionElementToCodedNeverCopy':<br />
        /// Move from coded correction element to coded when content is changed<br />
        /// This relation is marked as 'obsolete' in the meta model and is about to be removed later on.<br />
        /// </summary>
        [System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId FromCorrectionElementToCodedNeverCopy = GeneratedCodeHelper.CreateRelationId(2236500);

        /// <summary>
        /// Relation 'FromPlainToCodedAlwaysCopy':<br />
        /// Link from plain element to coded module that are always copied with langchange<br />
        /// This relation is marked as 'obsolete' in the meta model and is about to be removed later on.<br />
        /// </summary>
        [System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId FromPlainToCodedAlwaysCopy = GeneratedCodeHelper.CreateRelationId(2236493);

        /// <summary>
        /// Relation 'FromPlainToCodedNeverCopy':<br />
        /// Link from plain element to coded module that are never copied with langchange<br />
        /// This relation is marked as 'obsolete' in the meta model and is about to be removed later on.<br />
        /// </summary>
        [System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId FromPlainToCodedNeverCopy = GeneratedCodeHelper.CreateRelationId(2236495);

        /// <summary>
        /// Relation 'TOProxy':<br />
        /// The reference in the LAD/FBD tree which points to an 'external' LAD/FBD element.<br />
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId TOProxy = GeneratedCodeHelper.CreateRelationId(2236524);

        /// <summary>
        /// Relation 'Interface':<br />
        /// An instance relates - via the 'Interface' relation - to its respective interface instance during OpenProject.<br />
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Interface = GeneratedCodeHelper.CreateRelationId(2236441);

        /// <summary>
        /// Relation 'UDTTypeSupervisionContainer':<br />
        /// Supervision container for UDT types related to a block.<br />
        /// Shortcut from UDT block to DataType: BlockMemoryLayout_Link.<br />
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId UDTTypeSupervisionContainer = GeneratedCodeHelper.CreateRelationId(4464664);

        /// <summary>
        /// Relation 'UserDataTypeExtensionDataBags':<br />
        /// A user data type features this association for it's data bag extension.<br />
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId UserDataTypeExtensionDataBags = GeneratedCodeHelper.CreateRelationId(2238474);

        /// <summary>
        /// Relation 'BlockToVersionElements':<br />
        /// Relation from block to VersionElements<br />
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId BlockToVersionElements = GeneratedCodeHelper.CreateRelationId(2237966);

        /// <summary>
        /// Relation 'CurrentInterface':<br />
        /// A block instance relates - via the 'CurrentInterface' instance of operand context.<br />
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId CurrentInterface = GeneratedCodeHelper.CreateRelationId(2237962);

        /// <summary>
        /// Relation 'CurrentLibraryInterface':<br />
        /// A library interface instance relates - via the 'CurrentInterface' instance of operand context.<br />
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId CurrentLibraryInterface = GeneratedCodeHelper.CreateRelationId(2237964);

        /// <summary>
        /// Relation 'InterfaceComments':<br />
        /// Holds the comments participating in this interface instance.<br />
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InterfaceComments = GeneratedCodeHelper.CreateRelationId(2237976);

        /// <summary>
        /// Relation 'TypeLibElementUsedByVersions':<br />
        /// Relation from type library element to version elements.<br />
        /// </summary>
        public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId TypeLibElementUsedByVersions = GeneratedCodeHelper.CreateRelationId(2237970);

        /// <summary>
        /// Full name of the type 'OnlineUserTypeData'.
        /// </summary>
        public static readonly string FullName = "Siemens.Simatic.Lang.Model.Blocks.OnlineUserTypeData";

        /// <summary>
        /// Metadata regarding incoming relations
        /// </summary>
        public static class InRelations
        {
            /// <summary>
            /// Relation 'RelatedObject':<br />
            /// An instance relates—via the 'RelatedObject' relation—to a 'RelatedPackage'-instance with a referral link.<br />
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId RelatedObject = GeneratedCodeHelper.CreateRelationId(270339);

            /// <summary>
            /// Relation 'InterfaceItems':<br />
            /// Aggregation of items within an interface.<br />
            /// Corresponding inverse relation 'InverseInterfaceItems'.<br />
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InterfaceItems = GeneratedCodeHelper.CreateRelationId(233997);

            /// <summary>
            /// Relation 'IsUsedBy':<br />
            /// An instance of the 'Namespace'-class is part of the 'IsUsing'-relation, where the current instance of 'Namespace' contains an 'IsUsing' instance, which is referencing to another instance of 'Namespace'. The 'IsUsedBy'-relation always points to the namespace occurrence instance, which is used within the the referenced namespace instance ('IsUsing').<br />
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId IsUsedBy = GeneratedCodeHelper.CreateRelationId(139368);

            /// <summary>
            /// Relation 'NamespaceElements':<br />
            /// A model element which belongs to a namespace.<br />
            /// An instance relates—via the 'NamespaceElements' relation—to its 'Namespace'-instance.<br />
            /// Corresponding forward relation 'Namespace'.<br />
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId NamespaceElements = GeneratedCodeHelper.CreateRelationId(139366);

            /// <summary>
            /// Relation 'SWObjectsBelongingToMe':<br />
            /// Reference to all SWObjects belonging to me.<br />
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId SWObjectsBelongingToMe = GeneratedCodeHelper.CreateRelationId(139355);

            /// <summary>
            /// Relation 'SWObjectData_IUnitElementAttributes_BaseUnitData_Inverse':<br />
            /// Backpointer to list of unit members.<br />
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId SWObjectData_IUnitElementAttributes_BaseUnitData_Inverse = GeneratedCodeHelper.CreateRelationId(159789);

            /// <summary>
            /// Relation 'DataTypeRefInverse':<br />
            /// An instance relates—via the 'DataTypeRefInverse' relation—to its direct derived instance with equal definition.<br />
            /// Corresponding forward relation 'DataTypeRef'.<br />
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId DataTypeRefInverse = GeneratedCodeHelper.CreateRelationId(139265);

            /// <summary>
            /// Relation 'AggregatedElements':<br />
            /// A contained element in an aggregated folder.<br />
            /// An instance relates—via the 'AggregatedElements' relation—to the 'AggregatedFolder' instance that contains.<br />
            /// Corresponding forward relation 'AggregatingFolder'.<br />
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId AggregatedElements = GeneratedCodeHelper.CreateRelationId(139283);

            /// <summary>
            /// Relation 'InterfaceData2UserTypeData':<br />
            /// An instance of UserTypeData relates—via this relation—to it's Interfacedata part.<br />
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InterfaceData2UserTypeData = GeneratedCodeHelper.CreateRelationId(2236442);

            /// <summary>
            /// Relation 'Consumer':<br />
            /// A client which uses the link of one object.<br />
            /// Corresponding forward relation 'InverseConsumer'.<br />
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Consumer = GeneratedCodeHelper.CreateRelationId(151588);

            /// <summary>
            /// Relation 'InverseScopedLinkMaintainer':<br />
            /// Inverse relation to the other side.<br />
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InverseScopedLinkMaintainer = GeneratedCodeHelper.CreateRelationId(151597);

            /// <summary>
            /// Relation 'Provider':<br />
            /// The source object witch is associated to the client.<br />
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Provider = GeneratedCodeHelper.CreateRelationId(151586);

            /// <summary>
            /// Relation 'Entry':<br />
            /// The source object witch is associated to the client.<br />
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Entry = GeneratedCodeHelper.CreateRelationId(172545);

            /// <summary>
            /// Relation 'DataTypeRef':<br />
            /// An instance relates—via the 'DataTypeRef' relation—to its 'ElementaryDataType'-instance from which it is derived.<br />
            /// Corresponding inverse relation 'DataTypeRefInverse'.<br />
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId DataTypeRef = GeneratedCodeHelper.CreateRelationId(139325);

            /// <summary>
            /// Relation 'ArrayElementsInverse':<br />
            /// A (sparse) subarray.<br />
            /// Corresponding forward relation 'ArrayElements'.<br />
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId ArrayElementsInverse = GeneratedCodeHelper.CreateRelationId(139328);

            /// <summary>
            /// Relation 'MembersInverse':<br />
            /// Inverse relation of UDT_Instance_2_UDTData.<br />
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId MembersInverse = GeneratedCodeHelper.CreateRelationId(139327);

            /// <summary>
            /// Relation 'Root':<br />
            /// A root reference model element that refers to another root (e.g. PLC/drive) in the Simatic Project.<br />
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Root = GeneratedCodeHelper.CreateRelationId(139331);

            /// <summary>
            /// Relation 'InvisibleParts':<br />
            /// Inverse relation to the other side.<br />
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InvisibleParts = GeneratedCodeHelper.CreateRelationId(73778);

            /// <summary>
            /// Relation 'Parts':<br />
            /// Inverse relation to the other side.<br />
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Parts = GeneratedCodeHelper.CreateRelationId(73774);

            /// <summary>
            /// Relation 'VisibleParts':<br />
            /// Inverse relation to the other side.<br />
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId VisibleParts = GeneratedCodeHelper.CreateRelationId(73776);

            /// <summary>
            /// Relation 'Children':<br />
            /// A relation between two objects of which one is a parent object.<br />
            /// Corresponding forward relation 'Parent'.<br />
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Children = GeneratedCodeHelper.CreateRelationId(73729);

            /// <summary>
            /// Relation 'DerivesTo':<br />
            /// Instance - OriginalInstance.<br />
            /// Corresponding forward relation 'IsDerivedFrom'.<br />
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId DerivesTo = GeneratedCodeHelper.CreateRelationId(73739);

            /// <summary>
            /// Relation 'IsDerivedFrom':<br />
            /// OriginalInstance - Instance.<br />
            /// Corresponding forward relation 'DerivesTo'.<br />
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId IsDerivedFrom = GeneratedCodeHelper.CreateRelationId(73738);

            /// <summary>
            /// Relation 'IsInstanceOf':<br />
            /// Inverse relation to the other side.<br />
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId IsInstanceOf = GeneratedCodeHelper.CreateRelationId(73736);

            /// <summary>
            /// Relation 'IsTypeOf':<br />
            /// Inverse relation to the other side.<br />
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId IsTypeOf = GeneratedCodeHelper.CreateRelationId(73737);

            /// <summary>
            /// Relation 'TRefParent':<br />
            /// Inverse relation to the other side.<br />
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId TRefParent = GeneratedCodeHelper.CreateRelationId(73746);

            /// <summary>
            /// Relation 'TextualReferences':<br />
            /// A relation to the contained textual references.<br />
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId TextualReferences = GeneratedCodeHelper.CreateRelationId(73745);

            /// <summary>
            /// Relation 'InverseTarget':<br />
            /// Inverse relation to the other side.<br />
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InverseTarget = GeneratedCodeHelper.CreateRelationId(73756);

            /// <summary>
            /// Relation 'BlockTitle2ParentBlock':<br />
            /// A relation to define the parent block of a block title instance<br />
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId BlockTitle2ParentBlock = GeneratedCodeHelper.CreateRelationId(2236426);

            /// <summary>
            /// Relation 'DisplayNameInverse':<br />
            /// An instance relates—via the 'DisplayName' relation—to its pseudonym.<br />
            /// Corresponding forward relation 'DisplayName'.<br />
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId DisplayNameInverse = GeneratedCodeHelper.CreateRelationId(139322);

            /// <summary>
            /// Relation 'InverseComment':<br />
            /// A comment may instance be used by many other objects.<br />
            /// Corresponding forward relation 'Comment'.<br />
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InverseComment = GeneratedCodeHelper.CreateRelationId(73744);

            /// <summary>
            /// Relation 'References':<br />
            /// An instance relates - via the 'References' relation - to its link references.<br />
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId References = GeneratedCodeHelper.CreateRelationId(73770);

            /// <summary>
            /// Relation 'ResourceAllocatorObjects':<br />
            /// Relation to an assignment object and a user-defined object.<br />
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId ResourceAllocatorObjects = GeneratedCodeHelper.CreateRelationId(73782);

            /// <summary>
            /// Relation 'LogicalAlarmParent':<br />
            /// Relation between external and internal alarms.<br />
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId LogicalAlarmParent = GeneratedCodeHelper.CreateRelationId(4202505);

            /// <summary>
            /// Relation 'PhysicalParent':<br />
            /// Relation from a direct driver alarm to external alarm metadata.<br />
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId PhysicalParent = GeneratedCodeHelper.CreateRelationId(4202501);

            /// <summary>
            /// Relation 'SubstituteAlarmContainer':<br />
            /// Container element for the SubstituteAlarm if relevant.<br />
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId SubstituteAlarmContainer = GeneratedCodeHelper.CreateRelationId(4202589);

            /// <summary>
            /// Relation 'SubstituteAlarmContainerInverse':<br />
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId SubstituteAlarmContainerInverse = GeneratedCodeHelper.CreateRelationId(4202590);

            /// <summary>
            /// Relation 'BracketGroupForSWObjectsToBracketChildren':<br />
            /// A relation between main and sub instruction, between main instruction and statement, and between sub instruction and statement.<br />
            /// Edge direction: From the parent-element to the child (sub instruction, ...).<br />
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId BracketGroupForSWObjectsToBracketChildren = GeneratedCodeHelper.CreateRelationId(2236421);

            /// <summary>
            /// Relation 'GeneratedFromMaster':<br />
            /// A data statement instance relates—via the 'GeneratedFromMaster' relation—to the 'OriginalData'/'D_LinM'/'D_LinD' instance from which the current instance is generated.<br />
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId GeneratedFromMaster = GeneratedCodeHelper.CreateRelationId(2236440);

            /// <summary>
            /// Relation 'FromCodedToCorrectionElementsAlwaysCopy':<br />
            /// Relation for link from coded module to correction elements<br />
            /// This relation is marked as 'obsolete' in the meta model and is about to be removed later on.<br />
            /// </summary>
            [System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId FromCodedToCorrectionElementsAlwaysCopy = GeneratedCodeHelper.CreateRelationId(2236497);

            /// <summary>
            /// Relation 'FromCodedToCorrectionElementsNeverCopy':<br />
            /// Relation for link from coded module to correction elements<br />
            /// This relation is marked as 'obsolete' in the meta model and is about to be removed later on.<br />
            /// </summary>
            [System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId FromCodedToCorrectionElementsNeverCopy = GeneratedCodeHelper.CreateRelationId(2236499);

            /// <summary>
            /// Relation 'FromCodedToPlainAlwaysCopy':<br />
            /// Relation for link from coded module to plain elements that are always copied with langchange<br />
            /// This relation is marked as 'obsolete' in the meta model and is about to be removed later on.<br />
            /// </summary>
            [System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId FromCodedToPlainAlwaysCopy = GeneratedCodeHelper.CreateRelationId(2236494);

            /// <summary>
            /// Relation 'FromCodedToPlainNeverCopy':<br />
            /// Relation for link from coded module to plain elements that that are never copied with langchange<br />
            /// This relation is marked as 'obsolete' in the meta model and is about to be removed later on.<br />
            /// </summary>
            [System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId FromCodedToPlainNeverCopy = GeneratedCodeHelper.CreateRelationId(2236496);

            /// <summary>
            /// Relation 'FromCorrectionElementToCodedAlwaysCopy':<br />
            /// Relation for link from correction element to coded module that are always copied with langchange<br />
            /// This relation is marked as 'obsolete' in the meta model and is about to be removed later on.<br />
            /// </summary>
            [System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId FromCorrectionElementToCodedAlwaysCopy = GeneratedCodeHelper.CreateRelationId(2236498);

            /// <summary>
            /// Relation 'FromCorrectionElementToCodedNeverCopy':<br />
            /// Move from coded correction element to coded when content is changed<br />
            /// This relation is marked as 'obsolete' in the meta model and is about to be removed later on.<br />
            /// </summary>
            [System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId FromCorrectionElementToCodedNeverCopy = GeneratedCodeHelper.CreateRelationId(2236500);

            /// <summary>
            /// Relation 'FromPlainToCodedAlwaysCopy':<br />
            /// Relation for link from plain element to coded module that are always copied with langchange<br />
            /// This relation is marked as 'obsolete' in the meta model and is about to be removed later on.<br />
            /// </summary>
            [System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId FromPlainToCodedAlwaysCopy = GeneratedCodeHelper.CreateRelationId(2236493);

            /// <summary>
            /// Relation 'FromPlainToCodedNeverCopy':<br />
            /// Relation for link from plain element to coded module that that are never copied with langchange<br />
            /// This relation is marked as 'obsolete' in the meta model and is about to be removed later on.<br />
            /// </summary>
            [System.Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId FromPlainToCodedNeverCopy = GeneratedCodeHelper.CreateRelationId(2236495);

            /// <summary>
            /// Relation 'TOProxySource':<br />
            /// The relation points to the 'real' location of the 'external' information.<br />
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId TOProxySource = GeneratedCodeHelper.CreateRelationId(2236523);

            /// <summary>
            /// Relation 'Parent':<br />
            /// An instance relates—via the 'Parent' relation—to its encapsulating instance.<br />
            /// Corresponding forward relation 'Children'.<br />
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId Parent = GeneratedCodeHelper.CreateRelationId(2238473);

            /// <summary>
            /// Relation 'DocumentHandleDataToCoreObject':<br />
            /// A relation between a CoreObject which is imported from a document and a document handle data.<br />
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId DocumentHandleDataToCoreObject = GeneratedCodeHelper.CreateRelationId(2240003);

            /// <summary>
            /// Relation 'IdentContainerInverse':<br />
            /// An instance of identifier container referencing core objects.<br />
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId IdentContainerInverse = GeneratedCodeHelper.CreateRelationId(2236929);

            /// <summary>
            /// Relation 'TypeOperandToProgramObj':<br />
            /// Links type operands to owning program object.<br />
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId TypeOperandToProgramObj = GeneratedCodeHelper.CreateRelationId(2236939);

            /// <summary>
            /// Relation 'TypeOperandToProgramObject':<br />
            /// Links type operands to owning program object.<br />
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId TypeOperandToProgramObject = GeneratedCodeHelper.CreateRelationId(2236951);

            /// <summary>
            /// Relation 'ParentObject':<br />
            /// In the case that the operand is an ELEMENT of a non-elementary data type, this relation is created - the relation points to the master UDT.<br />
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId ParentObject = GeneratedCodeHelper.CreateRelationId(4464666);

            /// <summary>
            /// Relation 'ParentUDT':<br />
            /// The relation points to the master UDT of element types.<br />
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId ParentUDT = GeneratedCodeHelper.CreateRelationId(4464663);

            /// <summary>
            /// Relation 'InverseInterfaceComments':<br />
            /// A data statement of a comment links back to the interface item.<br />
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId InverseInterfaceComments = GeneratedCodeHelper.CreateRelationId(2237975);

            /// <summary>
            /// Relation 'UsedByBlock':<br />
            /// A block instance relates - via the 'UsedByBlock' relation to an actual usage of a shared library block.<br />
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId UsedByBlock = GeneratedCodeHelper.CreateRelationId(2237961);

            /// <summary>
            /// Relation 'UsedByLibraryBlocks':<br />
            /// A library interface instance relates - via the 'UsedByLibraryBlocks' relation to a code block usage of this library block.<br />
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId UsedByLibraryBlocks = GeneratedCodeHelper.CreateRelationId(2237963);

            /// <summary>
            /// Relation 'UsedTypeLibElements':<br />
            /// Relation from version elements to type library elements.<br />
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId UsedTypeLibElements = GeneratedCodeHelper.CreateRelationId(2237969);

            /// <summary>
            /// Relation 'VersionElementToBlock':<br />
            /// Relation from version element to block.<br />
            /// </summary>
            public static readonly Siemens.Automation.ObjectFrame.Meta.RelationId VersionElementToBlock = GeneratedCodeHelper.CreateRelationId(2237965);
        }
    }
}
