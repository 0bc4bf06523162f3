/*
 * Reduces the plain content of a source block to a single integer propagation value.
 */
using Siemens.Welrator.Safety.Interface.TreeBuilder;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ProtectionSignature
{
    internal interface IPlainPropagationCalculator
    {
        int Calculate(IPlainSourceBlockContent content);
    }
}
