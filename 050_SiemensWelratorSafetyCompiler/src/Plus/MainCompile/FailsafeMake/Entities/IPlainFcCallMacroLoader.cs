/*
 * Declares a loader for plain FC calls. It exposes the call's gate type and returns intrinsic
 * instructions for the start, the end, moving in and in-out parameters, and the separator.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities
{
    internal interface IPlainFcCallMacroLoader
    {
        GateType CallGateType { get; }
        IFCompilerIntrinsicInstruction LoadFcStart();
        IFCompilerIntrinsicInstruction LoadFcEnd();
        IFCompilerIntrinsicInstruction LoadFcMoveInAndInouts();
        IFCompilerIntrinsicInstruction LoadFcSeperator();
    }
}
