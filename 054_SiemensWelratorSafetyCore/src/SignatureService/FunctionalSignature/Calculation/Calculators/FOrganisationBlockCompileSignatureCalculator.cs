/*
 * Variant of the F organisation block calculation that computes only code block signatures and
 * skips the data block pass that the base class runs first.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators
{
    internal class FOrganisationBlockCompileSignatureCalculator : FOrganisationBlockSignatureCalculator
    {
        public FOrganisationBlockCompileSignatureCalculator(IFunctionalSignatureBlFactory blFactory, IFSignatureCalculatorFactory calculatorFactory)
                : base(blFactory, calculatorFactory)
        { }

        protected override bool CalculateBlockSignatures(IFobFSignatureCalculationDataProvider fob, FSignatureTypeGroup fSignatureTypeGroup)
        {
            // The base Calculate still performs the provider type check, so a non-FOB provider
            // gives false here, while an empty code block list gives true.
            return this.CalculateCodeBlockSignatures(fob, fSignatureTypeGroup);
        }
    }
}
