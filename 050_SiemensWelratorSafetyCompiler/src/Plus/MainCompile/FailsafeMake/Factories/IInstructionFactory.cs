/*
 * Declares the combined instruction factory for the coded tree. It merges macro instruction,
 * instruction block and call instruction creation, and adds parameter info, parameters and
 * instruction sections. It also adds more macro instruction overloads and lookups that return
 * compiler intrinsic instructions. These lookups work by macro info, by conversion types, by
 * lookup and selector ids, by gate or F gate type, and for a UDT dummy.
 */
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded.Factory;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Factories
{
    /// <summary>
    /// An implementation must provide every member of IMacroInstructionFactory,
    /// IInstructionBlockFactory and ICallInstructionFactory as well, so one object fills all three
    /// roles.
    /// </summary>
    internal interface IInstructionFactory : IMacroInstructionFactory,
                                             IInstructionBlockFactory,
                                             ICallInstructionFactory
    {
        IParameterInfo CreateParameterInfo(IInterfaceMember dataMember, string virtualName, IEnumerable<IInstructionParameter> relatedParameters, IContainedMembersBase<IInterfaceMember> relatedInterface);
        /// <summary>
        /// Two overloads: one with a DataType, and one with the name only.
        /// </summary>
        IInstructionParameter CreateUnspecificParameter(string name, DataType dataType);
        IInstructionParameter CreateUnspecificParameter(string name);
        IInstructionSection CreateInstructionSection(IInstructionCollection parent, TreeSectionDefinition treeSectionDefinition);
        /// <summary>
        /// Unlike the IMacroInstructionFactory overloads, this one takes macro information plus
        /// explicit input and output counts, and simulationPossible has no default.
        /// </summary>
        IMacroInstruction CreateMacroInstruction(IInstructionCollection instructionBlock, ICompilerMacroInformation gateMacroInfo, int inputCount, int outputCount, bool simulationPossible);
        IMacroInstruction CreateMoveMacroInstruction(IInstructionBlock parent, GateType gateType,InstructionType instructionType);
        IFCompilerIntrinsicInstruction GetMacro(ICompilerMacroInformation macroInfo);
        IFCompilerIntrinsicInstruction GetConvertMacro(ICompilerMacroTargetInformation targetInformation, TypeClass source, TypeClass destination);
        /// <summary>
        /// The two GetMacroById overloads differ only by the extra MacroSelectorIds argument.
        /// </summary>
        IFCompilerIntrinsicInstruction GetMacroById(ICompilerMacroTargetInformation targetInformation, MacroLookupIds lookupId, TypeClass source, TypeClass destination);
        IFCompilerIntrinsicInstruction GetMacroById(ICompilerMacroTargetInformation targetInformation, MacroLookupIds lookupId, MacroSelectorIds selectorId, TypeClass source, TypeClass destination);
        IFCompilerIntrinsicInstruction GetMacro(ICompilerMacroTargetInformation targetInformation, GateType gate, TypeClass source, TypeClass destination);
        /// <summary>
        /// Takes a set of intrinsic instructions, a gate type and the coded tree instead of macro
        /// target information.
        /// </summary>
        IFCompilerIntrinsicInstruction GetUdtDummyIntrinsic(
            IEnumerable<IFCompilerIntrinsicInstruction> intrinsicInstructions, GateType gateType,
            ICodedTree codedTree);
        IFCompilerIntrinsicInstruction GetGateMacro(ICompilerMacroTargetInformation targetInformation, FGateType fGateType, TypeClass source, TypeClass destination);
    }
}
