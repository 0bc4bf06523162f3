/*
 * Declares the central factory for the failsafe make step. It exposes the frame make and
 * instructions make factories, and creates the F make for a program and its plain trees. It
 * creates a coded tree from plain trees, a resolver and a CPU, and the failsafe make tasks for a
 * compile type and frame make. It also hands out variable conventions, a variable name converter,
 * coded interfaces and a compiler flag service.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Common;
using Siemens.Welrator.Safety.Compiler.Common.Conventions;
using Siemens.Welrator.Safety.Compiler.Interfaces.Feedback;
using Siemens.Welrator.Safety.Compiler.Plus.Datas;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.FrameMake.Factories;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.Factories;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Entities.CodedInterface;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories
{
    internal interface IFMakeBlFactory
    {
        IFFrameMakeFactory FrameMakeFactory { get; }
        IInstructionsMakeFactory InstructionsMakeFactory { get; }
        /// <summary>
        /// Takes progress feedback, compile type and compile data, the same three values that
        /// CreateFailsafeMakeTasks also needs.
        /// </summary>
        IFMake CreateFMake(IFProgram fProgram, IEnumerable<IPlainTree> plainTrees, IProgressFeedback progressFeedback, CompileType compileType, IFCompileData fCompileData);
        ICodedTree CreateCodedTree(IEnumerable<IPlainTree> plainTrees, IBlockReferenceResolver blockReferenceResolver, IFCpu fcpu);
        IEnumerable<FailsafeMake.Tasks.IFailsafeMakeTask> CreateFailsafeMakeTasks(
            CompileType compileType, IFFrameMake fFrameMake, IProgressFeedback progressFeedback, IFCompileData fCompileData);
        IPlainCodedVariableConventions GetPlainCodedVariableConventions();
        IInterfaceCodeVariableNameConverter GetInterfaceCodeVariableNameConverter();
        ICodedInterface CreateCodedInterface(IFCodedBlock fCodedSourceBlock);
        /// <summary>
        /// Overload of the line above that starts from any IFBlock instead of a coded source block.
        /// </summary>
        ICodedInterface CreateCodedInterface(IFBlock fBlock);
        /// <summary>
        /// Takes no CPU, unlike ICompilerFlagFactory.GetCompilerFlagService, and returns the public
        /// ICompilerFlagService type.
        /// </summary>
        ICompilerFlagService GetCompilerFlagService();
    }
}
