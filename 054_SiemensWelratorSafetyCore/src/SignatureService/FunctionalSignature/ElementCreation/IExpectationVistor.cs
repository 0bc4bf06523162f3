/*
 * Visitor over expectation elements with one Visit per element class; TIn is contravariant and
 * TResult covariant, so one visitor can stand in for wider input and narrower result types.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
   internal interface IExpectationVistor<in TIn, out TResult>
   {
      TResult Visit(CodeTemplate element, TIn data);

      TResult Visit(LogicGroup element, TIn data);

      TResult Visit(Operation element, TIn data);

      TResult Visit(Operator element, TIn data);

      TResult Visit(Operand element, TIn data);
   }
}
