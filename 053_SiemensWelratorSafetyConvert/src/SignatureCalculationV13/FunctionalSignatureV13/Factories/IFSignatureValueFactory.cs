/*
 * Produces signature values, either an empty one or one built from an int or uint, the overload
 * chosen by the argument's static type.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories
{
    internal interface IFSignatureValueFactory
    {
        IFSignatureValue GetEmptySignatureValue();

        IFSignatureValue CreateFSignatureValue(int value);

        IFSignatureValue CreateFSignatureValue(uint value);
    }
}
