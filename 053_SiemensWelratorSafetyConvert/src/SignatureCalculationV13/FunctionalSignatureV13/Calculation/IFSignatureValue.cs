/*
 * Untyped signature value with a presence flag, a generic read, and void Add and Xor that combine
 * another value into this one.
 */
namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation
{
    internal interface IFSignatureValue
    {
        bool HasValue { get; }
        T GetValue<T>();
        void Add(IFSignatureValue summand);
        void Xor(IFSignatureValue operand);
    }
}
