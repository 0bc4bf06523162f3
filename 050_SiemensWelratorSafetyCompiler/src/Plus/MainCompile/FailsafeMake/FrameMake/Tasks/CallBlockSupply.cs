/*
 * Resolves, for each frame block, what the frame generator should call. The constructor fills a
 * table that maps each Block to a private supplier, and GetCallInfo runs the supplier for the
 * block it is asked about. Most suppliers only look up an existing callable in the coded tree. The
 * others insert call instructions directly through the macro inserter and return null, so the
 * caller gets no call info for those blocks. Asking for Block.MainSafety sets IsBeforeMainSafety
 * to false for good, which makes call instructions that CreateCallInstructionIfNeeded builds
 * afterwards go after the call placeholder instead of before it, so the order of GetCallInfo
 * requests matters.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks;
using Siemens.Welrator.Safety.Interface.Compiler.BlockSupply;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
  internal class CallBlockSupply : ICallBlockSupply
  {
    private readonly IPlainTreeBase m_PlainTree;
    private readonly ICodedTree m_CodedTree;
    private readonly ISystemMacroInserter m_MacroInserter;
    private readonly Section m_CorrectionBlockFcSectionForCorrectionVariables;

    /// <summary>
    /// Filled once by Map in the constructor; a block without an entry makes GetCallInfo throw
    /// KeyNotFoundException from the dictionary indexer.
    /// </summary>
    private Dictionary<Block, Func<ICallable>> m_MappingFuncs;


    /// <summary>
    /// Starts true and only ever changes from true to false, when GetCallInfo is asked for
    /// Block.MainSafety; nothing here sets it back.
    /// </summary>
    public bool IsBeforeMainSafety { get; private set; }

    /// <summary>
    /// ctor.
    /// </summary>
    public CallBlockSupply(IPlainTreeBase plainTree, ICodedTree codedTree, ISystemMacroInserter macroInserter, Section section)
    {
      m_MacroInserter = macroInserter ?? throw new ArgumentNullException(nameof(macroInserter));
      // Unlike the other arguments this one is not null-checked; it is only read when
      // FGlobalCorrectionFc picks the interface section whose members get wired.
      m_CorrectionBlockFcSectionForCorrectionVariables = section;
      m_PlainTree = plainTree ?? throw new ArgumentNullException(nameof(plainTree));
      m_CodedTree = codedTree ?? throw new ArgumentNullException(nameof(codedTree));
      IsBeforeMainSafety = true;

      // Only builds the table; the suppliers run later through GetCallInfo, so they see the fields
      // assigned above.
      Map();
    }
    /// <summary>
    /// Get information about a call for a specific block
    /// </summary>
    /// <returns>null, when the block should not be part of the frame-logic/-main safety level. Otherwise it returns calling information</returns>
    public ICallable GetCallInfo(Block block)
    {
      // The flag is cleared before the supplier runs, so the main safety request and every request
      // after it count as after main safety.
      if (block == Block.MainSafety)
      {
        IsBeforeMainSafety = false;
      }
      return m_MappingFuncs[block]();
    }

    public void CreateCallInstructionIfNeeded(WiringStateElementContainer wiringState)
    {
      // The instruction is built only once, so the insertion mode chosen at that first creation
      // stays even if IsBeforeMainSafety changes later.
      if (wiringState.CallInstruction == null)
      {
        var callValue = m_MacroInserter.Factory.CreateCallValue(wiringState.CallInfo);
        // Example: a container whose instruction is first built before MainSafety is requested
        // goes before the placeholder, and one first built after that request goes after it.
        var mode = IsBeforeMainSafety
          ? CallOrderInsertionMode.BeforeCallPlaceholder
          : CallOrderInsertionMode.AfterCallPlaceholder;
        wiringState.CallInstruction = m_MacroInserter.CreateCallInstruction(callValue, mode);
      }
    }
    public void InsertCall(WiringStateElementContainer wiringState)
    {
      // Containers without call info are skipped and IsCalled stays as it was; otherwise the
      // instruction is created if needed, inserted and the container marked as called.
      if (wiringState.CallInfo != null)
      {
        CreateCallInstructionIfNeeded(wiringState);
        var callInstruction = wiringState.CallInstruction;
        m_MacroInserter.Insert(callInstruction);
        wiringState.IsCalled = true;
      }
    }

    private ICallable ControlRtCall()
    {
      return m_CodedTree.GetCallableFor(m_PlainTree.Runtimegroup.FrameLogicBlocks.CtrlRtInstance);
    }
    private ICallable PreProcessorCall()
    {
      // The call is inserted right away and null is returned, so GetCallInfo gives the caller
      // nothing to wire for the pre-processor.
      PrePostProcessorCall(m_PlainTree.Runtimegroup.MainBlocks.PreProcessor);
      return null;
    }
    private ICallable PostProcessorCall()
    {
      PrePostProcessorCall(m_PlainTree.Runtimegroup.MainBlocks.PostProcessor);
      return null;
    }
    /// <summary>
    /// Shared by the pre- and post-processor suppliers: gets the FC instruction block of the given
    /// block and inserts a plain FC call macro through the macro inserter.
    /// </summary>
    private void PrePostProcessorCall(ICodeBlockBase processorBlock)
    {
      // Processor blocks are user blocks: no generation (InstructionsMake asks it only for coded system blocks).
      var fcInstructionBlock = m_CodedTree.RequestIntructionBlockFor(processorBlock, false);
      var callProcessor = m_MacroInserter.CreateCallMacroInstructionForFcOnly(fcInstructionBlock);
      m_MacroInserter.Insert(callProcessor);
    }
    private ICallable FGlobalCorrectionFc()
    {
      // Unlike the other inserting suppliers, this call is added to a newly created instruction
      // section named by TreeSectionNames.GlobalContextImport instead of going through Insert.
      var fcInstructionBlock = m_CodedTree.GetInstructionBlock(m_PlainTree.Runtimegroup.FrameLogicBlocks.GlobalCorrectionBlock);
      var insertionSection = m_MacroInserter.CreateInstructionSection(TreeSectionNames.GlobalContextImport);
      var callProcessor = m_MacroInserter.CreateCallMacroInstructionForFcOnly(fcInstructionBlock);
      insertionSection.Add(callProcessor);
      // Wire all InOuts
      WireAllInOuts(callProcessor, fcInstructionBlock.CompileInterface.GetSection(m_CorrectionBlockFcSectionForCorrectionVariables), m_MacroInserter.Factory);
      // Lock is called only after every member of the correction section has been given its value.
      callProcessor.Lock();
      return null;
    }
    private ICallable ControlDCall()
    {
      return m_CodedTree.GetCallableFor(m_PlainTree.Runtimegroup.ControlBlocks.ControlDInstance);
    }
    private ICallable Control1Call()
    {
      return m_CodedTree.GetCallableFor(m_PlainTree.Runtimegroup.ControlBlocks.Control1Instance);
    }
    private ICallable Control2Call()
    {
      return m_CodedTree.GetCallableFor(m_PlainTree.Runtimegroup.ControlBlocks.Control2Instance);
    }
    /// <summary>
    /// Always inserts after the call placeholder. When the main safety block has an instance data
    /// block, the call value comes from that instance's callable; otherwise it comes from the FC
    /// instruction block. The FC instruction block is requested in both cases.
    /// </summary>
    private ICallable InsertCallToMainSafety()
    {
      ICallValue callValue;
      var mainBlocks = m_PlainTree.Runtimegroup.MainBlocks;
      // Main safety is a user block: no generation, as InstructionsMake requests it.
      var fcInstructionBlock = m_CodedTree.RequestIntructionBlockFor(mainBlocks.MainSafetyBlock, false);
      if (mainBlocks.TryGetMainSafetyIDBBlock(out var mainSafetyIDBBlock))
      {
        var idbInstructionBlock = m_CodedTree.GetOrCreateCallable(m_PlainTree.Runtimegroup, mainSafetyIDBBlock);
        callValue = m_MacroInserter.Factory.CreateCallValue(idbInstructionBlock);
      }
      else
      {
        callValue = m_MacroInserter.Factory.CreateCallValue(fcInstructionBlock);
      }
      m_MacroInserter.InsertCallTo(callValue, CallOrderInsertionMode.AfterCallPlaceholder);
      return null;
    }
    private ICallable MainSafetyCodedSupply()
    {
      return m_CodedTree.GetCallableFor(m_PlainTree.Runtimegroup.MainBlocks.CodedMainSafetyInstance);
    }
    private ICallable SystemAckOpPlainCall()
    {
      return m_CodedTree.GetCallableFor(m_PlainTree.Runtimegroup.FrameLogicBlocks.SystemAckOpInstance);
    }
    private ICallable SystemAckOpCodedCall()
    {
      // The coded acknowledge instance is reached through the IFPlainBlock extension of the plain
      // instance, whose coded block is taken as an IFInstanceDataBlock for the callable lookup.
      var idb = m_PlainTree.Runtimegroup.FrameLogicBlocks.SystemAckOpInstance.GetFBlockExtension<IFPlainBlock>().CodedBlock.GetFBlock<IFInstanceDataBlock>();
      return m_CodedTree.GetCallableFor(idb);
    }
    private ICallable CtrlSmCall()
    {
      return m_CodedTree.GetCallableFor(m_PlainTree.Runtimegroup.FrameLogicBlocks.CtrlSmInstance);
    }
    private ICallable CtrlBaseIdCall()
    {
      return m_CodedTree.GetCallableFor(m_PlainTree.Runtimegroup.FrameLogicBlocks.CtrlBaseIdInstance);
    }
    /// <summary>
    /// Wire all parameters with their standard values
    /// </summary>
    private void WireAllInOuts(IGenericInstruction call, IContainedMembersBase<ICompileInterfaceMember> inOuts, IInterfaceValueFactory factory)
    {
      // An empty section wires nothing; each member gets the value the factory creates as its
      // standard.
      foreach (var inOut in inOuts.Children)
      {
        call.GetInterfaceParameter(inOut).Value = factory.CreateInterfaceValueForStandard(inOut);
      }
    }


    private void Map()
    {
      // There are thirteen entries. FAckGl, for example, is mapped only by ConditionSupply and
      // cannot be passed to GetCallInfo.
      m_MappingFuncs = new Dictionary<Block, Func<ICallable>>
      {
        {Block.FControlRtClassic, ControlRtCall},
        {Block.FControlD, ControlDCall},
        {Block.FControl1, Control1Call},
        {Block.FControl2, Control2Call},
        {Block.FControlBaseId, CtrlBaseIdCall},
        {Block.MainSafety, InsertCallToMainSafety},
        {Block.FMainSafetyClassic, MainSafetyCodedSupply},
        {Block.FAckOpPlain, SystemAckOpPlainCall},
        {Block.FAckOpCoded, SystemAckOpCodedCall},
        {Block.FCtrlSm, CtrlSmCall},
        {Block.FGlobalCorrectionBlock, FGlobalCorrectionFc},
        {Block.PreProcessor, PreProcessorCall},
        {Block.PostProcessor, PostProcessorCall}
      };
    }
  }
}
