/*
 * Declares a per-macro calculation step: Handles tests a macro instruction, and Calculate works on
 * a shared ICodedPropagationCalculationState and returns a bool.
 */
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ProtectionSignature
{
    internal interface ICodedPropagationCalculationElement
    {
        bool Handles(IMacroInstruction macro);
        bool Calculate(ICodedPropagationCalculationState data, IMacroInstruction macro);
    }
}
