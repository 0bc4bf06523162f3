/*
 * Declares a factory that maps a runtime Type to a whole-signature calculator, and a
 * FSignatureOrderAlgorithm to a part calculator.
 */
using System;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.Calculators.Factories
{
    internal interface IFSignatureCalculatorFactory
    {
        IFSignatureCalculator GetCalculator(Type elementType);
        IFSignaturePartCalculator GetPartCalculator(FSignatureOrderAlgorithm order);
    }
}
