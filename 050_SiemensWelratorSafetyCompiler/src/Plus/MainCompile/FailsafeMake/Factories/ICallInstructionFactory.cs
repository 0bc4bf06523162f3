/*
 * Declares factories for call instructions. They create call macro instructions from a plain node
 * or from explicit enable-input and gate settings, and build profiles for inner call sections and
 * call parameters. They also create an FC-only call macro and a coded call from a generic
 * instruction.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories
{
    internal interface ICallInstructionFactory
    {
        IGenericInstruction CreateCallMacroInstruction(IFNode fNode, IInstructionBlock calledBlock, IInstructionCollection parent, IFCompilerIntrinsicInstruction macroBlock);

        /// <summary>
        /// Same return type as the overload above, but the enable input flag and gate type are
        /// passed directly instead of an IFNode.
        /// </summary>
        IGenericInstruction CreateCallMacroInstruction(
            bool hasEnableInput, GateType gateType, IInstructionBlock calledBlock, IInstructionCollection parent, IFCompilerIntrinsicInstruction macroBlock);

        /// <summary>
        /// outsideParameters is a mutable List, unlike the other sequence parameters in this
        /// contract.
        /// </summary>
        ICallInstructionProfile CreateInnerCallSectionBuildProfile(CallInstructionStructure callInstructionStructure,
            ICallParameter callParameter, List<IInterfaceParameter> outsideParameters, IPlainFcCallMacroLoader blockCallMacroLoader);

        IEnumerable<ICallParameterProfile> CreateCallParameterBuildProfiles(
            IInstructionSection instructionSection, CallInstructionStructure callInstructionStructure, IInstructionBlock block, ICallParameter callParameter);

        IGenericInstruction CreateCallMacroInstructionForFcOnly(GateType gateType, IInstructionBlock block, IInstructionCollection fob);

        /// <summary>
        /// Takes the concrete GenericInstruction class, not the IGenericInstruction interface that
        /// the create methods return.
        /// </summary>
        ICodedCall CreateCodedCall(GenericInstruction genericInstruction);
    }
}
