/*
 * Calculates a program-level signature that also covers the system blocks. Each runtime group is
 * calculated first, then the provider's system blocks handler, and only when all of these succeed
 * are the relevant signature parts computed. Every step receives the same CalculatorFactory and
 * FSignatureTypeGroup. A provider that is not an IFProgramFSignatureCalculationDataProvider
 * returns true without any work.
 */
using System.Linq;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.Calculators
{
    internal class FProgramSystemSignatureCalculator
        : BaseFSignatureCalculator
    {
        public FProgramSystemSignatureCalculator(IFunctionalSignatureBlFactory blFactory,
                                                  IFSignatureCalculatorFactory calculatorFactory)
            : base(blFactory, calculatorFactory)
        {
        }

        public override bool Calculate(IFSignatureCalculationDataProvider dataProvider,
                                        FSignatureTypeGroup fSignatureTypeGroup)
        {
            var workPerformed = true;

            if (dataProvider is IFProgramFSignatureCalculationDataProvider fProgramDataProvider)
            {
                foreach (var rtg in fProgramDataProvider.Runtimegroups.Cast<IFSignatureCalculatableElement>())
                {
                    workPerformed &= rtg.PerformCalculate(CalculatorFactory, fSignatureTypeGroup);
                }

                // Because &= always evaluates its right side, system blocks are still calculated
                // when a runtime group failed. That failure only shows up in the combined result.
                workPerformed &= CalculateSystemBlocks(CalculatorFactory, fProgramDataProvider.SystemBlocks, fSignatureTypeGroup);

                // Parts are computed only when the runtime groups and system blocks all reported
                // success. Otherwise the method returns false with no part work done.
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

        /// <summary>
        /// The handler must implement IFSignatureCalculatableElement or the cast throws. Its result
        /// is returned unchanged.
        /// </summary>
        private bool CalculateSystemBlocks(IFSignatureCalculatorFactory calculatorFactory, ISystemBlocksHandler systemBlocksHandler, FSignatureTypeGroup fSignatureTypeGroup)
        {
            return ((IFSignatureCalculatableElement)systemBlocksHandler).PerformCalculate(calculatorFactory, fSignatureTypeGroup);
        }
    }
}
