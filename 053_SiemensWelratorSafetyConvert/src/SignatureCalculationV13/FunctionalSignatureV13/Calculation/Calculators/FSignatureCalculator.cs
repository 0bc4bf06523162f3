/*
 * Holds two general calculators. DefaultFSignatureCalculator computes each relevant signature part
 * of the provider in turn. DependencySortedSignatureCalculator hands the whole provider to the
 * graph-sort-first strategy obtained from BLFactory.
 */
using System.Linq;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.Calculators
{
    internal class DefaultFSignatureCalculator
        : BaseFSignatureCalculator
    {
        public DefaultFSignatureCalculator(IFunctionalSignatureBlFactory blFactory, IFSignatureCalculatorFactory calculatorFactory)
            : base(blFactory, calculatorFactory)
        {
        }

        public override bool Calculate(IFSignatureCalculationDataProvider dataProvider, FSignatureTypeGroup fSignatureTypeGroup)
        {
            var workPerformed = true;

            // Cast is lazy, so an element that is not an IFSignaturePartCalculatable throws
            // InvalidCastException only when the loop reaches it, after earlier parts were already
            // calculated. With no relevant signatures the method returns true.
            foreach (var fSignaturePart in dataProvider.GetRelevantSignatures(fSignatureTypeGroup).Cast<IFSignaturePartCalculatable>())
            {
                // &= keeps calculating later parts after one fails, while the result still becomes
                // false.
                workPerformed &= fSignaturePart.PerformCalculatePart(CalculatorFactory, fSignatureTypeGroup);
            }

            return workPerformed;
        }
    }

    internal class DependencySortedSignatureCalculator
        : BaseFSignatureCalculator
    {
        public DependencySortedSignatureCalculator(IFunctionalSignatureBlFactory blFactory, IFSignatureCalculatorFactory calculatorFactory)
            : base(blFactory, calculatorFactory)
        {
        }

        public override bool Calculate(IFSignatureCalculationDataProvider dataProvider, FSignatureTypeGroup fSignatureTypeGroup)
        {
            // All ordering and failure handling is left to the strategy, and its result is
            // returned as is.
            return BLFactory.GetGraphSortFirstCalculationStrategy().StartCalculate(dataProvider, fSignatureTypeGroup);
        }
    }
}
