using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.Entities;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.NodeInstructions;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.ValueHandling;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.Factories
{
    /// <summary>
    /// This interface is used to create instances for (kopfup) instruction build.
    /// </summary>
    internal interface IInstructionsMakeFactory
    {
        /// <summary>
        /// Factory for plain instructions, exposed so callers can use it alongside the macro
        /// builders.
        /// </summary>
        IInstructionFactory InstructionFactory { get; }

        /// <summary>
        /// Creates <see cref="IFInstructionsMake"/> instance.
        /// </summary>
        /// <param name="codedTree">The coded tree.</param>
        /// <returns>The instance.</returns>
        IFInstructionsMake CreateInstructionBuilder(ICodedTree codedTree);

        /// <summary>
        /// Creates the value building manager.
        /// </summary>
        IValueBuilder CreateValueBuilder(IFCodedSystemBlock coded, IFRuntimegroup runtimegroup, ICodedTree codedTree);

        /// <summary>
        /// Creates the service that looks up the coded representation of contacts inside coded
        /// blocks.
        /// </summary>
        IContactInformations CreateContactInformations();
        
        /// <summary>
        /// Creates the gate macro instruction.
        /// </summary>
        /// <param name="fNode">The f node.</param>
        /// <param name="fCodedSystemBlock">The f instruction block.</param>
        /// <param name="simulationPossible">if set to <c>true</c> [simulation possible].</param>
        /// <returns></returns>
        IMacroInstruction CreateGateMacroInstruction(IFNode fNode, IInstructionBlock fCodedSystemBlock,
            bool simulationPossible);

        /// <summary>
        /// Create macro instruction in a more generic way
        /// </summary>
        /// <returns></returns>
        IMacroInstruction CreateGateMacroInstruction(FGateType additionalGateType, TypeClass sourceType, TypeClass destinationType,
                                                     IInstructionBlock fCodedSystemBlock, bool simulationPossible, ICompilerMacroTargetInformation targetInfo,
                                                     MacroSelectorIds selectorId = MacroSelectorIds.Default);

        /// <summary>
        /// Creates macro instruction for a call node.
        /// </summary>
        /// <param name="fNode">The f node.</param>
        /// <param name="calledBlock">The called block.</param>
        /// <param name="instructionBlock">The f instruction block containing instruction to generate.</param>
        /// <remarks>If calledBlock is null it will try to get the called block from the fnode via <see cref="IFCallInfo.GetCallInfoInstructionBlock"/>
        /// You need to set this manually if you want to generate an instruction for testpoints (data store pseudo blocks)</remarks>
        IGenericInstruction CreateCallMacroInstruction(IFNode fNode, IInstructionBlock calledBlock,
                                                       IInstructionBlock instructionBlock);

        /// <summary>
        /// Creates the gate macro instruction for diagram instructions.
        /// </summary>
        /// <param name="gate">The Gate Type.</param>
        /// <param name="sourceType">Type of the source.</param>
        /// <param name="destinationType">Type of the destination.</param>
        /// <param name="fCodedSystemBlock">The f instruction block.</param>
        /// <param name="inputCount">The input count.</param>
        /// <param name="outputCount">The output count.</param>
        /// <param name="enoIsEnabled">if set to <c>true</c> [eno is enabled].</param>
        /// <param name="simulationPossible">if set to <c>true</c> [simulation possible].</param>
        /// <returns></returns>
        IMacroInstruction CreateGateMacroInstruction(GateType gate, TypeClass sourceType, TypeClass destinationType,
            IInstructionBlock fCodedSystemBlock, int inputCount, int outputCount, bool enoIsEnabled,
            bool simulationPossible, MacroSelectorIds selectorId = MacroSelectorIds.Default);
    }
}
