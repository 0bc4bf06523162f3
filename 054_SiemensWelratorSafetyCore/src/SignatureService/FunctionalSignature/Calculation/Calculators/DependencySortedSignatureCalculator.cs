/*
 * Hands the whole calculation to the strategy returned by
 * BLFactory.GetGraphSortFirstCalculationStrategy, passing the provider and type group through and
 * returning its result unchanged.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators
{
    internal class DependencySortedSignatureCalculator : BaseFSignatureCalculator
    {
        public DependencySortedSignatureCalculator(IFunctionalSignatureBlFactory blFactory, IFSignatureCalculatorFactory calculatorFactory)
                : base(blFactory, calculatorFactory)
        { }

        public override bool Calculate(IFSignatureCalculationDataProvider dataProvider, FSignatureTypeGroup fSignatureTypeGroup)
        {
            // The strategy is fetched again on each call rather than held in a field.
            return this.BLFactory.GetGraphSortFirstCalculationStrategy().StartCalculate(dataProvider, fSignatureTypeGroup);
        }
    }
}
