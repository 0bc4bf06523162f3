/*
 * Resolves the operands of one functional element within a parser context, and groups three such
 * resolvers, for inputs, outputs and in-outs. TOperand is contravariant, so a resolver for a base
 * operand type also serves derived ones.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
   using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;

   internal interface IOperandResolver<in TOperand, TKey>
   {
      void Resolve(IParserContext<TKey> parserContext,
         IParserHandlerActions parserHandler,
         IFunctionalElement functionalElement,
         IOperandContext<TOperand> operandContext);
   }

   internal interface IOperandResolverContainer<in TOperand, TKey>
   {
      IOperandResolver<TOperand, TKey> InputResolver { get; }

      IOperandResolver<TOperand, TKey> OutputResolver { get; }

      IOperandResolver<TOperand, TKey> InOutResolver { get; }
   }
}
