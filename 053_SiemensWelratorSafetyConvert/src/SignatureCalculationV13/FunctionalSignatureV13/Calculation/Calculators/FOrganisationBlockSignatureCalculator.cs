/*
 * Calculates the signatures of the blocks supplied by an IFobFSignatureCalculationDataProvider.
 * Each data block and then each code block gets its own PerformCalculate call, with the shared
 * CalculatorFactory passed along so the element can get its own calculator. Any other provider
 * type makes Calculate return false with no work done. Code blocks are skipped entirely once any
 * data block reports failure.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.Calculators
{
    internal class FOrganisationBlockSignatureCalculator
        : BaseFSignatureCalculator
    {
        public FOrganisationBlockSignatureCalculator(IFunctionalSignatureBlFactory blFactory,
                                                      IFSignatureCalculatorFactory calculatorFactory)
            : base(blFactory, calculatorFactory)
        {
        }

        public override bool Calculate(IFSignatureCalculationDataProvider dataProvider,
                                        FSignatureTypeGroup fSignatureTypeGroup)
        {
            var workPerformed = false;

            if (dataProvider is IFobFSignatureCalculationDataProvider fobDataProvider)
            {
                workPerformed = CalculateBlockSignatures(fobDataProvider, fSignatureTypeGroup);
            }

            return workPerformed;
        }

        protected virtual bool CalculateBlockSignatures(
            IFobFSignatureCalculationDataProvider rtg,
            FSignatureTypeGroup fSignatureTypeGroup)
        {
            // The && short-circuits, so a false from the data-block pass means
            // CalculateCodeBlockSignatures never runs. Replacing it with & would calculate code
            // blocks even after a data-block failure.
            return (CalculateDataBlockSignatures(rtg, fSignatureTypeGroup)
                && CalculateCodeBlockSignatures(rtg, fSignatureTypeGroup));
        }

        private bool CalculateDataBlockSignatures(IFobFSignatureCalculationDataProvider rtg,
                                                   FSignatureTypeGroup fSignatureTypeGroup)
        {
            // Starting at true makes an empty data-block list count as success. The &= keeps
            // calculating every later block after one fails, while still carrying the failure into
            // the result.
            var workPerformed = true;

            foreach (var dataBlock in rtg.GetDataBlocksBottomUp())
            {
                // The explicit cast throws InvalidCastException if a returned block does not
                // implement IFSignatureCalculatableElement.
                workPerformed &= ((IFSignatureCalculatableElement)dataBlock).PerformCalculate(CalculatorFactory, fSignatureTypeGroup);
            }

            return workPerformed;
        }

        protected bool CalculateCodeBlockSignatures(
            IFobFSignatureCalculationDataProvider rtg,
            FSignatureTypeGroup fSignatureTypeGroup)
        {
            // Same rules as the data-block pass: empty yields true, and one failure does not stop
            // the remaining code blocks.
            var workPerformed = true;

            foreach (var codeBlock in rtg.GetCodeBlocksBottomUp())
            {
                workPerformed &= ((IFSignatureCalculatableElement)codeBlock).PerformCalculate(CalculatorFactory, fSignatureTypeGroup);
            }

            return workPerformed;
        }
    }
}
