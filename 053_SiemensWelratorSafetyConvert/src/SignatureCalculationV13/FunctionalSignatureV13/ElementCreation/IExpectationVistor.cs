/*
 * Visitor over expectation elements with one Visit per element type; TIn is contravariant and
 * TResult covariant, so more general visitors can be used.
 */
namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    public interface IExpectationVistor<in TIn, out TResult>
    {
        TResult Visit(CodeTemplate element, TIn data);
        TResult Visit(LogicGroup element, TIn data);
        TResult Visit(Operation element, TIn data);
        TResult Visit(Operator element, TIn data);
        TResult Visit(Operand element, TIn data);
    }
}
