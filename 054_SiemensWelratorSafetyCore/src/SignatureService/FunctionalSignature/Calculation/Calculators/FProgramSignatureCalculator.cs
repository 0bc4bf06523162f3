/*
 * Computes an F program's signatures in two stages. First each runtime group of the program
 * calculates itself; then, only when all of them succeeded, the signatures relevant to the type
 * group are calculated as parts.
 */
using System.Linq;

using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators
{
    internal class FProgramSignatureCalculator : BaseFSignatureCalculator
    {
        public FProgramSignatureCalculator(IFunctionalSignatureBlFactory blFactory, IFSignatureCalculatorFactory calculatorFactory)
                : base(blFactory, calculatorFactory)
        { }

        public override bool Calculate(IFSignatureCalculationDataProvider dataProvider, FSignatureTypeGroup fSignatureTypeGroup)
        {
            bool retVal = true;

            IFProgramFSignatureCalculationDataProvider program = dataProvider as IFProgramFSignatureCalculationDataProvider;
            // A provider that is not an F program provider returns true with nothing calculated,
            // unlike the block and runtime group calculators, which return false.
            if (program != null)
            {
                foreach (IFSignatureCalculatableElement rtg in program.Runtimegroups.Cast<IFSignatureCalculatableElement>())
                {
                    retVal &= rtg.PerformCalculate(this.CalculatorFactory, fSignatureTypeGroup);
                }

                // Relevant signatures are built only after all runtime groups succeed, yet every
                // runtime group is still attempted first because &= does not short-circuit.
                if (retVal)
                {
                    foreach (IFSignaturePartCalculatable signature in dataProvider.GetRelevantSignatures(fSignatureTypeGroup))
                    {
                        retVal &= signature.PerformCalculatePart(this.CalculatorFactory, fSignatureTypeGroup);
                    }
                }
            }
            return retVal;
        }
    }
}
