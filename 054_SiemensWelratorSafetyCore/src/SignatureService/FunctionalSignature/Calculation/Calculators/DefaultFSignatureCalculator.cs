/*
 * Calculates every signature that the data provider lists as relevant for the type group, with
 * each one treated as a part that computes itself through the calculator factory.
 */
using System.Linq;

using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators
{
    internal class DefaultFSignatureCalculator : BaseFSignatureCalculator
    {
        public DefaultFSignatureCalculator(IFunctionalSignatureBlFactory blFactory, IFSignatureCalculatorFactory calculatorFactory)
                : base(blFactory, calculatorFactory)
        { }

        public override bool Calculate(IFSignatureCalculationDataProvider dataProvider, FSignatureTypeGroup fSignatureTypeGroup)
        {
            bool retVal = true;
            foreach (IFSignaturePartCalculatable part in dataProvider.GetRelevantSignatures(fSignatureTypeGroup).Cast<IFSignaturePartCalculatable>())
            {
                // &= keeps going after a failure, so every part is still calculated and the result
                // is true only if all succeed; an empty list gives true, and Cast throws if an
                // item does not implement the interface.
                retVal &= part.PerformCalculatePart(this.CalculatorFactory, fSignatureTypeGroup);
            }
            return retVal;
        }
    }
}
