/*
 * Hands out element calculators picked by an element's runtime type, and part calculators picked
 * by signature order algorithm.
 */
using System;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators.Factories
{
    interface IFSignatureCalculatorFactory
    {
        IFSignatureCalculator GetCalculator(Type elementType);

        IFSignaturePartCalculator GetPartCalculator(FSignatureOrderAlgorithm order);
    }
}
