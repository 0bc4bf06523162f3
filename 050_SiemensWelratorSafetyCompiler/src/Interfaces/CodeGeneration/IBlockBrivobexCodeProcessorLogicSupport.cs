/*
 * Exposes print actions as delegates that all work on macro machine data. One prints macro
 * instructions. The other three print generic instructions, blocks and sections, and each of them
 * also receives an instruction visitor. The macro converter is set through a method whose return
 * type is the interface itself, so the call can be chained before the actions are read.
 */
using System;
using Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration
{
    /// <summary>
    /// Supplies the print actions used when emitting BRIVOBEX code for a block.
    /// </summary>
    internal interface IBlockBrivobexCodeProcessorLogicSupport
    {
        IBlockBrivobexCodeProcessorLogicSupport SetMacroConverter(IMacroConvert macroConvert);

        Action<IMacroMachineData, IMacroInstruction> PrintMacroCodeAction { get; }

        Action<IMacroMachineData, IGenericInstruction, IInstructionVisitor<IMacroMachineData, bool>> PrintGenericCodeAction { get; }

        Action<IMacroMachineData, IInstructionBlock, IInstructionVisitor<IMacroMachineData, bool>> PrintBlockCodeAction { get; }

        Action<IMacroMachineData, IInstructionSection, IInstructionVisitor<IMacroMachineData, bool>> PrintSectionCodeAction { get; }
    }
}
