/*
 * Visitor-pattern contract letting an expectation element accept a typed visitor together with
 * input data.
 */
namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    public interface IExpectationVisitable
    {
        void Accept<TIn, TResult>(IExpectationVistor<TIn, TResult> visitor, TIn data);
    }
}
