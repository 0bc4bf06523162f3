/*
 * Works like the F program calculation but adds the system blocks handler as a middle stage.
 * Runtime groups run first, then the system blocks, and the program's relevant signatures follow
 * only if both stages succeeded.
 */
using System.Linq;

using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators
{
    internal class FProgramSystemSignatureCalculator : BaseFSignatureCalculator
    {
        public FProgramSystemSignatureCalculator(IFunctionalSignatureBlFactory blFactory, IFSignatureCalculatorFactory calculatorFactory)
            : base(blFactory, calculatorFactory)
        { }

        public override bool Calculate(IFSignatureCalculationDataProvider dataProvider, FSignatureTypeGroup fSignatureTypeGroup)
        {
            bool retVal = true;

            IFProgramFSignatureCalculationDataProvider program = dataProvider as IFProgramFSignatureCalculationDataProvider;
            // A provider of another type returns true, and nothing is calculated.
            if (program != null)
            {
                foreach (IFSignatureCalculatableElement rtg in program.Runtimegroups.Cast<IFSignatureCalculatableElement>())
                {
                    retVal &= rtg.PerformCalculate(this.CalculatorFactory, fSignatureTypeGroup);
                }

                // System blocks are calculated even when a runtime group failed, because the
                // method call on the right of &= is always evaluated.
                retVal &= this.CalculateSystemBlocks(this.CalculatorFactory, program.SystemBlocks, fSignatureTypeGroup);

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

        private bool CalculateSystemBlocks(IFSignatureCalculatorFactory calculatorFactory, ISystemBlocksHandler systemBlocksHandler, FSignatureTypeGroup fSignatureTypeGroup)
        {
            // The direct cast throws InvalidCastException if the handler does not implement
            // IFSignatureCalculatableElement; the factory argument is always
            // this.CalculatorFactory at the single call site.
            return ((IFSignatureCalculatableElement)systemBlocksHandler).PerformCalculate(calculatorFactory, fSignatureTypeGroup);
        }
    }
}
