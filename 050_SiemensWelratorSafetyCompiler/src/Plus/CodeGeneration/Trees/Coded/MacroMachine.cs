/*
 * Generates one instruction block by running a list of block processors, in order, over a single
 * data object that they share.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Trees.Coded
{
  internal class MacroMachine : Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded.IMacroMachine
  {
    private readonly IEnumerable<IBlockProcessor> m_BlockProcessors;

    public MacroMachine(IEnumerable<IBlockProcessor> blockProcessor)
    {
      if (blockProcessor == null)
        throw new ArgumentNullException(nameof (blockProcessor));
      // The sequence is stored as given and enumerated on each GenerateBlock call, so a deferred
      // sequence would be evaluated again for every block.
      this.m_BlockProcessors = blockProcessor;
    }

    public void GenerateBlock(IInstructionBlock instructionBlock)
    {
      // Fresh data per block, so BRIVOBEX text and interface candidates never carry over between
      // blocks.
      IMacroMachineData data = (IMacroMachineData) new MacroMachineData();
      // Set before any processor runs, so each processor can read the block being generated.
      // instructionBlock.Block must be an IFBlock or this cast throws.
      data.CodeBlock = (IFBlock) instructionBlock.Block;
      foreach (IBlockProcessor blockProcessor in this.m_BlockProcessors)
        blockProcessor.Process(data, instructionBlock);
    }
  }
}
