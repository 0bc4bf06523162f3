/*
 * Resolver contract for a context's operands, given a parser context keyed by TKey, parser handler
 * actions and the target element; TOperand is contravariant.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    internal interface IOperandResolver<in TOperand, TKey>
    {
        void Resolve(IParserContext<TKey> parserContext, IParserHandlerActions parserHandler, IFunctionalElement functionalElement, IOperandContext<TOperand> operandContext);
    }
}
