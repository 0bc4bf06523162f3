/*
 * Holds three operand resolvers, one each for inputs, outputs and in/outs.
 */
namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    internal interface IOperandResolverContainer<in TOperand, TKey>
    {
        IOperandResolver<TOperand, TKey> InputResolver { get; }
        IOperandResolver<TOperand, TKey> OutputResolver { get; }
        IOperandResolver<TOperand, TKey> InOutResolver { get; }
    }
}
