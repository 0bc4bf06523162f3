/*
 * Declares creation of macro instructions under a parent collection, from an intrinsic code block,
 * a gate type and an instruction type. It also creates an instruction parameter from parameter
 * info.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded.Factory;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories
{
    internal interface IMacroInstructionFactory
    {
        IMacroInstruction CreateMacroInstruction(IInstructionCollection parent, IFCompilerIntrinsicInstruction codeBlock, GateType gateType, InstructionType instructionType, bool simulationPossible = true);
        /// <summary>
        /// Adds an F gate type to the overload above. In both overloads, simulationPossible is true
        /// when omitted.
        /// </summary>
        IMacroInstruction CreateMacroInstruction(IInstructionCollection parent, IFCompilerIntrinsicInstruction codeBlock, GateType gateType, FGateType addtionalGateType, InstructionType instructionType, bool simulationPossible = true);

        IInstructionParameter CreateInstructionParameter(IParameterInfo paramInfo);
    }
}
