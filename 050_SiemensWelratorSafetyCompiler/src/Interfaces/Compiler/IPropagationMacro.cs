/*
 * Describes one propagation macro as a propagation type, its coded and plain data types, and
 * correction, propagation, simulation and elimination variants given as compiler intrinsic
 * instructions. The coded variable and the B-signature name are each paired with a Has flag that
 * callers should test before reading them.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;

namespace Siemens.Welrator.Safety.Compiler.Interfaces.Compiler
{
    internal interface IPropagationMacro
    {
        bool HasCodedVariable { get; }

        string CodedVariable { get; }

        IFCompilerIntrinsicInstruction CorrectionMacro { get; }

        IFCompilerIntrinsicInstruction PropagationMacro { get; }

        IFCompilerIntrinsicInstruction PropagationSimulationMacro { get; }

        IFCompilerIntrinsicInstruction PropagationEliminationMacro { get; }

        PropagationType PropagationType { get; }

        TypeClass CodedDataType { get; }

        TypeClass PlainDataType { get; }

        bool HasBSignatureName { get; }

        string BSignatureName { get; }
    }
}
