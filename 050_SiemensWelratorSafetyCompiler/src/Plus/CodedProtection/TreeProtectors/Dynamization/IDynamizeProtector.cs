/*
 * Pairs detector data, which adds a user variable state and a variable-to-BSignature-assigner
 * description map to the common detector data, with a protector that takes a block, a start and an
 * end section, and that data.
 */
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.Dynamization
{
    interface IDynamizeBlockDetectorData : ICommonDetectorData
    {
        Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded.IUserVariableState UserVariableState { get; } 
        Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.BSignature.IVariableToBSignatureAssignerDescriptionMap VariableToBSignatureAssignerDescriptionMap { get; }
    }

    interface IDynamizeProtector
    {
        void Protect(IInstructionBlock instructionBlock, IInstructionSection startSection,
            IInstructionSection endSection, IDynamizeBlockDetectorData dynamizeBlockDetectorData);
    }
}
