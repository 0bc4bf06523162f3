/*
 * Computes signatures for the blocks of an F organisation block provider. Calculate checks the
 * provider type, and then the virtual CalculateBlockSignatures runs data blocks before code
 * blocks, taking each list bottom up from the provider. Subclasses can override the block step and
 * reuse the protected code block pass.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators
{
    internal class FOrganisationBlockSignatureCalculator : BaseFSignatureCalculator
    {
        public FOrganisationBlockSignatureCalculator(IFunctionalSignatureBlFactory blFactory, IFSignatureCalculatorFactory calculatorFactory)
                : base(blFactory, calculatorFactory)
        { }

        public override bool Calculate(IFSignatureCalculationDataProvider dataProvider, FSignatureTypeGroup fSignatureTypeGroup)
        {
            bool retVal = false;

            // Any provider that is not an IFobFSignatureCalculationDataProvider yields false
            // without anything being calculated.
            IFobFSignatureCalculationDataProvider fob = dataProvider as IFobFSignatureCalculationDataProvider;
            if (fob != null)
            {
                retVal = this.CalculateBlockSignatures(fob, fSignatureTypeGroup);
            }
            return retVal;
        }

        protected virtual bool CalculateBlockSignatures(IFobFSignatureCalculationDataProvider rtg, FSignatureTypeGroup fSignatureTypeGroup)
        {
            // && short-circuits, so the code blocks are skipped entirely when any data block
            // failed.
            return this.CalculateDataBlockSignatures(rtg, fSignatureTypeGroup) && this.CalculateCodeBlockSignatures(rtg, fSignatureTypeGroup);
        }

        private bool CalculateDataBlockSignatures(IFobFSignatureCalculationDataProvider rtg, FSignatureTypeGroup fSignatureTypeGroup)
        {
            bool retVal = true;
            foreach (IFSignatureCalculatableElement dataBlock in rtg.GetDataBlocksBottomUp())
            {
                // &= instead of && keeps calculating the remaining data blocks after one fails; an
                // empty list returns true.
                retVal &= dataBlock.PerformCalculate(this.CalculatorFactory, fSignatureTypeGroup);
            }
            return retVal;
        }

        protected bool CalculateCodeBlockSignatures(IFobFSignatureCalculationDataProvider rtg, FSignatureTypeGroup fSignatureTypeGroup)
        {
            bool retVal = true;
            foreach (IFSignatureCalculatableElement codeBlock in rtg.GetCodeBlocksBottomUp())
            {
                // Uses the same accumulation as the data blocks: all code blocks run, and any
                // single failure makes the result false.
                retVal &= codeBlock.PerformCalculate(this.CalculatorFactory, fSignatureTypeGroup);
            }
            return retVal;
        }
    }
}
