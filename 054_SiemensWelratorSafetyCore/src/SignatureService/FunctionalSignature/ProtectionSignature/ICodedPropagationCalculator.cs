/*
 * Declares a calculator that reduces a coded instruction block to a single int value.
 */
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ProtectionSignature
{
    internal interface ICodedPropagationCalculator
    {
        int Calculate(IInstructionBlock instructionBlock);
    }
}
