using System;
using System.CodeDom.Compiler;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Private;

namespace Siemens.Welrator.Lang.Model.Blocks {
  /// <summary>
  /// Provides static methods for creation of coreobject type: OnlineCodeBlockData
  /// </summary>
  [GeneratedCode("Siemens.Automation.ObjectFrame.CodeGenerator", "20.0.0.0")]
  public static class OnlineCodeBlockData {

/// <summary>
/// Instantiates a new in-memory-only CoreObject of the type 'OnlineCodeBlockData'. 
/// the CoreObject does not have an identity yet. 
/// The CoreObject is not registered at the CoreObject's identityprovider. 
/// A Refresh of the current or the parent coreobject will NOT find this object. 
/// As consequence of this, a 'SaveAll' NEVER persists the object. 
/// The only way to check for changes is to call 'HasChanges(HasChangesMode.THIS)' 
/// or querying coreobject based relations.
/// To register the coreobject in the core's identity provider, use 
/// Refresh(parent) after creating the new object.
/// </summary>
/// <param name="context">the root coreobjectcontext for this core</param>
/// <returns>A new 'OnlineCodeBlockData' CoreObject</returns>
    public static ICoreObject CreateInstance(ICoreContext context) {
      return GeneratedCodeHelper.CreateInstance(context, TypeId, null, null);
    }
    /// <summary>
    /// Instantiates a new in-memory-only CoreObject of the type 'OnlineCodeBlockData'. 
    /// the CoreObject does not have an identity yet. 
    /// The CoreObject is not registered at the CoreObject's identityprovider. 
    /// A Refresh of the current or the parent coreobject will NOT find this object. 
    /// As consequence of this, a 'SaveAll' NEVER persists the object. 
    /// The only way to check for changes is to call 'HasChanges(HasChangesMode.THIS)' 
    /// or querying coreobject based relations.
    /// To register the coreobject in the core's identity provider, use 
    /// Refresh(parent) after creating the new object.
    /// </summary>
    /// <param name="context">the root coreobjectcontext for this core</param>
    /// <param name="parent">the parent coreobject, or 'null' if this object has no parent</param>
    /// <returns>A new 'OnlineCodeBlockData' CoreObject</returns>
    public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent) {
      return GeneratedCodeHelper.CreateInstance(context, TypeId, parent, null);
    }
    /// <summary>
    /// Instantiates a new in-memory-only CoreObject of the type 'OnlineCodeBlockData'. 
    /// the CoreObject does not have an identity yet. 
    /// The CoreObject is not registered at the CoreObject's identityprovider. 
    /// A Refresh of the current or the parent coreobject will NOT find this object. 
    /// As consequence of this, a 'SaveAll' NEVER persists the object. 
    /// The only way to check for changes is to call 'HasChanges(HasChangesMode.THIS)' 
    /// or querying coreobject based relations.
    /// To register the coreobject in the core's identity provider, use 
    /// Refresh(parent) after creating the new object.
    /// </summary>
    /// <param name="context">the root coreobjectcontext for this core</param>
    /// <param name="parent">the parent coreobject, or 'null' if this object has no parent</param>
    /// <param name="createParams">creation parameters</param>
    /// <returns>A new 'OnlineCodeBlockData' CoreObject</returns>
    public static ICoreObject CreateInstance(ICoreContext context, ICoreObject parent, ICreateParams createParams) {
      return GeneratedCodeHelper.CreateInstance(context, TypeId, parent, createParams);
    }
    /// <summary>
    /// Instantiates a new in-memory-only CoreObject of the type 'OnlineCodeBlockData'. 
    /// the CoreObject does not have an identity yet. 
    /// The CoreObject is not registered at the CoreObject's identityprovider. 
    /// A Refresh of the current or the parent coreobject will NOT find this object. 
    /// As consequence of this, a 'SaveAll' NEVER persists the object. 
    /// The only way to check for changes is to call 'HasChanges(HasChangesMode.THIS)' 
    /// or querying coreobject based relations.
    /// To register the coreobject in the core's identity provider, use 
    /// Refresh(parent) after creating the new object.
    /// </summary>
    /// <param name="context">the root coreobjectcontext for this core</param>
    /// <param name="parent">the parent coreobject, or 'null' if this object has no parent</param>
    /// <param name="count">the number of objects to create</param>
    /// <returns>a collection containing 'count' new 'OnlineCodeBlockData' CoreObjects</returns>
    public static ICoreObjectCollection CreateInstances(ICoreContext context, ICoreObject parent, int count) {
      return GeneratedCodeHelper.CreateInstances(context, TypeId, parent, count, null);
    }
    /// <summary>
    /// Instantiates a new in-memory-only CoreObject of the type 'OnlineCodeBlockData'. 
    /// the CoreObject does not have an identity yet. 
    /// The CoreObject is not registered at the CoreObject's identityprovider. 
    /// A Refresh of the current or the parent coreobject will NOT find this object. 
    /// As consequence of this, a 'SaveAll' NEVER persists the object. 
    /// The only way to check for changes is to call 'HasChanges(HasChangesMode.THIS)' 
    /// or querying coreobject based relations.
    /// To register the coreobject in the core's identity provider, use 
    /// Refresh(parent) after creating the new object.
    /// </summary>
    /// <param name="context">the root coreobjectcontext for this core</param>
    /// <param name="parent">the parent coreobject, or 'null' if this object has no parent</param>
    /// <param name="count">the number of objects to create</param>
    /// <param name="createParams">creation parameters</param>
    /// <returns>a collection containing 'count' new 'OnlineCodeBlockData' CoreObjects</returns>
    public static ICoreObjectCollection CreateInstances(ICoreContext context, ICoreObject parent, int count, ICreateParams createParams) {
      return GeneratedCodeHelper.CreateInstances(context, TypeId, parent, count, createParams);
    }

/// <summary>
/// Identifies the meta type of 'OnlineCodeBlockData'
/// </summary>
    public static readonly TypeId TypeId = GeneratedCodeHelper.CreateTypeId(2234625);

/// <summary>
/// Defines new relation 'BelongsTo' 
/// This relation is a reference to the new parent within a hierarchy of Code- and/or DataBlocks. 
/// </summary>
    public static readonly RelationId BelongsTo = GeneratedCodeHelper.CreateRelationId(139334);


/// <summary>
/// Defines new relation 'DataTypeRefInverse' 
/// Inverse side of DataTypeRef
/// </summary>
    public static readonly RelationId DataTypeRefInverse = GeneratedCodeHelper.CreateRelationId(139265);


/// <summary>
/// Defines new relation 'IsGeneratedFrom' 
/// This relation contains the container-object which is the source of the current generated container-object.
/// </summary>
    public static readonly RelationId IsGeneratedFrom = GeneratedCodeHelper.CreateRelationId(139340);


/// <summary>
/// Defines new relation 'HandledEvent' 
/// Relates a handler type to events it can processTarget:Hopr 
/// </summary>
    public static readonly RelationId HandledEvent = GeneratedCodeHelper.CreateRelationId(139344);


/// <summary>
/// Defines new relation 'AggregatingFolder' 
/// The folder that aggregates (contains) this object.
/// </summary>
    public static readonly RelationId AggregatingFolder = GeneratedCodeHelper.CreateRelationId(139280);


/// <summary>
/// Defines new relation 'GeneratedByThis' 
/// This relation contains a list of container objects which a generated by the object containing this relation.
/// </summary>
    public static readonly RelationId GeneratedByThis = GeneratedCodeHelper.CreateRelationId(139336);


/// <summary>
/// Defines new relation 'Interface' 
/// This relation refers to the input / output / temp interface of a block.
/// </summary>
    public static readonly RelationId Interface = GeneratedCodeHelper.CreateRelationId(139335);


/// <summary>
/// Defines new relation 'DisplayName' 
/// Define the consumer side of the DisplayName relationship - provides a display name via Attributes when refreshed.
/// </summary>
    public static readonly RelationId DisplayName = GeneratedCodeHelper.CreateRelationId(139321);


/// <summary>
/// Defines new relation 'IsUsing' 
/// Establish global relation of type IsUsing
/// </summary>
    public static readonly RelationId IsUsing = GeneratedCodeHelper.CreateRelationId(139367);


/// <summary>
/// Defines new relation 'Namespace' 
/// The namespace to which the DataType/DataBlock belongs.
/// </summary>
    public static readonly RelationId Namespace = GeneratedCodeHelper.CreateRelationId(139365);


/// <summary>
/// Defines new relation 'LoadableBinaries' 
/// Relation: contains the binaries of a CPU which are loadable to the CPU ('SRCFILE' runs only on PC, the binary compile module is the line above - but that one does not have the same navigation mechanism / it seams).
/// </summary>
    public static readonly RelationId LoadableBinaries = GeneratedCodeHelper.CreateRelationId(139342);


/// <summary>
/// Defines new relation 'Sources' 
/// Contains the ExternalSource which is loaded from STEP7 V4.0. With this ExternalSource the ST retains its old name that was previously removed from the other Containerobjects.
/// </summary>
    public static readonly RelationId Sources = GeneratedCodeHelper.CreateRelationId(139341);


/// <summary>
/// Defines new relation 'BracketOwnerToBracketGroupForSWObjects' 
/// Relation from BracketOwner to BracketGroupForSWObject.
/// </summary>
    public static readonly RelationId BracketOwnerToBracketGroupForSWObjects = GeneratedCodeHelper.CreateRelationId(2236420);


/// <summary>
/// Defines new relation 'ChildToParentBracketGroupForSwObjects' 
/// ChildToParent relation of type Bracket between BracketParent and BracketChildren.
/// </summary>
    public static readonly RelationId ChildToParentBracketGroupForSwObjects = GeneratedCodeHelper.CreateRelationId(2236422);


/// <summary>
/// Defines new relation 'SWObjectData2TypeOperandData' 
/// </summary>
    public static readonly RelationId SWObjectData2TypeOperandData = GeneratedCodeHelper.CreateRelationId(2236952);


/// <summary>
/// Defines new relation 'SWObjectData2TypeOperandIdentContainerData' 
/// </summary>
    public static readonly RelationId SWObjectData2TypeOperandIdentContainerData = GeneratedCodeHelper.CreateRelationId(2236940);


/// <summary>
/// Defines new relation 'SWObjectData_IUnitElementAttributes_BaseUnitData' 
/// Relation between SW-Object and BaseUnit LenUnits & TimeUnits needed for export/import/tool11/codegeneration EONWB-3003
/// </summary>
    public static readonly RelationId SWObjectData_IUnitElementAttributes_BaseUnitData = GeneratedCodeHelper.CreateRelationId(159788);


/// <summary>
/// Defines new relation 'Children' 
/// The children of a core object. Aggregation is ensured by complementary IsChildOf relation.
/// </summary>
    public static readonly RelationId Children = GeneratedCodeHelper.CreateRelationId(73729);


/// <summary>
/// Defines new relation 'Comment' 
/// The comment for a core object (NOT an attribute object).
/// </summary>
    [Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
    public static readonly RelationId Comment = GeneratedCodeHelper.CreateRelationId(73743);


/// <summary>
/// Defines new relation 'CoreObject2IdentContainer' 
/// </summary>
    public static readonly RelationId CoreObject2IdentContainer = GeneratedCodeHelper.CreateRelationId(2236930);


/// <summary>
/// Defines new relation 'DerivesTo' 
/// The core object from which this core object is derived (using IsTypeOf and IsInstanceOf).
/// </summary>
    public static readonly RelationId DerivesTo = GeneratedCodeHelper.CreateRelationId(73739);


/// <summary>
/// Defines new relation 'Environment' 
/// The environment of a core object enables to resolve all links within the cluster or document of a core object in the overall context.  The environment is the associated core context in non-persistent form.  The environment is necessary to know which other core contexts will be queried for relation resolution.
/// </summary>
    public static readonly RelationId Environment = GeneratedCodeHelper.CreateRelationId(73740);


/// <summary>
/// Defines new relation 'InverseConsumer' 
/// The inverse endpoint of a BA system connection.
/// </summary>
    public static readonly RelationId InverseConsumer = GeneratedCodeHelper.CreateRelationId(151589);


/// <summary>
/// Defines new relation 'InverseEntry' 
/// Inverse relation for the source or target of a Virtual Link.
/// </summary>
    public static readonly RelationId InverseEntry = GeneratedCodeHelper.CreateRelationId(172546);


/// <summary>
/// Defines new relation 'InverseInterfaceItems' 
/// Inverse relation
/// </summary>
    public static readonly RelationId InverseInterfaceItems = GeneratedCodeHelper.CreateRelationId(233998);


/// <summary>
/// Defines new relation 'InverseProvider' 
/// The inverse endpoint of a BA system connection.
/// </summary>
    public static readonly RelationId InverseProvider = GeneratedCodeHelper.CreateRelationId(151587);


/// <summary>
/// Defines new relation 'InverseReferences' 
/// The inverse of relation ReferenceBy
/// </summary>
    public static readonly RelationId InverseReferences = GeneratedCodeHelper.CreateRelationId(73771);


/// <summary>
/// Defines new relation 'InverseResourceAllocatorObjects' 
/// Specifies the inverse relation of ResourceAllocatorObjects.
/// This relation is stored at the CoreObject which is allocated in a workplace
/// (e.g. IEditTool, IEditToolProject, IPlantRoot)
/// </summary>
    public static readonly RelationId InverseResourceAllocatorObjects = GeneratedCodeHelper.CreateRelationId(73783);


/// <summary>
/// Defines new relation 'InvisiblePartInverse' 
/// The inverse relation of InvisibleParts.
/// </summary>
    public static readonly RelationId InvisiblePartInverse = GeneratedCodeHelper.CreateRelationId(73779);


/// <summary>
/// Defines new relation 'IsDerivedFrom' 
/// One object is derived from other (may be only for classes)
/// </summary>
    public static readonly RelationId IsDerivedFrom = GeneratedCodeHelper.CreateRelationId(73738);


/// <summary>
/// Defines new relation 'IsInstanceOf' 
/// TCE only
/// </summary>
    public static readonly RelationId IsInstanceOf = GeneratedCodeHelper.CreateRelationId(73736);


/// <summary>
/// Defines new relation 'IsTypeOf' 
/// TCE only
/// </summary>
    public static readonly RelationId IsTypeOf = GeneratedCodeHelper.CreateRelationId(73737);


/// <summary>
/// Defines new relation 'Parent' 
/// The parent of a core object. Aggregation is ensured by complementary IsParentOf relation.
/// </summary>
    public static readonly RelationId Parent = GeneratedCodeHelper.CreateRelationId(73730);


/// <summary>
/// Defines new relation 'PartInverse' 
/// The inverse relation of Parts, where both the invisible and the visible parts 
/// shall be returned.  
/// </summary>
    public static readonly RelationId PartInverse = GeneratedCodeHelper.CreateRelationId(73775);


/// <summary>
/// Defines new relation 'RelatedPackage' 
/// Describe relation to the package and type
/// </summary>
    public static readonly RelationId RelatedPackage = GeneratedCodeHelper.CreateRelationId(270340);


/// <summary>
/// Defines new relation 'ScopedLinkMaintainer' 
/// The inverse endpoint of a BA system connection.
/// </summary>
    public static readonly RelationId ScopedLinkMaintainer = GeneratedCodeHelper.CreateRelationId(151598);


/// <summary>
/// Defines new relation 'SourceDocument' 
/// Supports the resolution of a (user) object reference.
/// </summary>
    public static readonly RelationId SourceDocument = GeneratedCodeHelper.CreateRelationId(2240004);


/// <summary>
/// Defines new relation 'TRefParent' 
/// The parent to which a relative textual reference is defined.
/// </summary>
    public static readonly RelationId TRefParent = GeneratedCodeHelper.CreateRelationId(73746);


/// <summary>
/// Defines new relation 'Target' 
/// The enddpoint of a point-to-point relation(a reference, a link)
/// </summary>
    public static readonly RelationId Target = GeneratedCodeHelper.CreateRelationId(73731);


/// <summary>
/// Defines new relation 'TextualReferences' 
/// Assists the determination of a 'withdrawal'-marker.  
/// If a container is withdrawn, all references pointing to some 
/// other container are more or less automatically and anonymously 
/// marked as withdrawn, too.
/// </summary>
    public static readonly RelationId TextualReferences = GeneratedCodeHelper.CreateRelationId(73745);


/// <summary>
/// Defines new relation 'UDTInstSupervisionContainer' 
/// Target 'UDTSupervisionData' taken from the 'Siemens.Welrator.Lang.Model.Designer' namespace.
/// </summary>
    public static readonly RelationId UDTInstSupervisionContainer = GeneratedCodeHelper.CreateRelationId(4464667);


/// <summary>
/// Defines new relation 'VisiblePartInverse' 
/// The inverse relation of VisibleParts.
/// </summary>
    public static readonly RelationId VisiblePartInverse = GeneratedCodeHelper.CreateRelationId(73777);


/// <summary>
/// Defines new relation 'LinkedAlarms' 
/// Link between an alarm object and its dispatcher
/// The alarm objects (alarms or events) belong to the folder DeviceAlarmList of their device
/// The AlarmDispatcher object belongs to the PlantStructure
/// In the class model (ClassC and ClassP), the dispatcher object's filesystem container is derived from the alarm object's filesystem container,
/// so that the dispatchers can be combined with the alarm objects using a TRef relation with resolve scope PARENT
/// The alarm objects can then be detected, using the inverse relation
/// </summary>
    public static readonly RelationId LinkedAlarms = GeneratedCodeHelper.CreateRelationId(4202506);


/// <summary>
/// Defines new relation 'AttachedAlarms' 
/// Link between a logical alarm object and an alarm object
/// </summary>
    public static readonly RelationId AttachedAlarms = GeneratedCodeHelper.CreateRelationId(4202502);


/// <summary>
/// Defines new relation 'SubstituteAlarmContainer' 
/// Link between alarm object and a container for substituting alarm data
/// 
/// Target type choice: AlarmSubstituteContainer or AlarmSubstituteContainer_Ext
/// </summary>
    public static readonly RelationId SubstituteAlarmContainer = GeneratedCodeHelper.CreateRelationId(4202589);


/// <summary>
/// Defines new relation 'SubstituteAlarmContainerInverse' 
/// Link between a container for substituting alarm data and an alarm object
/// 
/// Source type choice: DiagnoseAlarmObject or DiagnoseAlarmObject_Ext
/// </summary>
    public static readonly RelationId SubstituteAlarmContainerInverse = GeneratedCodeHelper.CreateRelationId(4202590);


/// <summary>
/// Defines new relation 'CPURedundancyErrorrEvents' 
/// Relation between a SWObjectData(with EventID 2236518/2236482) and 
/// the events that occurred at the same time before the error was found
/// 
/// Target-CoreObject: Siemens.Welrator.Lang.Model.CPU.CPURedundancyErrorEvent
/// </summary>
    public static readonly RelationId CPURedundancyErrorrEvents = GeneratedCodeHelper.CreateRelationId(2236518);


/// <summary>
/// Defines new relation 'CodeBlockData2IpoEvents' 
/// Link from 'CodeBlockData' to 'IpoEvents'.
/// </summary>
    public static readonly RelationId CodeBlockData2IpoEvents = GeneratedCodeHelper.CreateRelationId(2236488);


/// <summary>
/// Defines new relation 'CodeBlockExtensionDataBags' 
/// A list of 'CodeBlockExtensionDataBag's that want to be informed about special events within the block.
/// </summary>
    public static readonly RelationId CodeBlockExtensionDataBags = GeneratedCodeHelper.CreateRelationId(2238470);


/// <summary>
/// Defines new relation 'CommunicationEvents' 
/// Relation between a SWObjectData(with EventID 2236518/2236482) and 
/// the events that occurred at the same time before the error was found
/// 
/// Target-CoreObject: Siemens.Welrator.System.Coremodel.Profibus.CommunicationEvent
/// </summary>
    public static readonly RelationId CommunicationEvents = GeneratedCodeHelper.CreateRelationId(2236476);


/// <summary>
/// Defines new relation 'CyclicInterruptEvents' 
/// Link from 'CodeBlockData' to 'CyclicInterruptEvents'.
/// </summary>
    public static readonly RelationId CyclicInterruptEvents = GeneratedCodeHelper.CreateRelationId(2236470);


/// <summary>
/// Defines new relation 'FromCodeBlockDataToInfoData' 
/// </summary>
    public static readonly RelationId FromCodeBlockDataToInfoData = GeneratedCodeHelper.CreateRelationId(2236424);


/// <summary>
/// Defines new relation 'IOAccessErrorEvents' 
/// Link from 'CodeBlockData' to 'IOAccessErrorEvents'.
/// </summary>
    public static readonly RelationId IOAccessErrorEvents = GeneratedCodeHelper.CreateRelationId(2236486);


/// <summary>
/// Defines new relation 'IORedundancyErrorrEvents' 
/// Relation between a SWObjectData(with EventID 2236518/2236482) and 
/// the events that occurred at the same time before the error was found
/// 
/// Target-CoreObject: Siemens.Welrator.Lang.Model.CPU.IORedundancyErrorEvent
/// </summary>
    public static readonly RelationId IORedundancyErrorrEvents = GeneratedCodeHelper.CreateRelationId(2236516);


/// <summary>
/// Defines new relation 'ImplementationToReferencingObjects' 
/// </summary>
    public static readonly RelationId ImplementationToReferencingObjects = GeneratedCodeHelper.CreateRelationId(2236428);


/// <summary>
/// Defines new relation 'LookAheadEvents' 
/// Relation between a SWObjectData(with EventID 2236518/2236482) and 
/// the events that occurred at the same time before the error was found
/// 
/// Target-CoreObject: Siemens.Welrator.Lang.Model.CPU.LookAheadEvent
/// </summary>
    public static readonly RelationId LookAheadEvents = GeneratedCodeHelper.CreateRelationId(2236520);


/// <summary>
/// Defines new relation 'OBConstant' 
/// </summary>
    public static readonly RelationId OBConstant = GeneratedCodeHelper.CreateRelationId(2236429);


/// <summary>
/// Defines new relation 'PeripheralAccessErrorEvents' 
/// Link from 'CodeBlockData' to 'PeripheralAccessErrorEvents'.
/// </summary>
    public static readonly RelationId PeripheralAccessErrorEvents = GeneratedCodeHelper.CreateRelationId(2236482);


/// <summary>
/// Defines new relation 'ProfileEvents' 
/// Relation between a SWObjectData(with EventID 2236518/2236482) and 
/// the events that occurred at the same time before the error was found
/// 
/// Target-CoreObject: Siemens.Welrator.Lang.Model.CPU.ProfileEvent
/// </summary>
    public static readonly RelationId ProfileEvents = GeneratedCodeHelper.CreateRelationId(2236502);


/// <summary>
/// Defines new relation 'ProgrammingErrorEvents' 
/// Link from 'CodeBlockData' to 'ProgrammingErrorEvents'.
/// </summary>
    public static readonly RelationId ProgrammingErrorEvents = GeneratedCodeHelper.CreateRelationId(2236484);


/// <summary>
/// Defines new relation 'PullPlugEvents' 
/// Relation between a SWObjectData(with EventID 2236518/2236482) and 
/// the events that occurred at the same time before the error was found
/// 
/// Target-CoreObject: Siemens.Welrator.Lang.Model.Profibus.PullPlugEvent
/// </summary>
    public static readonly RelationId PullPlugEvents = GeneratedCodeHelper.CreateRelationId(2236478);


/// <summary>
/// Defines new relation 'RackStationFailureEvents' 
/// Link from 'CodeBlockData' to 'RackStationFailureEvents'.
/// </summary>
    public static readonly RelationId RackStationFailureEvents = GeneratedCodeHelper.CreateRelationId(2236480);


/// <summary>
/// Defines new relation 'ReferencedImplementations' 
/// </summary>
    [Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
    public static readonly RelationId ReferencedImplementations = GeneratedCodeHelper.CreateRelationId(2236427);


/// <summary>
/// Defines new relation 'StatusEvents' 
/// Relation between a SWObjectData(with EventID 2236518/2236482) and 
/// the events that occurred at the same time before the error was found
/// 
/// Target-CoreObject: Siemens.Welrator.Lang.Model.Profibus.StatusEvent
/// </summary>
    public static readonly RelationId StatusEvents = GeneratedCodeHelper.CreateRelationId(2236506);


/// <summary>
/// Defines new relation 'SupervisionContainer' 
/// Target 'SupervisionContainer' taken from the 'Siemens.Welrator.Lang.Model.Designer' namespace.
/// </summary>
    public static readonly RelationId SupervisionContainer = GeneratedCodeHelper.CreateRelationId(4464656);


/// <summary>
/// Defines new relation 'SynchronousCycleEvents' 
/// Relation between a SWObjectData(with EventID 2236518/2236482) and 
/// the events that occurred at the same time before the error was found
/// 
/// Target-CoreObject: Siemens.Welrator.Lang.Model.CPU.SynchronousCycleEvent
/// </summary>
    public static readonly RelationId SynchronousCycleEvents = GeneratedCodeHelper.CreateRelationId(2236508);


/// <summary>
/// Defines new relation 'SystemTextLists' 
/// </summary>
    public static readonly RelationId SystemTextLists = GeneratedCodeHelper.CreateRelationId(2236431);


/// <summary>
/// Defines new relation 'TimeDelayEvents' 
/// Link from 'CodeBlockData' to 'TimeDelayEvents'.
/// </summary>
    public static readonly RelationId TimeDelayEvents = GeneratedCodeHelper.CreateRelationId(2236466);


/// <summary>
/// Defines new relation 'TimeOfDayEvents' 
/// Link from 'CodeBlockData' to 'TimeOfDayEvents'.
/// </summary>
    public static readonly RelationId TimeOfDayEvents = GeneratedCodeHelper.CreateRelationId(2236468);


/// <summary>
/// Defines new relation 'TransformationEvents' 
/// Relation between a SWObjectData(with EventID 2236518/2236482) and 
/// the events that occurred at the same time before the error was found
/// 
/// Target-CoreObject: Siemens.Welrator.Lang.Model.CPU.TransformationEvent
/// </summary>
    public static readonly RelationId TransformationEvents = GeneratedCodeHelper.CreateRelationId(2236514);


/// <summary>
/// Defines new relation 'UpdateEvents' 
/// Link from 'CodeBlockData' to 'CommUpdateEvents'.
/// </summary>
    public static readonly RelationId UpdateEvents = GeneratedCodeHelper.CreateRelationId(2236504);


/// <summary>
/// Defines new relation 'BlockComment' 
/// </summary>
    public static readonly RelationId BlockComment = GeneratedCodeHelper.CreateRelationId(2236425);


/// <summary>
/// Defines new relation 'FromCodedToCorrectionElementsAlwaysCopy' 
/// </summary>
    [Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
    public static readonly RelationId FromCodedToCorrectionElementsAlwaysCopy = GeneratedCodeHelper.CreateRelationId(2236497);


/// <summary>
/// Defines new relation 'FromCodedToCorrectionElementsNeverCopy' 
/// </summary>
    [Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
    public static readonly RelationId FromCodedToCorrectionElementsNeverCopy = GeneratedCodeHelper.CreateRelationId(2236499);


/// <summary>
/// Defines new relation 'FromCodedToPlainAlwaysCopy' 
/// </summary>
    [Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
    public static readonly RelationId FromCodedToPlainAlwaysCopy = GeneratedCodeHelper.CreateRelationId(2236494);


/// <summary>
/// Defines new relation 'FromCodedToPlainNeverCopy' 
/// </summary>
    [Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
    public static readonly RelationId FromCodedToPlainNeverCopy = GeneratedCodeHelper.CreateRelationId(2236496);


/// <summary>
/// Defines new relation 'FromCorrectionElementToCodedAlwaysCopy' 
/// </summary>
    [Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
    public static readonly RelationId FromCorrectionElementToCodedAlwaysCopy = GeneratedCodeHelper.CreateRelationId(2236498);


/// <summary>
/// Defines new relation 'FromCorrectionElementToCodedNeverCopy' 
/// </summary>
    [Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
    public static readonly RelationId FromCorrectionElementToCodedNeverCopy = GeneratedCodeHelper.CreateRelationId(2236500);


/// <summary>
/// Defines new relation 'FromPlainToCodedAlwaysCopy' 
/// </summary>
    [Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
    public static readonly RelationId FromPlainToCodedAlwaysCopy = GeneratedCodeHelper.CreateRelationId(2236493);


/// <summary>
/// Defines new relation 'FromPlainToCodedNeverCopy' 
/// </summary>
    [Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
    public static readonly RelationId FromPlainToCodedNeverCopy = GeneratedCodeHelper.CreateRelationId(2236495);


/// <summary>
/// Defines new relation 'TOProxy' 
/// this object has a manufacturing agent for a TO
/// </summary>
    public static readonly RelationId TOProxy = GeneratedCodeHelper.CreateRelationId(2236524);


/// <summary>
/// Defines new relation 'BlockToVersionElements' 
/// </summary>
    public static readonly RelationId BlockToVersionElements = GeneratedCodeHelper.CreateRelationId(2237966);


/// <summary>
/// Defines new relation 'CurrentInterface' 
/// </summary>
    public static readonly RelationId CurrentInterface = GeneratedCodeHelper.CreateRelationId(2237962);


/// <summary>
/// Defines new relation 'CurrentLibraryInterface' 
/// </summary>
    public static readonly RelationId CurrentLibraryInterface = GeneratedCodeHelper.CreateRelationId(2237964);


/// <summary>
/// Defines new relation 'InterfaceComments' 
/// </summary>
    public static readonly RelationId InterfaceComments = GeneratedCodeHelper.CreateRelationId(2237976);


/// <summary>
/// Defines new relation 'TypeLibElementUsedByVersions' 
/// </summary>
    public static readonly RelationId TypeLibElementUsedByVersions = GeneratedCodeHelper.CreateRelationId(2237970);

/// <summary>
/// Full name of 'OnlineCodeBlockData'
/// </summary>
    public static readonly string FullName = "Siemens.Welrator.Lang.Model.Blocks.OnlineCodeBlockData";

/// <summary>
/// Contains all in-relations that can navigate to
/// OnlineCodeBlockData or
/// one of its base classes.
/// </summary>
    public static class InRelations {

/// <summary>
/// Defines a backwards relation for 'RelatedObject'
/// </summary>
      public static readonly RelationId RelatedObject = GeneratedCodeHelper.CreateRelationId(270339);

/// <summary>
/// Defines a backwards relation for 'InterfaceItems'
/// </summary>
      public static readonly RelationId InterfaceItems = GeneratedCodeHelper.CreateRelationId(233997);

/// <summary>
/// Defines a backwards relation for 'IsUsedBy'
/// </summary>
      public static readonly RelationId IsUsedBy = GeneratedCodeHelper.CreateRelationId(139368);

/// <summary>
/// Defines a backwards relation for 'NamespaceElements'
/// </summary>
      public static readonly RelationId NamespaceElements = GeneratedCodeHelper.CreateRelationId(139366);

/// <summary>
/// Defines a backwards relation for 'SWObjectsBelongingToMe'
/// </summary>
      public static readonly RelationId SWObjectsBelongingToMe = GeneratedCodeHelper.CreateRelationId(139355);

/// <summary>
/// Defines a backwards relation for 'SWObjectData_IUnitElementAttributes_BaseUnitData_Inverse'
/// </summary>
      public static readonly RelationId SWObjectData_IUnitElementAttributes_BaseUnitData_Inverse = GeneratedCodeHelper.CreateRelationId(159789);

/// <summary>
/// Defines a backwards relation for 'IsGeneratedFrom'
/// </summary>
      public static readonly RelationId IsGeneratedFrom = GeneratedCodeHelper.CreateRelationId(139340);

/// <summary>
/// Defines a backwards relation for 'ConstantOf2'
/// </summary>
      public static readonly RelationId ConstantOf2 = GeneratedCodeHelper.CreateRelationId(2236430);

/// <summary>
/// Defines a backwards relation for 'Handler'
/// </summary>
      public static readonly RelationId Handler = GeneratedCodeHelper.CreateRelationId(139343);

/// <summary>
/// Defines a backwards relation for 'AggregatedElements'
/// </summary>
      public static readonly RelationId AggregatedElements = GeneratedCodeHelper.CreateRelationId(139283);

/// <summary>
/// Defines a backwards relation for 'GeneratedByThis'
/// </summary>
      public static readonly RelationId GeneratedByThis = GeneratedCodeHelper.CreateRelationId(139336);

/// <summary>
/// Defines a backwards relation for 'Consumer'
/// </summary>
      public static readonly RelationId Consumer = GeneratedCodeHelper.CreateRelationId(151588);

/// <summary>
/// Defines a backwards relation for 'InverseScopedLinkMaintainer'
/// </summary>
      public static readonly RelationId InverseScopedLinkMaintainer = GeneratedCodeHelper.CreateRelationId(151597);

/// <summary>
/// Defines a backwards relation for 'Provider'
/// </summary>
      public static readonly RelationId Provider = GeneratedCodeHelper.CreateRelationId(151586);

/// <summary>
/// Defines a backwards relation for 'ReferenceBy2'
/// </summary>
      public static readonly RelationId ReferenceBy2 = GeneratedCodeHelper.CreateRelationId(2236432);

/// <summary>
/// Defines a backwards relation for 'Entry'
/// </summary>
      public static readonly RelationId Entry = GeneratedCodeHelper.CreateRelationId(172545);

/// <summary>
/// Defines a backwards relation for 'DataTypeRef'
/// </summary>
      public static readonly RelationId DataTypeRef = GeneratedCodeHelper.CreateRelationId(139325);

/// <summary>
/// Defines a backwards relation for 'InvisibleParts'
/// </summary>
      public static readonly RelationId InvisibleParts = GeneratedCodeHelper.CreateRelationId(73778);

/// <summary>
/// Defines a backwards relation for 'Parts'
/// </summary>
      public static readonly RelationId Parts = GeneratedCodeHelper.CreateRelationId(73774);

/// <summary>
/// Defines a backwards relation for 'VisibleParts'
/// </summary>
      public static readonly RelationId VisibleParts = GeneratedCodeHelper.CreateRelationId(73776);

/// <summary>
/// Defines a backwards relation for 'Children'
/// </summary>
      public static readonly RelationId Children = GeneratedCodeHelper.CreateRelationId(73729);

/// <summary>
/// Defines a backwards relation for 'DerivesTo'
/// </summary>
      public static readonly RelationId DerivesTo = GeneratedCodeHelper.CreateRelationId(73739);

/// <summary>
/// Defines a backwards relation for 'IsDerivedFrom'
/// </summary>
      public static readonly RelationId IsDerivedFrom = GeneratedCodeHelper.CreateRelationId(73738);

/// <summary>
/// Defines a backwards relation for 'IsInstanceOf'
/// </summary>
      public static readonly RelationId IsInstanceOf = GeneratedCodeHelper.CreateRelationId(73736);

/// <summary>
/// Defines a backwards relation for 'IsTypeOf'
/// </summary>
      public static readonly RelationId IsTypeOf = GeneratedCodeHelper.CreateRelationId(73737);

/// <summary>
/// Defines a backwards relation for 'TRefParent'
/// </summary>
      public static readonly RelationId TRefParent = GeneratedCodeHelper.CreateRelationId(73746);

/// <summary>
/// Defines a backwards relation for 'TextualReferences'
/// </summary>
      public static readonly RelationId TextualReferences = GeneratedCodeHelper.CreateRelationId(73745);

/// <summary>
/// Defines a backwards relation for 'InverseTarget'
/// </summary>
      public static readonly RelationId InverseTarget = GeneratedCodeHelper.CreateRelationId(73756);

/// <summary>
/// Defines a backwards relation for 'BlockTitle2ParentBlock'
/// </summary>
      public static readonly RelationId BlockTitle2ParentBlock = GeneratedCodeHelper.CreateRelationId(2236426);

/// <summary>
/// Defines a backwards relation for 'DisplayNameInverse'
/// </summary>
      public static readonly RelationId DisplayNameInverse = GeneratedCodeHelper.CreateRelationId(139322);

/// <summary>
/// Defines a backwards relation for 'InverseComment'
/// </summary>
      public static readonly RelationId InverseComment = GeneratedCodeHelper.CreateRelationId(73744);

/// <summary>
/// Defines a backwards relation for 'References'
/// </summary>
      public static readonly RelationId References = GeneratedCodeHelper.CreateRelationId(73770);

/// <summary>
/// Defines a backwards relation for 'ResourceAllocatorObjects'
/// </summary>
      public static readonly RelationId ResourceAllocatorObjects = GeneratedCodeHelper.CreateRelationId(73782);

/// <summary>
/// Defines a backwards relation for 'LogicalAlarmParent'
/// </summary>
      public static readonly RelationId LogicalAlarmParent = GeneratedCodeHelper.CreateRelationId(4202505);

/// <summary>
/// Defines a backwards relation for 'PhysicalParent'
/// </summary>
      public static readonly RelationId PhysicalParent = GeneratedCodeHelper.CreateRelationId(4202501);

/// <summary>
/// Defines a backwards relation for 'SubstituteAlarmContainer'
/// </summary>
      public static readonly RelationId SubstituteAlarmContainer = GeneratedCodeHelper.CreateRelationId(4202589);

/// <summary>
/// Defines a backwards relation for 'SubstituteAlarmContainerInverse'
/// </summary>
      public static readonly RelationId SubstituteAlarmContainerInverse = GeneratedCodeHelper.CreateRelationId(4202590);

/// <summary>
/// Defines a backwards relation for 'BracketGroupForSWObjectsToBracketChildren'
/// </summary>
      public static readonly RelationId BracketGroupForSWObjectsToBracketChildren = GeneratedCodeHelper.CreateRelationId(2236421);

/// <summary>
/// Defines a backwards relation for 'CPURedundancyErrorEventParent'
/// </summary>
      public static readonly RelationId CPURedundancyErrorEventParent = GeneratedCodeHelper.CreateRelationId(2236517);

/// <summary>
/// Defines a backwards relation for 'ImplementationToReferencingObjects'
/// </summary>
      public static readonly RelationId ImplementationToReferencingObjects = GeneratedCodeHelper.CreateRelationId(2236428);

/// <summary>
/// Defines a backwards relation for 'ReferencedImplementations'
/// </summary>
      [Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
      public static readonly RelationId ReferencedImplementations = GeneratedCodeHelper.CreateRelationId(2236427);

/// <summary>
/// Defines a backwards relation for 'FromInfoDataToCodeBlockData'
/// </summary>
      public static readonly RelationId FromInfoDataToCodeBlockData = GeneratedCodeHelper.CreateRelationId(2236423);

/// <summary>
/// Defines a backwards relation for 'CommunicationEventParent'
/// </summary>
      public static readonly RelationId CommunicationEventParent = GeneratedCodeHelper.CreateRelationId(2236475);

/// <summary>
/// Defines a backwards relation for 'CyclicInterruptEventParent'
/// </summary>
      public static readonly RelationId CyclicInterruptEventParent = GeneratedCodeHelper.CreateRelationId(2236469);

/// <summary>
/// Defines a backwards relation for 'FromCodedToCorrectionElementsAlwaysCopy'
/// </summary>
      [Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
      public static readonly RelationId FromCodedToCorrectionElementsAlwaysCopy = GeneratedCodeHelper.CreateRelationId(2236497);

/// <summary>
/// Defines a backwards relation for 'FromCodedToCorrectionElementsNeverCopy'
/// </summary>
      [Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
      public static readonly RelationId FromCodedToCorrectionElementsNeverCopy = GeneratedCodeHelper.CreateRelationId(2236499);

/// <summary>
/// Defines a backwards relation for 'FromCodedToPlainAlwaysCopy'
/// </summary>
      [Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
      public static readonly RelationId FromCodedToPlainAlwaysCopy = GeneratedCodeHelper.CreateRelationId(2236494);

/// <summary>
/// Defines a backwards relation for 'FromCodedToPlainNeverCopy'
/// </summary>
      [Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
      public static readonly RelationId FromCodedToPlainNeverCopy = GeneratedCodeHelper.CreateRelationId(2236496);

/// <summary>
/// Defines a backwards relation for 'FromCorrectionElementToCodedAlwaysCopy'
/// </summary>
      [Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
      public static readonly RelationId FromCorrectionElementToCodedAlwaysCopy = GeneratedCodeHelper.CreateRelationId(2236498);

/// <summary>
/// Defines a backwards relation for 'FromCorrectionElementToCodedNeverCopy'
/// </summary>
      [Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
      public static readonly RelationId FromCorrectionElementToCodedNeverCopy = GeneratedCodeHelper.CreateRelationId(2236500);

/// <summary>
/// Defines a backwards relation for 'FromPlainToCodedAlwaysCopy'
/// </summary>
      [Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
      public static readonly RelationId FromPlainToCodedAlwaysCopy = GeneratedCodeHelper.CreateRelationId(2236493);

/// <summary>
/// Defines a backwards relation for 'FromPlainToCodedNeverCopy'
/// </summary>
      [Obsolete("The relation is marked as 'obsolete' in the meta model and is about to be removed later on, its use should be avoided")]
      public static readonly RelationId FromPlainToCodedNeverCopy = GeneratedCodeHelper.CreateRelationId(2236495);

/// <summary>
/// Defines a backwards relation for 'IOAccessErrorEventParent'
/// </summary>
      public static readonly RelationId IOAccessErrorEventParent = GeneratedCodeHelper.CreateRelationId(2236485);

/// <summary>
/// Defines a backwards relation for 'IORedundancyErrorEventParent'
/// </summary>
      public static readonly RelationId IORedundancyErrorEventParent = GeneratedCodeHelper.CreateRelationId(2236515);

/// <summary>
/// Defines a backwards relation for 'IpoEventParent'
/// </summary>
      public static readonly RelationId IpoEventParent = GeneratedCodeHelper.CreateRelationId(2236487);

/// <summary>
/// Defines a backwards relation for 'LookAheadEventParent'
/// </summary>
      public static readonly RelationId LookAheadEventParent = GeneratedCodeHelper.CreateRelationId(2236519);

/// <summary>
/// Defines a backwards relation for 'PeripheralAccessErrorEventParent'
/// </summary>
      public static readonly RelationId PeripheralAccessErrorEventParent = GeneratedCodeHelper.CreateRelationId(2236481);

/// <summary>
/// Defines a backwards relation for 'ProfileEventParent'
/// </summary>
      public static readonly RelationId ProfileEventParent = GeneratedCodeHelper.CreateRelationId(2236501);

/// <summary>
/// Defines a backwards relation for 'ProgrammingErrorEventParent'
/// </summary>
      public static readonly RelationId ProgrammingErrorEventParent = GeneratedCodeHelper.CreateRelationId(2236483);

/// <summary>
/// Defines a backwards relation for 'PullPlugEventParent'
/// </summary>
      public static readonly RelationId PullPlugEventParent = GeneratedCodeHelper.CreateRelationId(2236477);

/// <summary>
/// Defines a backwards relation for 'RackStationFailureEventParent'
/// </summary>
      public static readonly RelationId RackStationFailureEventParent = GeneratedCodeHelper.CreateRelationId(2236479);

/// <summary>
/// Defines a backwards relation for 'StatusEventParent'
/// </summary>
      public static readonly RelationId StatusEventParent = GeneratedCodeHelper.CreateRelationId(2236505);

/// <summary>
/// Defines a backwards relation for 'SynchronousCycleEventParent'
/// </summary>
      public static readonly RelationId SynchronousCycleEventParent = GeneratedCodeHelper.CreateRelationId(2236507);

/// <summary>
/// Defines a backwards relation for 'TOProxySource'
/// </summary>
      public static readonly RelationId TOProxySource = GeneratedCodeHelper.CreateRelationId(2236523);

/// <summary>
/// Defines a backwards relation for 'TimeDelayEventParent'
/// </summary>
      public static readonly RelationId TimeDelayEventParent = GeneratedCodeHelper.CreateRelationId(2236465);

/// <summary>
/// Defines a backwards relation for 'TimeOfDayEventParent'
/// </summary>
      public static readonly RelationId TimeOfDayEventParent = GeneratedCodeHelper.CreateRelationId(2236467);

/// <summary>
/// Defines a backwards relation for 'TransformationEventParent'
/// </summary>
      public static readonly RelationId TransformationEventParent = GeneratedCodeHelper.CreateRelationId(2236513);

/// <summary>
/// Defines a backwards relation for 'UpdateEventParent'
/// </summary>
      public static readonly RelationId UpdateEventParent = GeneratedCodeHelper.CreateRelationId(2236503);

/// <summary>
/// Defines a backwards relation for 'Parent'
/// </summary>
      public static readonly RelationId Parent = GeneratedCodeHelper.CreateRelationId(2238469);

/// <summary>
/// Defines a backwards relation for 'DocumentHandleDataToCoreObject'
/// </summary>
      public static readonly RelationId DocumentHandleDataToCoreObject = GeneratedCodeHelper.CreateRelationId(2240003);

/// <summary>
/// Defines a backwards relation for 'IdentContainerInverse'
/// </summary>
      public static readonly RelationId IdentContainerInverse = GeneratedCodeHelper.CreateRelationId(2236929);

/// <summary>
/// Defines a backwards relation for 'TypeOperandToProgramObj'
/// </summary>
      public static readonly RelationId TypeOperandToProgramObj = GeneratedCodeHelper.CreateRelationId(2236939);

/// <summary>
/// Defines a backwards relation for 'TypeOperandToProgramObject'
/// </summary>
      public static readonly RelationId TypeOperandToProgramObject = GeneratedCodeHelper.CreateRelationId(2236951);

/// <summary>
/// Defines a backwards relation for 'ParentSupervisionFB'
/// </summary>
      public static readonly RelationId ParentSupervisionFB = GeneratedCodeHelper.CreateRelationId(4464655);

/// <summary>
/// Defines a backwards relation for 'ParentObject'
/// </summary>
      public static readonly RelationId ParentObject = GeneratedCodeHelper.CreateRelationId(4464666);

/// <summary>
/// Defines a backwards relation for 'InverseInterfaceComments'
/// </summary>
      public static readonly RelationId InverseInterfaceComments = GeneratedCodeHelper.CreateRelationId(2237975);

/// <summary>
/// Defines a backwards relation for 'UsedByBlock'
/// </summary>
      public static readonly RelationId UsedByBlock = GeneratedCodeHelper.CreateRelationId(2237961);

/// <summary>
/// Defines a backwards relation for 'UsedByLibraryBlocks'
/// </summary>
      public static readonly RelationId UsedByLibraryBlocks = GeneratedCodeHelper.CreateRelationId(2237963);

/// <summary>
/// Defines a backwards relation for 'UsedTypeLibElements'
/// </summary>
      public static readonly RelationId UsedTypeLibElements = GeneratedCodeHelper.CreateRelationId(2237969);

/// <summary>
/// Defines a backwards relation for 'VersionElementToBlock'
/// </summary>
      public static readonly RelationId VersionElementToBlock = GeneratedCodeHelper.CreateRelationId(2237965);

    }
  }
}
