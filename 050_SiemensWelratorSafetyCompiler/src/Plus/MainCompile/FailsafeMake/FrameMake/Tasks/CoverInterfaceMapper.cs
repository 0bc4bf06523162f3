/*
 * Chooses, for a frame block and its wiring state, the compile interface members that the base
 * InterfaceMapper works with. Depending on the block, the members come from one of several
 * sources. These are the whole parent block interface, one child of it whose full name equals the
 * block's enum name, a module driver call info, the wiring state's call info, or a communication
 * multi-instance interface. Blocks without a case are rejected with an ArgumentException.
 */
using System;
using System.Linq;
using Siemens.Welrator.Safety.Flx.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Tasks
{
  /// <summary>Mapping the compile interfaces of blocks.
  /// The blocks and its compile interfaces are differnt in programming interface.
  /// </summary>
  internal class CoverInterfaceMapper : InterfaceMapper
  {
    public CoverInterfaceMapper(IDataMemberResolver dataMemberResolver, ICodedTree codedTree)
      : base(dataMemberResolver, codedTree)
    {
    }

    /// <summary>
    /// qAnalogBlockIndex is only read in the FCommunicationModulePls case.
    /// </summary>
    protected override IContainedMembersBase<ICompileInterfaceMember> GetCompileInterface(Block block, WiringStateElementContainer wiringState, uint qAnalogBlockIndex)
    {
      switch (block)
      {
        case Block.FAnalogOutputBlockFst:
        case Block.FAnalogOutputBlockSst:
        case Block.FDigitalOutputBlockFst:
        case Block.FDigitalOutputBlockSst:
        case Block.FModPls:
        case Block.FDModPls:
        case Block.FOutMain:
        case Block.FLocationProcess:
        case Block.FProcess:
          return wiringState.ParentBlock.CompileInterface;
        // First throws InvalidOperationException when no child matches; for example,
        // Block.FFilterFMea1 needs a child whose full name is "FFilterFMea1".
        case Block.FFilterFMea1:
          return wiringState.ParentBlock.CompileInterface.Children
            .First(p => p.FullName == block.ToString());
        case Block.FDICompStatisticsFstPls:
        case Block.FDICompStatisticsSstPls:
        case Block.FDigitalInputsModuleFst:
        case Block.FDigitalInputsModuleSst:
        case Block.FTimerTestDigs:
        case Block.FShortCircutTestDOs:
        case Block.FDOCompStatisticsFstPls:
        case Block.FDOCompStatisticsSstPls:
        case Block.FAnalogInputBlockFst:
        case Block.FAnalogInputBlockSst:
        case Block.FTReadEshFMK:
        case Block.FTCycTimeMonUserPgm:
          return wiringState.ParentBlock.CompileInterface.Children
            .First(p => p.FullName == block.ToString());
        // Here the child is optional: without a child named "FDModUnDoAcValsWrite", the whole
        // parent interface is used instead.
        case Block.FDModUnDoAcValsWrite:
          var member = wiringState.ParentBlock.CompileInterface.Children
            .FirstOrDefault(p => p.FullName == block.ToString());
          if (member == null)
            return wiringState.ParentBlock.CompileInterface;
          return member;
        case Block.FDigitalOutputsModuleFst:
        case Block.FDigitalOutputsModuleSst:
        case Block.FArg4DOModuleFst:
        case Block.FArg4DOModuleSst:
        case Block.FAnalogOutputsModuleFst:
        case Block.FAnalogOutputsModuleSst:
          // The driver is matched by a code block name equal to the enum name, for example
          // "FArg4DOModuleFst"; First throws if no driver matches.
          return wiringState.ModuleDriverCallInfos
            .First(p => p.CodeBlock.Name == block.ToString()).CompileInterfaceMembers;
        case Block.FSendProcessSafetyData:
          // Takes the first driver call info whose code block name contains the case-sensitive
          // substring "RCV", whatever other drivers are present.
          return wiringState.ModuleDriverCallInfos
            .First(p => p.CodeBlock.Name.Contains("RCV")).CompileInterfaceMembers;
        case Block.FCompStatisticsFstPls:
        case Block.FCompStatisticsSstPls:
        case Block.FTimerTestDI:
        case Block.FTimerTestDIs:
        case Block.FDigInputFreqMeasEval:
        case Block.FDigInputFreqMeasModule:
        case Block.FTimeControllerFst:
        case Block.FTimeControllerSst:
        case Block.FTGAPTest:
          return wiringState.CallInfo.CompileInterfaceMembers;
        case Block.FCommunicationModulePls:
          // If the call info's code block name parses to this same block, its own members are
          // used. Otherwise the member named Q_CONVERT_ plus the index is taken from the interface
          // of the calling instruction's parent block; for example, index 3 looks up
          // "Q_CONVERT_3".
          if (Enum.TryParse((wiringState.CallInfo.CodeBlock.Name), out Block mappedBlock) && mappedBlock == block)
            return wiringState.CallInfo.CompileInterfaceMembers;
          return wiringState.CallInstruction.ParentInstructionBlock.CompileInterface.AllMembers.First(t => t.Name == string.Format("{0}{1}", "Q_CONVERT_", qAnalogBlockIndex));
        case Block.FDigValue2AnalogValueController:
        case Block.FDigValueToAnalogValueController:
          return wiringState.GetCommMultiInstanceInterface();
        default:
          throw new ArgumentException(String.Format("Cannot get a compile interface from block {0} as the block is not supported. To support the block, add a case entry to this interface.", block));
      }
    }
  }
}
