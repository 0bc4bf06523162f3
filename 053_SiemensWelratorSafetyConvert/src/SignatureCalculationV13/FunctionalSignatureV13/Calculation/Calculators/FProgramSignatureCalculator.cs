/*
 * Calculates a program-level signature in two stages. Every runtime group is calculated first, and
 * only if all of them succeed are the provider's relevant signature parts computed through
 * PerformCalculatePart. A provider that is not an IFProgramFSignatureCalculationDataProvider is
 * left untouched and reported as success.
 */
using System.Linq;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.Calculators
{
    internal class FProgramSignatureCalculator
        : BaseFSignatureCalculator
    {
        public FProgramSignatureCalculator(IFunctionalSignatureBlFactory blFactory,
                                            IFSignatureCalculatorFactory calculatorFactory)
            : base(blFactory, calculatorFactory)
        {
        }

        public override bool Calculate(IFSignatureCalculationDataProvider dataProvider,
                                        FSignatureTypeGroup fSignatureTypeGroup)
        {
            // Starting at true means an empty runtime-group list, or a provider of another type,
            // returns true.
            var workPerformed = true;

            if (dataProvider is IFProgramFSignatureCalculationDataProvider fProgramDataProvider)
            {
                foreach (var rtg in fProgramDataProvider.Runtimegroups.Cast<IFSignatureCalculatableElement>())
                {
                    workPerformed &= rtg.PerformCalculate(CalculatorFactory, fSignatureTypeGroup);
                }

                // The &= above runs every runtime group even after one fails. This gate then skips
                // all part calculation if any of them returned false.
                if (workPerformed)
                {
                    foreach (var calculatable in dataProvider.GetRelevantSignatures(fSignatureTypeGroup))
                    {
                        workPerformed &= ((IFSignaturePartCalculatable)calculatable).PerformCalculatePart(CalculatorFactory, fSignatureTypeGroup);
                    }
                }
            }

            return workPerformed;
        }
    }
}
