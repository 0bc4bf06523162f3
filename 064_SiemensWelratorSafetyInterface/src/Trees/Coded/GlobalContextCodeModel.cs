/*
 * Declares the internal contracts that the coded safety compile works through. They cover generic
 * instructions and their call wiring, chained correction entries, calculation contexts and global
 * context elements with their local access records. They also cover the coded tree, which
 * registers instruction blocks, runtime groups, callables and evtalinbles, and the per-call global
 * F-program contexts, the coded interface guideline and coded identification. The types refer to
 * one another rather than to concrete classes. An ICodedTree hands out blocks and callables, a
 * callable gathers ICodedCall entries that point back to caller and callee blocks, and call
 * contexts register their calls on block contexts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.FailsafeMake.Entities;
using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Model.Utilities;

namespace Siemens.Welrator.Safety.Interface.Trees.Coded
{
  #region InstructionBlock

  // IBlockContextGroup is built from IBlockContextGroup.cs, the version its implementer and callers use (a group of
  // context groups); another version stood here (a context group of elements with a LastItem that nothing reads).

  internal interface IGenericInstruction : IMacroInstruction, IInstruction, IInstructionComposite, IInstructionVisit
  {
    void Lock();
    IInstructionSection Section { get; }
    /// <summary>
    /// IsCall sits next to CodedCall, CallParameter and CalledBlock, so a caller can test it before
    /// reading the call-specific members.
    /// </summary>
    Boolean IsCall { get; }
    ICodedCall CodedCall { get; }
    ICallParameter CallParameter { get; }
    IInstructionBlock CalledBlock { get; }

    /// <summary>
    /// Coded and plain members come in Try and Get pairs. The Try forms report through a Boolean
    /// and an out parameter whether a member exists for the parameter, so they suit callers that
    /// cannot be sure a mapping is there.
    /// </summary>
    Boolean TryGetCodedDataMember(IInterfaceParameter interfaceParameter, out ICompileInterfaceMember dataMember);
    ICompileInterfaceMember GetCodedDataMember(IInterfaceParameter interfaceParameter);
    Boolean TryGetPlainDataMember(IInterfaceParameter interfaceParameter, out ICompileInterfaceMember plainDataMember);
    /// <summary>
    /// These two run the mapping the other way, from a block member back to its interface
    /// parameter, again as a Get form and a Try form.
    /// </summary>
    IInterfaceParameter GetInterfaceParameter(ICompileInterfaceMember blockMember);
    Boolean TryGetInterfaceParameter(ICompileInterfaceMember blockMember, out IInterfaceParameter interfaceParameter);

    /// <summary>
    /// Macros for the pre-section are added one at a time through AddMacroForPreSection and read
    /// back as a sequence through PreSectionMacros.
    /// </summary>
    IMacroInstruction CallInstruction { get; }
    IEnumerable<IMacroInstruction> PreSectionMacros { get; }
    void AddMacroForPreSection(IMacroInstruction macro);
  }

  #endregion

  #region CorrectionCodeBlock

  /// <summary>
  /// Disable takes no argument and returns nothing, so IsEnabled is the only way this contract
  /// reports its effect. Correction member entries and disableable calculation contexts both
  /// inherit this pair.
  /// </summary>
  internal interface IDisableableElement
  {
    void Disable();
    Boolean IsEnabled { get; }
  }

  /// <summary>
  /// A member entry plays three roles. It is a link in a chain through
  /// ICorrectionDataMemberNextEntry, it can be disabled, and it carries a correction formula
  /// together with a global value.
  /// </summary>
  internal interface ICorrectionDataMemberEntry : ICorrectionDataMemberNextEntry, IDisableableElement
  {
    ICalculationFormulaContext CorrectionValue { get; }
    IEvtalinbleValue GlobalValue { get; }
  }

  /// <summary>
  /// HasNextEntry sits beside a settable NextEntry, so a chain is walked by testing HasNextEntry
  /// before each step and extended by assigning NextEntry.
  /// </summary>
  internal interface ICorrectionDataMemberNextEntry
  {
    Boolean HasNextEntry { get; }

    ICorrectionDataMemberEntry NextEntry { get; set; }
  }

  /// <summary>
  /// The correction is computed on request as a 64-bit value. The jump-label, loop-end and
  /// read-access contexts below all inherit this method.
  /// </summary>
  internal interface ICalculationFormulaContext
  {
    Int64 CorrectionValue();
  }

  /// <summary>
  /// Because it is itself an ICalculationContext, a disableable context can stand wherever a plain
  /// context does. It also exposes its enabled and disabled alternatives and an ActiveContext.
  /// </summary>
  internal interface IDisableableCalculationContext : ICalculationContext, IDisableableElement
  {
    ICalculationContext ActiveContext { get; }
    ICalculationContext EnabledCalculationContext { get; }
    ICalculationContext DisabledCalculationContext { get; }
  }

  #region CalculationContexts
  /// <summary>
  /// Contexts link upward through Parent, guarded by HasParent, and enumerate further contexts
  /// through Contexts. Value and Sum are both 64-bit, and Debug gives a text form for inspection.
  /// </summary>
  internal interface ICalculationContext
  {
    GlobalContextDirectionType DirectionType { get; }
    ICalculationContext Parent { get; }
    Boolean HasParent { get; }
    IEnumerable<ICalculationContext> Contexts { get; }
    String Debug { get; }
    Int64 Value { get; }
    Int64 Sum { get; }
  }

  /// <summary>
  /// The jump-label correction refers to two written contexts, one before the jump label and one
  /// inside it, plus a separate DCorrectionValue context.
  /// </summary>
  internal interface ICalculationJumpLabelCorrectionContext : ICalculationFormulaContext
  {
    ICalculationContext LastWrittenContextBeforeJumpLabel { get; }
    ICalculationContext LastWrittenContextInJumpLabel { get; }
    ICalculationContext DCorrectionValue { get; }
  }

  /// <summary>
  /// Adds the correction's read and write contexts to the jump-label correction. Through
  /// ICodeRepresentingCalculationFormulaContext it also gains a ReadContextElement and lookup of
  /// correction memory.
  /// </summary>
  internal interface ICodeRepresentingCaluclationJumpLabelCorrectionContext : ICalculationJumpLabelCorrectionContext, ICodeRepresentingCalculationFormulaContext
  {
    ICalculationContext CorrectionReadContext { get; }
    ICalculationContext CorrectionWriteContext { get; }
  }

  /// <summary>
  /// The loop-end correction pairs the context set in the loop end with the last written context.
  /// </summary>
  internal interface ICalculationLoopEndCorrectionContext : ICalculationFormulaContext
  {
    ICalculationContext CalculationContextSetInLoopEnd { get; }
    ICalculationContext LastWrittenContext { get; }
  }

  /// <summary>
  /// A read access pairs the context being read with the last written context. As a
  /// code-representing formula context, it also has a read element and correction memory.
  /// </summary>
  internal interface ICalculationReadAccessContext : ICodeRepresentingCalculationFormulaContext, IContainsGlobalContextCorrectionMemory
  {
    ICalculationContext LastWrittenContext { get; }
    ICalculationContext ReadContext { get; }
  }
  #endregion

  #endregion

  #region CorrectionDataBlock

  /// <summary>
  /// A data block entry is a link in its own chain of data blocks and holds the start of a member
  /// chain. FirstDataMemberEntry is typed as ICorrectionDataMemberNextEntry, and AddRange takes
  /// many member entries at once.
  /// </summary>
  internal interface ICorrectionDataBlockEntry : ICorrectionDataBlockNextEntry
  {
    IFDataBlock DataBlock { get; }
    ICorrectionDataMemberNextEntry FirstDataMemberEntry { get; }

    void AddRange(IEnumerable<ICorrectionDataMemberEntry> memberEntries);

    Boolean IsEnabled { get; }
  }

  internal interface ICorrectionDataBlockNextEntry
  {
    Boolean HasNextEntry { get; }
    ICorrectionDataBlockEntry NextEntry { get; set; }
  }

  #endregion

  #region GlobalContext

  #region GlobalAccesAndContextTree

  /// <summary>
  /// Maps instruction blocks to block context groups. Add records a pair, and
  /// GetGroupForInstructionBlock looks one up. Enumerating the tree yields only the groups, not the
  /// blocks.
  /// </summary>
  internal interface IGlobalAndCallTree : IEnumerable<IBlockContextGroup>
  {
    IBlockContextGroup GetGroupForInstructionBlock(IInstructionBlock instructionBlock);
    void Add(IInstructionBlock instructionBlock, IBlockContextGroup blockContextGroup);
  }

  #endregion


  /// <summary>
  /// Order restriction on how an element may be wired; None means no ordering is required.
  /// </summary>
  // WiringRestrictionsEnum is built from Siemens.Safety.Interface.cs (Siemens.Welrator.Safety.Interface): the one the
  // know-how member infos, the macro descriptions and the stored context elements hold and the compiler's parameters
  // and context elements take over; another version stood here (None, Ascending, Descending, which nothing named).

  internal interface IGlobalContextElement : IEquatable<IGlobalContextElement>, IContainsGlobalContextCorrectionMemory
  {
    /// <summary>
    /// Equality is part of the contract through IEquatable, so elements can be compared, or kept in
    /// hashed collections, by the value the implementer defines.
    /// </summary>
    Lang.Types.DOLExternal.TypeSystem.TypeClass OperandType { get; }
    GlobalContextNodeType NodeType { get; }
    GlobalContextDirectionType DirectionType { get; }
    WiringRestrictionsEnum Restrictions { get; }

    IGlobalContextLocalAccessSubRecordBase AccessSubRecord { get; }
    String DebugName { get; }

    /// <summary>
    /// The B signature appears in four forms: a 32-bit value with a debug text, a 64-bit summed
    /// form and a sequence of 32-bit per-instance values.
    /// </summary>
    Int32 BSignatureValue { get; }
    String BSignatureDebug { get; }
    Int64 SummedBSignature { get; }
    Int64 MacroId { get; }
    IEnumerable<Int32> InstanceBSignatures { get; }

    /// <summary>
    /// Details is paired with HasDetails, and AdditionalValue with HasAdditionalValue. The flag
    /// tells whether the optional member applies to this element.
    /// </summary>
    Boolean HasDetails { get; }
    IGlobalContextElementDetails Details { get; }
    IInterfaceValue Value { get; }
    IInterfaceValue AdditionalValue { get; }
    Boolean HasAdditionalValue { get; }
  }

  internal interface IGlobalContextElementDetails
  {
    /// <summary>
    /// Both methods are generic over IInstructionParameter, so the caller picks the concrete
    /// parameter type. The Try form reports through its Boolean whether an instance parameter of
    /// that type is present.
    /// </summary>
    T GetProtectionParameter<T>() where T : IInstructionParameter;
    Boolean TryGetInstanceProtectionParameter<T>(out T instanceProtectionParameter) where T : IInstructionParameter;
    IInstructionParameter Position { get; }
    IMacroInstruction Macro { get; }
  }

  /// <summary>
  /// Correction memory comes in two kinds: one held in a CCorr interface member, and one addressed
  /// by an unsigned index into a data block array.
  /// </summary>
  internal interface IGlobalContextCorrectionMemoryInCcorr : IGlobalContextCorrectionMemory
  {
    ICompileInterfaceMember CCorrInterfaceMember { get; }
  }

  internal interface IGlobalContextCorrectionMemoryInDataBlockArray : IGlobalContextCorrectionMemory
  {
    uint CorrectionIndex { get; }
  }

  /// <summary>
  /// T is restricted to classes implementing IGlobalContextCorrectionMemory. A caller therefore
  /// asks for a concrete memory kind, such as the CCorr or array form above, and the Try form
  /// reports whether that kind is held.
  /// </summary>
  internal interface IContainsGlobalContextCorrectionMemory
  {
    bool TryGetMemory<T>(out T memory) where T : class, IGlobalContextCorrectionMemory;

    T GetMemory<T>() where T : class, IGlobalContextCorrectionMemory;
  }

  /// <summary>
  /// A group enumerates its elements, accepts new ones through Add, and reports through a Boolean
  /// whether Remove took one out. Its identifiers can be tested with Has before their text is read
  /// with Get.
  /// </summary>
  internal interface IGlobalContextGroup : IEnumerable<IGlobalContextElement>
  {
    void Add(IGlobalContextElement globalContext);
    Boolean Remove(IGlobalContextElement globalContext);

    GlobalContextGroupType GlobalContextGroupType { get; }
    Boolean Has(GlobalContextGroupIdentifierType globalContextGroupIdentifierType);
    String Get(GlobalContextGroupIdentifierType globalContextGroupIdentifierType);

    IEnumerable<GlobalContextGroupIdentifier> Identifiers { get; }
  }

  internal interface IDataTypeParameter : IInstructionParameter
  {
    DataType DataType { get; }
  }

  /// <summary>
  /// A context parameter is a data-type parameter that also names a ContextType.
  /// </summary>
  internal interface IContextParameter : IInstructionParameter, IDataTypeParameter
  {
    ContextType ContextType { get; }
  }

  internal interface IExtendedStorageParameter
  {
    String Value { get; set; }
  }

  #region IGlobalContextLocalAccessSubRecord

  /// <summary>
  /// An access record is an indexable sequence of sub-records with a Length. Each Insert method
  /// hands back a typed view of the sub-record it adds.
  /// </summary>
  internal interface IGlobalContextLocalAccessRecord : IEnumerable<IGlobalContextLocalAccessSubRecordBase>
  {
    Int32 Length { get; }

    void Lock();

    /// <summary>
    /// Read and propagation records take no arguments, while a call record takes the item type that
    /// marks its correction kind.
    /// </summary>
    IGlobalContextLocalAccessSubRecord InsertReadRecord();
    IGlobalContextLocalAccessSubRecord InsertCallRecord(GlobalContextLocalAccessSubItemType correctionType);
    IGlobalContextLocalAccessSubRecord InsertPropagationRecord();

    /// <summary>
    /// Unlike the other inserts, this one returns a simple-member view that carries the given CCorr
    /// member and has no Length.
    /// </summary>
    IGlobalContextLocalAccessSubRecordSimpleMember InsertCCorrReadRecord(ICompileInterfaceMember ccorrMember);

    /// <summary>
    /// InsertRecord is the general form: the caller states both the item type and the length.
    /// </summary>
    IGlobalContextLocalAccessSubRecord InsertRecord(GlobalContextLocalAccessSubItemType type, Int32 length);

    IGlobalContextLocalAccessSubRecordBase this[Int32 i] { get; }
  }

  /// <summary>
  /// Every sub-record has an item type and a Position. Only the length-bearing kind adds Length and
  /// CalculateFbOffset, which maps an unsigned position to an unsigned FB offset.
  /// </summary>
  internal interface IGlobalContextLocalAccessSubRecordBase
  {
    GlobalContextLocalAccessSubItemType ItemType { get; }
    Int32 Position { get; }
  }

  internal interface IGlobalContextLocalAccessSubRecord : IGlobalContextLocalAccessSubRecordBase
  {
    Int32 Length { get; }

    UInt32 CalculateFbOffset(UInt32 pos);
  }

  internal interface IGlobalContextLocalAccessSubRecordSimpleMember : IGlobalContextLocalAccessSubRecordBase
  {
    ICompileInterfaceMember CorrectionMember { get; }
  }
  #endregion

  #endregion

  #region Calculation

  /// <summary>
  /// Gives a formula context the global context element it reads. Through
  /// IContainsGlobalContextCorrectionMemory, it also gives lookup of correction memory by kind.
  /// </summary>
  internal interface ICodeRepresentingCalculationFormulaContext : ICalculationFormulaContext, IContainsGlobalContextCorrectionMemory
  {
    IGlobalContextElement ReadContextElement { get; }
  }

  /// <summary>
  /// Central registry of instruction blocks, runtime groups, callables and evtalinbles for one
  /// compile.
  /// </summary>
  internal interface ICodedTree : IEnumerable<IInstructionBlock>
  {
    /// <summary>
    /// Runtime groups are added one at a time and read back through RuntimeGroups. Many lookups
    /// below are keyed by such a group.
    /// </summary>
    void AddNewRuntimeGroup(IFRuntimegroup runtimegroup);
    IEnumerable<IFRuntimegroup> RuntimeGroups { get; }

    IBlockReferenceResolver BlockReferenceResolver { get; }

    /// <summary>
    /// Requesting a block takes a flag saying whether it needs a compile. Note that the Try lookup
    /// takes an IFBlock, while GetInstructionBlock and this method take IOfflineBlockBase.
    /// </summary>
    IInstructionBlock RequestIntructionBlockFor(IOfflineBlockBase fBlock, Boolean compileNeeded);
    

    IInstructionBlock GetFob(IFRuntimegroup runtimegroup);
    IInstructionBlock GetFob(IFInstanceDataBlock instance);
    /// <summary>
    /// Instance data blocks are tied to runtime groups. GetRuntimeGroupOfInstance and its Try form
    /// find the group of an instance, and GetOrCreateCallable pairs a group with a called instance
    /// to yield a callable.
    /// </summary>
    IEnumerable<ICallable> GetAllCallablesOf(IFRuntimegroup runtimegroup);
    IFRuntimegroup GetRuntimeGroupOfInstance(IFInstanceDataBlock fInstanceDataBlock);
    bool TryGetRuntimeGroupOfInstance(IFInstanceDataBlock fInstanceDataBlock, out IFRuntimegroup runtimegroup);
    IInstructionBlock GetInstructionBlock(IOfflineBlockBase fBlock);
    bool TryGetInstructionBlock(IFBlock fBlock, out IInstructionBlock instructionBlock);
    ICallable GetOrCreateCallable(IFRuntimegroup runtimegroup, IFInstanceDataBlock calledInstance);

    /// <summary>
    /// The GetOrCreate overloads differ only in how the data block is identified; TOut must be a
    /// class implementing IBlockEvtalinble.
    /// </summary>
    TOut GetOrCreateEvtalinble<TOut>(ICompileInterfaceMember multiInstance) where TOut : class, IBlockEvtalinble;

    TOut GetOrCreateEvtalinble<TOut>(IFRuntimegroup runtimegroup, IFInstanceDataBlock dataBlock)
      where TOut : class, IBlockEvtalinble;

    TOut GetOrCreateEvtalinble<TOut>(IFSharedDataBlock dataBlock)
      where TOut : class, IBlockEvtalinble;

    TOut GetOrCreateEvtalinble<TOut>(IFDataBlock dataBlock)
      where TOut : class, IBlockEvtalinble;

    

    /// <summary>
    /// These are the lookup side of the GetOrCreate overloads. They are keyed by instance data
    /// block, data member or data block, and the Try form reports success through a Boolean.
    /// </summary>
    ICallable GetCallableFor(IFInstanceDataBlock dataBlock);
    TOut GetEvtalinbleFor<TOut>(ICompileInterfaceMember dataMember) where TOut : class, IBlockEvtalinble;
    TOut GetEvtalinbleFor<TOut>(IFInstanceDataBlock instanceDataBlock) where TOut : class, IBlockEvtalinble;
    Boolean TryGetEvtalinble<TOut>(IFDataBlock dataBlock, out TOut evtalinble) where TOut : class, IBlockEvtalinble;
    IEnumerable<ICallable> InstanceBlockCallables { get; }
    IEnumerable<IBlockEvtalinble> SharedDbEvtalinbles { get; }

    ICodedIdentification CodedIdentification { get; }

    /// <summary>
    /// GetUsedFModules returns the same IFModules type that SetUsedCoverItems takes per runtime
    /// group. AllUsedFModules and AllUsedFCommunications span all groups.
    /// </summary>
    IFModules GetUsedFModules(IFRuntimegroup runtimegroup);
    void SetUsedCoverItems(IFRuntimegroup runtimegroup, IFModules fModules, IEnumerable<IFCommunication> usedFCommunications);

    IEnumerable<UsedFModule> AllUsedFModules { get; }
    IEnumerable<IFCommunication> AllUsedFCommunications { get; }
    IUsedSystemBlocks UsedSystemBlocks { get; }
    IEnumerable<IPlainTree> PlainTrees { get; }

    ICoverCache CoverCache { get; }

    /// <summary>
    /// Lists every callable linked to one instruction block, unlike GetAllCallablesOf, which is
    /// keyed by runtime group.
    /// </summary>
    IEnumerable<ICallable> GetAllCallablesFor(IInstructionBlock instructionBlock);

    /// <summary>
    /// Derives an unsigned value from a parent block, a callable and a signed call number. It
    /// carries an Obsolete attribute, so every use raises a compiler warning.
    /// </summary>
    [Obsolete("Will be removed soon, when OpenIssue 1146298 is fixed")]
    UInt32 GetBiFor(IInstructionBlock parentBlock, ICallable callable, Int32 callnumber);

    IUsedVariableState UsedVariableState { get; }
    IGlobalAndCallTree GlobalAndCallTree { get; }
    IGlobalFProgramContext GlobalFProgramContext { get; }

    IFCpu FCpu { get; }

    ICompilerMacroTargetInformation MacroTargetInformation { get; }
    
    ICoverDriverCodedTreeRegistration CoverDriverRegistration { get; }
    ISystemInfoDbStorage SystemInfoDbStorage { get; }
  }

  #region G_CALL

  
  /// <summary>
  /// Each pair gives a direct view and a Deep view. Called blocks are instruction blocks in both
  /// views, while call references are callables directly and evtalinbles in the deep view.
  /// </summary>
  internal interface ICallContext
  {
    IEnumerable<IInstructionBlock> CalledInstructionBlocks { get; }
    IEnumerable<IInstructionBlock> CalledInstructionBlocksDeep { get; }
    IEnumerable<ICallable> CallReferences { get; }
    IEnumerable<IBlockEvtalinble> CallReferencesDeep { get; }
  }

  /// <summary>
  /// Besides its elements, a call group carries the numbers of one call. These are the local and
  /// global call numbers, two unsigned global context DB indexes (one for a DInt offset, one for a
  /// propagation expectation) and the call and propagation access sub-records.
  /// </summary>
  internal interface ICallContextGroup : IGlobalContextGroup
  {
    UInt32 LocalCallNumberOfCallable { get; }
    Int32 InstanceBSignatureValue { get; }
    UInt32 CallNumber { get; }
    UInt32 GlobalContextDbDIntOffsetIndex { get; }
    UInt32 GlobalContextDbPropagationExpectationIndex { get; }
    IInstructionBlock CalledCodeBlock { get; }
    ICallable Callable { get; }
    IGlobalContextLocalAccessSubRecord CallRecord { get; }
    IGlobalContextLocalAccessSubRecord PropagationRecord { get; }
    ICallContextGroupDetails Details { get; }
    String CalledInstanceName { get; }
    Boolean IsMultiinstance { get; }
  }

  internal interface ICallContextGroupDetails
  {
    IGenericInstruction Call { get; }
  }

  /// <summary>
  /// A callable collects coded calls through AddCall, whose insertion mode sets their place in the
  /// call order. GetLastCall and GetSingleCall read from that collection, and GetCallsOf returns
  /// the calls for one instruction block.
  /// </summary>
  internal interface ICallable : IBlockEvtalinbleWithIdb, IHasInstance, IBlockInformation
  {
    String InstanceName { get; }

    void AddCall(ICodedCall callInstruction, CallOrderInsertionMode callOrderInsertionMode);
    IEnumerable<ICodedCall> GetCallsOf(IInstructionBlock instructionBlock);
    Boolean NeedsDCorr { get; }
    /// <summary>
    /// MarkAlwaysNeedsDCorr has no counterpart in this contract that clears the mark.
    /// </summary>
    void MarkAlwaysNeedsDCorr();
    Boolean IsCalled { get; }
    ICodedCall GetLastCall();
    ICodedCall GetSingleCall();
    IEnumerable<IInstructionBlock> AllCallersWhichCallMe { get; }
    IContainedMembersBase<ICompileInterfaceMember> CompileInterfaceMembers { get; }
    Boolean UsedInFProgram { get; }
  }

  internal interface ICallParameter : IInterfaceParameter
  {
    /// <summary>
    /// Here Value is a settable ICallValue, so a call parameter carries a value that can name a
    /// callable and its called block.
    /// </summary>
    ICallValue Value { get; set; }
  }

  internal interface ICallValue : IInterfaceValue
  {
    /// <summary>
    /// HasCallable sits beside Callable, as it does on ICodedCall, so it can be tested before the
    /// callable is read.
    /// </summary>
    Boolean HasCallable { get; }
    ICallable Callable { get; }
    IBlockEvtalinble BlockEvtalinble { get; }
    IInstructionBlock CalledCodeBlock { get; }
  }

  internal interface ICallByReferenceInterfaceValue : IInterfaceValue
  {
    /// <summary>
    /// A by-reference value exposes the value it refers to as SourceValue.
    /// </summary>
    IInterfaceValue SourceValue { get; }
  }

  #endregion

  #region G_RCALL

  /// <summary>
  /// A coded call ties the caller and callee blocks to the generic instruction that wires them.
  /// HasCallable tells whether a callable is attached.
  /// </summary>
  internal interface ICodedCall
  {
    Boolean HasCallable { get; }
    ICallable Callable { get; }
    IInstructionBlock Callee { get; }
    IInstructionBlock Caller { get; }
    IGenericInstruction CallWiring { get; }
  }

  #endregion

  #region CoverDriver

  /// <summary>
  /// Each method takes the coded tree and runtime group it works in. The last one defaults
  /// moduleIsUsedInFProgram to true, so callers registering an unused module pass false.
  /// </summary>
  internal interface ICoverDriverCodedTreeRegistration
  {
    IFDataBlock GetDataBlockFor(ICoverChannel channel, ICodedTree codedTree, IFRuntimegroup runtimegroup);
    IFDataBlock GetDataBlockFor(IDriverInstance driverInstance, ICodedTree codedTree, IFRuntimegroup runtimegroup);

    IFInstanceDataBlock RegisterInstanceDataBlockFor(IFInstanceDataBlock dataBlock, ICodedTree codedTree,
      IFRuntimegroup runtimegroup);

    void RegisterCoverSchemataAndInstancesOnCodedTreeFor(ICoverModule coverModule, ICodedTree codedTree,
      IFRuntimegroup runtimegroup, Boolean moduleIsUsedInFProgram = true);
  }
  #endregion

  #region Wiring

  internal interface ICallableWiring
  {
    void WireSystemGlobalsToCallable();
  }

  internal interface ICallInstructionProfile
  {
    void Insert(IInstructionSection callSection);
  }

  /// <summary>
  /// Two manipulations of variable context state: overwriting the first read of an external global,
  /// and registering an element that may later be disabled for a given global value.
  /// </summary>
  internal interface IClosedAllowedVariableContextStateManipulation
  {
    void OverwriteFirstRead(IEvtalinbleValue externalGlobal);
    void RegisterPotentiallyToBeDisabled(IEvtalinbleValue globalValue, IDisableableElement currentEntry);
  }

  /// <summary>
  /// Parameters are inserted around a call in two steps, before and after it, each taking the same
  /// outside-parameter sequence.
  /// </summary>
  internal interface ICallParameterProfile
  {
    void InsertBeforeCall(IEnumerable<IInterfaceParameter> outsideParameters);
    void InsertAfterCall(IEnumerable<IInterfaceParameter> outsideParameters);
  }

  /// <summary>
  /// A correction block group carries three unsigned indexes, for the correction DB number, length
  /// and start offset in the DB. It also holds a label name, a block number, a jump direction and
  /// the jump group it belongs to.
  /// </summary>
  internal interface ICorrectionBlockContextGroup : IGlobalContextGroup
  {
    IGlobalContextLocalAccessSubRecord AccessSubRecord { get; }
    UInt32 CorrectionDbNumberIndex { get; }
    UInt32 CorrectionDbLengthIndex { get; }
    UInt32 CorrectionStartOffsetInDbIndex { get; }
    String CorrectionLabelName { get; }
    Boolean ContainsBlockCalls { get; }

    ICorrectionBlockContextGroupDetails Details { get; }

    UInt32 CorrectionBlockNumber { get; }

    Siemens.Welrator.Safety.Interface.DataContracts.JumpLabelDirection Direction { get; }
    IJumpGlobalContextGroup BelongingJump { get; }
  }

  internal interface ICorrectionBlockContextGroupDetails
  {
    IInstructionSection CorrectionBlock { get; }
  }

  /// <summary>
  /// IsFirstWiring tells whether this is the first wiring between the caller and called
  /// evtalinbles.
  /// </summary>
  internal partial interface IReferenceWiringContext
  {
    /// <summary>
    /// The wiring names a caller evtalinble and a called evtalinble and flags whether this wiring
    /// between them is the first.
    /// </summary>
    bool IsFirstWiring { get; }
    IBlockEvtalinble CallerEvtalinble { get; }
    IBlockEvtalinble CalledEvtalinble { get; }
  }

  internal partial interface IArrayReferenceGlobalFProgramContext
  {
    /// <summary>
    /// An array reference joins an unsigned element count with the calling evtalinble, the called
    /// call context and the array's own call context.
    /// </summary>
    uint ArrayElementCount { get; }
    IBlockEvtalinble CallEvtalinble { get; }
    IGlobalFProgramCallContext CalledCallContext { get; }
    IGlobalFProgramCallContext ArrayContext { get; }
  }

  internal interface IGlobalFProgramCallContext
  {
    IGlobalFProgramBlockContext BlockContext { get; }
    ICalculationContext CalculationContext { get; }
    IBlockEvtalinble CallEvtalinble { get; }
    uint LocalCallNumberOfCallable { get; }
    Int32 PropagationExpectationSignature { get; }

    /// <summary>
    /// IGlobalFProgramCallLink derives from IGlobalFProgramCallWithPropagation, so the compile-time
    /// type of the argument picks the overload. A link typed as IGlobalFProgramCallLink goes to the
    /// first Add, while the same object typed as its base goes to the propagation Add.
    /// </summary>
    void Add(IGlobalFProgramCallLink callLink);
    void Add(ICodeRepresentingCalculationFormulaContext calculationFormulaContext);
    void Add(IGlobalFProgramJumpLabelCorrectionLink correctionLink);
    void Add(IGlobalFProgramCallWithPropagation callContetWithOutLink);
    void Add(IGlobalFProgramCallContext callWithoutPropagation);
    void Add(IReferenceWiringContext referenceWiringContext);
    void Add(IArrayReferenceGlobalFProgramContext arrayReferenceGlobalFProgramContext);
    /// <summary>
    /// Each Add overload has a matching enumerable that reads its kind back: calls with global
    /// context, calls with propagation only, calls with neither, reference wirings, array
    /// references, formula contexts and jump-label correction links.
    /// </summary>
    IEnumerable<IGlobalFProgramCallLink> CallsWithGlobalContext { get; }
    IEnumerable<IGlobalFProgramCallWithPropagation> CallsWithPropagationsOnly { get; }
    IEnumerable<IGlobalFProgramCallContext> CallsWithoutPropagationAndWithoutGlobalContext { get; }
    IEnumerable<IReferenceWiringContext> ReferenceWiringContexts { get; }
    IEnumerable<IArrayReferenceGlobalFProgramContext> ArrayReferenceGlobalFProgramContexts { get; }
    IEnumerable<ICodeRepresentingCalculationFormulaContext> GlobalFormulaContexts { get; }
    IEnumerable<IGlobalFProgramJumpLabelCorrectionLink> GlobalJumpLabelCorrectionLinks { get; }
    /// <summary>
    /// Wire takes a compile interface member and returns one, so callers work on with the returned
    /// member.
    /// </summary>
    ICompileInterfaceMember Wire(ICompileInterfaceMember compileIntefaceMember);
  }

  /// <summary>
  /// Call contexts are enumerable as a whole and also split into the same three call kinds as one
  /// context, alongside a normalized unsigned array element count.
  /// </summary>
  internal interface IGlobalFProgramCallContexts : IEnumerable<IGlobalFProgramCallContext>
  {
    UInt32 NormalizedArrayElementCount { get; }
    IEnumerable<IGlobalFProgramCallContext> CallsWithoutPropagationAndWithoutGlobalContext { get; }
    IEnumerable<IGlobalFProgramCallLink> CallsWithGlobalContext { get; }
    IEnumerable<IGlobalFProgramCallWithPropagation> CallsWithPropagationsOnly { get; }
  }

  internal interface IGlobalFProgramBlockContext
  {
    /// <summary>
    /// The three RegisterCall overloads match the three call kinds. Given a DInt offset index and a
    /// propagation index, it returns a call link. Given only the propagation index, it returns a
    /// call with propagation. Given neither, it returns nothing.
    /// </summary>
    IGlobalFProgramCallLink RegisterCall(UInt32 globalContextDbDIntOffsetIndex,
      UInt32 globalContextDbPropagationExpectationIndex, IGlobalFProgramCallContext callContext,
      IVariableContextState variableContextState);

    void RegisterCall(IGlobalFProgramCallContext calledCallContext, IVariableContextState variableContextState);

    IGlobalFProgramCallWithPropagation RegisterCall(IGlobalFProgramCallContext calledCallContext,
      UInt32 globalContextDbPropagationExpectationIndex, IVariableContextState variableContextState);

    /// <summary>
    /// TryGetCallerNumberOf gives back the unsigned caller number that a call link also exposes,
    /// and reports through a Boolean whether the context has one.
    /// </summary>
    Boolean TryGetCallerNumberOf(IGlobalFProgramCallContext callContext, out UInt32 callerNumber);
    IBlockContextGroup BlockContextGroup { get; }
    IGlobalFProgramCallContexts CallContexts { get; }
  }

  /// <summary>
  /// A call link adds two values to a propagating call, the caller number and the DInt offset
  /// index, which the richest RegisterCall overload also takes.
  /// </summary>
  internal interface IGlobalFProgramCallLink : IGlobalFProgramCallWithPropagation
  {
    UInt32 CallerNumber { get; }
    UInt32 GlobalContextDbDIntOffsetIndex { get; }
  }

  internal interface IGlobalFProgramCallWithPropagation
  {
    IGlobalFProgramBlockContext CalledBlockContext { get; }
    IGlobalFProgramCallContext CalledContext { get; }
    UInt32 GlobalContextDbPropagationExpectationIndex { get; }
  }

  #endregion

  #region Coded Interface Guideline

  internal interface ICodedInterfaceGuideline
  {
    /// <summary>
    /// Sections come in a current form and an original form. OverrideSectionOf sets a member's
    /// section, while GetOriginalSectionOf and GetOriginalInterfaceSectionOf are separate queries
    /// from GetSectionOf.
    /// </summary>
    Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section GetSectionOf(IInterfaceMember dataMember);

    Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section GetOriginalSectionOf(IInterfaceMember dataMember);

    VirtualSection GetVirtualSectionOf(IInterfaceMember dataMember);

    InterfaceSection GetOriginalInterfaceSectionOf(IInterfaceMember dataMember);

    Boolean IsSystemGlobal(IInterfaceMember dataMember);

    /// <summary>
    /// GetCodeds lists the coded members of one section, and IsCoded and IsSystemGlobal classify a
    /// single member.
    /// </summary>
    IEnumerable<ICompileInterfaceMember> GetCodeds(Lang.BlockInterface.DOLExternal.Section section);
    Boolean IsCoded(IInterfaceMember dataMember);

    void Lock();

    void OverrideSectionOf(IInterfaceMember dataMember, Lang.BlockInterface.DOLExternal.Section section);
  }

  internal interface ICodedInterfaceGuidelineData : ICodedInterfaceGuideline
  {
    /// <summary>
    /// Copying to and loading from storage take the same storage type, so a guideline's data can be
    /// written out and read back through one IVirtualInterfaceStorage.
    /// </summary>
    void CopyToStorage(IVirtualInterfaceStorage virtualInterfaceStorage);
    void LoadFromStorage(IVirtualInterfaceStorage virtualInterfaceStorage);
  }

  internal interface ICodedInterfaceGuidelineFactoryExtension
  {
    /// <summary>
    /// The extension is called with each created guideline and its block. It is enabled per plain
    /// block name, and it decides whether a plain member lacks a coded representation.
    /// </summary>
    void OnCreatedGuideline(ICodedInterfaceGuideline interfaceGuideline, IOfflineBlockBase fBlock);
    void ExtensionEnabledFor(String plainBlockNameToSearch);
    Boolean IsPlainMemberWithoutCodedRepresentation(IInterfaceMember plainDataMember, IFPlainBlock plain);
  }

  #endregion

  #region Coded Identification

  internal interface ICodedIdentification
  {
    ICodedIdentificationSignatures CodedIdentificationSignatures { get; }
    ICodedIdentificationCalculationInputs CodedIdentificationCalculationInputs { get; }
  }

  internal interface ICodedIdentificationCalculationInput
  {
    /// <summary>
    /// Every calculation input holds a list of unsigned 32-bit start values. The channel forms add
    /// driver members, a direction and, for values, a qualifier flag.
    /// </summary>
    IList<UInt32> StartValues { get; }
  }

  internal interface ICodedIdentificationCalculationInputForChannel : ICodedIdentificationCalculationInput
  {
    ICompileInterfaceMember RelevantChannelDriverMember { get; }
    ICompileInterfaceMember RelevantModuleDriverMember { get; }
    Direction Direction { get; }
  }

  internal interface ICodedIdentificationCalculationInputForChannelValue : ICodedIdentificationCalculationInputForChannel
  {
    ICompileInterfaceMember RelevantChannelDriverValueMember { get; }
    Boolean IsQualifier { get; }
  }

  internal interface ICodedIdentificationSignatures
  {
    /// <summary>
    /// Identifications are unsigned 32-bit numbers keyed by compile interface member.
    /// StoreCodedIdentification adds one, and the dictionary exposes them all.
    /// </summary>
    void StoreCodedIdentification(ICompileInterfaceMember member, UInt32 identification);
    IDictionary<ICompileInterfaceMember, UInt32> StoredCodedIdentificationSignatures { get; }
  }

  internal interface ICodedIdentificationCalculationInputs
  {
    /// <summary>
    /// AddAndBuildCalculationInput has a plain form and a channel-value form; the latter also takes
    /// the relevant channel value member and whether it is a qualifier.
    /// </summary>
    void AddAndBuildCalculationInput(IBlockEvtalinble blockEvtalinble);
    Boolean TryGetCalculationInput(IBlockEvtalinble instanceDataBlock, out ICodedIdentificationCalculationInput calculationInput);
    Boolean ContainsInstance(IBlockEvtalinble fInstanceDataBlock);

    void AddAndBuildCalculationInput(IBlockEvtalinble blockEvtalinble, 
      ICompileInterfaceMember relevantChannelValueMember,
      Boolean isQualifier);

    /// <summary>
    /// RelevantCodedIdentificationCalculations is typed for channel-value inputs only, while
    /// TryGetCalculationInput returns the base input type for any evtalinble.
    /// </summary>
    IEnumerable<ICodedIdentificationCalculationInputForChannelValue> RelevantCodedIdentificationCalculations { get; }
  }

  #endregion
  #endregion
}
