/*
 * Program-wide registry used while the global data is built. It creates one block context per
 * instruction block lazily, through the factory. Each context is built from that block's group in
 * the global and call tree and from the block's coded tree. It also creates one variable context
 * state per runtime group lazily, through the supplied delegate. It collects system calls and maps
 * block contexts to F data blocks. Map must run for a block context before GetDataBlockOf is
 * called for it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData {
  internal class GlobalFProgramContext : IGlobalFProgramContext, IGlobalFProgramContextDataBlockMapping {

    /// <summary>
    /// Keyed by instruction block, so repeated calls of the same block share one block context and
    /// its registered calls.
    /// </summary>
    private readonly Dictionary<IInstructionBlock, IGlobalFProgramBlockContext> m_BlockContexts = new Dictionary<IInstructionBlock, IGlobalFProgramBlockContext>();
    private readonly List<IGlobalFProgramCallLink> m_SystemCalls = new List<IGlobalFProgramCallLink>();
    private readonly Dictionary<IGlobalFProgramBlockContext, IFDataBlock> m_DataBlockMap = new Dictionary<IGlobalFProgramBlockContext, IFDataBlock>();
    private readonly Dictionary<IFRuntimegroup, IVariableContextState> m_VariableContextStates = new Dictionary<IFRuntimegroup, IVariableContextState>();

    private readonly IGlobalAndCallTree m_GlobalAndCallTree;
    private readonly IGlobalFProgramContextFactory m_GlobalFProgramContextFactory;
    /// <summary>
    /// Invoked at most once per runtime group, on the first request for that group.
    /// </summary>
    private readonly Func<IFRuntimegroup, IVariableContextState> m_VariableContextStateCreateAction;

    public GlobalFProgramContext(IGlobalAndCallTree globalAndCallTree, IGlobalFProgramContextFactory globalFProgramContextFactory, Func<IFRuntimegroup, IVariableContextState> variableContextStateCreateAction) {
      if(globalFProgramContextFactory == null) {
        throw new ArgumentNullException("globalFProgramContextFactory");
      }
      m_GlobalAndCallTree = globalAndCallTree;
      m_GlobalFProgramContextFactory = globalFProgramContextFactory;
      m_VariableContextStateCreateAction = variableContextStateCreateAction;
    }


    public IEnumerable<IVariableContextState> ContextStates {
      get {
        // Dictionary enumeration gives no particular order of the runtime groups.
        return m_VariableContextStates.Select(t => t.Value);
      }
    }

    public IEnumerable<IGlobalFProgramBlockContext> BlockContexts {
      get {
        return m_BlockContexts.Values;
      }
    }

    //Systemaufrufe sind die einzigen Aufrufe die nicht innerhalb der Hierarchie eines FGB/FDB registriert sind. Darum werden sie als IGlobalFProgramCallLink gehalten.
    public IEnumerable<IGlobalFProgramCallLink> SystemCalls {
      get {
        return m_SystemCalls;
      }
    }

    public IGlobalFProgramBlockContext GetBlockContext(IInstructionBlock calledBlock) {
      if(calledBlock == null) {
        throw new ArgumentNullException("calledBlock");
      }
      IGlobalFProgramBlockContext blockContext;
      if(!m_BlockContexts.TryGetValue(calledBlock, out blockContext)) {
        // Only a block without an existing context reaches the factory. Later requests for the
        // same block return this same instance.
        blockContext = m_GlobalFProgramContextFactory.CreateGlobalFProgramBlockContext(m_GlobalAndCallTree.GetGroupForInstructionBlock(calledBlock), calledBlock.CodedTree);
        m_BlockContexts.Add(calledBlock, blockContext);
      }
      return blockContext;
    }

    public IVariableContextState GlobalContextState(IFRuntimegroup runtimegroup) {
      if(runtimegroup == null) {
        throw new ArgumentNullException("runtimegroup");
      }

      IVariableContextState variableContextState;
      if(!m_VariableContextStates.TryGetValue(runtimegroup, out variableContextState)) {
        // The new state is stored, so every later request for this runtime group returns the same
        // object.
        variableContextState = m_VariableContextStateCreateAction(runtimegroup);
        m_VariableContextStates.Add(runtimegroup, variableContextState);
      }
      return variableContextState;
    }

    /// <summary>
    /// Filtered anew on each enumeration, so block contexts created later are included.
    /// </summary>
    public IEnumerable<IGlobalFProgramBlockContext> BlockContextsWithGlobalContext {
      get {
        return BlockContexts.Where(t => t.BlockContextGroup.HasGlobalContext);
      }
    }

    public IEnumerable<IGlobalFProgramBlockContext> BlockContextsWithoutGlobalContext {
      get {
        return BlockContexts.Where(t => !t.BlockContextGroup.HasGlobalContext);
      }
    }

    public void AddSystemCall(IGlobalFProgramCallLink systemCall) {
      if(systemCall == null) {
        throw new ArgumentNullException("systemCall");
      }
      m_SystemCalls.Add(systemCall);
    }

    public void Map(IGlobalFProgramBlockContext blockContext, IFDataBlock dataBlock) {
      // Dictionary.Add throws if this block context is already mapped, so each block context has
      // at most one data block.
      m_DataBlockMap.Add(blockContext, dataBlock);
    }

    public IFDataBlock GetDataBlockOf(IGlobalFProgramBlockContext blockContext) {
      // The indexer throws KeyNotFoundException when Map was not called for this block context.
      return m_DataBlockMap[blockContext];
    }

  }
}
