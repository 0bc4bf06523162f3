/*
 * Instruction that wraps an F-compiler intrinsic, with all parameters and the interface subset as
 * typed parameter collections, plus a gate type and a settable additional F gate type.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;

namespace Siemens.Welrator.Safety.Interface.Trees.Coded
{
    internal interface IMacroInstruction : IInstruction, IInstructionComposite, IInstructionVisit
    {
        IInstructionParameterCollection<IInstructionParameter> AllParameters { get; }
        IInstructionParameterCollection<IInterfaceParameter> InterfaceParameters { get; }
        IFCompilerIntrinsicInstruction Macro { get; }
        GateType GateType { get; }
        FGateType AdditionalGateType { get; set; }
    }
}
