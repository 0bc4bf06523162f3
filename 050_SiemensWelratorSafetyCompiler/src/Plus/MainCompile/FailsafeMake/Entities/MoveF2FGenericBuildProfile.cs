/*
 * Specializes the chained move sequence for the F2F gate type. The base class builds the virtual
 * input and output parameters and, when the section is first requested, one macro instruction for
 * each pair of elementary members. This class chooses the move macro for each pair and the pin
 * that receives the input value.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using InterfaceParameterDefinitions = global::Siemens.Welrator.Safety.Interface.InterfaceParameterDefinitions;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
    internal sealed class MoveF2FGenericBuildProfile : MacroSequenceGenericBuildProfile
    {
        /// <summary>
        /// withEnablePin is passed on as the base's withSimulationFlag; when true, an enable
        /// parameter comes first and the input is named VIRTUAL1_IN2_C.
        /// </summary>
        public MoveF2FGenericBuildProfile(
            IInstructionFactory instructionFactory,
            IEnumerable<IInstructionParameterFactory> instructionParameterFactories,
            IInstructionBlock parent,
            IMoveMacroLoader moveMacroLoader
            , bool withEnablePin)
            : base(
                GateType.F2F
                , instructionFactory
                , instructionParameterFactories
                , parent, moveMacroLoader
                , withEnablePin)
        {
        }

        protected override IFCompilerIntrinsicInstruction LoadMacro(IInterfaceValue inputValue,
            ICompileInterfaceMember outputChild)
        {
            // Only the output member's operand type selects the coded move; inputValue is ignored.
            return MoveMacroLoader.LoadCodedMove(outputChild.TypeData.OperandType);
        }
        
        protected override IInterfaceParameter GetMacroInput(IMacroInstruction macroInstruction)
        {
            // Input2 replaces the base's Input1 as the pin fed with each elementary input value.
            return macroInstruction.InterfaceParameters.Single(InterfaceParameterDefinitions.Input2);
        }
    }
}
