/*
 * Typed view of a signature value, limited to value types, that adds strongly typed get and set.
 */
namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation
{
    internal interface IFSignatureValue<T> : IFSignatureValue where T : struct
    {
        T GetValue();
        void SetValue(T value);
    }
}
