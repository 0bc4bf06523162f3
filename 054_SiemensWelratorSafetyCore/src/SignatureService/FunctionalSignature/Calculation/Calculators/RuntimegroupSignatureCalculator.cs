/*
 * Computes a runtime group's signatures from its F organisation blocks first and then from its
 * global references handler, returning true only if both stages succeed.
 */
using System.Linq;

using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators
{
    internal class RuntimegroupSignatureCalculator : BaseFSignatureCalculator
    {
        public RuntimegroupSignatureCalculator(IFunctionalSignatureBlFactory blFactory, IFSignatureCalculatorFactory calculatorFactory)
            : base(blFactory, calculatorFactory)
        { }

        public override bool Calculate(IFSignatureCalculationDataProvider dataProvider, FSignatureTypeGroup fSignatureTypeGroup)
        {
            bool retVal = false;

            IRuntimegroupFSignatureCalculationDataProvider rtg = dataProvider as IRuntimegroupFSignatureCalculationDataProvider;
            // A provider that is not a runtime group provider yields false.
            if(rtg != null)
            {
                retVal = this.CalculateFOrganisationBlocks(rtg, fSignatureTypeGroup);
                // Global references are calculated even after an F organisation block fails,
                // because &= evaluates the call on its right every time.
                retVal &= this.CalculateGlobalReferences(rtg.GlobalReferences, fSignatureTypeGroup);
            }
            return retVal;
        }

        private bool CalculateFOrganisationBlocks(IRuntimegroupFSignatureCalculationDataProvider rtgCalculatable, FSignatureTypeGroup fSignatureTypeGroup)
        {
            bool retVal = true;
            // Every block is attempted regardless of earlier failures, and with no blocks this
            // stage returns true. Each element is cast first to IFobFunctionalElement and then to
            // IFSignatureCalculatableElement, and either cast throws if the element lacks that
            // interface.
            foreach (IFobFunctionalElement fob in rtgCalculatable.FOrganisationBlocks.Cast<IFobFunctionalElement>())
            {
                retVal &= ((IFSignatureCalculatableElement)fob).PerformCalculate(this.CalculatorFactory, fSignatureTypeGroup);
            }
            return retVal;
        }

        private bool CalculateGlobalReferences(IGlobalReferenceHandler globalReferenceHandler, FSignatureTypeGroup fSignatureTypeGroup)
        {
            return ((IFSignatureCalculatableElement)globalReferenceHandler).PerformCalculate(this.CalculatorFactory, fSignatureTypeGroup);
        }
    }
}
