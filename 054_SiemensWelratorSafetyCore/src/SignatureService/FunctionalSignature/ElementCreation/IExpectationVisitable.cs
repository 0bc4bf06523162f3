/*
 * Visitor entry point: accepts an IExpectationVistor together with input data of any type.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
   internal interface IExpectationVisitable
   {
      void Accept<TIn, TResult>(IExpectationVistor<TIn, TResult> visitor, TIn data);
   }
}
