/*
 * Keeps one controller's coded program tree as a set of lookup tables that turn program blocks
 * into instruction blocks and data blocks into evtalinbles. Each entry is created on its first
 * request and the cached one is returned afterwards. Runtime groups must be registered with
 * AddNewRuntimeGroup before callables for instance data blocks can be made in them, because that
 * call creates the per-group table. Multi-instance evtalinbles are built recursively back through
 * GetOrCreateEvtalinble, so parents are cached before children, and the constructor hands this
 * tree to UsedVariableState and UsedSystemBlocks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Common;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Additionals;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.FailsafeMake.Entities;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
/// <summary>
/// Coded program tree for one controller: maps each program block to its instruction block, each
/// instance data block to a callable per runtime group, and multi-instances and shared data blocks
/// to their evtalinbles. Every block added must report this tree's FCpu as its cpu, or the lookup
/// throws.
/// </summary>
internal class CodedTree : ICodedTree
{
  /// <summary>
  /// Creates the callables, user data block evtalinbles and multi-instance evtalinbles that the
  /// GetOrCreate methods then cache.
  /// </summary>
  private readonly IInterfaceValueFactory m_ValueFactory;
  /// <summary>
  /// Not null-checked in the constructor; maps multi-instance members onto the interface of a
  /// function block or of an enclosing multi-instance block.
  /// </summary>
  private readonly IDataMemberResolverInternal m_DataMemberResolverInternal;
  private readonly IInstructionFactory m_InstructionFactory;
  /// <summary>
  /// Cache for RequestIntructionBlockFor, keyed by program block; enumerating the tree yields these
  /// values.
  /// </summary>
  private readonly IDictionary<IOfflineBlockBase, IInstructionBlock> m_InstructionBlocksMap;
  /// <summary>
  /// Outer keys come only from AddNewRuntimeGroup; each inner table maps the instance data blocks
  /// used in that group to their callables. Nothing stops one instance data block from being added
  /// under two groups, and GetRuntimeGroupOfInstance then throws.
  /// </summary>
  private readonly IDictionary<IFRuntimegroup, IDictionary<IFInstanceDataBlock, ICallable>> m_CallableInstancesForInstanceDbs;
  /// <summary>
  /// Reverse index of the nested tables, written in the same step as them, so GetAllCallablesOf can
  /// filter by group in one pass.
  /// </summary>
  private readonly IDictionary<ICallable, IFRuntimegroup> m_RuntimegroupsForCallables;
  /// <summary>
  /// Keyed by the member itself, so a member reached again through another path returns the same
  /// evtalinble.
  /// </summary>
  private readonly IDictionary<ICompileInterfaceMember, IBlockEvtalinble> m_CalledEvtalinblesForMultiInstances;
  private readonly IDictionary<IFSharedDataBlock, IBlockEvtalinble> m_CalledEvtalinblesForSharedDbs;
  /// <summary>
  /// Filled together with m_UsedFCommunications by SetUsedCoverItems, one entry per group.
  /// </summary>
  private readonly IDictionary<IFRuntimegroup, IFModules> m_UsedFModules;
  private readonly IDictionary<IFRuntimegroup, IEnumerable<IFCommunication>> m_UsedFCommunications;
  [Obsolete("Will be removed soon, when OpenIssue 1146298 is fixed")]
  private readonly IIdentifierMappingFactory m_IdentifierMappingFactory;

  public ICoverDriverCodedTreeRegistration CoverDriverRegistration { get; } = new CoverDriverCodedTreeRegistration();

  public ISystemInfoDbStorage SystemInfoDbStorage { get; } = new SystemInfoDbStorage();

  public CodedTree(
    IInterfaceValueFactory valueFactory,
    IInstructionFactory instructionFactory,
    IUsedSystemBlocks usedSystemBlocks,
    ICodedIdentification codedIdentification,
    IEnumerable<IPlainTree> plainTrees,
    IBlockReferenceResolver blockReferenceResolver,
    IDataMemberResolverInternal dataMemberResolverInternal,
    IIdentifierMappingFactory identifierMappingFactory,
    IUsedVariableState usedVariableState,
    IGlobalAndCallTree globalAndCallTree,
    IFCpu fcpu,
    IGlobalFProgramContext globalFProgramContext)
  {
    this.m_ValueFactory = valueFactory ?? throw new ArgumentNullException(nameof (valueFactory));
    // The resolver, identifier mapping factory, program context, identification, system blocks and
    // plain trees are stored without a null check; usedSystemBlocks must still be non-null,
    // because the constructor writes its CodedTree property below.
    this.m_DataMemberResolverInternal = dataMemberResolverInternal;
    this.m_IdentifierMappingFactory = identifierMappingFactory;
    this.UsedVariableState = usedVariableState ?? throw new ArgumentNullException(nameof (usedVariableState));
    this.GlobalAndCallTree = globalAndCallTree ?? throw new ArgumentNullException(nameof (globalAndCallTree));
    this.FCpu = fcpu ?? throw new ArgumentNullException(nameof (fcpu));
    // Next, UsedVariableState is cast to ISetCodedTree and given this tree, so the passed state
    // must implement that interface or the constructor throws InvalidCastException; it receives
    // the tree before the instruction factory, resolver and tables are assigned.
    this.GlobalFProgramContext = globalFProgramContext;
    ((ISetCodedTree) this.UsedVariableState).SetCodedTree((ICodedTree) this);
    this.m_InstructionFactory = instructionFactory ?? throw new ArgumentNullException(nameof (instructionFactory));
    this.BlockReferenceResolver = blockReferenceResolver ?? throw new ArgumentNullException(nameof (blockReferenceResolver));
    this.CodedIdentification = codedIdentification;
    this.UsedSystemBlocks = usedSystemBlocks;
    this.PlainTrees = plainTrees;
    this.UsedSystemBlocks.CodedTree = this;
    this.m_CallableInstancesForInstanceDbs = (IDictionary<IFRuntimegroup, IDictionary<IFInstanceDataBlock, ICallable>>) new Dictionary<IFRuntimegroup, IDictionary<IFInstanceDataBlock, ICallable>>();
    this.m_RuntimegroupsForCallables = (IDictionary<ICallable, IFRuntimegroup>) new Dictionary<ICallable, IFRuntimegroup>();
    this.m_CalledEvtalinblesForMultiInstances = (IDictionary<ICompileInterfaceMember, IBlockEvtalinble>) new Dictionary<ICompileInterfaceMember, IBlockEvtalinble>();
    this.m_CalledEvtalinblesForSharedDbs = (IDictionary<IFSharedDataBlock, IBlockEvtalinble>) new Dictionary<IFSharedDataBlock, IBlockEvtalinble>();
    this.m_InstructionBlocksMap = (IDictionary<IOfflineBlockBase, IInstructionBlock>) new Dictionary<IOfflineBlockBase, IInstructionBlock>();
    this.m_UsedFModules = (IDictionary<IFRuntimegroup, IFModules>) new Dictionary<IFRuntimegroup, IFModules>();
    this.m_UsedFCommunications = (IDictionary<IFRuntimegroup, IEnumerable<IFCommunication>>) new Dictionary<IFRuntimegroup, IEnumerable<IFCommunication>>();
    // FCpu is assigned above this line, so the target information is built from the validated cpu.
    this.MacroTargetInformation = (ICompilerMacroTargetInformation) new CompilerTargetInformation(this.FCpu);
  }

  public ICodedIdentification CodedIdentification { get; }

  public IBlockReferenceResolver BlockReferenceResolver { get; }

  public IEnumerable<IFRuntimegroup> RuntimeGroups
  {
    get
    {
      // Live view of the keys: it lists every group registered through AddNewRuntimeGroup, even
      // one with no callable yet.
      return (IEnumerable<IFRuntimegroup>) this.m_CallableInstancesForInstanceDbs.Keys;
    }
  }

  public IEnumerable<IBlockEvtalinble> SharedDbEvtalinbles
  {
    get
    {
      // Deferred query, so entries added after it is obtained still show up when it is enumerated.
      return this.m_CalledEvtalinblesForSharedDbs.Select<KeyValuePair<IFSharedDataBlock, IBlockEvtalinble>, IBlockEvtalinble>((Func<KeyValuePair<IFSharedDataBlock, IBlockEvtalinble>, IBlockEvtalinble>) (x => x.Value));
    }
  }

  public void AddNewRuntimeGroup(IFRuntimegroup runtimegroup)
  {
    if (runtimegroup == null)
      throw new ArgumentNullException(nameof (runtimegroup));
    // A group of another cpu is rejected; registering the same group twice makes Dictionary.Add
    // throw ArgumentException.
    if (!this.FCpu.Equals(runtimegroup.FCpu))
      throw new ArgumentOutOfRangeException(nameof (runtimegroup));
    Dictionary<IFInstanceDataBlock, ICallable> dictionary = new Dictionary<IFInstanceDataBlock, ICallable>();
    this.m_CallableInstancesForInstanceDbs.Add(runtimegroup, dictionary);
  }

  /// <summary>
  /// The first request for a block creates it with an empty instruction collection and
  /// InstructionType.Code and fixes its GenerationNeeded flag. For example, a first call with true
  /// stores a block with true; a later call with true returns that same block, while a later call
  /// with false throws FCompilerException.
  /// </summary>
  public IInstructionBlock RequestIntructionBlockFor(IOfflineBlockBase fBlock, bool generationNeeded)
  {
    if (fBlock == null)
      throw new ArgumentNullException(nameof (fBlock));
    this.ValidateOnFcpu(fBlock);
    IInstructionBlock instructionBlock;
    if (!this.m_InstructionBlocksMap.TryGetValue(fBlock, out instructionBlock))
    {
      instructionBlock = this.m_InstructionFactory.CreateInstructionBlock(this, fBlock, (IInstructionCollection) null, InstructionType.Code);
      instructionBlock.GenerationNeeded = generationNeeded;
      this.m_InstructionBlocksMap.Add(fBlock, instructionBlock);
    }
    if (instructionBlock.GenerationNeeded != generationNeeded)
      throw new FCompilerException("Failed to request the instruction block for " + fBlock.Name + ". It's not allowed to alter the GenerationNeeded property of an already existing block.");
    return instructionBlock;
  }

  /// <summary>
  /// Returns the instruction block of the group's SafetyMainCaller; throws FCompilerException if
  /// that block was never requested.
  /// </summary>
  public IInstructionBlock GetFob(IFRuntimegroup runtimegroup)
  {
    if (runtimegroup == null)
      throw new ArgumentNullException(nameof (runtimegroup));
    return this.GetInstructionBlock((IFBlock) runtimegroup.MainBlocks.SafetyMainCaller);
  }

  public IInstructionBlock GetFob(IFInstanceDataBlock instance)
  {
    // The group is found by searching for the instance data block, so this throws
    // FCompilerException if no callable exists for it in any group.
    return this.GetFob(this.GetRuntimeGroupOfInstance(instance));
  }

  public IEnumerable<ICallable> GetAllCallablesOf(IFRuntimegroup runtimegroup)
  {
    // Deferred filter over the reverse index; it holds only callables created by
    // GetOrCreateCallable, so multi-instance callables are not included.
    return this.m_RuntimegroupsForCallables.Where<KeyValuePair<ICallable, IFRuntimegroup>>((Func<KeyValuePair<ICallable, IFRuntimegroup>, bool>) (t => t.Value.Equals(runtimegroup))).Select<KeyValuePair<ICallable, IFRuntimegroup>, ICallable>((Func<KeyValuePair<ICallable, IFRuntimegroup>, ICallable>) (t => t.Key));
  }

  public IInstructionBlock GetInstructionBlock(IOfflineBlockBase fBlock)
  {
    if (fBlock == null)
      throw new ArgumentNullException(nameof (fBlock));
    // Unlike TryGetInstructionBlock, a miss throws FCompilerException; neither lookup checks the
    // cpu.
    return this.DictionaryGetWithErrormessage<IInstructionBlock, IOfflineBlockBase>(this.m_InstructionBlocksMap, fBlock, (Func<string>) (() => "The block " + fBlock.Name + " does not exist in the instructions block map."));
  }

  public bool TryGetInstructionBlock(
    IFBlock fBlock,
    out IInstructionBlock instructionBlock)
  {
    return this.m_InstructionBlocksMap.TryGetValue(fBlock, out instructionBlock);
  }

  /// <summary>
  /// On a miss the callable is built from the function block's instruction block, stored in the
  /// group's table and the reverse index, and wired to system globals; wiring therefore happens
  /// once per callable. An unregistered group throws FCompilerException.
  /// </summary>
  public ICallable GetOrCreateCallable(IFRuntimegroup runtimegroup, IFInstanceDataBlock instanceDataBlock)
  {
    if (runtimegroup == null)
      throw new ArgumentNullException(nameof (runtimegroup));
    if (instanceDataBlock == null)
      throw new ArgumentNullException(nameof (instanceDataBlock));
    this.ValidateOnFcpu(instanceDataBlock);
    IDictionary<IFInstanceDataBlock, ICallable> calledInstances = this.GetCalledInstances(runtimegroup);
    ICallable callable;
    if (!calledInstances.TryGetValue(instanceDataBlock, out callable))
    {
      // Checks the block's FCpu property, in addition to the Cpu property checked by
      // ValidateOnFcpu.
      if (!this.FCpu.Equals(instanceDataBlock.FCpu))
        throw new ArgumentOutOfRangeException(nameof (instanceDataBlock));
      // GetInstructionBlock throws FCompilerException when the function block has not been
      // requested, so a function block must be requested before any of its instance data blocks.
      callable = this.m_ValueFactory.CreateCalledInstance(runtimegroup, this.GetInstructionBlock(instanceDataBlock.FunctionBlock), instanceDataBlock);
      calledInstances.Add(instanceDataBlock, callable);
      this.m_RuntimegroupsForCallables.Add(callable, runtimegroup);
      this.WireSystemGlobalsToCallable(callable);
    }
    return callable;
  }

  private IDictionary<IFInstanceDataBlock, ICallable> GetCalledInstances(
    IFRuntimegroup runtimegroup)
  {
    return this.DictionaryGetWithErrormessage<IDictionary<IFInstanceDataBlock, ICallable>, IFRuntimegroup>(this.m_CallableInstancesForInstanceDbs, runtimegroup, (Func<string>) (() => "The runtimegroup does not exist in the map. The runtimegroup is not registered yet."));
  }

  /// <summary>
  /// The entry is stored only after BuildMultiInstance returns, and that may call this method again
  /// for a resolved or enclosing member. So for a member nested two levels deep, the outer member's
  /// evtalinble is cached first, then the inner one.
  /// </summary>
  public TOut GetOrCreateEvtalinble<TOut>(ICompileInterfaceMember multiInstance) where TOut : class, IBlockEvtalinble
  {
    if (multiInstance == null)
      throw new ArgumentNullException(nameof (multiInstance));
    this.ValidateOnFcpu(multiInstance.Block);
    IBlockEvtalinble blockEvtalinble;
    if (!this.m_CalledEvtalinblesForMultiInstances.TryGetValue(multiInstance, out blockEvtalinble))
    {
      if (!this.FCpu.Equals(multiInstance.Block.Cpu))
        throw new ArgumentOutOfRangeException(nameof (multiInstance));
      blockEvtalinble = this.BuildMultiInstance(multiInstance);
      this.m_CalledEvtalinblesForMultiInstances.Add(multiInstance, blockEvtalinble);
      // Only callable evtalinbles get system globals wired; other evtalinble kinds are stored as
      // built.
      if (blockEvtalinble is ICallable callable)
        this.WireSystemGlobalsToCallable((ICallable) callable);
    }
    // The cast to TOut throws InvalidCastException if the cached evtalinble is of another kind
    // than the caller asks for.
    return (TOut) blockEvtalinble;
  }

  public TOut GetOrCreateEvtalinble<TOut>(
    IFRuntimegroup runtimegroup,
    IFInstanceDataBlock dataBlock)
    where TOut : class, IBlockEvtalinble
  {
    // Goes through the callable path; the cast throws InvalidCastException if the callable is not
    // a TOut.
    return (TOut) this.GetOrCreateCallable(runtimegroup, dataBlock);
  }

  /// <summary>
  /// Shared data blocks get a user data block evtalinble, with no runtime group and no system
  /// global wiring.
  /// </summary>
  public TOut GetOrCreateEvtalinble<TOut>(IFSharedDataBlock sharedDataBlock) where TOut : class, IBlockEvtalinble
  {
    if (sharedDataBlock == null)
      throw new ArgumentNullException(nameof (sharedDataBlock));
    this.ValidateOnFcpu((IOfflineBlockBase) sharedDataBlock);
    IBlockEvtalinble blockEvtalinble;
    if (!this.m_CalledEvtalinblesForSharedDbs.TryGetValue(sharedDataBlock, out blockEvtalinble))
    {
      if (!this.FCpu.Equals(sharedDataBlock.FCpu))
        throw new ArgumentOutOfRangeException(nameof (sharedDataBlock));
      blockEvtalinble = this.m_ValueFactory.CreateUserDb(sharedDataBlock);
      this.m_CalledEvtalinblesForSharedDbs[sharedDataBlock] = blockEvtalinble;
    }
    return (TOut) blockEvtalinble;
  }

  public TOut GetOrCreateEvtalinble<TOut>(IFDataBlock dataBlock) where TOut : class, IBlockEvtalinble
  {
    // An instance data block must already have a callable in some group, or finding its group
    // throws FCompilerException. Any data block that is neither instance nor shared fails the cast
    // to IFSharedDataBlock with InvalidCastException.
    return dataBlock is IFInstanceDataBlock instanceDataBlock ? this.GetOrCreateEvtalinble<TOut>(this.GetRuntimeGroupOfInstance(instanceDataBlock), instanceDataBlock) : this.GetOrCreateEvtalinble<TOut>((IFSharedDataBlock) dataBlock);
  }

  private IBlockEvtalinble BuildMultiInstance(
    ICompileInterfaceMember multiInstance)
  {
    IBlockEvtalinble blockEvtalinble;
    // Three cases: a member declared in an instance data block maps onto its function block. A
    // member with a multi-instance among its parents is built inside that parent. Any other member
    // is a single multi-instance built on its own multi-instance block.
    if (multiInstance.Block is IFInstanceDataBlock block)
    {
      if (!this.FCpu.Equals(block.FCpu))
        throw new ArgumentOutOfRangeException(nameof (multiInstance));
      blockEvtalinble = this.BuildInstanciatedMultiInstance(this.GetRuntimeGroupOfInstance(block), multiInstance, block);
    }
    else
      blockEvtalinble = !multiInstance.Parents.Any<ICompileInterfaceMember>((Func<ICompileInterfaceMember, bool>) (t => t.AreYouA(DataMemberContext.MultiInstance))) ? this.BuildSingleMultiInstance(multiInstance) : this.BuildMultiInstanceInMultiInstance(multiInstance);
    return blockEvtalinble;
  }

  private IBlockEvtalinble BuildMultiInstanceInMultiInstance(
    ICompileInterfaceMember multiInstance)
  {
    // Takes the last multi-instance in the Parents sequence, whose multi-instance block supplies
    // the interface the member is resolved against.
    ICompileInterfaceMember lastParent = multiInstance.Parents.Last<ICompileInterfaceMember>((Func<ICompileInterfaceMember, bool>) (t => t.AreYouA(DataMemberContext.MultiInstance)));
    if (!lastParent.HasMultiInstanceBlock)
      throw new ArgumentException("The multiinstance " + multiInstance.Name + " at block " + multiInstance.Block.Name + " has no multiinstance block.");
    IOfflineBlockBase multiInstanceBlock = lastParent.MultiInstanceBlock;
    // This cpu mismatch throws InvalidOperationException, while the other build paths use
    // ArgumentOutOfRangeException.
    if (!this.FCpu.Equals(multiInstanceBlock.Cpu))
      throw new InvalidOperationException("The multiinstance's 'lastParent.MultiInstanceBlock' is on the wrong FCpu.");
    ICompileInterfaceMember compileInterfaceMember = ((IDataMemberResolver) this.m_DataMemberResolverInternal).Resolve<ICompileInterfaceMember>(multiInstanceBlock.CompileInterface, multiInstance, 1);
    // Fetching the parent through the public method builds and caches the parent first, recursing
    // further up if the parent is itself nested.
    IBlockEvtalinble parentEvtalinble = this.GetOrCreateEvtalinble<IBlockEvtalinble>(compileInterfaceMember);
    return this.m_ValueFactory.CreateMultiInstanceInMultiInstance((ICodedTree) this, parentEvtalinble, multiInstance);
  }

  private IBlockEvtalinble BuildSingleMultiInstance(
    ICompileInterfaceMember multiInstance)
  {
    if (!multiInstance.HasMultiInstanceBlock)
      throw new ArgumentException("The multiinstance " + multiInstance.Name + " at block " + multiInstance.Block.Name + " has no multiinstance block.");
    // The multi-instance block's instruction block must already be requested, or
    // GetInstructionBlock throws FCompilerException.
    return this.m_ValueFactory.CreateSingleMultiInstance((ICodedTree) this, multiInstance, this.GetInstructionBlock(multiInstance.MultiInstanceBlock));
  }

  private IBlockEvtalinble BuildInstanciatedMultiInstance(
    IFRuntimegroup runtimegroup,
    ICompileInterfaceMember multiInstance,
    IFInstanceDataBlock idb)
  {
    // Maps the member from the instance data block onto the matching member of its function block,
    // whose evtalinble is then built or reused first.
    ICompileInterfaceMember resolvedMember = this.m_DataMemberResolverInternal.Resolve<ICompileInterfaceMember>(idb.FunctionBlock, multiInstance);
    IBlockEvtalinble blockEvtalinble = this.GetOrCreateEvtalinble<IBlockEvtalinble>(resolvedMember);
    // The result is tied to the group of the instance data block, while the function-block
    // member's evtalinble it wraps is cached once for every group.
    return this.m_ValueFactory.CreateInstanciatedMultiInstance(runtimegroup, blockEvtalinble, multiInstance, (ICodedTree) this);
  }

  public ICallable GetCallableFor(IFInstanceDataBlock dataBlock)
  {
    // Lookup only: finding the group already proves that its table holds this block, so the inner
    // indexer cannot miss.
    return this.m_CallableInstancesForInstanceDbs[this.GetRuntimeGroupOfInstance(dataBlock)][dataBlock];
  }

  public TOut GetEvtalinbleFor<TOut>(ICompileInterfaceMember dataMember) where TOut : class, IBlockEvtalinble
  {
    // Lookup only; a member never passed to GetOrCreateEvtalinble throws FCompilerException.
    return (TOut) this.DictionaryGetWithErrormessage<IBlockEvtalinble, ICompileInterfaceMember>(this.m_CalledEvtalinblesForMultiInstances, dataMember, (Func<string>) (() => "Could not locate call to multiinstance member " + dataMember.Name + " in block " + dataMember.Block.Name + "."));
  }

  public TOut GetEvtalinbleFor<TOut>(IFInstanceDataBlock instanceDataBlock) where TOut : class, IBlockEvtalinble
  {
    return (TOut) this.GetCallableFor(instanceDataBlock);
  }

  public IFRuntimegroup GetRuntimeGroupOfInstance(IFInstanceDataBlock instanceDataBlock)
  {
    try
    {
      // Scans every group. Single needs exactly one group holding the block; none or several both
      // raise InvalidOperationException, which is wrapped below.
      return this.m_CallableInstancesForInstanceDbs.Single<KeyValuePair<IFRuntimegroup, IDictionary<IFInstanceDataBlock, ICallable>>>((Func<KeyValuePair<IFRuntimegroup, IDictionary<IFInstanceDataBlock, ICallable>>, bool>) (x => x.Value.Keys.Contains<IFInstanceDataBlock>(instanceDataBlock))).Key;
    }
    catch (InvalidOperationException ex)
    {
      throw new FCompilerException("The runtimegroup of the IDB " + instanceDataBlock.Name + " can not be determined. A common cause may be that the block has not been used in the f-program or the compiler is unable to detect a usage of this block.", (Exception) ex);
    }
  }

  public bool TryGetRuntimeGroupOfInstance(
    IFInstanceDataBlock instanceDataBlock,
    out IFRuntimegroup runtimegroup)
  {
    // With no match, SingleOrDefault yields a default pair whose Key is null, so this returns
    // false. A block held by more than one group still throws InvalidOperationException here,
    // uncaught.
    runtimegroup = this.m_CallableInstancesForInstanceDbs.SingleOrDefault<KeyValuePair<IFRuntimegroup, IDictionary<IFInstanceDataBlock, ICallable>>>((Func<KeyValuePair<IFRuntimegroup, IDictionary<IFInstanceDataBlock, ICallable>>, bool>) (x => x.Value.Keys.Contains<IFInstanceDataBlock>(instanceDataBlock))).Key;
    return runtimegroup != null;
  }

  public bool TryGetEvtalinble<TOut>(IFDataBlock dataBlock, out TOut evtalinble) where TOut : class, IBlockEvtalinble
  {
    // Shared blocks are looked up directly; instance blocks first need their group. Any other data
    // block, or a miss, returns false with evtalinble null.
    if (dataBlock is IFSharedDataBlock key)
    {
      if (this.m_CalledEvtalinblesForSharedDbs.TryGetValue(key, out IBlockEvtalinble blockEvtalinble))
      {
        evtalinble = (TOut) blockEvtalinble;
        return true;
      }
    }
    else if (dataBlock is IFInstanceDataBlock instanceDataBlock && this.TryGetRuntimeGroupOfInstance(instanceDataBlock, out IFRuntimegroup runtimegroup))
    {
      IDictionary<IFInstanceDataBlock, ICallable> calledInstances = this.GetCalledInstances(runtimegroup);
      if (calledInstances.ContainsKey(instanceDataBlock))
      {
        // The cast throws InvalidCastException if the stored callable is not a TOut.
        evtalinble = (TOut) calledInstances[instanceDataBlock];
        return true;
      }
    }
    evtalinble = default (TOut);
    return false;
  }

  public IFModules GetUsedFModules(IFRuntimegroup runtimegroup)
  {
    // The indexer throws KeyNotFoundException if SetUsedCoverItems was not called for this group.
    return this.m_UsedFModules[runtimegroup];
  }

  public void SetUsedCoverItems(
    IFRuntimegroup runtimegroup,
    IFModules fModules,
    IEnumerable<IFCommunication> usedFCommunications)
  {
    // Dictionary.Add throws ArgumentException on a second call for the same group, before either
    // table changes.
    this.m_UsedFModules.Add(runtimegroup, fModules);
    this.m_UsedFCommunications.Add(runtimegroup, usedFCommunications);
  }

  public IEnumerable<UsedFModule> AllUsedFModules
  {
    get
    {
      // Flattens every group's modules; a module used by two groups appears twice, unlike
      // AllUsedFCommunications.
      return this.m_UsedFModules.Values.SelectMany<IFModules, UsedFModule>((Func<IFModules, IEnumerable<UsedFModule>>) (fModules => (IEnumerable<UsedFModule>) fModules));
    }
  }

  public IEnumerable<IFCommunication> AllUsedFCommunications
  {
    get
    {
      // A new set per read removes communications shared by several groups, by their own equality.
      HashSet<IFCommunication> source = new HashSet<IFCommunication>();
      foreach (IEnumerable<IFCommunication> enumerable in (IEnumerable<IEnumerable<IFCommunication>>) this.m_UsedFCommunications.Values)
      {
        foreach (IFCommunication usedCommunication in enumerable)
          source.Add(usedCommunication);
      }
      return (IEnumerable<IFCommunication>) source;
    }
  }

  public IUsedSystemBlocks UsedSystemBlocks { get; }

  public IEnumerable<IPlainTree> PlainTrees { get; }

  /// <summary>
  /// Taken from the first plain tree only; First throws InvalidOperationException if PlainTrees is
  /// empty.
  /// </summary>
  public ICoverCache CoverCache => this.PlainTrees.First<IPlainTree>().CoverCache;

  public IEnumerable<ICallable> GetAllCallablesFor(
    IInstructionBlock instructionBlock)
  {
    // Instance data block callables come first, then multi-instance callables whose code block is
    // this instruction block.
    return this.GetAllCallablesOfIdbs(instructionBlock).Concat<ICallable>(this.GetAllCallablesOfMultiInstances(instructionBlock));
  }

  [Obsolete("Will be removed soon, when OpenIssue 1146298 is fixed")]
  public uint GetBiFor(
    IInstructionBlock parentBlock,
    ICallable callable,
    int callnumber)
  {
    if (parentBlock == null)
      throw new ArgumentNullException(nameof (parentBlock));
    // Builds a signature mapping from the parent's block, the callable and the call number, and
    // returns its value as uint.
    return (uint) this.m_IdentifierMappingFactory.CreateBSignatureMapping(parentBlock.Block, callable, callnumber).GetOrCreateBSignature().BSignatureValue;
  }

  public IUsedVariableState UsedVariableState { get; }

  public IGlobalAndCallTree GlobalAndCallTree { get; }

  public IGlobalFProgramContext GlobalFProgramContext { get; }

  public IFCpu FCpu { get; }

  public ICompilerMacroTargetInformation MacroTargetInformation { get; }

  private IEnumerable<ICallable> GetAllCallablesOfIdbs(
    IInstructionBlock instructionBlock)
  {
    // Only function blocks own instance data blocks; any other block yields an empty sequence.
    if (!(instructionBlock.Block is IFFunctionBlock block))
      return Enumerable.Empty<ICallable>();
    IEnumerable<IFInstanceDataBlock> instanceDataBlocs = block.InstanceDataBlocks;
    IEnumerable<IDictionary<IFInstanceDataBlock, ICallable>> values = (IEnumerable<IDictionary<IFInstanceDataBlock, ICallable>>) this.m_CallableInstancesForInstanceDbs.Values;
    List<ICallable> allCallablesOfIdbs = new List<ICallable>();
    // Each instance data block is looked up in every group, so one used in two groups adds two
    // callables, and one never created adds none.
    foreach (IFInstanceDataBlock key in instanceDataBlocs)
    {
      foreach (IDictionary<IFInstanceDataBlock, ICallable> dictionary in values)
      {
        ICallable callable;
        if (dictionary.TryGetValue(key, out callable))
          allCallablesOfIdbs.Add(callable);
      }
    }
    return (IEnumerable<ICallable>) allCallablesOfIdbs;
  }

  private IEnumerable<ICallable> GetAllCallablesOfMultiInstances(
    IInstructionBlock instructionBlock)
  {
    // Non-callable evtalinbles are skipped; the comparison relies on the instruction block's
    // Equals.
    return this.m_CalledEvtalinblesForMultiInstances.Values.OfType<ICallable>().Where<ICallable>((Func<ICallable, bool>) (t => t.CodeBlock.Equals((object) instructionBlock)));
  }

  public IEnumerable<ICallable> InstanceBlockCallables
  {
    get
    {
      // Every callable in every group, including the same instance data block under several
      // groups.
      return this.m_CallableInstancesForInstanceDbs.Values.SelectMany<IDictionary<IFInstanceDataBlock, ICallable>, ICallable>((Func<IDictionary<IFInstanceDataBlock, ICallable>, IEnumerable<ICallable>>) (x => x.Values.AsEnumerable<ICallable>()));
    }
  }

  public IEnumerator<IInstructionBlock> GetEnumerator()
  {
    // Enumerates the live map, so requesting a new instruction block while enumerating invalidates
    // the enumerator.
    return this.m_InstructionBlocksMap.Values.GetEnumerator();
  }

  IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();

  private TOut DictionaryGetWithErrormessage<TOut, TKey>(
    IDictionary<TKey, TOut> inputDict,
    TKey key,
    Func<string> errorMessage)
  {
    TOut outDict;
    if (!inputDict.TryGetValue(key, out outDict))
      throw new FCompilerException(errorMessage());
    return outDict;
  }

  private void WireSystemGlobalsToCallable(ICallable evtalinble)
  {
    ((ICallableWiring) evtalinble).WireSystemGlobalsToCallable();
  }

  private void ValidateOnFcpu(IOfflineBlockBase block)
  {
    var cpu = block.Cpu;
    // Uses the block cpu's Equals; callers check the block for null before calling.
    if (!cpu.Equals(this.FCpu))
      throw new InvalidOperationException("The block " + block.Name + " is on cpu " + cpu.Name + " but we want to use it on cpu " + this.FCpu.Name + ".");
  }
}
}
