/*
 * Build profile for a Move gate that feeds a value into failsafe code. It passes GateType.Move and
 * all of its constructor arguments to the MacroSequenceGenericBuildProfile base and overrides only
 * the choice of macro. For each input, that macro is the StdToF converter for the input's operand
 * type, which comes from the shared move macro loader.
 */
#region Using

using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using TypeClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass;

#endregion

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
    internal sealed class MoveS2FGenericBuildProfile : MacroSequenceGenericBuildProfile
    {
        public MoveS2FGenericBuildProfile(IInstructionFactory instructionFactory, IEnumerable<IInstructionParameterFactory> instructionParameterFactories, IInstructionBlock parent, IMoveMacroLoader moveMacroLoader, bool withEnablePin)
            : base(GateType.Move, instructionFactory, instructionParameterFactories, parent, moveMacroLoader, withEnablePin)
        {
        }

        /// <summary>
        /// The result depends only on the input's operand type, so two inputs of the same type
        /// receive the same cached converter instance.
        /// </summary>
        protected override IFCompilerIntrinsicInstruction LoadMacro(IInterfaceValue inputValue, ICompileInterfaceMember codedChild)
        {
            return MoveMacroLoader.LoadStdToFConverter(inputValue.OperandType);
        }
    }
}
